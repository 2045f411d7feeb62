using UnityEngine;

public class NULL : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		// Parses the number before '%' and logs it with one decimal, e.g. "1 %" becomes "1.0 %",
		// every frame.
		string percent = "1 %";
		float percentFloat = float.Parse(percent.Substring (0,percent.IndexOf('%')));

		percent = string.Format("{0} %", percentFloat.ToString("F1"));

		Debug.Log (percent);
	}
}
