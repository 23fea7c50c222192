using UnityEngine;
using System.Collections;

[System.Serializable]
public class carAI2 : MonoBehaviour {
    [Header ("Base values")]

// The tag of the course that the radar detects
	[Tooltip("The tag to scan the course for (what the AI can view)")]
	public string detectableTag;

//This holds whatever the forward radar found
	public RaycastHit hit;

	[Space(20)]
	[Header ("Permissions")]

// Is the AI allowed to move and respond to course problems?
	[Tooltip("Can the AI move?")]
	public bool canMove;

	[Header ("Scanning settings")]
	[Space(20)]
	public GameObject leftRadarPoint;
	public GameObject rightRadarPoint;

	[Space(20)]
	[Header ("Cornering settings")]


	[Tooltip ("The direction the car is going to turn")]
	public int turnDir;
	[Tooltip ("The 'degree' of the corner coming up")]
	public int cornerDegree;

    public virtual void Start()
    {

	}
	

	public virtual void Update () {

	}


	public virtual void ForwardRadar () {
		// Both rays share the car's forward direction and reuse the single hit field, so the right
		// cast overwrites whatever the left cast stored.
		if (Physics.Raycast (leftRadarPoint.gameObject.transform.position, gameObject.transform.forward, out hit, Mathf.Infinity)) {
			if (hit.collider.gameObject.tag == detectableTag) {
			}
		}

		if (Physics.Raycast (rightRadarPoint.gameObject.transform.position, gameObject.transform.forward, out hit, Mathf.Infinity)) {
			if (hit.collider.gameObject.tag == detectableTag) {
			}
		}
		//END of FORWARD RADAR LOOP
	}

	/// <summary>
	/// Runs as a coroutine so the scan can be triggered and its result read a physics step later,
	/// after carComputer has updated cornerDegree.
	/// </summary>
	public virtual IEnumerator GetCornerDegree () {
		var carComputerScript = (carComputer) gameObject.GetComponent (typeof(carComputer));
		// turnDir 0 triggers the right-side scan and 1 the left-side scan; any other value reads
		// cornerDegree without a new scan.
		if (turnDir == 0)
			carComputerScript.RightRadarScan ();
		if (turnDir == 1)
			carComputerScript.LeftRadarScan ();
		yield return new WaitForFixedUpdate ();
		cornerDegree = carComputerScript.cornerDegree;
	}

}
