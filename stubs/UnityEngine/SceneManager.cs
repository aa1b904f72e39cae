// Stand-in for the engine's API, written for this project: scenes by build index, built by the host's scene builder.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        internal static int activeIndex;
        internal static int? pendingIndex;

        public static Scene GetActiveScene() => new Scene { buildIndex = activeIndex };

        // Takes effect at the end of the frame.
        public static void LoadScene(int sceneBuildIndex) => pendingIndex = sceneBuildIndex;
    }
}
