using UnityEngine;

/// <summary>
/// Holds no behaviour yet; it can only mark an object in the scene.
/// </summary>
public class SpriteScrollView : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
