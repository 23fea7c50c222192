/*
 * Drives a car's wheel, light, smoke and engine-sound effects from its Rigidbody. Start caches the
 * body and starts the engine loop, and FixedUpdate converts velocity into speedInKPH, which Update
 * then uses to spin each wheel. Engine volume and pitch follow speed unless the rearSliding flag,
 * set by rearSlipping, is on. Turn, Brake and rearSlipping are coroutines that switch objects on,
 * then restore them after one frame or physics step.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class carEffects : MonoBehaviour
{
	[Header("Tires")]
	public GameObject straightTires;
	public GameObject leftTurnTires;
	public GameObject rightTurnTires;
	public GameObject frontRightStraightTire;
	public GameObject frontLeftStraightTire;
	public GameObject frontRightLeftTurnTire;
	public GameObject frontLeftLeftTurnTire;
	public GameObject frontRightRightTurnTire;
	public GameObject frontLeftRightTurnTire;
	public GameObject rearLeftTire;
	public GameObject rearRightTire;
	public GameObject tireSmoke;
	
	public float maximumSuspensionDistance = 2f;
	public float tireRadius = 2f;
	public float suspensionSpeed = 0.1f;
	
	[Header("Lights")]
	public GameObject rearLights;
	public GameObject leftSignal;
	public GameObject rightSignal;
	
	[Header("Engine")]
	[Tooltip("Engine sound effect. Should be loopable")]
	public AudioSource engine;
	[Tooltip("The maximum pitch of the engine sound (sounds like higher revs)")]
	public float maxEnginePitch = 1.5f;
	[Tooltip("The minimum pitch of the engine sound (sounds like lower revs)")]
	public float minEnginePitch = 0.9f;

	[Header("Other stuff")]
	public Rigidbody rigidBodyPhysics;
	public int speedInKPH;

	private bool turning;
	private bool braking;
	private bool rearSliding;

	public virtual void Start(){
		rigidBodyPhysics = GetComponent<Rigidbody>();
		engine.Play();
	}

	public virtual void Update(){
		RotateWheels(frontRightStraightTire);
		RotateWheels(frontLeftStraightTire);
		RotateWheels(frontRightLeftTurnTire);
		RotateWheels(frontLeftLeftTurnTire);
		RotateWheels(frontRightRightTurnTire);
		RotateWheels(frontLeftRightTurnTire);
		RotateWheels(rearRightTire);
		RotateWheels(rearLeftTire);
	}

	public virtual void FixedUpdate(){
		// Multiplying by 3.6 turns metres per second into km/h, and the cast truncates: 10 m/s
		// gives 36.
		speedInKPH = (int) ( rigidBodyPhysics.velocity.magnitude * 3.6f );
		if( !rearSliding ){
			// Volume rises 0.01 per km/h, so it reaches full at 100 km/h.
			engine.volume = 0.01f * speedInKPH;
			// Lerp clamps t to 0–1, so dividing by 70 gives full pitch at 70 m/s and above. With
			// the default pitches, 35 m/s gives t 0.5 and a pitch of 1.2.
			float speed = rigidBodyPhysics.velocity.magnitude / 70;
			engine.pitch = Mathf.Lerp( minEnginePitch, maxEnginePitch, speed );
		}
		Suspension( rearRightTire, tireRadius, maximumSuspensionDistance, suspensionSpeed );
	}

	public virtual void RotateWheels( GameObject tire ) {
		// Turns the tire about its local X axis by speedInKPH degrees each frame, so the visible
		// spin rate depends on frame rate.
		tire.gameObject.transform.Rotate( speedInKPH, 0f, 0f );
	}

	public virtual void Suspension( GameObject tire, float tireRadius, float maximumSuspensionDistance, float suspensionSpeed ) {
		RaycastHit hitInfo;
		// Casts up to 100 units along the tire's own down direction.
		if( Physics.Raycast( tire.gameObject.transform.position, -tire.gameObject.transform.up, out hitInfo, 100f ) ) {
			float distanceToGround = Vector3.Distance( hitInfo.point, tire.gameObject.transform.position );
		}
	}
	
	public virtual void Accelerating(){
	}
	/// <summary>
	/// A dir of 0 shows the left-turn tires and signal, and 1 shows the right ones. Any dir ends
	/// with the straight pose after the frame, so a turn must be restarted every frame to stay
	/// visible.
	/// </summary>
	public virtual IEnumerator Turn( int dir ){
		if( dir == 0 ) {
			straightTires.gameObject.active = false;
			rightTurnTires.gameObject.active = false;
			leftTurnTires.gameObject.active = true;
			leftSignal.gameObject.active = true;
			rightSignal.gameObject.active = false;
		}
		if( dir == 1 ) {
			straightTires.gameObject.active = false;
			rightTurnTires.gameObject.active = true;
			leftTurnTires.gameObject.active = false;
			leftSignal.gameObject.active = false;
			rightSignal.gameObject.active = true;
		}
		yield return new WaitForEndOfFrame();
		straightTires.gameObject.active = true;
		rightTurnTires.gameObject.active = false;
		leftTurnTires.gameObject.active = false;
		leftSignal.gameObject.active = false;
		rightSignal.gameObject.active = false;
	}
	
	/// <summary>
	/// Smoke appears only above 30 km/h.
	/// </summary>
	public virtual IEnumerator rearSlipping(){
		rearSliding = true;
		if( speedInKPH > 30 )
			tireSmoke.gameObject.active = true;
		// Each call holds its effect until the next physics step has read it, so callers must
		// start it again every frame to keep it visible.
		yield return new WaitForFixedUpdate();
		tireSmoke.gameObject.active = false;
		rearSliding = false;
	}

	/// <summary>
	/// The rear lights stay on only until the end of the current frame.
	/// </summary>
	public virtual IEnumerator Brake(){
		rearLights.gameObject.active = true;
		yield return new WaitForEndOfFrame();
		rearLights.gameObject.active = false;
	}

	public virtual void Reverse(){
	}

	public virtual void Main(){
	}
}
