using UnityEngine;

public class ClearPlayerPref : MonoBehaviour {

	// Use this for initialization
	void Start () {

		PlayerPrefs.DeleteKey("tutorial35");
		PlayerPrefs.DeleteKey("timeCountDown");
		// Wipes every saved preference, which already covers the two keys removed above.
		PlayerPrefs.DeleteAll();

	}

	// Update is called once per frame
	void Update () {
	
	}


}
