/*
 * Turns keyboard input into car actions: Update drives the carEffects component every frame, while
 * FixedUpdate runs C_Update, which picks the car or car4WD component by driveTrain and calls its
 * gear, throttle, brake, reverse, steering and grip methods. Both components are looked up on the
 * same GameObject each call.
 */
using UnityEngine;

[System.Serializable]
public class carControl : MonoBehaviour {

	[Tooltip("0 = RWD, 1 = AWD/4WD, 2 = FWD")]
	public int driveTrain;

	public float updateRate;//Update timer
	private float updateTimer;

	// Use this for initialization
	public virtual void Start () {

	}
	
	// Update is called once per frame
	public virtual void Update () { 

		//Value to hold our components
		var carEffectScript = (carEffects) 
			gameObject.GetComponent (typeof(carEffects));

		// GetKey is true on every frame the key is held, so a new Brake coroutine starts each
		// frame while it stays down.
		if(Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.LeftShift)) {
			StartCoroutine(carEffectScript.Brake());
		}

		if(Input.GetKey(KeyCode.S)) {
			carEffectScript.Reverse();
		}


		if (Input.GetKey (KeyCode.A)) {
			
			// A passes 0 and D passes 1, the same direction codes C_Update uses.
			StartCoroutine(carEffectScript.Turn(0));
		}
		
		if (Input.GetKey (KeyCode.D)) {
			
			StartCoroutine(carEffectScript.Turn(1));
		}
		

		if(Input.GetKey(KeyCode.Space)) {
			StartCoroutine(carEffectScript.rearSlipping());
		}

	}
	
	

	/// <summary>
	/// Input for the drive components is handled in the physics step rather than per frame.
	/// </summary>
	public virtual void FixedUpdate() {
		C_Update();
	}

	public virtual void C_Update() {

		if (driveTrain == 0) {
				var carScript = (car) 
					gameObject.GetComponent (typeof(car));
			
			// Number keys 1 to 5 select the matching gear while held.
			if(Input.GetKey(KeyCode.Alpha1)) {
				carScript.ShiftGear(1);
			}
			
			if(Input.GetKey(KeyCode.Alpha2)) {
				carScript.ShiftGear(2);
			}
			
			if(Input.GetKey(KeyCode.Alpha3)) {
				carScript.ShiftGear(3);
			}
			
			if(Input.GetKey(KeyCode.Alpha4)) {
				carScript.ShiftGear(4);
			}
			
			if(Input.GetKey(KeyCode.Alpha5)) {
				carScript.ShiftGear(5);
			}
			
			if(Input.GetKey(KeyCode.Space)) {
				StartCoroutine(carScript.LoseGrip());
			}
			
			if(Input.GetKey(KeyCode.W)) {
				StartCoroutine(carScript.Accelerate());
			}
			
			if(Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.LeftShift)) {
				StartCoroutine(carScript.Brake());
			}
			
			if(Input.GetKey(KeyCode.S)) {
				StartCoroutine(carScript.Reverse());
			}
			
			
			if (Input.GetKey (KeyCode.A)) {
				StartCoroutine(carScript.Turn(0));
			}
			
			if (Input.GetKey (KeyCode.D)) {
				StartCoroutine(carScript.Turn(1));
			}
			
			
		}
		//AWD/4WD
		if (driveTrain == 1) {
			var carScript = (car4WD) 
				gameObject.GetComponent (typeof(car4WD));
			
			if(Input.GetKey(KeyCode.W)) { 
				StartCoroutine(carScript.Accelerate());
			}
			
			// Here only LeftControl brakes, while the rear-wheel branch also accepts LeftShift.
			if(Input.GetKey(KeyCode.LeftControl)) {
				StartCoroutine(carScript.Brake());
			}
			
			if(Input.GetKey(KeyCode.S)) {
				StartCoroutine(carScript.Reverse());
			}
			
			
			if (Input.GetKey (KeyCode.A)) {
				StartCoroutine(carScript.Turn(0));
			}
			
			if (Input.GetKey (KeyCode.D)) {
				StartCoroutine(carScript.Turn(1));
			}
			
			
			if(Input.GetKey(KeyCode.Space)) {
				StartCoroutine(carScript.LoseGrip());
			}
		}
	}
}
