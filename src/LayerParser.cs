/*
 * Builds a LayerDocument from an XML text asset in one forward pass: a stack holds the open
 * groups, each group or layer element is added to the group on top, and each element gets a
 * falling index that the scene builder uses as sprite sorting order.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;
using UnityEngine;

public class LayerParser
{
	private const string tag_doc = "document";
	private const string tag_group = "group";
	private const string tag_layer = "layer";
	private const string key_name = "name";
	private const string key_left = "left";
	private const string key_top = "top";
	private const string key_width = "width";
	private const string key_height = "height";



	public LayerParser ()
	{
		
	}

	public static LayerDocument Parse(string path_file)
	{
		StringBuilder sb = new StringBuilder ();
		TextAsset file = Res.Load<TextAsset> (path_file);
		// A missing asset gives a null document.
		if (file == null) {
			return null;
		}
		Stream stream = new MemoryStream (file.bytes);
	
		LayerDocument document = new LayerDocument ();
		Stack stack = new Stack ();

		using (XmlReader reader = XmlReader.Create (stream))
		using (XmlWriter writer = XmlWriter.Create (sb, new XmlWriterSettings{ Indent = true })) {
			int layer_index = 0;
			LayerGroup parent = document;
			parent.is_group = true;
			// The document takes index 0 and the counter drops to -1; the decrement for the
			// document element itself then gives its first child -2 and the next element -3.
			parent.index = layer_index--;
			stack.Push (parent);

			while (reader.Read()) {
				switch (reader.NodeType) {
				case XmlNodeType.Element:
						string tag = reader.Name;
						parent = stack.Peek () as LayerGroup;
						string name = reader.GetAttribute (key_name);
						if (tag.Equals (tag_doc)) {
							document.name = name;
							document.width = int.Parse (reader.GetAttribute (key_width));
							document.height = int.Parse(reader.GetAttribute (key_height));
						} else if (tag.Equals (tag_group)) {
							LayerGroup group = new LayerGroup ();
							group.name = name;
							group.is_group = true;
							group.index = layer_index;
							parent.Add(group);
							stack.Push (group);
						} else if (tag.Equals (tag_layer)) {
							Layer layer = new Layer ();
							layer.name = name;

							// int.Parse throws when an attribute is missing, since GetAttribute
							// then returns null.
							layer.left = int.Parse(reader.GetAttribute (key_left));
							layer.top = int.Parse(reader.GetAttribute (key_top));
							layer.width = int.Parse(reader.GetAttribute (key_width));
							layer.height = int.Parse(reader.GetAttribute (key_height));
							layer.is_group = false;
							layer.index = layer_index;
							parent.Add(layer);
						}
						layer_index--;
					break;
				case XmlNodeType.Text:
					break;
				case XmlNodeType.EndElement:
						// Only groups are pushed but every end tag pops, so layer elements must be
						// self-closing, which raises no EndElement, and groups must have end tags.
						stack.Pop ();
					break;
				}
			}
		}

		return document;
	}
}
