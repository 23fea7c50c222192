/*
 * Switches between four camera objects with the number keys 1 to 4, activating the chosen one and
 * deactivating the other three.
 */
using UnityEngine;

/// <summary>
/// The camera script for switching between camera angles.
/// This uses GameObject cameras and isn't the main camera object of the game
/// </summary>
public class cameraAngles : MonoBehaviour
{
    public GameObject camera0;
    public GameObject camera1;
    public GameObject camera2;
    public GameObject camera3;
    bool canSwitch = true;

    public void Update()
    {
        if (canSwitch)
        {
            // GetKeyDown fires once per press, so holding a key switches cameras only once.
            if (Input.GetKeyDown(KeyCode.Alpha1)) { switchCamera(0); }
            if (Input.GetKeyDown(KeyCode.Alpha2)) { switchCamera(1); }
            if (Input.GetKeyDown(KeyCode.Alpha3)) { switchCamera(2); }
            if (Input.GetKeyDown(KeyCode.Alpha4)) { switchCamera(3); }
        }
    }

    /// <summary>
    /// Keys 1 to 4 pass 0 to 3. Each of those cases turns on exactly one camera, and any other
    /// value matches no branch and leaves every camera as it is.
    /// </summary>
    public void switchCamera(int camera)
    {
        if (camera == 0) { camera0.gameObject.active = true; camera1.gameObject.active = false; camera2.gameObject.active = false; camera3.gameObject.active = false; }
        if (camera == 1) { camera0.gameObject.active = false; camera1.gameObject.active = true; camera2.gameObject.active = false; camera3.gameObject.active = false; }
        if (camera == 2) { camera0.gameObject.active = false; camera1.gameObject.active = false; camera2.gameObject.active = true; camera3.gameObject.active = false; }
        if (camera == 3) { camera0.gameObject.active = false; camera1.gameObject.active = false;  camera2.gameObject.active = false; camera3.gameObject.active = true; }
    }
}
