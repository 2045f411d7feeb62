/*
 * Keeps one static sound manager: the first instance takes bgmManager and later ones destroy their
 * object. BGM1 starts on Awake when the Top scene is current, and again whenever Top loads; other
 * scenes leave the music as it is.
 */
using UnityEngine;

public class BGMManager : MonoBehaviour {

	public static BGMManager bgmManager = null;
	
	public AudioSource BGM1;
	public AudioSource BGM2;
	public AudioSource SE;
	public AudioSource SEAnimationDrama;
	public AudioSource SEAnimationHeart;
	
	// Use this for initialization
	void Awake() {
		if (bgmManager == null) {
			bgmManager = this;
		}
		else {
			DestroyObject(gameObject);
		}
		
		if(Application.loadedLevelName == SceneLevel.Top)
		{
			BGM1.Play();
		}		
	}
	
	// Use this for initialization
	void Start() {	
	}
	
	// Update is called once per frame
	void Update() {
	}
	
	private void OnLevelWasLoaded(int level)
	{
		switch(Application.loadedLevelName)
		{
			case SceneLevel.Top:
				BGM1.Play();
				break;
			
			case SceneLevel.Main:
			    break;
				
			case SceneLevel.Album:
			    break;
				
			case SceneLevel.Movie:
			    break;
				
			case SceneLevel.SeriaCode:
			    break;			
				
			case SceneLevel.Setting:
			    break;

			case SceneLevel.Shop:
			    break;			
		}		
	}

	public void PlaySEAudio ()
	{
		SE.Play ();
	}
	
	public void PlaySEAnimationDrama ()
	{
		SEAnimationDrama.PlayOneShot (SEAnimationDrama.clip);
		// The string passed to Invoke must match the method name exactly. After 3 seconds it stops
		// the drama source, even if the clip is still playing.
		Invoke ("AutoStopSEAnimationDrama", 3);
	}
	
	void AutoStopSEAnimationDrama()
	{
		SEAnimationDrama.Stop ();	
	}

	public void PlaySEAnimationHeart ()
	{
		SEAnimationDrama.PlayOneShot (SEAnimationHeart.clip);
		Invoke ("AutoStopSEAnimationHeart", 3);
	}
	
	void AutoStopSEAnimationHeart ()
	{
		SEAnimationHeart.Stop ();	
	}	
}
