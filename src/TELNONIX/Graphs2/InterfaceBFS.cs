namespace TELNONIX.Graphs2
{
	/// <summary>
	/// Represents the possible initial Breadth-First-Search values.
	/// </summary>
	public enum BFSColors
	{
		/// <summary>
		/// Represents a square that has not been visited yet by the BFS.
		/// </summary>
		White,

		/// <summary>
		/// Represents a square that has been visited but not all it's neighbors have been checked.
		/// </summary>
		Gray,

		/// <summary>
		/// Represents a square that has been visited as well as all it's neighbors.
		/// </summary>
		Black
	}

	/// <summary>
	/// Indicates that an object is capable of being searched using Breadth-First-Search.
	/// </summary>
	public interface IBreadthFirstSearchable
	{
		/// <summary>
		/// The search color of this instance.
		/// </summary>
		BFSColors BFS_Color { get; set; }

		/// <summary>
		/// The search depth of this instance.
		/// </summary>
		int BFS_d { get; set; }

		/// <summary>
		/// The parent of this instance.
		/// </summary>
		Node2 BFS_Pi { get; set; }
	}
}
