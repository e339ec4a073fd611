/*
 * String names for three interpolation modes, with their formulas. LinearInterpolation gives a at
 * alpha 0 and b at 1. Example: alpha 0.25 between 0 and 8 gives 2.
 */
using System;

namespace TELNONIX {
	class Interpolation {
	 	public const string Linear = "linear";
	 	public const string Sine = "sine";
	 	public const string Cos = "cosine";
	
		public static float LinearInterpolation(float alpha,float a,float b) 
			{ return (1f - alpha)*a + alpha*b; }
		public static float SineInterpolation(float p,float a,float b) 
			{ return (float)System.Math.Sin(p)*(b-a); }
		public static float CosineInterpolation(float p,float a,float b) 
			{ return (float)System.Math.Cos(p)*(b-a); }
	}
}
