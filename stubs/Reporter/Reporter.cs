// Stand-in for the Unity Logs Viewer asset (Reporter): keeps the Debug.Log lines and draws the latest ones.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Reporter : MonoBehaviour
{
	public static List<string> logs = new List<string>();
	static Action<string> hook;

	void Awake()
	{
		if (Engine.Log == hook && hook != null)
			return;
		Action<string> previous = Engine.Log;
		hook = line => {
			logs.Add(line);
			if (previous != null)
				previous(line);
		};
		Engine.Log = hook;
	}

	public void OnGUIDraw()
	{
		int count = Mathf.Min(logs.Count, 20);
		for (int i = 0; i < count; i++)
			GUI.Label(new Rect(0, i * 24, Screen.width, 24), logs[logs.Count - count + i], GUIStyle.none);
	}
}
