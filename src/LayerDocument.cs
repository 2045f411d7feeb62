/*
 * Root group of a parsed layer tree that adds the document's pixel size and logs the tree to the
 * Unity console, recursing into each group before moving on to the next sibling.
 */
using UnityEngine;

public class LayerDocument : LayerGroup
{

    public int width;
    public int height;

	public LayerDocument ()
	{

	}
		
	public void Print()
	{
		Debug.Log ("Document width=" + width + "; height=" + height);
		Print (this);
	}

	public void Print(LayerGroup group)
	{
		Debug.Log ("Name=" + group.name);
		for (int i = 0; i < group.ChildCount; i++) {
			ALayer node = group [i];
			if (node.is_group) {
				Print (node as LayerGroup);
			} else {
				Layer layer = node as Layer;
				Debug.Log ("Name=" + layer.name + "; Rect=" + layer.left + ", " + layer.top + ", " + layer.width + ", " + layer.height);
			}
		}

	}

	

}
