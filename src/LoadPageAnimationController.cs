/*
 * Survives scene loads and plays a page transition. LoadPage aims the _Mask texture offset from a
 * start position and shows a screenshot of the current frame on this renderer. After 1 second it
 * raises _Cutoff by 0.03 per step until it passes 0.99, then hides the renderer.
 */
using UnityEngine;
using System.Collections;

public class LoadPageAnimationController : MonoBehaviour {	
	
	float alphaCutOffValue = 0;	
	Texture2D screenshot;
	
	// Use this for initialization
	void Start () {
		DontDestroyOnLoad(gameObject);
	}

	// Update is called once per frame
	void Update () {	
	
	}
	
	public void LoadPage(Vector2 positionStart){
		renderer.material.SetTextureOffset("_Mask", new Vector2(0.5f-positionStart.x*0.56f,-0.5f+positionStart.y));
		StartCoroutine(captureScreenShot());
		StartCoroutine(changeCutOut());
	}
	
	IEnumerator captureScreenShot (){
		// ReadPixels needs the frame fully rendered, so the capture waits for end of frame. The
		// previous screenshot is destroyed first, so repeated calls do not pile up textures.
		yield return new WaitForEndOfFrame();
		if(screenshot != null)
			Destroy(screenshot);
		screenshot = new Texture2D(Screen.width,Screen.height);
		screenshot.ReadPixels(new Rect(0,0,Screen.width,Screen.height),0,0); 
		screenshot.Apply();
		renderer.material.mainTexture = screenshot;
		renderer.enabled = true;		
	}
	
	IEnumerator changeCutOut () {
		yield return new WaitForSeconds(1);
		alphaCutOffValue = 0;
		while(true){
			renderer.material.SetFloat("_Cutoff", alphaCutOffValue);
			if(alphaCutOffValue > 0.99f)
				break;
			alphaCutOffValue += 0.03f;
			yield return new WaitForSeconds(0.005f);	
		}
		
		renderer.enabled = false;
	}	
}
