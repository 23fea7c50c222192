using UnityEngine;

[System.Serializable]
	public class carComputer : MonoBehaviour {
	string detectableTag;

	[Tooltip ("Should the generated course be shown? (This can end up using *alot* of resources and is best left off unless testing). This only shows points that have been generated while this setting is true.")]
	public bool showGeneratedCourse;

	public GameObject visualPoint;

	public bool sendDebugMessages;

	// hit holds the raycast/hit info from the checkPoint
	public RaycastHit hit;

	[Space(20)]


	public GameObject leftRadarPoint;
	Vector3 leftRadarHitPosition;
	float leftRadarHitDistance;
	float lastLeftRadarHitDistance;

	float leftSideDistance;
	float lastLeftSideDistance;
	int lLCPD; //last left casefile position (d)istance
	int lCPD; //left casefile position (d)istance

	public GameObject rightRadarPoint;
	Vector3 rightRadarHitPosition;
	float rightRadarHitDistance;
	float lastRightRadarHitDistance;
	
	float rightSideDistance;
	float lastRightSideDistance;
	int rLCPD; //last right casefile position (d)istance
	int rCPD; //right casefile position (d)istance


	[Space(20)]
	[Tooltip ("KEEP THIS FALSE UNLESS EDITING RADAR CODE")]
	public bool useAutomatedRadarUpdate;

		// How often to check the side walls 
		[Tooltip ("How often we scan the walls on the left and right (based on distance moved in units, not time passed)")]
		public float sideWallCheckInterval = 3;
		[Tooltip ("How accurate the generated course is in the AI's mind. (Lower = higher)")]
		public float wallEstimateAccuracy = 3; 

	[Space(20)]
	[Header ("Corner Stats and Information")]
	public float leftAverageDifference;
	float leftAddedDifferences;
	int leftNumberOfAddedDifferences;
	
	public float rightAverageDifference;
	float rightAddedDifferences;
	int rightNumberOfAddedDifferences;

	//These variables are used to tweak the value of cornerDegree
	//useful for telling the value of cornerDegree from the driver's
	// perspective
	public float cornerDegreeMultiplier = 1;
	public float cornerDegreeOffset;

    //corner stats preserved in variables whenever the car is in a turn
    public int cornerDegree = 0;
	
	// Use this for initialization
	public virtual void Start () {
		
		leftRadarHitDistance = Vector3.Distance (leftRadarPoint.gameObject.transform.position, leftRadarHitPosition);
		rightRadarHitDistance = Vector3.Distance (rightRadarPoint.gameObject.transform.position, rightRadarHitPosition);
		lastLeftRadarHitDistance = leftRadarHitDistance;
		lastRightRadarHitDistance = rightRadarHitDistance;
		
	}
	
	// Update is called once per frame
	public virtual void Update () {

		carAI carScript = (carAI)
			gameObject.GetComponent(typeof(carAI));

		// The tag is copied from carAI every frame, so scans match whatever carAI currently
		// targets.
		detectableTag = carScript.detectableTag;

		//recalcualtes distances
		leftRadarHitDistance = Vector3.Distance (leftRadarPoint.gameObject.transform.position, leftRadarHitPosition);
		rightRadarHitDistance = Vector3.Distance (rightRadarPoint.gameObject.transform.position, rightRadarHitPosition);

		//automated radar updates when the distance to the last radar hit changes by more than sideWallCheckInterval
		if (useAutomatedRadarUpdate) {

			if (leftRadarHitDistance > 0 && lastLeftRadarHitDistance > 0) {
				if (leftRadarHitDistance >= lastLeftRadarHitDistance - sideWallCheckInterval && leftRadarHitDistance <= lastLeftRadarHitDistance + sideWallCheckInterval) {
				} else {
					LeftRadarScan ();
				} 
			}
			if (rightRadarHitDistance > 0 && lastRightRadarHitDistance > 0) {
				if (rightRadarHitDistance >= lastRightRadarHitDistance - sideWallCheckInterval && rightRadarHitDistance <= lastRightRadarHitDistance + sideWallCheckInterval) {
				} else {
					RightRadarScan ();
				} 
			}
		}


		//temporary for playtesting purposes
		if (Input.GetKeyDown (KeyCode.T)) {
			
			RightRadarScan ();
			
		}
		if (Input.GetKeyDown (KeyCode.R)) {
			
			LeftRadarScan ();
			
		}
		if (Input.GetKeyDown (KeyCode.G)) {
			
			RightRadarScan ();
			LeftRadarScan ();
			
		}
	}

    //FIXED UPDATE////

    public virtual void FixedUpdate () {
	
	}

	//THIS IS WHAT LOOKS FOR RIGHT CORNERS
	public virtual void RightRadarScan () {

		//Updates distance for next corner estimation
		lastRightRadarHitDistance = rightRadarHitDistance;

		//resets rLCPD and rCPD
		rLCPD = 0;
		rCPD = 0;
		rightAddedDifferences = 0;
		rightAverageDifference = 0;
		rightNumberOfAddedDifferences = 0;

		Vector3 casefilePoint = Vector3.zero;
		
		if (Physics.Raycast(rightRadarPoint.gameObject.transform.position, gameObject.transform.forward, out hit, Mathf.Infinity)) {
			if (hit.collider.gameObject.tag == detectableTag) { //Finds what its looking for!

				rightRadarHitPosition = hit.point; //This is where the collider hits!
				rightRadarHitDistance = Vector3.Distance (rightRadarPoint.gameObject.transform.position, rightRadarHitPosition);

				for (int i=0; i < rightRadarHitDistance/wallEstimateAccuracy; i++) {
					//CREATE THIS BLOCKS RAY
					Ray rightRay = new Ray (rightRadarPoint.gameObject.transform.position, gameObject.transform.forward);
					
					//GENERATE THIS BLOCK'S CASEFILE POSITION BASED ON INTERVAL, UPDATE LAST CPD
					rCPD = (int) (rLCPD + sideWallCheckInterval);
					rLCPD = rCPD;
					
					//GET THIS ESTIMATION'S POINT IF CPD IS WITHIN RADAR HIT DISTANCE (end of path)

					if (rCPD < rightRadarHitDistance)
						casefilePoint = rightRay.GetPoint (rCPD);
					else break;

					//CREATE A NEW RAYCAST AND SEE IF IT HITS
					if (Physics.Raycast(casefilePoint, gameObject.transform.right, out hit, Mathf.Infinity)) {
						if (hit.collider.tag == detectableTag) {

							// Heights are dropped so only horizontal separation from the wall
							// counts.
							Vector3 hitPoint = new Vector3 (hit.point.x, 0, hit.point.z);
							Vector3 casePoint = new Vector3 (casefilePoint.x, 0, casefilePoint.z);


							rightSideDistance = Vector3.Distance(hitPoint, casePoint);


							RightDifferences();
							
							if (showGeneratedCourse) {
								var clone = (GameObject) Instantiate(
									visualPoint,
									hit.point,
									Quaternion.identity );
							}

						}
					}
				}

			}
		}

		// Grades the right-side average into cornerDegree at the end of every scan, even when no
		// wall was hit.
		GetCornerDegree (1);
	}
	
	
	
	public virtual void RightDifferences () {

		// Zero or unchanged readings are ignored, so repeated identical samples add nothing to the
		// average.
		if (rightSideDistance > 0 && rightSideDistance != lastRightSideDistance) {
			float temp = rightSideDistance - lastRightSideDistance;
			if (temp < 0) {
				temp *= -1;
			}

				// Jumps of 5 units or more are treated as gaps or outliers and excluded, but still
				// become the new baseline.
				if (temp < 5) {
					rightAddedDifferences += temp;
					rightNumberOfAddedDifferences++;
				
				}
				
				lastRightSideDistance = rightSideDistance;
				
			
			
		}
		
		// Guards the division; with no accepted samples the average stays at the zero set by the
		// scan.
		if (rightNumberOfAddedDifferences > 0)
			rightAverageDifference = rightAddedDifferences/rightNumberOfAddedDifferences;
	}



	//THIS IS WHAT LOOKS FOR LEFT CORNERS
	public virtual void LeftRadarScan () {	

		//Updates distance for next corner estimation
		lastLeftRadarHitDistance = leftRadarHitDistance;
		
		//resets lLCPD and lCPD
		lLCPD = 0;
		lCPD = 0; 
		leftAddedDifferences = 0;
		leftAverageDifference = 0;
		leftNumberOfAddedDifferences = 0;

		Vector3 casefilePoint = Vector3.zero;
		
		if (Physics.Raycast(leftRadarPoint.gameObject.transform.position, gameObject.transform.forward, out hit, Mathf.Infinity)) {
			if (hit.collider.gameObject.tag == detectableTag) { //Finds what its looking for!

				leftRadarHitPosition = hit.point; //This is where the collider hits!
				leftRadarHitDistance = Vector3.Distance (leftRadarPoint.gameObject.transform.position, leftRadarHitPosition);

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
						if (Physics.Raycast(casefilePoint, -gameObject.transform.right, out hit, Mathf.Infinity)) {

							if (hit.collider.tag == detectableTag) {

									Vector3 hitPoint = new Vector3 (hit.point.x, 0, hit.point.z);
									Vector3 casePoint = new Vector3 (casefilePoint.x, 0, casefilePoint.z);
									leftSideDistance = Vector3.Distance(hitPoint, casePoint);
									
									LeftDifferences();
								
									if (showGeneratedCourse) {
										var clone = (GameObject) Instantiate(
											visualPoint,
											hit.point,
											Quaternion.identity );
									}
							
							}
						}
						
					}
				
			}
		}

		GetCornerDegree (0);
	}

	public virtual void LeftDifferences () {

		if (leftSideDistance > 0 && leftSideDistance != lastLeftSideDistance) {
			float temp = leftSideDistance - lastLeftSideDistance;
			if (temp < 0) {
				temp *= -1;
			}
			
			if (sendDebugMessages)
			Debug.Log ("The Left Side Distance is: " + leftSideDistance + " and the Last Left Side Distance is: " + lastLeftSideDistance + ". Therefore the difference between these two distances is " + temp);
			
				if (temp < 5) {
					leftAddedDifferences += temp;
					leftNumberOfAddedDifferences++;
				}
				
				lastLeftSideDistance = leftSideDistance;
				

		}
		
		if (leftNumberOfAddedDifferences > 0)
			leftAverageDifference = leftAddedDifferences/leftNumberOfAddedDifferences;
	}

	//Sets cornerDegree, which tells the car controller how to decelerate when approaching the corner
	public virtual void GetCornerDegree(int turnDir) { //TURN# = 0 THEN TURN LEFT, ELSE IF TURN# = 1 THEN TURN RIGHT


		float x = 0;

		//left
		if (turnDir == 0) { 
			x = leftAverageDifference;
        }

        //right
        if (turnDir == 1) { 
			x = rightAverageDifference;
		}
		

        if (x > ((0.4f + cornerDegreeOffset) * cornerDegreeMultiplier)) {
			if (x > ((0.8f + cornerDegreeOffset) * cornerDegreeMultiplier)) {
				if (x > ((1.2f + cornerDegreeOffset) * cornerDegreeMultiplier)) {
					if (x > ((1.6f + cornerDegreeOffset) * cornerDegreeMultiplier)) {
						if (x > ((2 + cornerDegreeOffset) * cornerDegreeMultiplier)) {
							cornerDegree = 5;
						} else {
							cornerDegree = 4;
						}
					} else {
						cornerDegree = 3;
					}
				} else {
					cornerDegree = 2;
				}
			} else {
				cornerDegree = 1;
			}
		} else if (x < ((0.2f + cornerDegreeOffset) * cornerDegreeMultiplier)) {
			cornerDegree = 10;
		} else {
			cornerDegree = 0;
		}

	}

}
