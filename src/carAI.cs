/*
 * Steers an AI car by raycasting forward, diagonally and sideways from two radar points, turning
 * the last tagged hits into wall distances and starting the car component's one-frame commands.
 * Each FixedUpdate runs the radars, then the distance and turn-direction calculations that read
 * their results, and then chooses between reversing, straight driving and cornering before issuing
 * accelerate, brake, turn, drift or reverse. Update turns the car's reported speed into the turn
 * and drift trigger distances that FixedUpdate compares with distanceToWall. A timed coroutine
 * asks the carComputer component for a corner degree, which selects the cornering speed; a degree
 * of 10 counts as a straight.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class carAI : MonoBehaviour
{
    
    /// <summary>
    /// Only hits on colliders with this tag update the radar positions; other hits are ignored and
    /// the previous position is kept.
    /// </summary>
    public string detectableTag;
    public string layerTag;
    /// <summary>
    /// Shared by every raycast, so it holds only the most recent one.
    /// </summary>
    public RaycastHit hit;
    public bool canMove;
    public bool useSidePrevention;
    [Header("Radar Variables")]
    public GameObject leftRadarPoint;
    /// <summary>
    /// Hit positions stay at the world origin until a ray first finds a tagged collider, so early
    /// distances are measured to the origin.
    /// </summary>
    private Vector3 leftRadarHitPosition;
    private float leftRadarHitDistance;
    private Vector3 leftSidewaysRadarHitPosition;
    private float leftSidewaysRadarHitDistance;
    private Vector3 leftDiagonalRadarHitPosition;
    private float leftDiagonalRadarHitDistance;
    public GameObject rightRadarPoint;
    private Vector3 rightRadarHitPosition;
    private float rightRadarHitDistance;
    private Vector3 rightSidewaysRadarHitPosition;
    private float rightSidewaysRadarHitDistance;
    private Vector3 rightDiagonalRadarHitPosition;
    private float rightDiagonalRadarHitDistance;
    public GameObject leftRadarHitPointVisual;
    public GameObject rightRadarHitPointVisual;
    public GameObject leftSidewaysRadarHitPointVisual;
    public GameObject rightSidewaysRadarHitPointVisual;
    public GameObject leftDiagonalRadarHitPointVisual;
    public GameObject rightDiagonalRadarHitPointVisual;
    [Header("Angles and distances")]
    public float angle;
    private float hypotenuse;
    private float opposite;
    public float distanceToWall;
    private float widthOfCurrentSection;
    private float distanceFromEachSideToMiddle;
    /// <summary>
    /// 0 when the left forward ray reaches farther and 1 otherwise; it picks both the turn
    /// direction and which scan carComputer runs.
    /// </summary>
    private int turnDir;
    public int speedInKPH;
    public int desiredSpeed;
    [Header("AI Settings")]
    [Tooltip("How far ahead the AI can see (This can be changed relative to the skill of the AI)")]
    public int foreSight;
    [Tooltip("How far away the AI will try to follow a (very) basic racing line")]
    public int racingLineAccuracy = 30;
    [Tooltip("How accurate the AI controls it's speed (how close it stays to it's desired speed)")]
    public int pedalControl = 10;
    [Tooltip("How fast the AI will try to go on a straightaway. Set to a very high value to simply go as fast as possible")]
    public int maxStraightawaySpeed = 100;
    [Header("AI Cornering Settings"), Tooltip("Multiplies the cornering speed for faster but dirtier cornering"), Space]
    public float cornerSpeedMultiplier = 1;
    public float positionMultiplier = 1;
    public float stateMultiplier = 1;
    public float roadWidthMultiplier = 1;
    /// <summary>
    /// Base cornering speed for each corner degree from 0 to 5, scaled by the multipliers to give
    /// maxCorneringSpeed.
    /// </summary>
    public int cornerDegreeZeroSpeed;
    public int cornerDegreeOneSpeed;
    public int cornerDegreeTwoSpeed;
    public int cornerDegreeThreeSpeed;
    public int cornerDegreeFourSpeed;
    public int cornerDegreeFiveSpeed;
    /// <summary>
    /// Speed target while cornering; it starts at 45 and is replaced once a corner degree from 0 to
    /// 5 is seen.
    /// </summary>
    private int maxCorneringSpeed = 45;
    public float cornerUpdateRate = 1;
    public float cornerUpdateTimer;
    [Header("Distance and detection settings"), Space]
    public int turnDistanceCalculator;
    public int maxTurnDistance;
    public int minTurnDistance;
    public int turnDistance;
    private bool hasGotCornerDegree;
    public int cornerDegree;
    [Tooltip("If true the drift distance will be seperate from the turn distance. If false the drift distance will be equal to the turn distance."), Space]
    public bool useIndividualAdaptiveDriftDistance = true;
    private bool useDrift;
    private float extraDriftTime;
    public int driftDistanceCalculator;
    public int maxDriftDistance;
    public int minDriftDistance;
    public int driftDistance;
    [Tooltip("How much distance the car will try to keep between itself and the walls")]
    public float sideSpace = 3.5F;
    [Tooltip("If the turn angle ahead is smaller than this we assume that we are on a straightaway"), Space]
    public int maxStraightawayAngle = 15;
    public bool accelerate = true;
    public virtual void Start()
    {
        
    }

    public virtual void Update()
    {
        car script = (car)gameObject.GetComponent(typeof(car));
        // Section width is the car's collider width plus both side gaps, and the middle distance
        // is the average gap, so a width of 2 with gaps of 3 and 5 gives 10 and 4.
        widthOfCurrentSection = gameObject.GetComponent<BoxCollider>().size.x + rightSidewaysRadarHitDistance + leftSidewaysRadarHitDistance;
        distanceFromEachSideToMiddle = (widthOfCurrentSection - gameObject.GetComponent<BoxCollider>().size.x) / 2;
        speedInKPH = script.speedInKPH;
        // km/h over 3.6 is m/s: 72 km/h is 20 m/s, and with a calculator of 40 the blend is 0.5,
        // halfway between the minimum and maximum turn distance. Lerp clamps the blend, so faster
        // cars stay at the maximum.
        float calculateTurnDistance = (speedInKPH / 3.6f) / turnDistanceCalculator;
        turnDistance = (int)Mathf.Lerp(minTurnDistance, maxTurnDistance, calculateTurnDistance);
        float calculateDriftDistance = (speedInKPH / 3.6f) / driftDistanceCalculator;
        // When this is off, drift starts at the same distance as turning, so every corner entered
        // under turnDistance also loses grip.
        if (useIndividualAdaptiveDriftDistance)
            driftDistance = (int)Mathf.Lerp(minDriftDistance, maxDriftDistance, calculateDriftDistance);
        else
            driftDistance = turnDistance;
    }

	public virtual void FixedUpdate ()
	{
		// Order matters: the radars store hit points, CalculateDistances turns them into
		// distances, and TurnCalculations reads those distances.
		ForwardRadar();
		DiagonalRadar();
		SidewaysRadar();
        CalculateDistances();
        TurnCalculations();
		// Throttles corner queries; with a cornerUpdateRate of 1, a new GetCornerDegree starts at
		// most about once a second.
		if (!(Time.time <= cornerUpdateTimer))
        {
            cornerUpdateTimer = Time.time + cornerUpdateRate;
            StartCoroutine(GetCornerDegree());
        }
        if (canMove)
        {
            car script = (car)gameObject.GetComponent(typeof(car));
            // When both forward hits are under 0.25 units away and speed is under 25 km/h, the car
            // reverses and no other command runs this step.
            if (!(leftRadarHitDistance >= 0.25f) && !(rightRadarHitDistance >= 0.25f) && speedInKPH < 25)
                StartCoroutine(script.Reverse());
            else
            {
            // The q key adds an extra accelerate on top of the AI's own pedal decision.
            if (Input.GetKey("q"))
                StartCoroutine(script.Accelerate());
            // Pedal band: with desiredSpeed 100 and pedalControl 10, the car accelerates up to
            // 110, coasts from 111 to 120 and brakes above 120.
            if (speedInKPH <= desiredSpeed + pedalControl)
                StartCoroutine(script.Accelerate());
            else if (speedInKPH > desiredSpeed + (pedalControl * 2))
                StartCoroutine(script.Brake());
            if (cornerDegree == 10)
            {
                desiredSpeed = maxStraightawaySpeed;
                // Side correction runs only when the average side gap exceeds sideSpace. It steers
                // away from any side whose gap is under sideSpace, and both calls can run in the
                // same step.
                if (useSidePrevention && !(distanceFromEachSideToMiddle <= sideSpace))
                {
                    if (!(rightSidewaysRadarHitDistance >= sideSpace))
                        CallTurn(0);
                    if (!(leftSidewaysRadarHitDistance >= sideSpace))
                        CallTurn(1);
                }
                hasGotCornerDegree = false;
            }
            else if (!(distanceToWall >= turnDistance))
            {
                // Cornering starts once the nearest forward hit is closer than turnDistance. The
                // speed target uses maxCorneringSpeed as the previous step left it, because the
                // update below runs afterwards.
                desiredSpeed = maxCorneringSpeed;
                CallTurn(turnDir);
                // Inside driftDistance the car also loses grip for this frame.
                if (!(distanceToWall >= driftDistance))
                    StartCoroutine(script.LoseGrip());
                // Degrees other than 0 to 5 leave maxCorneringSpeed unchanged. For example, a base
                // speed of 40 with positionMultiplier 0.5 and the other multipliers at 1 gives 20.
                if (cornerDegree == 0)
                    maxCorneringSpeed = (int)(cornerDegreeZeroSpeed * positionMultiplier * stateMultiplier * roadWidthMultiplier * cornerSpeedMultiplier);
                if (cornerDegree == 1)
                    maxCorneringSpeed = (int)(cornerDegreeOneSpeed * positionMultiplier * stateMultiplier * roadWidthMultiplier * cornerSpeedMultiplier);
                if (cornerDegree == 2)
                    maxCorneringSpeed = (int)(cornerDegreeTwoSpeed * positionMultiplier * stateMultiplier * roadWidthMultiplier * cornerSpeedMultiplier);
                if (cornerDegree == 3)
                    maxCorneringSpeed = (int)(cornerDegreeThreeSpeed * positionMultiplier * stateMultiplier * roadWidthMultiplier * cornerSpeedMultiplier);
                if (cornerDegree == 4)
                    maxCorneringSpeed = (int)(cornerDegreeFourSpeed * positionMultiplier * stateMultiplier * roadWidthMultiplier * cornerSpeedMultiplier);
                if (cornerDegree == 5)
                    maxCorneringSpeed = (int)(cornerDegreeFiveSpeed * positionMultiplier * stateMultiplier * roadWidthMultiplier * cornerSpeedMultiplier);
            }
            else
                desiredSpeed = maxStraightawaySpeed;
            }
        }
    }

    /// <summary>
    /// turnDir 0 calls RightRadarScan and turnDir 1 calls LeftRadarScan; cornerDegree is copied
    /// from carComputer only after the frame ends.
    /// </summary>
    public virtual IEnumerator GetCornerDegree()
    {
        var carComputerScript = (carComputer)gameObject.GetComponent(typeof(carComputer));
        if (turnDir == 0)
            carComputerScript.RightRadarScan();
        if (turnDir == 1)
            carComputerScript.LeftRadarScan();
        yield return new WaitForEndOfFrame();
        cornerDegree = carComputerScript.cornerDegree;
        hasGotCornerDegree = true;
    }

    /// <summary>
    /// Steers only while positionMultiplier is nonzero and the gap on the checked side is over 30
    /// percent of sideSpace, which is 1.05 for 3.5. A gap under 4 halves positionMultiplier,
    /// lowering the next cornering speed. This method sets it only to 0.5 or 1, so a value of 0 set
    /// in the inspector stops all turning.
    /// </summary>
    public virtual void CallTurn(int dir)
    {
        car script = (car)gameObject.GetComponent(typeof(car));
        if (dir == 0 && positionMultiplier != 0 && !(leftSidewaysRadarHitDistance <= sideSpace - (sideSpace * 0.7f)))
        {
            if (!(leftSidewaysRadarHitDistance >= 4))
                positionMultiplier = 0.5f;
            else
                positionMultiplier = 1;
            StartCoroutine(script.Turn(0));
        }
        if (dir == 1 && positionMultiplier != 0 && !(rightSidewaysRadarHitDistance <= sideSpace - (sideSpace * 0.7f)))
        {
            if (!(rightSidewaysRadarHitDistance >= 4))
                positionMultiplier = 0.5f;
            else
                positionMultiplier = 1;
            StartCoroutine(script.Turn(1));
        }
    }
    public virtual void ForwardRadar()
    {
        // Forward rays are limited to foreSight; a miss or an untagged hit leaves the old position
        // and marker in place.
        if (Physics.Raycast(leftRadarPoint.gameObject.transform.position, this.gameObject.transform.forward, out hit, foreSight) && (hit.collider.gameObject.tag == detectableTag))
        {
            leftRadarHitPosition = hit.point;
            leftRadarHitPointVisual.gameObject.transform.position = hit.point;
        }
        if (Physics.Raycast(rightRadarPoint.gameObject.transform.position, this.gameObject.transform.forward, out hit, foreSight) && (hit.collider.gameObject.tag == detectableTag))
        {
            rightRadarHitPosition = hit.point;
            rightRadarHitPointVisual.gameObject.transform.position = hit.point;
        }
    }
    public virtual void DiagonalRadar()
    {
        // forward minus right, normalized, points 45 degrees to the left in the car's plane; these
        // rays and the sideways ones have no length limit.
        var diagonalRadarLeft = (this.gameObject.transform.forward - this.gameObject.transform.right).normalized;
        if (Physics.Raycast(leftRadarPoint.gameObject.transform.position, diagonalRadarLeft, out hit) && (hit.collider.gameObject.tag == detectableTag))
        {
            leftDiagonalRadarHitPosition = hit.point;
            leftDiagonalRadarHitPointVisual.gameObject.transform.position = hit.point;
        }

        var diagonalRadarRight = (this.gameObject.transform.forward + this.gameObject.transform.right).normalized;
        if (Physics.Raycast(rightRadarPoint.gameObject.transform.position, diagonalRadarRight, out hit) && (hit.collider.gameObject.tag == detectableTag))
        {
            rightDiagonalRadarHitPosition = hit.point;
            rightDiagonalRadarHitPointVisual.gameObject.transform.position = hit.point;
        }
    }
    public virtual void SidewaysRadar()
    {
        if (Physics.Raycast(leftRadarPoint.gameObject.transform.position, -this.gameObject.transform.right, out hit) && (hit.collider.gameObject.tag == detectableTag))
        {
            leftSidewaysRadarHitPosition = hit.point;
            leftSidewaysRadarHitPointVisual.gameObject.transform.position = hit.point;
        }
        if (Physics.Raycast(rightRadarPoint.gameObject.transform.position, this.gameObject.transform.right, out hit) && (hit.collider.gameObject.tag == detectableTag))
        {
            rightSidewaysRadarHitPosition = hit.point;
            rightSidewaysRadarHitPointVisual.gameObject.transform.position = hit.point;
        }
    }
    public virtual void CalculateDistances()
    {
        // Each distance runs from the radar point's current position to the last stored hit, so a
        // stale hit still gives a distance that changes as the car moves.
        leftRadarHitDistance = Vector3.Distance(leftRadarPoint.gameObject.transform.position, leftRadarHitPosition);
        leftSidewaysRadarHitDistance = Vector3.Distance(leftRadarPoint.gameObject.transform.position, leftSidewaysRadarHitPosition);
        leftDiagonalRadarHitDistance = Vector3.Distance(leftRadarPoint.gameObject.transform.position, leftDiagonalRadarHitPosition);

        rightRadarHitDistance = Vector3.Distance(rightRadarPoint.gameObject.transform.position, rightRadarHitPosition);
        rightSidewaysRadarHitDistance = Vector3.Distance(rightRadarPoint.gameObject.transform.position, rightSidewaysRadarHitPosition);
        rightDiagonalRadarHitDistance = Vector3.Distance(rightRadarPoint.gameObject.transform.position, rightDiagonalRadarHitPosition);

        // Keeps the smaller (nearer) of the two forward distances.
        if (!(rightRadarHitDistance >= leftRadarHitDistance))
            distanceToWall = rightRadarHitDistance;
        else
            distanceToWall = leftRadarHitDistance;

        // The gap between the two forward hit points, used by TurnCalculations.
        hypotenuse = Vector3.Distance(leftRadarHitPosition, rightRadarHitPosition);
    }
    /// <summary>
    /// opposite is the difference between the two forward distances, and the car turns toward the
    /// side whose ray reaches farther; equal distances pick 1. For example, left 20 and right 14
    /// give turnDir 0 and an opposite of 6, and hit points 10 apart give acos(0.6), about 53
    /// degrees.
    /// </summary>
    public virtual void TurnCalculations()
    {
        if (!(leftRadarHitDistance <= rightRadarHitDistance))
        {
            opposite = leftRadarHitDistance - rightRadarHitDistance;
            turnDir = 0;
        }
        else
        {
            opposite = rightRadarHitDistance - leftRadarHitDistance;
            turnDir = 1;
        }
        angle = Mathf.Acos(opposite / hypotenuse) * Mathf.Rad2Deg;
    }
    
    public virtual void Main()
    {
        
    }
}
