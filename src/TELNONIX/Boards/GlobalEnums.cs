namespace TELNONIX.Boards
{
	/// <summary>
	/// (Obsolete) Represents the contents of a board square.
	/// </summary>
	public enum PlayerContents
	{
		/// <summary>
		/// Nothing is held in the square.
		/// </summary>
		Empty,

		/// <summary>
		/// The square contains player 1.
		/// </summary>
		Player1,

		/// <summary>
		/// The square contains player 2.
		/// </summary>
		Player2
	}

	/// <summary>
	/// (Obsolete) Represents the possible contents of a wall area.
	/// </summary>
	public enum WallContents
	{
		/// <summary>
		/// There is no wall in the area.
		/// </summary>
		Empty,

		/// <summary>
		/// There is a right oriented wall in the area, indicating a vertical wall.
		/// </summary>
		Right,

		/// <summary>
		/// There is a bottom oriented wall in the area, indicating a horizontal wall.
		/// </summary>
		Bottom,

		/// <summary>
		/// There are both right and bottom oriented walls in the same area.
		/// </summary>
		RightAndBottom
	}

	/// <summary>
	/// (Obsolete) Represents a direction to travel in.
	/// </summary>
	public enum Direction
	{
		/// <summary>
		/// A direction indicating up.
		/// </summary>
		Up,

		/// <summary>
		/// A direction indicating down.
		/// </summary>
		Down,

		/// <summary>
		/// A direction indicating left.
		/// </summary>
		Left,

		/// <summary>
		/// A direction indicating right.
		/// </summary>
		Right
	}
}
