using TELNONIX.Geometry;

namespace TELNONIX.Boards
{
	/// <summary>
	/// One of a player's ten walls. It spans two tiles and the gap between them.
	/// </summary>
	public class Wall : Movable, IDrawable
	{
		public enum Orientations { Horizontal, Vertical }

		/// <summary>
		/// The wall's number in its owner's rack, 1 to 10.
		/// </summary>
		public int Index;

		/// <summary>
		/// True once the wall has been placed on the board.
		/// </summary>
		public bool Moved = false;

		/// <summary>
		/// Horizontal walls run along x, vertical ones along y.
		/// </summary>
		public Orientations Orientation = Orientations.Horizontal;

		public Color4f Color;

		/// <summary>
		/// A wall starts in its rack, lying horizontal.
		/// </summary>
		public Wall(Point3Df position, int index, Color4f color) : base(position)
		{
			Index = index;
			Color = color;
		}

		/// <summary>
		/// Turns the wall to o and sends it gliding toward position.
		/// </summary>
		public void MoveTo(Orientations o, Point3Df position)
		{
			Orientation = o;
			MoveTo(position);
		}

		public void Draw()
		{
			if (Orientation == Orientations.Horizontal)
				DrawBox(new Point3Df(), new Point3Df(2.25f, 0.25f, 0.5f), Color);
			else
				DrawBox(new Point3Df(), new Point3Df(0.25f, 2.25f, 0.5f), Color);
		}
	}
}
