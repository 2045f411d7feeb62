/*
 * Models a layer tree: leaf layers hold a pixel rectangle, groups hold ordered children plus a
 * name lookup, and is_group tells callers which subclass to cast a node to.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class ALayer
{

	public string name;
	public bool is_group;
	public int index;

	protected ALayer ()
	{

	}
}

public class Layer: ALayer
{
	public int left;
	public int top;
	public int width;
	public int height;

	public Layer ()
	{

	}
}

public class LayerGroup: ALayer
{
	public Dictionary<string, ALayer> dictionary;
	public List<ALayer> children;

	public LayerGroup ()
	{
		children = new List<ALayer> ();
		dictionary = new Dictionary<string, ALayer> ();
	}

	public ALayer GetLayerByName(string name)
	{
		if (dictionary.ContainsKey (name)) {
			return dictionary [name];
		}
		return null;
	}

	public void Add(ALayer layer)
	{
		children.Add (layer);
		// The child goes into the list first, so a duplicate or null name makes Dictionary.Add
		// throw with the layer already listed.
		dictionary.Add (layer.name, layer);
	}

	public int ChildCount {
		get {
			return children.Count;
		}
	}

	public ALayer this [int index] {  
		get {  
			return children [index];  
		}  
	}
}
