/*
 * Loads from the folder named by Settings.Language first, for example "JP/" + path, and falls back
 * to the bare path when that returns null.
 */
using UnityEngine;
using System;

public class Res
{
	public static T Load<T>(string path) where T: UnityEngine.Object
	{
		string fullPath = Settings.Language + "/" + path ;
		T file = Resources.Load<T>( fullPath );
		if (file == null) {
			file = Resources.Load<T>( path );
		}
		return file;
	}	
}
