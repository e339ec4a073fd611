using System.Collections;
using TELNONIX.Boards;

namespace TELNONIX.Graphs2
{
	/// <summary>
	/// The nodes of the tile graph, found by their tiles.
	/// </summary>
	public class Graph2
	{
		/// <summary>
		/// Every node, in the order added.
		/// </summary>
		public ArrayList Nodes = new ArrayList();

		/// <summary>
		/// Maps each tile to its node.
		/// </summary>
		protected Hashtable NodesByTile = new Hashtable();

		public void AddNode(Node2 n)
		{
			Nodes.Add(n);
			NodesByTile[n.Tile] = n;
		}

		/// <summary>
		/// Returns the node of the tile, or null when the graph has none.
		/// </summary>
		public Node2 GetNode(Tile t)
		{
			return (Node2)NodesByTile[t];
		}
	}
}
