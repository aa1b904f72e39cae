using UnityEngine;
using UnityEngine.UI;

public class SkyboxChanger : MonoBehaviour
{
    private Dropdown _dropdown;
    public Material[] Skyboxes;

    public void Awake()
    {
        _dropdown = GetComponent<Dropdown>();
    }

    /// <summary>
    /// The dropdown value indexes Skyboxes directly, so option order must match the array.
    /// </summary>
    public void ChangeSkybox()
    {
        //changes skybox
        RenderSettings.skybox = Skyboxes[_dropdown.value];
        //sets rotation of the new skybox to zero
        RenderSettings.skybox.SetFloat("_Rotation", 0);
    }
}
