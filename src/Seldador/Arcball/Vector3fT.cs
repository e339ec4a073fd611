/*
 * A three-component vector with the cross product, dot product and lengths that Arcball.Drag uses.
 * Length is the square root of LengthSquared.
 */
namespace Seldador.Arcball {
	public class Vector3fT: Tuple3fT
	{
		public static Vector3fT Cross(Vector3fT A,Vector3fT B) 
		{
			Vector3fT vector = new Vector3fT();

			vector.X = A.Y*B.Z - A.Z*B.Y;
			vector.Y = A.Z*B.X - A.X*B.Z;
			vector.Z = A.X*B.Y - A.Y*B.X;

			return vector;
		}


		public static float Dot(Vector3fT A,Vector3fT B) { return (A.X*B.X + A.Y*B.Y + A.Z*B.Z); }
		public float LengthSquared { get { return (X*X + Y*Y + Z*Z); } }
		public float Length { get { return (float)System.Math.Sqrt(LengthSquared); } }
	}
}
