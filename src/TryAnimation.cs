/*
 * Each frame, spawns one copy of the heart prefab at the world origin for every active touch,
 * keeping the prefab's rotation.
 */
using UnityEngine;

public class TryAnimation : MonoBehaviour {

	public GameObject heart;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		int touchCount = Input.touchCount;
		if(touchCount == 0){
			return;
		}else{
			for(int index = 0; index < touchCount; ++index){
				Touch touch = Input.GetTouch(index);
				Vector2 inputCoord = new Vector2(touch.position.x, Screen.height - touch.position.y);
				GameObject.Instantiate(heart, new Vector3(0, 0, 0), heart.transform.rotation);
			}
		}
	}
}
