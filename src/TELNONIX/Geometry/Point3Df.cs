using Tao.OpenGl;
namespace TELNONIX.Geometry
{
	/// <summary>
	/// Simple 3-value point object.
	/// </summary>
	public class Point3Df : IPoint3Df
	{
		/// <summary>
		/// Internal storage for X
		/// </summary>
		protected float myX;
		/// <summary>
		/// Internal storage for Y
		/// </summary>
		protected float myY;
		/// <summary>
		/// Internal storage for Z
		/// </summary>
		protected float myZ;
		/// <summary>
		/// Public, property X for the class.
		/// </summary>
		public float X
		{
			get{return myX;}
			set{myX = value;}
		}
		
		/// <summary>
		/// Public, property Y for the class.
		/// </summary>
		public float Y
		{
			get{return myY;}
			set{myY = value;}
		}
		
		/// <summary>
		/// Public, property Z for the class.
		/// </summary>
		public float Z
		{
			get{return myZ;}
			set{myZ = value;}
		}
		
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="x">X</param>
		/// <param name="y">Y</param>
		/// <param name="z">Z</param>
		public Point3Df(float x, float y, float z)
		{
			X = x;
			Y = y;
			Z = z;
		}	
		
		/// <summary>
		/// Default constructor.
		/// </summary>
		public Point3Df()
		{
			X = 0f;
			Y = 0f;
			Z = 0f;
		}
		
		/// <summary>
		/// Copies B's coordinates into this point, so B and this point stay separate objects. B
		/// must not be null.
		/// </summary>
		public void Clone(Point3Df B)
		{
			X = B.X;
			Y = B.Y;
			Z = B.Z;
		}
	}
}
