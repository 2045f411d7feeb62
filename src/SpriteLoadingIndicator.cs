/*
 * Rotates the object by angle degrees about the z axis every duration seconds.
 */
using UnityEngine;

public class SpriteLoadingIndicator : MonoBehaviour {

	public float duration;
	public float angle;

	private float time;


	void Start () {
		time = Time.time;
	}


	void Update () {
		if (Time.time - time >= duration) {
			transform.Rotate(new Vector3(0,0,angle));
			time = Time.time;
		}
	}
}
