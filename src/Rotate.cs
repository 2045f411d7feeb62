using UnityEngine;

public class Rotate : MonoBehaviour {

    Vector3 angle;
	// Use this for initialization
	void Start () {
        angle = transform.eulerAngles;
    }
	
	// Update is called once per frame
	void Update () {
        // This spins about the Y axis at 100 degrees per second, so a 0.02 s frame adds 2 degrees.
        angle.y += Time.deltaTime * 100f;
        transform.eulerAngles = angle;
	}
}
