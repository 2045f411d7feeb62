/*
 * At Start, builds a material from inline shader source that writes depth but no colour, queued at
 * Transparent minus queue (Transparent-10 for 10), and enables the renderer.
 */
using UnityEngine;
using System.Collections;

public class SetDepthMask : MonoBehaviour {

	public int queue;
	// Use this for initialization
	void Start () {
		string shader = "Shader \"Masked/Mask Custom\" {SubShader {\tTags { \"Queue\" = \"Transparent-" + queue.ToString() + "\" }\tColorMask 0\tZWrite On\tPass {\t}}}";
		renderer.material = new Material(shader);
		renderer.enabled = true;
	}
}
