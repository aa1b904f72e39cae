// Stand-in for the engine's API, written for this project: a dropdown holds the chosen option only.
namespace UnityEngine.UI
{
    public class Dropdown : MonoBehaviour
    {
        public int value;
    }
}
