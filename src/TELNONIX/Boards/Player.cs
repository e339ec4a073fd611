using System.Collections;
using TELNONIX.Geometry;

namespace TELNONIX.Boards
{
	/// <summary>
	/// A player: the pawn, its place on the board and its ten walls.
	/// </summary>
	public class Player
	{
		public Pawn Pawn;

		/// <summary>
		/// The tile the pawn stands on, 0 to 8 on each axis.
		/// </summary>
		public Point2Di Position;

		/// <summary>
		/// The player's walls; wall number wn is at index wn - 1.
		/// </summary>
		public ArrayList WallList = new ArrayList();

		public int WallsRemaining = 10;

		public Player(Color4f color, Point2Di position, string name)
		{
			Position = position;
			Pawn = new Pawn(PlaceOf(position.X, position.Y), color, name);
		}

		/// <summary>
		/// Puts the player on tile (x, y) and sends the pawn gliding there.
		/// </summary>
		public void MoveTo(int x, int y)
		{
			Position = new Point2Di(x, y);
			Pawn.MoveTo(PlaceOf(x, y));
		}

		/// <summary>
		/// The place of tile (x, y) on the board, where tiles stand 1.25 apart.
		/// </summary>
		protected static Point3Df PlaceOf(int x, int y)
		{
			return new Point3Df(x * 1.25f, y * 1.25f, 0f);
		}
	}
}
