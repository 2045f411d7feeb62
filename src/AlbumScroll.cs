using UnityEngine;

public class AlbumScroll : MonoBehaviour
{
	public GameObject ListAlbum;
	bool isMoveListAlbum = false;
	// Use this for initialization
	void Start ()
	{
		
		
	}
	
	// Update is called once per frame
	void Update ()
	{

	}
}
