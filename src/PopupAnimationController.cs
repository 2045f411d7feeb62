/*
 * Animates a popup built from child objects. Start records children with a SpriteRenderer or
 * TextMesh, hides every child renderer, sets alpha 0 and scale 1.5, then shows the popup. Showing
 * enables the renderers and tweens alpha 0→1 and scale 1.5→1 over 0.2 seconds. Hiding tweens back
 * over 0.3 seconds and disables the renderers after 0.4 seconds, once both tweens have ended. Only
 * children present at Start are faded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PopupAnimationController : MonoBehaviour {
	
	List<GameObject> sprites;
	List<GameObject> textMeshs;
	
	// Use this for initialization
	void Start () {
		sprites = new List<GameObject>();
		textMeshs = new List<GameObject>();
		foreach(Transform child in gameObject.transform)
		{
			// Every child needs a renderer, or this line throws.
			child.gameObject.renderer.enabled = false;
			if (child.GetComponent("SpriteRenderer")){
				sprites.Add(child.gameObject);
			}
			if (child.GetComponent("TextMesh")){
				textMeshs.Add (child.gameObject);
			}
		}
		
		updateAlpha(0);
		updateSize(1.5f);		
		StartCoroutine(showPopup());
	}
	
	// Update is called once per frame
	void Update () {		
	}
	
	public void startShowPopup(){
		StartCoroutine(showPopup());
	}
	
	public void startHidePopup(){
		StartCoroutine(hidePopup());
	}	
	
	IEnumerator showPopup () {
		yield return new WaitForSeconds(0);
		foreach(Transform child in gameObject.transform)
		{
			child.gameObject.renderer.enabled = true;
		}
		
			// iTween calls updateAlpha and updateSize by name on this object, so renaming those
			// methods breaks the tweens.
			iTween.ValueTo(gameObject, iTween.Hash(
			"from", 0,
			"to", 1,
			"time", 0.2f,
			"easeType", iTween.EaseType.linear   ,
			"onupdate", "updateAlpha",
			"onupdatetarget", gameObject));
		
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", 1.5f,
			"to", 1,
			"time", 0.2f,
			"easeType", iTween.EaseType.linear   ,
			"onupdate", "updateSize",
			"onupdatetarget", gameObject));	
	}
	
	IEnumerator hidePopup () {
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", 1,
			"to", 0,
			"time", 0.3f,
			"easeType", iTween.EaseType.linear   ,
			"onupdate", "updateAlpha",
			"onupdatetarget", gameObject));
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", 1.0f,
			"to", 1.5f,
			"time", 0.3f,
			"easeType", iTween.EaseType.easeInBack  ,
			"onupdate", "updateSize",
			"onupdatetarget", gameObject));			
	
		yield return new WaitForSeconds(0.4f);
		foreach(Transform child in gameObject.transform)
		{
			child.gameObject.renderer.enabled = false;
		}
	}
	
	private void updateAlpha (float value) {
		foreach(GameObject child in sprites)
		{
			SpriteRenderer temp = child.renderer as SpriteRenderer;
			// Sprite colour is set to white with the new alpha, replacing any tint, while text
			// keeps its own RGB.
			temp.color = new Color(1,1,1,value);
		}
		foreach(GameObject child in textMeshs)
		{
			TextMesh temp = child.GetComponent("TextMesh") as TextMesh;
			temp.color = new Color(temp.color.r,temp.color.g,temp.color.b,value);
		}
	}
	
	private void updateSize (float value) {
		transform.localScale = new Vector3(value,value,1);
	}
}
