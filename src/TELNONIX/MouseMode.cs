namespace TELNONIX
{
	/// <summary>
	/// Represents the mode the mouse is in.  This is used primarily by the maze, and
	/// could perhaps be better placed there (albiet more work) (and not accessibale to
	/// game interface).
	/// </summary>
	public enum MouseMode
	{
		/// <summary>
		/// Represents that the mouse is not being dragged.
		/// </summary>
		None,

		/// <summary>
		/// Represents that the mouse is being dragged.
		/// </summary>
		Dragging
	}
}
