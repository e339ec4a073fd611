/*
 * Stores a mutable integer 3D point; the setters accept any int without checks, and the
 * parameterless constructor starts at (0, 0, 0).
 */
namespace TELNONIX.Geometry
{
	public class Point3Di : IPoint3Di
	{
		protected int myX;
		protected int myY;
		protected int myZ;
		public int X
		{
			get{return myX;}
			set{myX = value;}
		}
		public int Y
		{
			get{return myY;}
			set{myY = value;}
		}
		public int Z
		{
			get{return myZ;}
			set{myZ = value;}
		}
		
		public Point3Di(int x, int y, int z)
		{
			X = x;
			Y = y;
			Z = z;
		}		
		public Point3Di()
		{
			X = 0;
			Y = 0;
			Z = 0;
		}
	}

}
