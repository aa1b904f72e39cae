using UnityEngine;

public class SkyboxRotator : MonoBehaviour
{
    public float RotationPerSecond = 1;
    private bool _rotate;

    /// <summary>
    /// The angle comes from total elapsed time, so turning rotation back on jumps to that angle
    /// rather than continuing.
    /// </summary>
    protected void Update()
    {
        if (_rotate)
        {
            //sets the skybox rotation according to time (affects the speed of the rotation)
            RenderSettings.skybox.SetFloat("_Rotation", Time.time * RotationPerSecond);
        }
    }

    public void ToggleSkyboxRotation()
    {
        _rotate = !_rotate;
    }
}
