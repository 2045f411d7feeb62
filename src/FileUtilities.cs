using System;
using System.Collections;
using UnityEngine;

public static class FileUtilities
{
	public static IEnumerator LoadFile (string path, Action<AudioClip> done)
	{
		return Load (path, w => w.audioClip, done);
	}

	public static IEnumerator LoadFile (string path, Action<Texture2D> done)
	{
		return Load (path, w => w.texture, done);
	}

	public static IEnumerator LoadFile (string path, Action<byte[]> done)
	{
		return Load (path, w => w.bytes, done);
	}

	// Paths without a scheme are read from disk; the callback gets null when the file can't be had.
	static IEnumerator Load<T> (string path, Func<WWW, T> get, Action<T> done) where T : class
	{
		WWW www = new WWW (path.Contains ("://") ? path : "file://" + path);
		yield return www;
		done (www.error == null ? get (www) : null);
	}
}
