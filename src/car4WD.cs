/*
 * Drives a four-wheel WheelCollider car through short per-frame commands. Accelerate, Reverse,
 * Brake, Turn and LoseGrip are coroutines that write torque, steering or slip onto the wheels,
 * raise a flag, wait for the end of the frame and then lower it. Update reads those flags and
 * zeroes any motor torque, steering or brake torque whose flag is down, so a command holds only
 * while something keeps starting it. Update also derives the steering limit from speed, copies the
 * front and rear slip values into the wheels' sideways stiffness, applies anti-roll pushes and
 * publishes speed and torque readouts. Start must run first because it records the grip baseline
 * that GainGrip returns to.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class car4WD : MonoBehaviour
{
    
    [Header("Setup")]
    public Rigidbody rigidBodyPhysics;
    public GameObject frontRightTire;
    private WheelCollider frontRightTirePhysics;
    public GameObject frontLeftTire;
    private WheelCollider frontLeftTirePhysics;
    public GameObject rearLeftTire;
    private WheelCollider rearLeftTirePhysics;
    public GameObject rearRightTire;
    private WheelCollider rearRightTirePhysics;
    [Header("Speed Stats")]
    public float accelerationSpeed = 22000;
    public int reverseSpeed = 5000;
    [Range(0, 100), Tooltip("4WD cars distribute power to front and rear wheels differently. More power goes to rear wheels")]
    public float percentageOfPowerToRearWheels;
    [Header("Steering stats")]
    public int speedAngleCalculator = 130;
    public int highestSteerAngle = 50;
    public int lowestSteerAngle = 30;
    public float steerAngle;
    public int rearTireTorque;
    /// <summary>
    /// The initializer is replaced in Start by the mean starting sideways stiffness of the two rear
    /// wheels.
    /// </summary>
    private float minRearSlip = 0.2f;
    private float minRearSlipCalc;
    public float maxRearSlip = 5;
    public float rearSlipSpeed = 0.05f;
    public float rearSlipRecoverySpeed = 0.5f;
    /// <summary>
    /// Sideways stiffness that Update writes into both rear wheels every frame; LoseGrip and
    /// GainGrip change it.
    /// </summary>
    public float rearSlipAmount;
    public int frontTireTorque;
    private float minFrontSlip = 0.2f;
    private float minFrontSlipCalc;
    public float maxFrontSlip = 5;
    public float frontSlipSpeed = 0.05f;
    public float frontSlipRecoverySpeed = 0.5f;
    public float frontSlipAmount;
    [Header("Braking stats")]
    public int brakePower = 5;
    [Header("Anti roll stats")]
    public bool useAntiRoll;
    public int antiRollStrength = 1000;
    /// <summary>
    /// Raised by the command coroutines for one frame; while a flag is down, Update resets the
    /// matching wheel values.
    /// </summary>
    private bool accelerating;
    private bool braking;
    private bool turning;
    private bool slipping;
    [Header("Effects (Lights, Tire smoke, Sound, etc.)")]
    public GameObject tireSmoke;
    public GameObject rearLights;
    public GameObject leftSignal;
    public GameObject rightSignal;
    [Header("Player stats")]
    public int speedInKPH;
    public virtual void Start()
    {
        // Averages the two front wheels' starting stiffness, so values of 1 and 1 give a baseline
        // of 1 for GainGrip to return to.
        minFrontSlipCalc = frontLeftTire.GetComponent<WheelCollider>().sidewaysFriction.stiffness + frontRightTire.GetComponent<WheelCollider>().sidewaysFriction.stiffness;
        minFrontSlip = minFrontSlipCalc / 2;
        minRearSlipCalc = rearLeftTire.GetComponent<WheelCollider>().sidewaysFriction.stiffness + rearRightTire.GetComponent<WheelCollider>().sidewaysFriction.stiffness;
        minRearSlip = minRearSlipCalc / 2;
        rigidBodyPhysics = GetComponent<Rigidbody>();
        frontLeftTirePhysics = frontLeftTire.GetComponent<WheelCollider>();
        // This reads the collider from the left tire object, not the right one, so it is the same
        // reference that frontLeftTirePhysics stores.
        frontRightTirePhysics = frontLeftTire.GetComponent<WheelCollider>();
        rearLeftTirePhysics = rearLeftTire.GetComponent<WheelCollider>();
        rearRightTirePhysics = rearRightTire.GetComponent<WheelCollider>();
    }

    public virtual void Update()
    {
        // If no coroutine raised the flag this frame, torque left over from an earlier command is
        // cleared here.
        if (!accelerating)
        {
            frontLeftTire.GetComponent<WheelCollider>().motorTorque = 0;
            frontRightTire.GetComponent<WheelCollider>().motorTorque = 0;
            rearLeftTire.GetComponent<WheelCollider>().motorTorque = 0;
            rearRightTire.GetComponent<WheelCollider>().motorTorque = 0;
        }
        if (!turning)
        {
            frontLeftTire.GetComponent<WheelCollider>().steerAngle = 0;
            frontRightTire.GetComponent<WheelCollider>().steerAngle = 0;
        }
        if (!braking)
        {
            frontLeftTire.GetComponent<WheelCollider>().brakeTorque = 0;
            frontRightTire.GetComponent<WheelCollider>().brakeTorque = 0;
            rearLeftTire.GetComponent<WheelCollider>().brakeTorque = 0;
            rearRightTire.GetComponent<WheelCollider>().brakeTorque = 0;
        }
        // Grip recovers only on frames where LoseGrip has not raised slipping.
        if (!slipping)
            GainGrip();
        // Lerp clamps its blend to 0..1, so at or above speedAngleCalculator m/s the steer angle
        // stays at lowestSteerAngle.
        float calculateSteerAngle = (rigidBodyPhysics.velocity.magnitude / this.speedAngleCalculator);
        this.steerAngle = Mathf.Lerp(highestSteerAngle, lowestSteerAngle, calculateSteerAngle);
        // WheelFrictionCurve is a struct, so each curve is copied out, edited and assigned back;
        // editing the copy alone would not reach the collider.
        WheelFrictionCurve frontLeftSideways = frontLeftTire.GetComponent<WheelCollider>().sidewaysFriction;
        frontLeftSideways.stiffness = this.frontSlipAmount;
        frontLeftTire.GetComponent<WheelCollider>().sidewaysFriction = frontLeftSideways;
        WheelFrictionCurve frontRightSideways = this.frontRightTire.GetComponent<WheelCollider>().sidewaysFriction;
        frontRightSideways.stiffness = this.frontSlipAmount;
        this.frontRightTire.GetComponent<WheelCollider>().sidewaysFriction = frontRightSideways;
        WheelFrictionCurve rearLeftSideways = this.rearLeftTire.GetComponent<WheelCollider>().sidewaysFriction;
        rearLeftSideways.stiffness = this.rearSlipAmount;
        this.rearLeftTire.GetComponent<WheelCollider>().sidewaysFriction = rearLeftSideways;
        WheelFrictionCurve rearRightSideways = this.rearRightTire.GetComponent<WheelCollider>().sidewaysFriction;
        rearRightSideways.stiffness = this.rearSlipAmount;
        this.rearRightTire.GetComponent<WheelCollider>().sidewaysFriction = rearRightSideways;
        if (useAntiRoll)
        {
            this.AntiSway(frontLeftTire);
            this.AntiSway(frontRightTire);
            this.AntiSway(rearLeftTire);
            this.AntiSway(rearRightTire);
        }
        // m/s times 3600 over 1000 is km/h; 10 m/s gives 36, and the int cast drops any fraction.
        this.speedInKPH = (int)(this.rigidBodyPhysics.velocity.magnitude * 60 * 60 / 1000);
        // Both readouts come from the left wheels only and are truncated to whole numbers.
        this.frontTireTorque = (int)frontLeftTire.GetComponent<WheelCollider>().motorTorque;
        this.rearTireTorque = (int)rearLeftTire.GetComponent<WheelCollider>().motorTorque;
    }

    /// <summary>
    /// Acts only on a wheel with no ground contact: it pushes the body along the car's local down
    /// axis with antiRollStrength at that wheel's position, pressing the lifted side back toward
    /// the ground, and logs the wheel.
    /// </summary>
    public virtual void AntiSway(GameObject tire)
    {
        WheelHit wheelHit = default(WheelHit);
        if (!tire.GetComponent<WheelCollider>().GetGroundHit(out wheelHit))
        {
            this.rigidBodyPhysics.AddForceAtPosition(-this.gameObject.transform.up * antiRollStrength, tire.gameObject.transform.position);
            Debug.Log("Tire: " + tire + " is not grounded");
        }
    }

    /// <summary>
    /// Each front wheel gets (100 - percentage) percent of accelerationSpeed and each rear wheel
    /// gets the percentage; Update clears the torque on the first frame this is not restarted.
    /// </summary>
    public virtual IEnumerator Accelerate()
    {
        frontLeftTire.GetComponent<WheelCollider>().motorTorque = accelerationSpeed * ((100 - percentageOfPowerToRearWheels) / 100);
		frontRightTire.GetComponent<WheelCollider>().motorTorque = accelerationSpeed * ((100 - percentageOfPowerToRearWheels) / 100);
		rearLeftTire.GetComponent<WheelCollider>().motorTorque = accelerationSpeed * (percentageOfPowerToRearWheels / 100);
		rearRightTire.GetComponent<WheelCollider>().motorTorque = accelerationSpeed * (percentageOfPowerToRearWheels / 100);
		accelerating = true;
		yield return new WaitForEndOfFrame();
        accelerating = false;
	}
    /// <summary>
    /// Brakes 70/30 front to rear, so brakePower 5 gives 3.5 per front wheel and 1.5 per rear
    /// wheel, with the rear lights on until the end of the frame.
    /// </summary>
    public virtual IEnumerator Brake()
    {
        frontLeftTire.GetComponent<WheelCollider>().brakeTorque = brakePower * 0.7f;
        frontRightTire.GetComponent<WheelCollider>().brakeTorque = brakePower * 0.7f;
        rearLeftTire.GetComponent<WheelCollider>().brakeTorque = brakePower * 0.3f;
        rearRightTire.GetComponent<WheelCollider>().brakeTorque = brakePower * 0.3f;
        rearLights.gameObject.active = true;
        braking = true;
        yield return new WaitForEndOfFrame();
        rearLights.gameObject.active = false;
        braking = false;
    }
    /// <summary>
    /// Uses the same split as Accelerate with a negative reverseSpeed, so 5000 at 60 percent rear
    /// gives -2000 per front wheel and -3000 per rear wheel; it raises accelerating so Update does
    /// not zero the torque that frame.
    /// </summary>
    public virtual IEnumerator Reverse()
    {
        frontLeftTire.GetComponent<WheelCollider>().motorTorque = (-reverseSpeed) * ((100 - percentageOfPowerToRearWheels) / 100);
        frontRightTire.GetComponent<WheelCollider>().motorTorque = (-reverseSpeed) * ((100 - percentageOfPowerToRearWheels) / 100);
        rearLeftTire.GetComponent<WheelCollider>().motorTorque = (-reverseSpeed) * (percentageOfPowerToRearWheels / 100);
        rearRightTire.GetComponent<WheelCollider>().motorTorque = (-reverseSpeed) * (percentageOfPowerToRearWheels / 100);
        accelerating = true;
        rearLights.gameObject.active = true;
        yield return new WaitForEndOfFrame();
        accelerating = false;
        rearLights.gameObject.active  = false;
    }

    /// <summary>
    /// dir 0 steers negative and lights the left signal, and dir 1 steers positive and lights the
    /// right signal. The wheel on the turning side gets the full steerAngle and the other wheel 5
    /// degrees less, so 40 gives -40 and -35 for dir 0. Any other dir sets no angle but still
    /// raises turning.
    /// </summary>
    public virtual IEnumerator Turn(int dir)
    {
        if (dir == 0)
        {
            frontLeftTire.GetComponent<WheelCollider>().steerAngle = -steerAngle;
            frontRightTire.GetComponent<WheelCollider>().steerAngle = -steerAngle + 5;
            leftSignal.gameObject.active = true;
        }
        if (dir == 1)
        {
            frontLeftTire.GetComponent<WheelCollider>().steerAngle = steerAngle - 5;
            frontRightTire.GetComponent<WheelCollider>().steerAngle = steerAngle;
            rightSignal.gameObject.active = true;
        }
        turning = true;
        yield return new WaitForEndOfFrame();
        leftSignal.gameObject.active = false;
        rightSignal.gameObject.active = false;
        turning = false;
    }
    /// <summary>
    /// Raises slipping so Update skips GainGrip for this frame, and shows tire smoke only above 30
    /// km/h.
    /// </summary>
    public virtual IEnumerator LoseGrip()
    {
        if (!(frontSlipAmount <= maxFrontSlip))
        {
            frontSlipAmount -= frontSlipSpeed;
        }
        else
        {
            frontSlipAmount = maxFrontSlip;
        }
        if (!(rearSlipAmount <= maxRearSlip))
        {
            rearSlipAmount -= rearSlipSpeed;
        }
        else
        {
            rearSlipAmount = maxRearSlip;
        }
        slipping = true;
        if (speedInKPH > 30)
            tireSmoke.gameObject.active = true;
        yield return new WaitForEndOfFrame();
        slipping = false;
        tireSmoke.gameObject.active = false;
    }
    /// <summary>
    /// Below its baseline, a slip amount rises by the recovery speed each frame; at or above the
    /// baseline it is set straight to it. With a baseline of 1, a rear value of 0.2 and a recovery
    /// speed of 0.5, the value goes 0.7, then 1.2, then 1.
    /// </summary>
    public virtual void GainGrip()
    {
        if (!(frontSlipAmount >= minFrontSlip))
        {
            frontSlipAmount += frontSlipRecoverySpeed;
        }
        else
        {
            frontSlipAmount = minFrontSlip;
        }
        if (!(rearSlipAmount >= minRearSlip))
        {
            rearSlipAmount += rearSlipRecoverySpeed;
        }
        else
        {
            rearSlipAmount = minRearSlip;
        }
    }
    
    public virtual void Main()
    {
        
    }
}
