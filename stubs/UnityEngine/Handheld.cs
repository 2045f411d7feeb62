// Stand-in for Unity 4's Handheld: full-screen movies are told to the host instead of played.
using System;

namespace UnityEngine
{
	public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }

	public enum FullScreenMovieScalingMode { None, AspectFit, AspectFill, Fill }

	public class Handheld
	{
		// For the host: told of each movie that plays, so it can show what is seen.
		public static Action<string> Played;

		public static bool PlayFullScreenMovie(string path, Color bgColor = default(Color),
			FullScreenMovieControlMode controlMode = FullScreenMovieControlMode.Full, FullScreenMovieScalingMode scalingMode = FullScreenMovieScalingMode.AspectFit)
		{
			if (Played != null) Played(path);
			return true;
		}
	}
}
