/*
 * Keeps one looping background AudioSource alive across scene loads, and lets callers replace its
 * clip with one loaded from a URL.
 */
using UnityEngine;

public class BackgroundController : MonoBehaviour {

    public static BackgroundController shared = null;
    public AudioClip clip;

	void Awake () {
        if (shared == null) {
            shared = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else {
            Destroy(this.gameObject);
            return;
        }

        audio.loop = true;
        if (clip != null) {
            audio.clip = clip;
            audio.Play();
        }
	}

    /// <summary>
    /// Only a non-null loaded clip replaces the current one; a failed load leaves playback
    /// untouched.
    /// </summary>
    public void getMuzik(string url) {
        StartCoroutine(FileUtilities.LoadFile(url, (obj) => {
            if (obj != null) {
                audio.Stop();
                clip = obj;
                audio.clip = clip;
                audio.Play();
            }
        }));
    }
}
