/*
 * Plays a timed caption animation with iTween. The background opens vertically over 0.3 s, then
 * the three texts fade in while the first and third slide in and the second widens. The texts fade
 * out from 1.7 s to 2 s, and the background then closes over 0.3 s and is deactivated. Finally the
 * optional callback runs, about 2.6 s after the start.
 */
using UnityEngine;
using System.Collections;

public class ShowVideoAniController : MonoBehaviour {

	public delegate void FinishShowVideoAnimation();
	
		
	public TextMesh text1mesh;
	public TextMesh text2mesh;
	public TextMesh text3mesh;
	public GameObject background;
	Vector3 backgroundScale;

	// Use this for initialization
	void Start ()
	{
		text1mesh.gameObject.SetActive(false);
		text2mesh.gameObject.SetActive(false);
		text3mesh.gameObject.SetActive(false);
		// The background's starting scale is stored so each run can restore it after the previous
		// close flattened it.
		backgroundScale = background.transform.localScale;
		                            
		// The texts start hidden and fully transparent, so nothing shows before the first run.
		updateAlpha(0f);
	}
	
	// Update is called once per frame
	void Update ()
	{

	}

	public void AnimationNow(string text1,string text2,string text3, FinishShowVideoAnimation finishShowVideoAnimation)
	{
		StartCoroutine (startAnimation (text1,text2,text3,finishShowVideoAnimation));
	}
	

	IEnumerator startAnimation( string text1,string text2,string text3, FinishShowVideoAnimation finishShowVideoAnimatio){
		
		//背景を表示
		text1mesh.text = text1;
		text2mesh.text = text2;
		text3mesh.text = text3;
		
		background.SetActive(true);
		// Background grows from zero height to its set scale over 0.3 s, matched by the wait after
		// it; the scale is set back first, as the last run's close left it at zero height.
		background.transform.localScale = backgroundScale;
		iTween.ScaleFrom(background,iTween.Hash("y",0,"time",0.3f,"easeType",iTween.EaseType.linear));
		
		//全体が表示されたら
		yield return new WaitForSeconds(0.3f);
		
		//テキストが表示される
		text1mesh.gameObject.SetActive(true);
		text2mesh.gameObject.SetActive(true);
		text3mesh.gameObject.SetActive(true);
		
		// Tweens a value from 0 to 1 over 0.3 s and passes each step to updateAlpha, fading all
		// three texts in together.
		iTween.ValueTo(gameObject,iTween.Hash("from",0,"to",1,"time",0.3f,"easeType",iTween.EaseType.linear,"onupdate","updateAlpha","onupdatetarget",gameObject));
		
		//テキストアニメーション
		iTween.MoveFrom(text1mesh.gameObject,iTween.Hash("x",-1.5f,"time",2,"easeType",iTween.EaseType.linear));
		iTween.ScaleFrom(text2mesh.gameObject,iTween.Hash("x",0,"time",0.3f,"easeType",iTween.EaseType.linear));
		iTween.MoveFrom(text3mesh.gameObject,iTween.Hash("x",1.5f,"time",2,"easeType",iTween.EaseType.linear));
		
		//テキストを消す
		iTween.ValueTo(gameObject,iTween.Hash("from",1,"to",0,"time",0.3f,"easeType",iTween.EaseType.linear,"delay",1.7f,"onupdate","updateAlpha","onupdatetarget",gameObject));

		yield return new WaitForSeconds(2f);
		
		text1mesh.gameObject.SetActive(false);
		text2mesh.gameObject.SetActive(false);
		text3mesh.gameObject.SetActive(false);
		//背景を縮小
		iTween.ScaleTo(background,iTween.Hash("y",0,"time",0.3f,"easeType",iTween.EaseType.linear));
		
		yield return new WaitForSeconds(0.3f);
		
		background.SetActive(false);
		
		if(finishShowVideoAnimatio != null){
			finishShowVideoAnimatio();
		}
	}
	
	
	/// <summary>
	/// Called by iTween with the tweened value. It keeps the texts white and sets only alpha, from
	/// 0 (invisible) to 1 (opaque).
	/// </summary>
	void updateAlpha(float value){
		
		text1mesh.color = new Color(1,1,1,value);
		text2mesh.color = new Color(1,1,1,value);
		text3mesh.color = new Color(1,1,1,value);
	}
}
