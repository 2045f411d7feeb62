/*
 * Caches textures loaded from files, keyed by path, in a static list behind a lazily created
 * single instance. getImg searches that list linearly and loads the file only on a miss.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public class ImageCache {

	public static Texture2D loadingTexture;
	
	private static ImageCache instance = null;
	private static List<LoadImg> loadImgs = null;
	
	public static ImageCache GetInstance()
	{
		if(instance == null)
		{
			instance = new ImageCache();
			loadImgs = new List<LoadImg> ();
		}
		return instance;
	}
	
	public Texture2D getImg(string path){
		LoadImg item;
		for (int i = 0; i < loadImgs.Count; i++) {
			item = loadImgs[i];
			if(item.path == path) return item.img;
		}
		item = new LoadImg ();
		item.img = new Texture2D(256, 256);
		// LoadImage resizes the 256x256 placeholder to the image's real size. A missing file makes
		// File.ReadAllBytes throw, and nothing is cached for that path.
		item.img.LoadImage(File.ReadAllBytes(path));
		item.path = path;
		loadImgs.Add (item);
		return item.img;
	}
	
	public void clearCache(){
		loadImgs.Clear ();
	}
}

class LoadImg{
	
	public Texture2D img;
	public string path;
	
}
