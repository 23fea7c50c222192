using UnityEngine;

/// <summary>
/// Camera follow behaviour. Currently does nothing.
/// </summary>
public class cameraCarFollow : MonoBehaviour
{
    /// <summary>
    /// Both methods are empty, so this component has no effect on the car or the camera.
    /// </summary>
    public void Start() { }

    public void Update() { }
}
