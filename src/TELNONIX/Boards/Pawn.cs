using TELNONIX.Geometry;

namespace TELNONIX.Boards
{
	/// <summary>
	/// A player's piece. Its place is the corner of the tile it stands on; it is drawn as a block
	/// centred on that tile and standing on it.
	/// </summary>
	public class Pawn : Movable, IDrawable
	{
		/// <summary>
		/// The name shown for this pawn's player.
		/// </summary>
		public string Name;

		/// <summary>
		/// The player's colour; changes to it show at once.
		/// </summary>
		public Color4f Color;

		public Pawn(Point3Df position, Color4f color, string name) : base(position)
		{
			Color = color;
			Name = name;
		}

		public void Draw()
		{
			DrawBox(new Point3Df(0.2f, 0.2f, 0.16f), new Point3Df(0.6f, 0.6f, 0.8f), Color);
		}
	}
}
