namespace TELNONIX.Geometry
{
	/// <summary>
	/// A simple point object.
	/// </summary>
	public class Point2Df : IPoint2Df
	{
		/// <summary>
		/// The internal storage for X
		/// </summary>
		protected float myX;
		/// <summary>
		/// The internal storage for Y
		/// </summary>
		protected float myY;
		/// <summary>
		/// Y value
		/// </summary>
		public float Y
		{
			get {return(myY);}
			set {myY = value;}
		}
		
		/// <summary>
		/// X value
		/// </summary>
		public float X
		{
			get {return(myX);}
			set {myX = value;}
		}
		
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="x">Starting value for X</param>
		/// <param name="y">Starting value for Y</param>
		public Point2Df(float x, float y)
		{
			X=x;
			Y=y;
		}
		
		/// <summary>
		/// Default constructor.
		/// </summary>
		public Point2Df()
		{
			X = 0f;
			Y = 0f;
		}
	}
}
