/*
 * Widens a camera's field of view as the rigidbody speeds up. FixedUpdate turns the speed into a
 * target FOV, and Update steps the camera's FOV toward that target by FOVChangeRate each frame.
 */
using UnityEngine;

/// <summary>
/// The script for cinematic effects, such as the FOV widening the faster you go.
/// </summary>
public class cameraEffects : MonoBehaviour
{
    public GameObject cam;
    public int speedInKPH;

    int startFOV;
    int maxFOV;
    [Tooltip("How much the FOV can be increased")]
    public int maxFOVAdditive;
    [Tooltip("How fast the desired value of the FOV changes")]
    public float FOVCalculator;
    [Tooltip("What the FOV is")]
    public float FOV;
    [Tooltip("How fast the FOV changes to reach it's desired value")]
    public float FOVChangeRate = 0.5f;

    public void Start()
    {
        var cameraComponent = cam.gameObject.GetComponent<Camera>();
        startFOV = (int)cameraComponent.fov;
        maxFOV = startFOV + maxFOVAdditive;
    }

    // Update is called once per frame
    public void Update()
    {
        var cameraComponent = cam.gameObject.GetComponent<Camera>();
        speedInKPH = (int)(GetComponent<Rigidbody>().velocity.magnitude * 3.6f);

        // Fixed-size steps rarely land exactly on the target, so the FOV hovers within one
        // FOVChangeRate of it.
        if (cameraComponent.fov >= FOV) { cameraComponent.fov = cameraComponent.fov - FOVChangeRate; }
        else { cameraComponent.fov = cameraComponent.fov + FOVChangeRate; }
    }

    public void FixedUpdate()
    {
        // Undoes the km/h conversion, and Lerp clamps t to 0..1. With FOVCalculator 50, 25 m/s
        // gives t = 0.5, so a start FOV of 60 with maxFOVAdditive 20 targets 70.
        float calculateFOV = (speedInKPH / 3.6f) / FOVCalculator;
        FOV = Mathf.Lerp(startFOV, maxFOV, calculateFOV);
    }
}
