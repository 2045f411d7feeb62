// Stand-in for Unity 4's Handheld: full-screen movies are recorded for the host instead of played.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }

	public enum FullScreenMovieScalingMode { None, AspectFit, AspectFill, Fill }

	public class Handheld
	{
		public static List<string> PlayedMovies = new List<string>();

		public static bool PlayFullScreenMovie(string path, Color bgColor = default(Color),
			FullScreenMovieControlMode controlMode = FullScreenMovieControlMode.Full, FullScreenMovieScalingMode scalingMode = FullScreenMovieScalingMode.AspectFit)
		{
			PlayedMovies.Add(path);
			return true;
		}
	}
}
