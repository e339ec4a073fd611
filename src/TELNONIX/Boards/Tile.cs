using TELNONIX.Geometry;

namespace TELNONIX.Boards
{
	/// <summary>
	/// One of the board's 81 squares, with the walls on its up and right edges and the pawn on
	/// it.
	/// </summary>
	public class Tile : IDrawable
	{
		public int X;
		public int Y;

		/// <summary>
		/// A wall lies on this tile's up edge.
		/// </summary>
		public bool WallUp = false;

		/// <summary>
		/// A wall lies on this tile's right edge.
		/// </summary>
		public bool WallRight = false;

		/// <summary>
		/// The wall on the up edge is the second half of a wall that starts on the tile to the
		/// left.
		/// </summary>
		public bool AnnexUp = false;

		/// <summary>
		/// The wall on the right edge is the second half of a wall that starts on the tile below.
		/// </summary>
		public bool AnnexRight = false;

		public PlayerContents Player = PlayerContents.Empty;

		/// <summary>
		/// Set when the tile needs drawing again; cleared when it is drawn.
		/// </summary>
		public bool UpdateMe = false;

		protected Point3Df MyPosition;
		protected Point3Df MySize;
		protected Color4f MyColor = Colors.Tiles;

		public Tile(int x, int y, Point3Df position, Point3Df size)
		{
			X = x;
			Y = y;
			MyPosition = position;
			MySize = size;
		}

		public Color4f Color
		{
			get { return MyColor; }
			set
			{
				MyColor = value;
				UpdateMe = true;
			}
		}

		public void Draw()
		{
			Shapes.DrawPickableCube(this, MyColor, MyPosition, MySize);
			UpdateMe = false;
		}
	}
}
