/*
 * Float tuples built by inheritance: Tuple2fT holds X and Y, Tuple3fT adds Z and Tuple4fT adds W,
 * all starting at zero.
 */
namespace Seldador.Arcball {
	public class Tuple2fT { 
		public float X;
		public float Y;
		
		public Tuple2fT() 
		{
			this.X = (float)0.0;
			this.Y = (float)0.0;
		}

		public static Tuple2fT  operator -(Tuple2fT a,Tuple2fT b) 
		{
			Tuple2fT r = new Tuple2fT();
			r.X = a.X - b.X;
			r.Y = a.Y - b.Y;
			return r;
		}
		public static Tuple2fT  operator +(Tuple2fT a,Tuple2fT b) 
		{
			Tuple2fT r = new Tuple2fT();
			r.X = a.X + b.X;
			r.Y = a.Y + b.Y;
			return r;
		}
	}

	public class Tuple3fT: Tuple2fT {

		public Tuple3fT() {
		}
	
		/// <summary>
		/// Subtracts only X, Y and Z. The W of b plays no part.
		/// </summary>
		public static Tuple3fT operator -(Tuple3fT a,Tuple4fT b) 
		{
			Tuple3fT r = new Tuple3fT();
			r.X = a.X - b.X;
			r.Y = a.Y - b.Y;
			r.Z = a.Z - b.Z;
			return r;
		}
		
		public float Z = (float)0.0;
	}

	public class Tuple4fT: Tuple3fT
	{
		public float W = (float)0.0;

		public Tuple4fT() {
		}
	}
}
