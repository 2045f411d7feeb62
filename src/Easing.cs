/*
 * Linear interpolation: begin 0, change 10, time 5, duration 10 gives 5.
 */
using UnityEngine;


public static class Easing
{
	public static float Linear(float begin, float change, float time, float duration)
	{
		return begin + change * time / duration;
	}
}
