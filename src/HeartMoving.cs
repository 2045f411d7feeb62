/*
 * Flies the object through its CharacterController at 4 units per second along its forward axis,
 * starting in a random direction in the XY plane. After half a second it turns each frame toward
 * the object named ToPoint, so it curves onto the target.
 */
using UnityEngine;
using System;
using System.Collections;

public class HeartMoving : MonoBehaviour
{
	private GameObject ToPoint;

	// Use this for initialization
	void Start ()
	{	
		ToPoint = GameObject.Find("ToPoint");
		transform.forward = new Vector3 (UnityEngine.Random.Range (-1f, 1f), UnityEngine.Random.Range (-1f, 1f), 0);		
		StartCoroutine (this.rotate ());
	}
	
	// Update is called once per frame
	void Update ()
	{
		GetComponent<CharacterController> ().Move (transform.forward * Time.deltaTime * 4);		
	}
	
	IEnumerator rotate ()
	{
		yield return new WaitForSeconds (0.5f);
		while(true){
			// ToPoint must exist, since it is looked up only once, in Start.
			transform.rotation = Quaternion.Slerp (transform.rotation, Quaternion.LookRotation (ToPoint.transform.position - transform.position), Time.deltaTime * 4);
			yield return new WaitForEndOfFrame ();
		}
	}	
}
