/*
 * Builds a GameObject hierarchy from one named group of a parsed layer document, with one
 * SpriteRenderer per leaf layer, fitting the document's width to the main orthographic camera's
 * visible width.
 */
using UnityEngine;

public class SpriteSceneBuilder : MonoBehaviour {

	public string xml_layout_file;
	public string sceneName;

	float cameraAspect;
	float cameraSize;
	float width;
	float height;
	float heightByDocument;

	LayerDocument document;
	float documentAspect;

	// Use this for initialization
	void Start () {
		cameraAspect = Camera.main.aspect;

		// orthographicSize is half the visible height; with size 5 and aspect 1.6 the view is 10
		// by 16 units.
		height = Camera.main.orthographicSize * 2f;
		width = height * cameraAspect;
		Debug.Log ("Camera cameraAspect:" + cameraAspect);
		Debug.Log ("Camera screen world=" +  new Vector2(width, height));

		document = LayerParser.Parse (xml_layout_file);
		documentAspect = (float)document.width / (float)document.height;
		// World height of the document once its width fills the camera width: a 1600x900 document
		// in a 16-unit-wide view is 9 units tall.
		heightByDocument = width / documentAspect;

		// GetLayerByName looks only at the document's direct children.
		LayerGroup group = document.GetLayerByName(sceneName) as LayerGroup;
		CreateScene (group, Vector3.zero, group.name);
	}

	private Vector3 ConvertCoordinate(Rect rect)
	{
		Debug.Log ("position.screen=" + rect);

		Vector3 position = new Vector3 ( rect.x + rect.width / 2f, rect.y + rect.height / 2f, 0);
		Debug.Log ("position.translate=" + position);

		position.x = position.x / document.width * width - width / 2f;
		// Y is flipped and scaled by the width ratio from the document's top edge: in the example
		// above, a 200x100 rect at (0,0) centres at x = 100/1600*16 - 8 = -7, y = 4.5 - 50/1600*16
		// = 4.
		position.y = heightByDocument / 2f - position.y / document.width * width;
		Debug.Log ("position.world=" + position);
		return position;
	}
	private GameObject CreateScene (LayerGroup sceneGroup, Vector3 center, string path) {
		 
		GameObject group_scene = new GameObject(sceneGroup.name);
		group_scene.transform.position = center;
		group_scene.transform.localScale = Vector3.one;
		for (int i = 0; i < sceneGroup.ChildCount; i++) {
			if (sceneGroup [i].is_group) {
				GameObject cell_scene = CreateScene (sceneGroup [i] as LayerGroup, center, path + "/" + sceneGroup [i].name);
				cell_scene.transform.parent = group_scene.transform;
			} else {
				Layer layer = sceneGroup [i] as Layer;
				GameObject sprite_scene = new GameObject (layer.name);
				sprite_scene.transform.parent = group_scene.transform;
				sprite_scene.transform.localPosition = ConvertCoordinate(new Rect(layer.left, layer.top, layer.width, layer.height));

				sprite_scene.AddComponent<SpriteControl> ();
				SpriteRenderer sprite = sprite_scene.AddComponent<SpriteRenderer>();
				// The sprite path is the chain of group names from the scene group down, then the
				// layer name.
				sprite.sprite = Res.Load<Sprite> (path + "/" + layer.name);
				sprite.sortingOrder = layer.index;
			}
		}
		return group_scene;
	}
	
}
