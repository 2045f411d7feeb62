/*
 * Turns the linked camera's GameObject off in the album, serial-code, movie and setting scenes and
 * on in every other scene, checking the scene name both on first start and after each later level
 * load.
 */
using UnityEngine;

public class EnableCamera : MonoBehaviour {
    public Camera camera;
    void OnLevelWasLoaded( int level)
    {
        // This scene list mirrors the one in Start, so both must change together or a scene would
        // get a different camera state on first load than on a later load.
        if (  Application.loadedLevelName == "4-AlbumScene" || Application.loadedLevelName ==  "5-SeriaCodeScene" || Application.loadedLevelName == "6-MovieScene" || Application.loadedLevelName == "7-SettingScene")
        {
            camera.gameObject.SetActive(false);
        }
        else
        {
            camera.gameObject.SetActive(true);
        }
    }
	void Start () {

        if (Application.loadedLevelName == "4-AlbumScene" || Application.loadedLevelName == "5-SeriaCodeScene" || Application.loadedLevelName == "6-MovieScene" || Application.loadedLevelName == "7-SettingScene")
        {
             camera.gameObject.SetActive(false);
        }
        else
        {
            camera.gameObject.SetActive(true);
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
