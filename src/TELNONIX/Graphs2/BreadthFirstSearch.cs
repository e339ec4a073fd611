using System.Collections;
using TELNONIX.Boards;

namespace TELNONIX.Graphs2
{
	/// <summary>
	/// Breadth-first search over a Graph2: the number of steps from a source to every node, and
	/// the shortest path to each.
	/// </summary>
	public class BreadthFirstSearch
	{
		/// <summary>
		/// The depth of a node that the search did not reach.
		/// </summary>
		public const int Unreached = 16000;

		protected Graph2 G;

		public BreadthFirstSearch(Graph2 g)
		{
			G = g;
		}

		/// <summary>
		/// Searches from source: every node reached gets its depth in steps and the node it was
		/// reached from; the others stay White at depth 16000.
		/// </summary>
		public void Perform(Node2 source)
		{
			foreach (Node2 n in G.Nodes)
			{
				n.BFS_Color = BFSColors.White;
				n.BFS_d = Unreached;
				n.BFS_Pi = null;
			}
			source.BFS_Color = BFSColors.Gray;
			source.BFS_d = 0;
			Queue q = new Queue();
			q.Enqueue(source);
			while (q.Count > 0)
			{
				Node2 u = (Node2)q.Dequeue();
				foreach (Node2 v in u.Neighbors)
				{
					if (v != null && v.BFS_Color == BFSColors.White)
					{
						v.BFS_Color = BFSColors.Gray;
						v.BFS_d = u.BFS_d + 1;
						v.BFS_Pi = u;
						q.Enqueue(v);
					}
				}
				u.BFS_Color = BFSColors.Black;
			}
		}

		public Node2 GetNode(Tile t)
		{
			return G.GetNode(t);
		}

		/// <summary>
		/// The steps from the source to n, 16000 when the search did not reach it.
		/// </summary>
		public int CostOfTravel(Node2 n)
		{
			return n.BFS_d;
		}

		/// <summary>
		/// The nodes from the source to end, both included; empty when end was not reached.
		/// </summary>
		public ArrayList ShortestPath(Node2 end)
		{
			ArrayList path = new ArrayList();
			if (end.BFS_d == Unreached)
				return path;
			for (Node2 n = end; n != null; n = n.BFS_Pi)
				path.Insert(0, n);
			return path;
		}
	}
}
