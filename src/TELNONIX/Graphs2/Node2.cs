using TELNONIX.Boards;

namespace TELNONIX.Graphs2
{
	/// <summary>
	/// A node of the tile graph: one tile and its links to the tiles beside it.
	/// </summary>
	public class Node2 : IBreadthFirstSearchable
	{
		/// <summary>
		/// The linked nodes by slot: 0 up, 1 down, 2 left and 3 right; null where there is none.
		/// </summary>
		public Node2[] Neighbors = new Node2[4];

		/// <summary>
		/// The cost of each link, by the same slots.
		/// </summary>
		public int[] Costs = new int[4];

		protected Tile MyTile;
		protected BFSColors MyColor = BFSColors.White;
		protected int MyD = 0;
		protected Node2 MyPi = null;

		public Node2(Tile t)
		{
			MyTile = t;
		}

		/// <summary>
		/// The tile this node stands for.
		/// </summary>
		public Tile Tile { get { return MyTile; } }

		public BFSColors BFS_Color
		{
			get { return MyColor; }
			set { MyColor = value; }
		}

		public int BFS_d
		{
			get { return MyD; }
			set { MyD = value; }
		}

		public Node2 BFS_Pi
		{
			get { return MyPi; }
			set { MyPi = value; }
		}

		/// <summary>
		/// Links n into the slot (0 up, 1 down, 2 left, 3 right) at the given cost.
		/// </summary>
		public void SetNeighbor(int slot, Node2 n, int cost)
		{
			Neighbors[slot] = n;
			Costs[slot] = cost;
		}

		/// <summary>
		/// Cuts the link in the slot.
		/// </summary>
		public void RemoveNeighbor(int slot)
		{
			Neighbors[slot] = null;
		}
	}
}
