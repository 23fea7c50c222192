/*
 * Moves a rigidbody car from keyboard input each frame. W pushes it forward, S raises its drag, A
 * and D rotate it about the rear tires, and Space rotates it about the front tires, adding a
 * sideways push while accelerating. Accelerate, Brake and Turn are coroutines that set a flag,
 * wait for the end of the frame and then clear it, so those flags describe only the current frame.
 * Update checks A, D and W before Space, so OverSteer in the same frame sees this frame's
 * turnDirection and accelerating values.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Vehicular control class.
/// The vehicle turns around its rear tires and can oversteer around its front tires for drifting.
/// </summary>
public class DriftCarController : MonoBehaviour
{
    [Header("Setup")]
    public GameObject frontTires;
    Vector3 frontTiresRotationPoint;
    public GameObject rearTires;
    Vector3 rearTiresRotationPoint;

    [Header("Vehicle stats")]
    [Tooltip("Turn Speed (How quickly the vehicle will turn)")]
    public float turnSpeed = 40f;
    float oversteerAmmount;
    [Tooltip("Acceleration Speed (How quickly the vehicle will speed up)")]
    public float accelerationSpeed = 100f;
    [Tooltip("Oversteer Acceleration Speed (Sideways force applied)")]
    public float oversteerAccelerationSpeed = 100f;
    [Tooltip("Braking Speed (How quickly the vehicle will slow down)")]
    public float brakeSpeed = 10f;

    [Header("Other settings and status. Ignore these")]
    bool accelerating;
    bool braking;
    bool oversteering;
    float startDrag;
    int turnDirection;
    public Rigidbody rigidBodyPhysics;

    public void Start()
    {
        rigidBodyPhysics = GetComponent < Rigidbody>();
        startDrag = rigidBodyPhysics.drag;
    }

    public void Update()
    {
        frontTiresRotationPoint = frontTires.gameObject.transform.position;
        rearTiresRotationPoint = rearTires.gameObject.transform.position;

        // Brake clears braking at the end of each frame, so drag is reset here every frame before
        // S is checked again. Holding S with startDrag 0 and brakeSpeed 10 keeps drag at 10
        // instead of letting it grow.
        if (!braking) rigidBodyPhysics.drag = startDrag;


        if (Input.GetKey(KeyCode.A)) StartCoroutine(Turn(0));
        if (Input.GetKey(KeyCode.D)) StartCoroutine(Turn(1));
        if (Input.GetKey(KeyCode.W)) StartCoroutine(Accelerate());

        // A finished turn leaves turnDirection at 2, which matches neither branch, so Space does
        // nothing unless A or D is held. Before the first turn the field is still 0, so Space
        // oversteers left.
        if (Input.GetKey(KeyCode.Space)) { if (turnDirection == 0) OverSteer(0); if (turnDirection == 1) OverSteer(1); }

        if (Input.GetKey(KeyCode.S)) StartCoroutine(Brake());
    }

    public IEnumerator Accelerate() //Accelerate function
    {
        rigidBodyPhysics.AddForce(transform.forward * accelerationSpeed);
        accelerating = true;
        yield return new WaitForEndOfFrame();
        accelerating = false;
    }

    public IEnumerator Brake() //Brake function
    {
        rigidBodyPhysics.drag = rigidBodyPhysics.drag + brakeSpeed;
        braking = true;
        yield return new WaitForEndOfFrame();
        braking = false;
    }

    public IEnumerator Turn(int dir) //Turning function
    {
        // At the default 40 and 60 frames per second, each held frame turns 40/60 ≈ 0.67 degrees.
        // Negative angles about world up turn the car left.
        if (dir == 0) { transform.RotateAround(rearTiresRotationPoint, Vector3.up, turnSpeed * -1 * Time.deltaTime); turnDirection = 0; }
        if (dir == 1) { transform.RotateAround(rearTiresRotationPoint, Vector3.up, turnSpeed * Time.deltaTime); turnDirection = 1; }
        yield return new WaitForEndOfFrame();
        turnDirection = 2;
    }

    public void OverSteer(int dir) //Oversteer function
    {
        oversteering = true;
        // The sideways force points away from the rotation, right on a left oversteer and left on
        // a right one, and is added only in frames where Accelerate ran first.
        if (dir == 0) { transform.RotateAround(frontTiresRotationPoint, Vector3.up, turnSpeed * -1 * Time.deltaTime); if (accelerating) rigidBodyPhysics.AddForce(transform.right * oversteerAccelerationSpeed); }
        if (dir == 1) { transform.RotateAround(frontTiresRotationPoint, Vector3.up, turnSpeed * Time.deltaTime); if (accelerating) rigidBodyPhysics.AddForce(-transform.right * oversteerAccelerationSpeed); }
    }
}
