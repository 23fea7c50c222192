/*
 * On start, sets all three local scale axes to one random integer from minSize to maxSize minus
 * one.
 */
using UnityEngine;

[System.Serializable]
public class treeSizeRandomiser : MonoBehaviour {
	public int minSize = 40;
	public int maxSize = 60;
	private int size;

	void Start () {
		size = Random.Range(minSize, maxSize);
		
		Vector3 scale = gameObject.transform.localScale;
		scale.x = size;
		scale.y = size;
		scale.z = size;
		gameObject.transform.localScale = scale;
	}
}
