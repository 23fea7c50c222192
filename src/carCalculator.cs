using UnityEngine;

[System.Serializable]
public class carCalculator : MonoBehaviour {
	public string detectableTag;
	public RaycastHit hit;
	// Is the AI allowed to move and respond to course problems?
	public bool canMove;


	[Tooltip ("Should the generated course be shown? (This can end up using *alot* of resources and is best left off unless testing). This only shows points that have been generated while this setting is true.")]
	public bool showGeneratedCourse;

	public GameObject leftRadarPoint;
	Vector3 leftRadarHitPosition;
	float leftRadarHitDistance;
	float lastLeftRadarHitDistance;
	public float leftTotalDistance;

	int lLCPD; //last left casefile position (d)istance
	int lCPD; //left casefile position (d)istance

	public GameObject rightRadarPoint;
	Vector3 rightRadarHitPosition;
	float rightRadarHitDistance;
	float lastRightRadarHitDistance;
	public float rightTotalDistance;
	
	int rLCPD; //last right casefile position (d)istance
	int rCPD; //right casefile position (d)istance

	public Ray leftRay;


// How often to check the side walls 
	[Tooltip ("How often we scan the walls on the left and right (based on distance moved in units, not time passed)")]
	public float sideWallCheckInterval = 3;
	[Tooltip ("How accurate the generated course is in the AI's mind. (Lower = higher)")]
	public float wallEstimateAccuracy = 3; 

    public float distanceToWall;

	public int turnDir;

	public GameObject leftRadarHitPointVisual;
	public GameObject rightRadarHitPointVisual;
	
	[Tooltip ("How far ahead the AI can see (This can be changed relative to the skill of the AI)")]
	[Header ("AI Abilities")]
	public int foreSight;
	[Tooltip ("How much distance the car will try to keep between itself and the walls")]
	public float sideSpace = 3.5f;

//Driving Assist stuff
    [Space(20)]
    public int driftAngle;
	public int driftDistance;
    public float forwardTurnDistance;
    public float sidewaysTurnDistance;
    public float overallTurnDistance;

    public int limiter;

	public float angle;
    float opposite; //sideways
	float hypotenuse; //forwardsBeforeTurn

//Corner STATS
public bool cornerAhead;
public float cornerDegree;
public float cornerCutoff;


	public virtual void Start () {

		// Distances must exist before the "last" values are seeded; otherwise the first Update
		// would compare against zero and skip the rescan check.
		CalculateDistances ();

		lastLeftRadarHitDistance = leftRadarHitDistance;
		lastRightRadarHitDistance = rightRadarHitDistance;

	}
	
	
	public virtual void Update () {

		CalculateDistances ();


		// A zero distance means no hit position has been recorded yet, so the interval comparison
		// is skipped until both readings exist.
		if (leftRadarHitDistance > 0 && lastLeftRadarHitDistance > 0) {
			// Rescans only when the forward distance has moved outside plus or minus
			// sideWallCheckInterval; with the default 3, a last reading of 20 tolerates 17 to 23.
			if (leftRadarHitDistance >= lastLeftRadarHitDistance - sideWallCheckInterval && leftRadarHitDistance <= lastLeftRadarHitDistance + sideWallCheckInterval) {
			} else {
			LeftRadarScan ();
			} 
		}
		if (rightRadarHitDistance > 0 && lastRightRadarHitDistance > 0) {
			if (rightRadarHitDistance >= lastRightRadarHitDistance - sideWallCheckInterval && rightRadarHitDistance <= lastRightRadarHitDistance + sideWallCheckInterval) {
			} else {
			RightRadarScan (1);
			} 
		}

	}

//FixedUpdate

public virtual void FixedUpdate () {
		if (canMove) {
			var carScript = (car) gameObject.GetComponent(typeof(car));

			// Grip is lost only while moving, when the wall angle exceeds driftAngle and the
			// nearer wall is closer than driftDistance; this is started every physics step the
			// condition holds.
			if (angle > driftAngle && distanceToWall < driftDistance) {
			StartCoroutine(carScript.LoseGrip());
			}
		}

	}

	//THIS IS WHAT LOOKS FOR RIGHT CORNERS
	public virtual void RightRadarScan (int x) {

		//Updates distance for next corner estimation
		lastRightRadarHitDistance = rightRadarHitDistance;

		//resets rLCPD and rCPD
		rLCPD = 0;
		// Offsets and the running total restart from zero on every scan, so rightTotalDistance
		// reflects only this pass.
		rCPD = 0;
		rightTotalDistance = 0;

		Vector3 casefilePoint = Vector3.zero;

		if (Physics.Raycast(rightRadarPoint.gameObject.transform.position, gameObject.transform.forward, out hit, foreSight)) {
			if (hit.collider.gameObject.tag == detectableTag) { //Finds what its looking for!

				rightRadarHitPosition = hit.point; //This is where the collider hits!
				rightRadarHitDistance = Vector3.Distance (rightRadarPoint.gameObject.transform.position, rightRadarHitPosition);
		    	rightRadarHitPointVisual.gameObject.transform.position = hit.point; 

					// The number of samples is the forward hit distance divided by
					// wallEstimateAccuracy, and the loop stops at the first sample past the hit;
					// for example 31 / 3 gives 10 side casts.
					for (int i=0; i < rightRadarHitDistance/wallEstimateAccuracy; i++) {
						//CREATE THIS BLOCKS RAY
						Ray rightRay = new Ray (rightRadarPoint.gameObject.transform.position, gameObject.transform.forward);

						//GENERATE THIS BLOCK'S CASEFILE POSITION BASED ON INTERVAL, UPDATE LAST CPD
						rCPD = (int) (rLCPD + sideWallCheckInterval);
						// Offsets step by sideWallCheckInterval truncated to int, so with 3 the
						// samples sit 3, 6, 9 units ahead of the radar point.
						rLCPD = rCPD;

						//GET THIS ESTIMATION'S POINT IF CPD IS WITHIN RADAR HIT DISTANCE (end of path)

					if (rCPD < rightRadarHitDistance)
						casefilePoint = rightRay.GetPoint (rCPD);
					else break;

						

						//CREATE A NEW RAYCAST AND SEE IF IT HITS
						if (Physics.Raycast(casefilePoint, gameObject.transform.right, out hit, foreSight)) {
							if (hit.collider.tag == detectableTag) {

								float sideDistance = Vector3.Distance (hit.point, casefilePoint);

								// Sums the sideways gaps to the wall; a larger total than the
								// opposite side suggests the open side of a corner.
								rightTotalDistance += sideDistance;


								// Compared against the left total from the latest left scan, which
								// may be older than this pass.
								if (rightTotalDistance > leftTotalDistance) {
									CornerDecision ();
								}


								if (showGeneratedCourse) {
									var clone = (GameObject) Instantiate(
										rightRadarHitPointVisual,
										hit.point,
										Quaternion.identity );
								}
							
							}
						}

				}

			}
		}

		}
	//END of public virtual void RightRadarScan ()



	public virtual void LeftRadarScan () {

		//Updates distance for next corner estimation
		lastLeftRadarHitDistance = leftRadarHitDistance;
		
		//resets lLCPD and lCPD
		lLCPD = 0;
		lCPD = 0; 
		leftTotalDistance = 0;

		Vector3 casefilePoint = Vector3.zero;

		if (Physics.Raycast(leftRadarPoint.gameObject.transform.position, gameObject.transform.forward, out hit, foreSight)) {
			if (hit.collider.gameObject.tag == detectableTag) { //Finds what its looking for!

				leftRadarHitPosition = hit.point; //This is where the collider hits!
				leftRadarHitDistance = Vector3.Distance (leftRadarPoint.gameObject.transform.position, leftRadarHitPosition);
				
				leftRadarHitPointVisual.gameObject.transform.position = hit.point;

				for (int i=0; i < leftRadarHitDistance/wallEstimateAccuracy; i++) {
					//CREATE THIS BLOCKS RAY
					Ray leftRay = new Ray (leftRadarPoint.gameObject.transform.position, gameObject.transform.forward);
					
					//GENERATE THIS BLOCK'S CASEFILE POSITION BASED ON INTERVAL, UPDATE LAST CPD
					lCPD = (int) (lLCPD + sideWallCheckInterval);
					lLCPD = lCPD;

					//GET THIS ESTIMATION'S POINT IF CPD IS WITHIN RADAR HIT DISTANCE (end of path)

					if (lCPD < leftRadarHitDistance)
						casefilePoint = leftRay.GetPoint (lCPD);
					else break;
					
					//CREATE A NEW RAYCAST AND SEE IF IT HITS
					if (Physics.Raycast(casefilePoint, -gameObject.transform.right, out hit, foreSight)) {
						
						if (hit.collider.tag == detectableTag) {
							
							
							float sideDistance = Vector3.Distance (hit.point, casefilePoint);
							
							leftTotalDistance += sideDistance;


								if (leftTotalDistance > rightTotalDistance) {
									CornerDecision ();
								}

							
							if (showGeneratedCourse) {
								var clone = (GameObject) Instantiate(
									leftRadarHitPointVisual,
									hit.point,
									Quaternion.identity );
							}

						}

					}
					
				}

			}
		}

	}
	//END of LeftRadarScan ();

public virtual void CornerDecision () {
	// Logs only when the stored turnDir and the matching side's total past cornerCutoff agree.
	if (turnDir == 0 && leftTotalDistance > cornerCutoff) {

			Debug.Log ("Left corner ahead");
		}
		if (turnDir == 1 && rightTotalDistance > cornerCutoff) {

			Debug.Log ("Right corner ahead");
		}
	}



	public virtual void CallTurn (int dir) {
		var carScript = (car) gameObject.GetComponent(typeof(car));

		if (dir == 0) {
			StartCoroutine(carScript.Turn(0));
		}

		if (dir == 1) {
			StartCoroutine(carScript.Turn(1));
		}
	}




	public virtual void CalculateDistances () {
		leftRadarHitDistance = Vector3.Distance (leftRadarPoint.gameObject.transform.position,
		                                         leftRadarHitPosition);
		rightRadarHitDistance = Vector3.Distance (rightRadarPoint.gameObject.transform.position,
		                                          rightRadarHitPosition);

		// The distance between the two forward hit points serves as the hypotenuse for the angle
		// below.
		hypotenuse = Vector3.Distance (leftRadarHitPosition, rightRadarHitPosition);


		//CHECK WHICH ONE IS CLOSER AND THEN SOHCAHTOA
		if (rightRadarHitDistance < limiter && leftRadarHitDistance < limiter) { 

			//logic for choosing direction of turn and what distances to use for sohcahtoa

			if (rightRadarHitDistance < leftRadarHitDistance) //rightRadarHitDistance is the shorter distance
				//so use that as the constant DISTANCE FROM WALL, AND leftRadarHitDistance # as new opposite
			{
				distanceToWall = rightRadarHitDistance;
				// Difference between the far and near wall readings; e.g. 12 and 8 give an
				// opposite of 4.
				opposite = leftRadarHitDistance - rightRadarHitDistance;
				//*****TURN LEFT
				turnDir = 0;
			} else //leftRadarHitDistance is the shorter distance
				//so use it and rightRadarHitDistance subtracted from it as new opposite
				{
				distanceToWall = leftRadarHitDistance;
				opposite = rightRadarHitDistance - leftRadarHitDistance;
				//*****TURN RIGHT
				turnDir = 1;
				}

		} else turnDir = 2; //no turning
		
		// Acos needs opposite / hypotenuse within -1..1; outside that, or with a zero hypotenuse,
		// angle becomes NaN and the drift test fails.
		angle = Mathf.Acos (opposite / hypotenuse) * Mathf.Rad2Deg;
	}
}
