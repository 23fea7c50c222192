/*
 * Drives a car through Unity wheel colliders and its rigidbody. Each frame Update recomputes
 * speed-dependent values (acceleration force, brake power, steer angle and the rear-slip limit),
 * skipping any feature whose legacy flag is set. It also writes the current rearSlipAmount into
 * both rear wheels' friction stiffness. The movement coroutines apply a force, torque or steer
 * angle and clear it after the next physics step, so each effect lasts only while they keep being
 * started. LoseGrip lowers rear stiffness toward gearedSlip, and GainGrip, run whenever
 * rearSlipping is not set, raises it back toward the rear tires' starting stiffness.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Wheel collider based car control: acceleration, braking, steering, gearing, rear slip for drifting and anti roll.
/// </summary>
public class car : MonoBehaviour
{
    [Header("Player stats")]
    public int speedInKPH;

    [Header("Setup")]
    public Rigidbody rigidBodyPhysics;
    public GameObject frontRightTire;
    WheelCollider frontRightTirePhysics;
    public GameObject frontLeftTire;
    WheelCollider frontLeftTirePhysics;
    public GameObject rearLeftTire;
    WheelCollider rearLeftTirePhysics;
    public GameObject rearRightTire;
    WheelCollider rearRightTirePhysics;


    [Header("Acceleration Stats")]
    public bool useLegacyAcceleration = true;
    [Tooltip("Only for getting the car rolling")]
    public int startTorque = 1000;
    [Tooltip("This allows you to modify how quickly acceleration speed is increased - effectively giving you the ability to modify 0 - 60 (or 0 - 100) times.")]
    public int accelerationSpeedCalculator;
    [Tooltip("The minimum acceleration speed")]
    public int minimumAccelerationSpeed = 5000;
    [Tooltip("The maximum acceleration speed")]
    public int maximumAccelerationSpeed = 10000;
    [Tooltip("Alternates from lowest acceleration speed to highest acceleration speed")]
    public int accelerationSpeed = 5000;
    public int reverseSpeed = 5000;
    [Space]
    public GameObject frontAxle;
    public GameObject rearAxle;


    [Header("Braking stats")]
    public bool useLegacyBraking = true;
    [Tooltip("How quickly brakes decrease their power (decreasing brake power smooths out braking)")]
    public int brakePowerCalculator = 20;
    public int maximumBrakePower = 7000;
    public int minimumBrakePower = 2000;
    [Tooltip("Alternates from highest brake power to lowest brake power as speed DECREASES")]
    public int brakePower = 5;


    [Header("Gearing")]
    [Tooltip("Use shifting?")]
    public bool useLegacyTransmission = true;
    [Tooltip("How many gears on the gearbox")]
    public int numberOfSpeeds = 5;
    public int gear;
    public float gearedSlip;


    [Header("Steering stats")]
    public bool useLegacySteering = true;
    public int speedAngleCalculator = 130;
    public int highestSteerAngle = 50;
    public int lowestSteerAngle = 30;
    public float steerAngle = 57.5f;
    float frontTireNormalStiffness;


    [Header("Drift Stats")]
    [Tooltip("If true the acceleration while sliding the rear is equal to ")]
    public int driftAccelerationSpeed = 8000;
    public bool useLegacyRearSlip;
    [Space]
    [Tooltip("How fast the script alternates between the maximum and minimum slip values")]
    public int rearSlipCalculator;
    [Tooltip("The maximum possible rear slip. Remember that a lower value equals higher slip while a higher value equals lower slip.")]
    public float maxRearSlip = 2f;
    [Tooltip("The minimum possible rear slip. This is equal to the the absolute minimum rear slip - the minimum rear slip offset. Remember that a lower value equals higher slip while a higher value equals lower slip.")]
    public float minRearSlip;
    [Range(0f, 1f)]
    [Tooltip("The offset from the absolute minimum rear slip. In this case a lesser value equals less slip while a greater value equals more slip. This is to ensure that some slip is always present")]
    public float minRearSlipOffset;
    [Space]
    [Tooltip("The highest amount of slip at the moment. Note that this is not the actual amount of slip but the highest amount possible. Remember that a lower value equals higher slip while a higher value equals lower slip.")]
    public float currentHighestPossibleRearSlipAmount;
    [Tooltip("The absolute minimum possible rear slip. This is equal to the rear tires' starting forward traction values")]
    float absoluteMinRearSlip;
    [Tooltip("The current amount of slip. This is different from 'currentHighestPossibleRearSlipAmount' because it is the actual slip while 'currentHighestPossibleRearSlipAmount' is the maximum possible slip at this speed.")]
    public float rearSlipAmount = 2f;
    public float rearSlipSpeed = 0.05f;
    public float rearSlipRecoverySpeed = 0.5f;

    [Header("Anti roll stats")]
    public bool useAntiRoll;
    public int antiRollStrength = 1000;

    bool accelerating;
    bool braking;
    bool turning;
    bool rearSlipping;

    public void Start()
    {
        // Averages the forward and sideways stiffness of both rear wheels. If all four values are
        // 1, absoluteMinRearSlip is 1, and that is the grip level GainGrip restores.
        float rearLs = rearLeftTire.GetComponent<WheelCollider>().forwardFriction.stiffness;
        float rearLsi = rearLeftTire.GetComponent<WheelCollider>().sidewaysFriction.stiffness;
        float absolRearLs = (rearLs + rearLsi) / 2;
        float rearRs = rearRightTire.GetComponent<WheelCollider>().forwardFriction.stiffness;
        float rearRsi = rearRightTire.GetComponent<WheelCollider>().sidewaysFriction.stiffness;
        float absolRearRs = (rearRs + rearRsi) / 2;
        absoluteMinRearSlip = (absolRearLs + absolRearRs) / 2;
        rigidBodyPhysics = GetComponent < Rigidbody>();
        frontLeftTirePhysics = frontLeftTire.GetComponent<WheelCollider>();
        frontRightTirePhysics = frontLeftTire.GetComponent<WheelCollider>();
        rearLeftTirePhysics = rearLeftTire.GetComponent<WheelCollider>();
        rearRightTirePhysics = rearRightTire.GetComponent<WheelCollider>();
    }

    public void Update()
    {
        if (!rearSlipping) GainGrip();

        //Accelerate normally (if enabled)
        if (!useLegacyAcceleration)
        {
            // The speed divided by accelerationSpeedCalculator is the Lerp factor, clamped to
            // 0..1. With a calculator of 50 at 25 m/s, the defaults give 5000 + 0.5 × 5000 = 7500.
            float preAccelerationSpeed = rigidBodyPhysics.velocity.magnitude / accelerationSpeedCalculator;
            accelerationSpeed = (int)Mathf.Lerp(minimumAccelerationSpeed, maximumAccelerationSpeed, preAccelerationSpeed);
        }

        //Gearing
        if (!useLegacyTransmission)
        {
            // Scales the slip limit per gear. Gears 0 and 1 use ×1, 2 uses ×1.2, 3 uses ×1.5, and
            // anything above 3 uses ×1.9. With a limit of 1.5 in gear 3, gearedSlip is 2.25.
            // Because a higher stiffness means less slip, higher gears let the rear slide less.
            if (gear <= 1) { gearedSlip = currentHighestPossibleRearSlipAmount * 1f; }
            if (gear == 2) { gearedSlip = currentHighestPossibleRearSlipAmount * 1.2f; }
            if (gear == 3) { gearedSlip = currentHighestPossibleRearSlipAmount * 1.5f; }
            if (gear > 3) { gearedSlip = currentHighestPossibleRearSlipAmount * 1.9f; }
        }
        else { gearedSlip = currentHighestPossibleRearSlipAmount * 1f; }

        //Brake normally (if enabled)
        if (!useLegacyBraking)
        {
            float preBrakePower = rigidBodyPhysics.velocity.magnitude / brakePowerCalculator;
            // Brake power rises with speed, from 2000 at rest to 7000 at brakePowerCalculator m/s
            // with the defaults. The field's starting value of 5 stays in use only while legacy
            // braking is on.
            brakePower = (int)Mathf.Lerp(minimumBrakePower, maximumBrakePower, preBrakePower);
        }

        //Turn normally (if enabled)
        if (!useLegacySteering)
        {
            float speedAngle = rigidBodyPhysics.velocity.magnitude / speedAngleCalculator;
            // The steer angle shrinks as speed rises. With the defaults, 65 m/s gives a factor of
            // 0.5 and an angle of 40 degrees, and 130 m/s or more gives 30.
            steerAngle = Mathf.Lerp(highestSteerAngle, lowestSteerAngle, speedAngle);
        }

        //Slip management section:
        WheelFrictionCurve rearLeftSideways = rearLeftTire.GetComponent<WheelCollider>().sidewaysFriction;
        // WheelFrictionCurve is a struct, so each curve is copied, changed and assigned back.
        // Without the assignment the wheel would keep its old stiffness. Both the forward and
        // sideways stiffness of both rear wheels take rearSlipAmount.
        rearLeftSideways.stiffness = rearSlipAmount;
        rearLeftTire.GetComponent<WheelCollider>().sidewaysFriction = rearLeftSideways;

        WheelFrictionCurve rearLeftForward = rearLeftTire.GetComponent<WheelCollider>().forwardFriction;
        rearLeftForward.stiffness = rearSlipAmount;
        rearLeftTire.GetComponent<WheelCollider>().forwardFriction = rearLeftForward;

        WheelFrictionCurve rearRightSideways = rearRightTire.GetComponent<WheelCollider>().sidewaysFriction;
        rearRightSideways.stiffness = rearSlipAmount;
        rearRightTire.GetComponent<WheelCollider>().sidewaysFriction = rearRightSideways;

        WheelFrictionCurve rearRightForward = rearRightTire.GetComponent<WheelCollider>().forwardFriction;
        rearRightForward.stiffness = rearSlipAmount;
        rearRightTire.GetComponent<WheelCollider>().forwardFriction = rearRightForward;

        //Slip management
        minRearSlip = absoluteMinRearSlip + minRearSlipOffset * -1;
        if (!useLegacyRearSlip)
        {
            float speedSlip = rigidBodyPhysics.velocity.magnitude / rearSlipCalculator;
            // The slip limit moves from maxRearSlip (2, high grip) at rest toward minRearSlip as
            // speed approaches rearSlipCalculator. This allows more slip at higher speed.
            currentHighestPossibleRearSlipAmount = Mathf.Lerp(maxRearSlip, minRearSlip, speedSlip);
        }

        //Anti roll section
        if (useAntiRoll)
        {
            AntiSway(frontLeftTire);
            AntiSway(frontRightTire);
            AntiSway(rearLeftTire);
            AntiSway(rearRightTire);
        }

        // Converts m/s to km/h and truncates, so 10 m/s reads 36.
        speedInKPH = (int)(rigidBodyPhysics.velocity.magnitude * 3.6f);
    }//End update




    //Utility functions
    //---------------------------------------------------------------------------------------------------------
    public void AntiSway(GameObject tire)
    {
        WheelHit hit;
        // A wheel with no ground contact gets the body pushed along its local down at that wheel's
        // position, scaled by antiRollStrength, which presses the lifted corner back toward the
        // ground.
        if (!tire.GetComponent<WheelCollider>().GetGroundHit(out hit)) { rigidBodyPhysics.AddForceAtPosition(-gameObject.transform.up * antiRollStrength, tire.gameObject.transform.position); Debug.Log("Tire: " + tire + " is not grounded"); }
    }

    public void ShiftGear(int newGear)
    {
        // Gears outside 1..numberOfSpeeds are ignored. With 5 speeds, ShiftGear(6) and
        // ShiftGear(0) leave gear unchanged.
        if (newGear <= numberOfSpeeds && newGear >= 1) { gear = newGear; }
    }





    //Functions to manipulate the cars movements:
    //---------------------------------------------------------------------------------------------------------
    public IEnumerator Accelerate()
    {
        //Accelerate on the rigidbody
        if (!useLegacyAcceleration)
        {
            // While the rear is slipping and legacy acceleration is off, the push uses
            // driftAccelerationSpeed instead of the speed-based accelerationSpeed.
            if (!rearSlipping) rigidBodyPhysics.AddForce(gameObject.transform.forward * accelerationSpeed);
            else rigidBodyPhysics.AddForce(gameObject.transform.forward * driftAccelerationSpeed);
        }//END USELEGACYACCELERATION
        else rigidBodyPhysics.AddForce(gameObject.transform.forward * accelerationSpeed);



        // The wheels get a motor torque of only 1 for one physics step; the push itself comes from
        // the rigidbody force above.
        frontLeftTire.GetComponent<WheelCollider>().motorTorque = 1f;
        frontRightTire.GetComponent<WheelCollider>().motorTorque = 1f;

        rearLeftTire.GetComponent<WheelCollider>().motorTorque = 1f;
        rearRightTire.GetComponent<WheelCollider>().motorTorque = 1f;

        // WaitForFixedUpdate resumes after the next physics step, so the torque acts for exactly
        // that step before being cleared.
        yield return new WaitForFixedUpdate();

        frontLeftTire.GetComponent<WheelCollider>().motorTorque = 0f;
        frontRightTire.GetComponent<WheelCollider>().motorTorque = 0f;
        rearLeftTire.GetComponent<WheelCollider>().motorTorque = 0f;
        rearRightTire.GetComponent<WheelCollider>().motorTorque = 0f;
    }

    public IEnumerator Brake()
    {
        // Splits brake power 70/30 front to rear. A brakePower of 5000 gives 3500 on each front
        // wheel and 1500 on each rear wheel, and the torque is cleared after one physics step.
        frontLeftTire.GetComponent<WheelCollider>().brakeTorque = brakePower * 0.7f;
        frontRightTire.GetComponent<WheelCollider>().brakeTorque = brakePower * 0.7f;
        rearLeftTire.GetComponent<WheelCollider>().brakeTorque = brakePower * 0.3f;
        rearRightTire.GetComponent<WheelCollider>().brakeTorque = brakePower * 0.3f;
        yield return new WaitForFixedUpdate();
        frontLeftTire.GetComponent<WheelCollider>().brakeTorque = 0f;
        frontRightTire.GetComponent<WheelCollider>().brakeTorque = 0f;
        rearLeftTire.GetComponent<WheelCollider>().brakeTorque = 0f;
        rearRightTire.GetComponent<WheelCollider>().brakeTorque = 0f;
    }

    public IEnumerator Reverse()
    {
        // Reverse drives only the rear wheels and uses the fixed reverseSpeed, not a
        // speed-dependent value.
        rigidBodyPhysics.AddForce(-gameObject.transform.forward * reverseSpeed);
        rearLeftTire.GetComponent<WheelCollider>().motorTorque = -1f;
        rearRightTire.GetComponent<WheelCollider>().motorTorque = -1f;
        yield return new WaitForFixedUpdate();
        rearLeftTire.GetComponent<WheelCollider>().motorTorque = 0f;
        rearRightTire.GetComponent<WheelCollider>().motorTorque = 0f;
    }

    public IEnumerator Turn(int dir)
    {
        // The inner wheel gets the full angle and the outer wheel 5 degrees less. At 57.5, a left
        // turn sets the left wheel to −57.5 and the right wheel to −52.5, and both return to 0
        // after the next physics step.
        if (dir == 0) { frontLeftTire.GetComponent<WheelCollider>().steerAngle = -steerAngle; frontRightTire.GetComponent<WheelCollider>().steerAngle = -steerAngle + 5; }
        if (dir == 1) { frontLeftTire.GetComponent<WheelCollider>().steerAngle = steerAngle - 5; frontRightTire.GetComponent<WheelCollider>().steerAngle = steerAngle; }

        yield return new WaitForFixedUpdate();
        frontLeftTire.GetComponent<WheelCollider>().steerAngle = 0;
        frontRightTire.GetComponent<WheelCollider>().steerAngle = 0;
    }

    //Losing or gaining grip
    public IEnumerator LoseGrip()
    {
        // Each call lowers stiffness by rearSlipSpeed, for example 2 → 1.95, until it reaches
        // gearedSlip. A value already at or below gearedSlip is set to gearedSlip, which raises it
        // if the floor moved up after a gear change.
        if (rearSlipAmount > gearedSlip) { rearSlipAmount = rearSlipAmount - rearSlipSpeed; }
        else { rearSlipAmount = gearedSlip; }
        // rearSlipping stays true only until the end of the frame. This stops GainGrip for that
        // frame and switches Accelerate to the drift force.
        rearSlipping = true;

        yield return new WaitForEndOfFrame();

        rearSlipping = false;
    }

    public void GainGrip()
    {
        // Raises stiffness by rearSlipRecoverySpeed per frame and snaps to absoluteMinRearSlip
        // once it reaches or passes that value. A starting rearSlipAmount of 2 against a base of 1
        // drops straight to 1, and 0.8 becomes 1.3 and then snaps to 1 on the next call.
        if (rearSlipAmount < absoluteMinRearSlip) { rearSlipAmount = rearSlipAmount + rearSlipRecoverySpeed; }
        else { rearSlipAmount = absoluteMinRearSlip; }
    }
}
