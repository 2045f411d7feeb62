/*
 * Shows the YellowStar child and spins it one full turn about z over 3 seconds. It then destroys
 * this whole object after 4 seconds, once the spin has ended.
 */
using UnityEngine;
using System.Collections;

public class IncreaseLoveAnimationController : MonoBehaviour {

	GameObject YellowStar;
	GameObject Heart;
	
	// Use this for initialization
	void Start () {
		YellowStar = transform.FindChild("YellowStar").gameObject;
		StartCoroutine (starAnimation());		
	}
	
	IEnumerator starAnimation () {
		YellowStar.SetActive(true);
		iTween.RotateBy(YellowStar, iTween.Hash("z", 1.0f, "time", 3,"easeType", iTween.EaseType.linear));
		yield return new WaitForSeconds(4);
		DestroyImmediate(gameObject);
	}
	
	IEnumerator heartAnimation () {
		yield return new WaitForSeconds(0);
	}
}
