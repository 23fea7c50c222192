/*
 * Each frame pushes the Rigidbody forward by accelerationSpeed and, while Space is held, yaws it
 * at turnSpeed degrees per second.
 */
using UnityEngine;

[System.Serializable]
public class CarDriver : MonoBehaviour {
	public Rigidbody rigidBodyPhysics;
	public int accelerationSpeed = 100;
    private Vector3 eulerAngleVelocity;
	public float turnSpeed = 30;
	
	void Start () {
	 	rigidBodyPhysics = GetComponent<Rigidbody>();
	}
	
	void Update () {
		     rigidBodyPhysics.AddForce(transform.forward*accelerationSpeed);
		
    	if (Input.GetKey(KeyCode.Space))
    	eulerAngleVelocity = new Vector3(0, turnSpeed, 0);
    	else
    	eulerAngleVelocity = new Vector3(0, 0, 0);
    	
    	// Multiplying by Time.deltaTime keeps turning frame-rate independent: 30 at 60 fps rotates
    	// 0.5 degrees per frame.
    	Quaternion deltaRotation = Quaternion.Euler(eulerAngleVelocity * Time.deltaTime);
    	rigidBodyPhysics.MoveRotation(rigidBodyPhysics.rotation * deltaRotation);
	}
}
