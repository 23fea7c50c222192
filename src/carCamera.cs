/*
 * Camera component stub: stores a target and physics field, no behaviour.
 */
using UnityEngine;

[System.Serializable]
public class carCamera : MonoBehaviour {

	public GameObject target;

	public object physics;

	public virtual void Start() {
		
	}

	public virtual void Update() {

	}


}
