namespace TELNONIX.Geometry
{
	/// <summary>
	/// A simple point object.
	/// </summary>
	public class Point2Di : IPoint2Di
	{
		/// <summary>
		/// The internal storage for X
		/// </summary>
		protected int myX;
		/// <summary>
		/// The internal storage for Y
		/// </summary>
		protected int myY;
		/// <summary>
		/// Y value
		/// </summary>
		public int Y
		{
			get {return(myY);}
			set {myY = value;}
		}
		
		/// <summary>
		/// X value
		/// </summary>
		public int X
		{
			get {return(myX);}
			set {myX = value;}
		}
		
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="x">Starting value for X</param>
		/// <param name="y">Starting value for Y</param>
		public Point2Di(int x, int y)
		{
			X=x;
			Y=y;
		}
		
		/// <summary>
		/// Default constructor.
		/// </summary>
		public Point2Di()
		{
			X = 0;
			Y = 0;
		}
	}
}
