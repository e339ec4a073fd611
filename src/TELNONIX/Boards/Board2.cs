using System;
using TELNONIX.Geometry;
using TELNONIX.Exceptions;
using TELNONIX.Graphs2;
using Tao.OpenGl;
using System.Collections;

namespace TELNONIX.Boards
{
	/// <summary>
	/// A logical representation of the game board
	/// </summary>
	public class Board2 : IDrawable
	{
        /// <summary>
        /// Graph and search from the most recent UpdateBFS call; every rebuild replaces both, so
        /// readers of BFS see whichever player was passed last.
        /// </summary>
        protected BreadthFirstSearch MyBFS;
        protected Graph2 G;
        public BreadthFirstSearch BFS { get { return MyBFS; } }
        /// <summary>
        /// Rebuilds the tile graph and runs a breadth-first search from P's current tile. Throws if
        /// P's tile has no node in the graph.
        /// </summary>
        public void UpdateBFS(Player P)
        {
            // BFSP must be recorded before the search, because PreventsVictory reads it to restore
            // the search for this player after probing both players.
            this.BFSP = P;  // Be sure to set this here!

            // First, build the graph
            G = BuildGraph(P);
            Node2 n = G.GetNode(GetTile(P.Position.X, P.Position.Y));
            if (n == null)
            {
                throw new Exception("Could not find tile!!");
            }
            MyBFS = new BreadthFirstSearch(G);
            MyBFS.Perform(n);
        }

		/// <summary>
		/// Returns the first player.
		/// </summary>
		public Player Player1 { get { return MyPlayers[0];} }
		/// <summary>
		/// Returns the second player
		/// </summary>
		public Player Player2 { get { return MyPlayers[1];} }
		/// <summary>
		/// Index 0 is player number 1 and index 1 is player number 2, matching GetPlayerFromNumber.
		/// </summary>
		protected Player[] MyPlayers = new Player[2];
		/// <summary>
		/// The game board itself is a 9x9 grid with 81 tiles
		/// </summary>
		protected Tile[,] MyTiles = new Tile[9,9];
				
		/// <summary>
		/// THe game's walls
		/// </summary>
		protected Wall[] MyWalls = new Wall[20];

        /// <summary>
        /// The board is fully set up on construction, including pick names and the first search.
        /// </summary>
        public Board2()
        {
            this.ResetBoard();
        }
        protected Player BFSP = null;
        public bool someoneWon = false;
        /// <summary>
        /// Appends pick names in the same order ResetBoard does: board, both pawns, 81 tiles, then
        /// 20 walls. The list is not cleared first, so calling this twice leaves each object listed
        /// twice; IndexOf still returns the first entry.
        /// </summary>
        public void UpdateNamestack()
        {
            TELNONIX.Geometry.Namestack.al.Add(this);
            TELNONIX.Geometry.Namestack.al.Add(this.Player1.Pawn);
            TELNONIX.Geometry.Namestack.al.Add(this.Player2.Pawn);
            for (int i = 0; i < 9; i++)
            {
                for (int j = 0; j < 9; j++)
                {
                    TELNONIX.Geometry.Namestack.al.Add(this.MyTiles[i, j]);
                }
            }
            for (int i = 0; i < 20; i++)
            {
                TELNONIX.Geometry.Namestack.al.Add(this.MyWalls[i]);
            }
        }
        /// <summary>
        /// Rebuilds players, tiles and walls and reloads the pick-name list. The list is cleared
        /// here because pick names are list indices and every object is new.
        /// </summary>
        public void ResetBoard()
        {
            this.someoneWon = false;
            
            MyPlayers[0] = new Player(Colors.Player1, new Point2Di(4,0), "Player 1");
			MyPlayers[1] = new Player(Colors.Player2, new Point2Di(4,8), "Player 2");
			MyPlayers[0].MoveTo(4, 0);
            // Advancing the pawn almost the whole way at once puts it at its start tile instead of
            // animating in from elsewhere.
            MyPlayers[0].Pawn.MoveTowardDestination(0.999f);
            MyPlayers[1].MoveTo(4, 8);
            MyPlayers[1].Pawn.MoveTowardDestination(0.999f);
            // Order of entries fixes each object's pick name: board first, then the two pawns,
            // then tiles, then walls.
            TELNONIX.Geometry.Namestack.al.Clear();
            TELNONIX.Geometry.Namestack.al.Add(this);
            TELNONIX.Geometry.Namestack.al.Add(this.Player1.Pawn);
            TELNONIX.Geometry.Namestack.al.Add(this.Player2.Pawn);
			for (int i = 0; i < 9; i++)
			{
				for (int j = 0; j < 9; j++)
				{
					// Tiles are spaced 1.25 units apart, so tile (8, 8) sits at 10, 10. Tiles
					// start with no walls; only the start tiles hold a pawn.
					MyTiles[i,j] = new Tile(i, j, new Point3Df(i * 1.25f, j * 1.25f, 0.01f), new Point3Df(1.0f, 1.0f, 0.15f));
					MyTiles[i, j].WallUp = false;
					MyTiles[i, j].WallRight = false;
					MyTiles[i, j].Player = PlayerContents.Empty;
					TELNONIX.Geometry.Namestack.al.Add(MyTiles[i, j]);
				}
			}
			// The two start tiles hold their pawns, so no pawn can step onto an unmoved one.
			MyTiles[4, 0].Player = PlayerContents.Player1;
			MyTiles[4, 8].Player = PlayerContents.Player2;
			// Walls 0 to 9 go to the second player and are stacked at x = -2.5, one every 1.25
			// units; their wall numbers are 1 to 10, matching the 1-based wn used when placing.
			for (int i = 0; i < 10; i++)
			{
				MyWalls[i] = new Wall(new Point3Df(-2.5f, i * 1.25f - 0.25f, 0.16f), i+1, Colors.Wallpaper2);
				MyPlayers[1].WallList.Add(MyWalls[i]);
				TELNONIX.Geometry.Namestack.al.Add(MyWalls[i]);
			}
			// Walls 10 to 19 go to the first player, stacked on the other side at x = 11.25.
			for (int i = 0; i < 10; i++)
			{
				MyWalls[10 + i] = new Wall(new Point3Df(11.25f, i * 1.25f - 0.25f, 0.16f), i+1, Colors.Wallpaper1);
				MyPlayers[0].WallList.Add(MyWalls[10+i]);
				TELNONIX.Geometry.Namestack.al.Add(MyWalls[10 + i]);
			}
            // Leaves the search loaded for the first player so BFS is never null after a reset.
            UpdateBFS(MyPlayers[0]);  // Load it with player 1's info
        }
		/// <summary>
		/// Updates the objects on this board
		/// </summary>
		/// <param name="t">Change in time</param>
		/// <returns>Returns true if anything has changed</returns>
		public bool Update(float t)
		{
			// Assume nothing changed
			bool UpdateMe = false;
			// Update the players' pawns and walls
			if (MyPlayers[0].Pawn.MoveTowardDestination(t)) UpdateMe = true;
			// Every object is advanced even after one reports a change, so no animation stalls.
			if (MyPlayers[1].Pawn.MoveTowardDestination(t)) UpdateMe = true;
			foreach(Wall w in MyWalls)
				if (w.MoveTowardDestination(t))
					UpdateMe = true;
			
			// Update the tiles as well
			foreach(Tile t2 in MyTiles)
			{
				// Tiles only report a flag here; they are not advanced by t.
				if (t2.UpdateMe)
					UpdateMe = true;
			}
			return UpdateMe;
		}		
		
		/// <summary>
		/// Returns a tile based on a (x,y) reference.
		/// </summary>
		/// <param name="x">x coordinate, range [0-8]</param>
		/// <param name="y">y coordinate, range [0-8]</param>
		/// <returns>The tile</returns>
		public Tile GetTile(int x, int y)
		{
			// Throws for anything outside 0 to 8; the CanMove and CanJump checks rely on this
			// throw to reject moves off the edge.
			if (x < 0 || y < 0 || x > 8 || y > 8)
				throw new Exception("Invalid tile: " + x + ", " + y);

			return MyTiles[x,y];
		}

        /// <summary>
        /// Builds a fresh graph with one node per tile. P does not affect the result. Neighbor
        /// slots are 0 up, 1 down, 2 left and 3 right.
        /// </summary>
        public Graph2 BuildGraph(Player P)
        {
            // First, build a temporary array of nodes, which correspond 1-1 with the tiles
            Node2[,] MyNodes = new Node2[9, 9];
            for (int x = 0; x < 9; x++)
            {
                for (int y = 0; y < 9; y++)
                {
                    MyNodes[x, y] = new Node2(MyTiles[x,y]);
                }
            }
            // Next, establish a new graph, and link the nodes in it, where there isn't a wall between them.
            // Remember that nodes use a straightforward direction.
            Graph2 G = new Graph2();
            for (int x = 0; x < 9; x++)
            {
                for (int y = 0; y < 9; y++)
                {
                    // Blocked edges get cost 1000 at first; the second pass removes them entirely.
                    if (y < 8)  // Link to the node above it.
                    {
                        Tile t = MyNodes[x, y].Tile;
                        MyNodes[x, y].SetNeighbor(0, MyNodes[x, y + 1], (t.WallUp ? 1000 : 1));
                    }
                    if (y > 0)  // Link to the node below it
                    {
                        Tile t = MyNodes[x, y - 1].Tile;  // Not needed, but make it fit the pattern
                        MyNodes[x, y].SetNeighbor(1, MyNodes[x, y - 1], (t.WallUp ? 1000 : 1));
                    }
                    // WallRight on a tile blocks its right edge, so the link to the left is
                    // blocked by this tile's own flag.
                    if (x > 0)  // Link to the node on the left, i.e.
                    {
                        Tile t = MyNodes[x, y].Tile;  // Not needed, but make it fit the pattern
                        MyNodes[x, y].SetNeighbor(2, MyNodes[x - 1, y], (t.WallRight ? 1000 : 1));
                    }
                    // Moving right crosses the current tile's right edge, so this tests the
                    // neighbor's flag, not this one's. The second pass still removes the links
                    // that cross a wall.
                    if (x < 8)  // Link to the node on the right
                    {
                        Tile t = MyNodes[x + 1, y].Tile;
                        MyNodes[x, y].SetNeighbor(3, MyNodes[x + 1, y], (t.WallRight ? 1000 : 1));
                    }
                    G.AddNode(MyNodes[x, y]);
                }
            }
            // Remove all the links that cross walls
            for(int x = 0; x < 9; x++)
            {
                for (int y = 0; y < 9; y++)
                {
                    Tile t = MyNodes[x, y].Tile;
                    // A tile with x = 8 has no right neighbor, so a WallRight flag there would
                    // index out of range. PlaceWall never sets one there.
                    if (t.WallRight)
                    {
                        MyNodes[x, y].RemoveNeighbor(3);  // Entering a node to the right
                        MyNodes[x + 1, y].RemoveNeighbor(2);  // Entering a node to the left
                    }
                    // Likewise, WallUp on y = 8 would index past the top row.
                    if (t.WallUp)
                    {
                        MyNodes[x, y].RemoveNeighbor(0);
                        MyNodes[x, y+1].RemoveNeighbor(1);
                    }
                }
            }
            return G;
        }


		/// <summary>
		/// Steps only when CanMoveUp allows it; otherwise nothing happens. The old tile is emptied
		/// before the move so the grid always holds exactly one marker per pawn.
		/// </summary>
		public void MoveUp(int pn)
		{
			Player pawn = GetPlayerFromNumber(pn);
			if (CanMoveUp(pn))
			{
				// Cast away our old Pawn
				GetTile(pawn.Position.X, pawn.Position.Y).Player = PlayerContents.Empty;
				pawn.MoveTo(pawn.Position.X, pawn.Position.Y + 1);
				GetTile(pawn.Position.X, pawn.Position.Y).Player = (pn == 1 ? PlayerContents.Player1 : PlayerContents.Player2);
			}
		}
		public void MoveDown(int pn)
		{
			Player pawn = GetPlayerFromNumber(pn);
			if (CanMoveDown(pn))
			{
				// Cast away our old Pawn
				GetTile(pawn.Position.X, pawn.Position.Y).Player = PlayerContents.Empty;
				pawn.MoveTo(pawn.Position.X, pawn.Position.Y - 1);
				GetTile(pawn.Position.X, pawn.Position.Y).Player = (pn == 1 ? PlayerContents.Player1 : PlayerContents.Player2);
			}
		}
		public void MoveLeft(int pn)
		{
			Player pawn = GetPlayerFromNumber(pn);
			if (CanMoveLeft(pn))
			{
				// Cast away our old Pawn
				GetTile(pawn.Position.X, pawn.Position.Y).Player = PlayerContents.Empty;
				pawn.MoveTo(pawn.Position.X-1, pawn.Position.Y);
				GetTile(pawn.Position.X, pawn.Position.Y).Player = (pn == 1 ? PlayerContents.Player1 : PlayerContents.Player2);
			}		
		}

		public void MoveRight(int pn)
		{
			Player pawn = GetPlayerFromNumber(pn);
			if (CanMoveRight(pn))
			{
				// Cast away our old Pawn
				GetTile(pawn.Position.X, pawn.Position.Y).Player = PlayerContents.Empty;
				pawn.MoveTo(pawn.Position.X + 1, pawn.Position.Y);
				GetTile(pawn.Position.X, pawn.Position.Y).Player = (pn == 1? PlayerContents.Player1 : PlayerContents.Player2);
			}		
		}
		// Simple methods that tell us if that move direction is valid.
		public bool CanMoveUp(int pn)
		{
			Player pawn = GetPlayerFromNumber(pn);
			Tile t1, t2;
			try{ 
				t1 = GetTile(pawn.Position.X, pawn.Position.Y);
				t2 = GetTile(pawn.Position.X, pawn.Position.Y + 1);
			}
			catch(Exception)
			{ return false; }
			
			// The up edge belongs to the current tile, so t1.WallUp is checked.
			if (pawn.Position.Y < 8 && t2.Player == PlayerContents.Empty && !t1.WallUp)
				return true; 
			else
				return false;			
		
		}

		public bool CanMoveLeft(int pn)
		{
			Player pawn = GetPlayerFromNumber(pn);
			Tile t1;
			try{ 
				t1 = GetTile(pawn.Position.X -1, pawn.Position.Y);
			}
			catch(Exception)
			{ return false; }
			// Moving left crosses the target tile's right edge, so the flag is read from the
			// target tile.
			if (pawn.Position.X > 0 && t1.Player == PlayerContents.Empty && !t1.WallRight)
				return true; 
			else
				return false;
		}

		public bool CanMoveRight(int pn)
		{
			Player pawn = GetPlayerFromNumber(pn);
			Tile t1, t2;
			try{ 
				t1 = GetTile(pawn.Position.X, pawn.Position.Y);
				t2 = GetTile(pawn.Position.X + 1, pawn.Position.Y);
			}
			catch(Exception)
			{ return false; }
			// Moving right crosses this tile's right edge.
			if (pawn.Position.X < 8 && t2.Player == PlayerContents.Empty && !t1.WallRight)
				return true; 
			else
				return false;		
		}

		public bool CanMoveDown(int pn)
		{
			Player pawn = GetPlayerFromNumber(pn);
			Tile t1;
			try{ 
				t1 = GetTile(pawn.Position.X, pawn.Position.Y -1);
			}
			catch(Exception)
			{ return false; }
			// Moving down crosses the target tile's up edge.
			if (pawn.Position.Y > 0 && t1.Player == PlayerContents.Empty && !t1.WallUp)
				return true; 
			else
				return false;		
		}
		
		/// <summary>
		/// A jump needs the opponent on the adjacent tile and no wall on either edge crossed.
		/// Positions 7 and 8 are refused because the landing tile would be off the board. The
		/// landing tile's occupancy is not checked; it can only be held by the jumper's opponent,
		/// who is the one jumped.
		/// </summary>
		public bool CanJumpUp(int pn)
		{
			Player pawn = GetPlayerFromNumber(pn);
			if (pawn.Position.Y > 6)
				return false;	// Can't jump off the edge
			Tile t1, t2, t3;
			try{ 
				t1 = GetTile(pawn.Position.X, pawn.Position.Y);
				t2 = GetTile(pawn.Position.X, pawn.Position.Y + 1);
				t3 = GetTile(pawn.Position.X, pawn.Position.Y + 2);	
			}
			catch(Exception)
			{ return false; }
			// Crosses this tile's up edge and the opponent tile's up edge.
			if (t2.Player == (pn==1?PlayerContents.Player2:PlayerContents.Player1) && !t1.WallUp && !t2.WallUp)
				return true;
			else
				return false;
		}
		
		public bool CanJumpDown(int pn)
		{
			Player pawn = GetPlayerFromNumber(pn);
			if (pawn.Position.Y < 2)
				return false;	// Can't jump off the edge
			Tile t1, t2, t3;
			try{ 
				t1 = GetTile(pawn.Position.X, pawn.Position.Y);
				t2 = GetTile(pawn.Position.X, pawn.Position.Y - 1);	
				t3 = GetTile(pawn.Position.X, pawn.Position.Y - 2);	
			}
			catch(Exception)
			{ return false; }
			if(t2.Player != (pn==1?PlayerContents.Player2:PlayerContents.Player1))
				return false;	// Can't jump if there is no one there to jump over!
			else if (t2.Player == (pn==1?PlayerContents.Player2:PlayerContents.Player1) && !t2.WallUp && !t3.WallUp)
				return true;
			else
				return false;
		}
		
		public bool CanJumpLeft(int pn)
		{
			Player pawn = GetPlayerFromNumber(pn);
			if (pawn.Position.X < 2)
				return false;	// Can't jump off the edge
			Tile t1, t2, t3;
			try{ 
				t1 = GetTile(pawn.Position.X, pawn.Position.Y);
				t2 = GetTile(pawn.Position.X - 1, pawn.Position.Y);
				t3 = GetTile(pawn.Position.X - 2, pawn.Position.Y);	
			}
			catch(Exception)
			{ return false; }
			// Going left, the edges crossed are the right edges of the opponent tile and of the
			// landing tile.
			if (t2.Player == (pn==1? PlayerContents.Player2: PlayerContents.Player1) && !t2.WallRight && !t3.WallRight)
				return true;
			else
				return false;
		}
		
		public bool CanJumpRight(int pn)
		{
			Player pawn = GetPlayerFromNumber(pn);
			if (pawn.Position.X > 6)
				return false;	// Can't jump off the edge
			Tile t1, t2, t3;
			try{ 
				t1 = GetTile(pawn.Position.X, pawn.Position.Y);
				t2 = GetTile(pawn.Position.X + 1, pawn.Position.Y);
				t3 = GetTile(pawn.Position.X + 2, pawn.Position.Y);	
			}
			catch(Exception)
			{ return false; }
			if (t2.Player == (pn==1?PlayerContents.Player2:PlayerContents.Player1) && !t1.WallRight && !t2.WallRight)
				return true;
			else
				return false;
		}
		
		public void JumpRight(int pn)
		{
			Player pawn = GetPlayerFromNumber(pn);
			if (CanJumpRight(pn))
			{
				// Cast away our old Pawn
				GetTile(pawn.Position.X, pawn.Position.Y).Player = PlayerContents.Empty;
				pawn.MoveTo(pawn.Position.X + 2, pawn.Position.Y);
				GetTile(pawn.Position.X, pawn.Position.Y).Player = (pn == 1 ? PlayerContents.Player1 : PlayerContents.Player2);
			}
		}
		
		public void JumpLeft(int pn)
		{
			Player pawn = GetPlayerFromNumber(pn);
			if (CanJumpLeft(pn))
			{
				// Cast away our old Pawn
				GetTile(pawn.Position.X, pawn.Position.Y).Player = PlayerContents.Empty;
				pawn.MoveTo(pawn.Position.X - 2, pawn.Position.Y);
				GetTile(pawn.Position.X, pawn.Position.Y).Player = (pn == 1 ? PlayerContents.Player1 : PlayerContents.Player2);
			}
		}

		public void JumpUp(int pn)
		{
			Player pawn = GetPlayerFromNumber(pn);
			if (CanJumpUp(pn))
			{
				// Cast away our old Pawn
				GetTile(pawn.Position.X, pawn.Position.Y).Player = PlayerContents.Empty;
				pawn.MoveTo(pawn.Position.X, pawn.Position.Y + 2);
				GetTile(pawn.Position.X, pawn.Position.Y).Player = (pn == 1 ? PlayerContents.Player1 : PlayerContents.Player2);
			}
		}
		
		/// <summary>
		/// Unlike the other moves, a refused downward jump throws instead of doing nothing.
		/// </summary>
		public void JumpDown(int pn)
		{
			Player pawn = GetPlayerFromNumber(pn);
			if (CanJumpDown(pn))
			{
				// Cast away our old Pawn
				GetTile(pawn.Position.X, pawn.Position.Y).Player = PlayerContents.Empty;
				pawn.MoveTo(pawn.Position.X, pawn.Position.Y - 2);
				GetTile(pawn.Position.X, pawn.Position.Y).Player = (pn == 1 ? PlayerContents.Player1 : PlayerContents.Player2);
			}
            else
                throw new Exception("Failed.");
		}
		
		/// <summary>
		/// Validates a wall placement without changing the board. Every refusal throws
		/// CommandException with a message for the player; true is returned only when all checks
		/// pass. wn is 1-based, 1 to 10.
		/// </summary>
		public bool CanPlaceWall(int player, int wn, int x, int y, Wall.Orientations Orient)
		{
			Player P = GetPlayerFromNumber(player);
            if (wn <= 0 || wn > 10)
                throw new CommandException("This wall (wall " + wn + ") should not exist. Walls range from 1 - 10.");
			if(P.WallsRemaining <=0)
                throw new CommandException("Player has " + P.WallsRemaining + " walls left.");

            // Each wall can be placed only once.
            Wall w = (Wall)P.WallList[wn - 1];
            if (w.Moved)
            {
                throw new CommandException("This wall has already been moved, and cannot be moved again.");
            }
			// Figure out which tiles it'd be between
			Tile t1, t2;
			switch(Orient)
			{
				case Wall.Orientations.Vertical:
					// A vertical wall covers the right edges of (x, y) and (x, y+1), so y must
					// stay below 8 and x must stay below 8.
					if (y == 8 || x == 8)
                        throw new CommandException("Placing a vertical wall at " + x + ", " + y + " would place the wall off the board.");

					t1 = GetTile(x, y);
					t2 = GetTile(x, y + 1);
					// A wall that is only the continuation half of a horizontal wall does not
					// cross this one, so an annexed WallUp is allowed. A fully set WallUp would
					// mean a horizontal wall crossing at the same midpoint.
					if ((t1.WallUp && !t1.AnnexUp) || t1.WallRight || t2.WallRight)
                        throw new CommandException("Placing a vertical wall at " + x + ", " + y + " would collide with another wall.");

                    if (PreventsVictory(x, y, Orient))
                    {
                        throw new CommandException("Placing a vertical wall at " + x + ", " + y + " would prevent at least one player from winning.");
                    }
                    return true;
					
				// A horizontal wall covers the up edges of (x, y) and (x+1, y).
				case Wall.Orientations.Horizontal:  // Remember that Horizontal walls can't connect to or start at x == 8, but Vertical ones can at y = 8
					if (x == 8 || y == 8)
                        throw new CommandException("Placing a horizontal wall at " + x + ", " + y + " would place the wall off the board.");
					t1 = GetTile(x, y);
					t2 = GetTile(x+1, y);
					if((t1.WallRight && !t1.AnnexRight) || t1.WallUp || t2.WallUp)
                        throw new CommandException("Placing a horizontal wall at " + x + ", " + y + " would collide with another wall.");
                    if (PreventsVictory(x, y, Orient))
                    {
                        throw new CommandException("Placing a horizontal wall at " + x + ", " + y + " would prevent at least one player from winning.");
                    }
                    return true;
					
				default:
					throw new CommandException("Tried to place a wall at " + x + ", " + y + " with an unknown orientation!");
			}
		}

		/// <summary>
		/// Temporarily places the wall, checks that both players still have a path, then restores
		/// all eight flags on both tiles. Coordinates off the board return false instead of
		/// throwing.
		/// </summary>
		public bool PreventsVictory(int x, int y, Wall.Orientations orient)
		{
            Tile t1, t2;
            try
            {
                t1 = GetTile(x, y);
                if (orient == Wall.Orientations.Horizontal)
                    t2 = GetTile(x + 1, y);
                else
                    t2 = GetTile(x, y + 1);
            }
            catch (Exception)
            {
                return false;
            }
            // Save our old variables
            bool OldUp1 = t1.WallUp;
            bool OldAnnexUp1 = t1.AnnexUp;
            bool OldRight1 = t1.WallRight;
            bool OldAnnexRight1 = t1.AnnexRight;
            bool OldUp2 = t2.WallUp;
            bool OldAnnexUp2 = t2.AnnexUp;
            bool OldRight2 = t2.WallRight;
            bool OldAnnexRight2 = t2.AnnexRight; 
            
            bool r = false;
            
            Player P = this.BFSP;

			switch(orient)
			{
			
				case Wall.Orientations.Horizontal:  // Remember that Horizontal walls can't connect to or start at x == 8, but Vertical ones can at y = 8

					// The first tile of a wall has Annex false and the second has Annex true; the
					// collision tests in CanPlaceWall depend on this marking.
					t1.WallUp = true;
					t1.AnnexUp = false;
					t2.WallUp = true;
					t2.AnnexUp = true;
                    // PathToVictoryExists rebuilds the search for each player in turn, so
                    // afterwards the search belongs to the second player.
                    if (!PathToVictoryExists(this.Player1) || !PathToVictoryExists(this.Player2))
                        r = true;
					t1.WallUp = OldUp1;
					t1.AnnexUp = OldAnnexUp1;
					t1.WallRight = OldRight1;
					t1.AnnexRight = OldAnnexRight1;
					t2.WallUp = OldUp2;
					t2.AnnexUp = OldAnnexUp2;
					t2.WallRight = OldRight2;
					t2.AnnexRight = OldAnnexRight2;
                    // Restores the search for the player it held before, on the board without the
                    // probe wall.
                    UpdateBFS(P);
                    
                    return r;

				case Wall.Orientations.Vertical:
        
					t1.WallRight = true;
					t1.AnnexRight = false;
					t2.WallRight = true;
					t2.AnnexRight = true;
                    if (!PathToVictoryExists(this.Player1) || !PathToVictoryExists(this.Player2))
                        r = true;
					t1.WallUp = OldUp1;
					t1.AnnexUp = OldAnnexUp1;
					t1.WallRight = OldRight1;
					t1.AnnexRight = OldAnnexRight1;
					t2.WallUp = OldUp2;
					t2.AnnexUp = OldAnnexUp2;
					t2.WallRight = OldRight2;
					t2.AnnexRight = OldAnnexRight2;
                    UpdateBFS(P);
                    return r;

				default:
					return false;

			}
		}

        /// <summary>
        /// Rebuilds the search from P's tile and looks for any reachable tile in P's goal row.
        /// Returns false for a player that is not on this board.
        /// </summary>
        public bool PathToVictoryExists(Player P)
        {
            UpdateBFS(P);
            Tile t;
            Node2 n;
            if (P == this.Player1)
            {
                // Go through the top (y=8) row of tiles
                for (int i = 0; i < 9; i++)
                {
                    t = GetTile(i, 8);
                    n = BFS.GetNode(t);
                    if (BFS.CostOfTravel(n) != BreadthFirstSearch.Unreached)
                        return true;
                }
                return false;
            }
            else if (P == this.Player2)
            {
                // Go through the bottom (y=0) row of tiles
                for (int i = 0; i < 9; i++)
                {
                    t = GetTile(i, 0);
                    n = BFS.GetNode(t);
                    if (BFS.CostOfTravel(n) != BreadthFirstSearch.Unreached)
                        return true;
                }
                return false;
            }
            return false;

        }
		
		/// <summary>
		/// Places the wall and updates the tile flags. It does not call PreventsVictory, so the
		/// caller is expected to call CanPlaceWall first. It also does not check w.Moved.
		/// </summary>
		public void PlaceWall(int player, int wn, int x, int y, Wall.Orientations Orient)
		{
            Player P;
			if (player == 1 )
				P = Player1;
			else if(player == 2)
				P = Player2;
			else
				throw new Exception("Placing wall: Invalid player");
            if ((wn <= 0 || wn > 10))
                throw new Exception("Placing wall: Invalid wall");
            if ((P.WallsRemaining <= 0))
                throw new Exception("Player has not enough walls!");
            Wall w = (Wall)P.WallList[wn - 1];
			// Figure out which tiles it'd be between
			Tile t1, t2;
			switch(Orient)
			{
				case Wall.Orientations.Vertical:
					if (y > 7 || x == 8)
						throw new Exception("Placing wall: Invalid location, would put wall off the board");

					t1 = GetTile(x, y);
					t2 = GetTile(x, y + 1);
					if ((t1.WallUp && !t1.AnnexUp) || t1.WallRight || t2.WallRight)
						throw new Exception("Placing wall: Invalid location, would collide with other wall");
					try{
					
						// A vertical wall is drawn 1.0 unit right of the tile's origin, in the gap
						// before the next tile; at x = 2, y = 3 that is 3.5, 3.75.
						w.MoveTo(Orient, new Point3Df(x*1.25f+1.0f, y*1.25f, 0.01f));
						}
					catch(Exception e) {throw new Exception("Placing wall: Exception: " + e);}
					t1 = GetTile(x, y);
					// The first tile is marked as the wall's start and the tile above as its
					// annex.
					t1.WallRight = true;
					t1.AnnexRight = false;
					t1 = GetTile(x, y+1);
					t1.WallRight = true;
					t1.AnnexRight = true;
					w.Moved = true;
					// Placement counts only after the wall's move succeeded and the flags are set.
					P.WallsRemaining-=1;
					break;
					
				case Wall.Orientations.Horizontal:  // Remember that Horizontal walls can't connect to or start at x == 8, but Vertical ones can at y = 8
					if (x > 7 || y == 8)
						throw new Exception("Placing wall: Invalid location, would put wall off the board");
					t1 = GetTile(x, y);
					t2 = GetTile(x+1, y);
					if((t1.WallRight && !t1.AnnexRight) || t1.WallUp || t2.WallUp)
						throw new Exception("Placing wall: Invalid location, would collide with other wall");
					try{
					// A horizontal wall is drawn 1.0 unit above the tile's origin.
					w.MoveTo(Orient, new Point3Df(x*1.25f, y*1.25f+1.0f, 0.01f));
					}
					catch(Exception e) {throw new Exception("Placing wall: Exception: " + e);}
					t1 = GetTile(x, y);
					t1.WallUp = true;
					t1.AnnexUp = false;
					t1 = GetTile(x+1, y);
					t1.WallUp = true;
					t1.AnnexUp = true;
					w.Moved = true;
					P.WallsRemaining-=1;
					break;
			}
		}

		/// <summary>
		/// Receives a player number (1 or 2) returns the appropriate player object.
		/// </summary>
		/// <param name="pn">Player Number</param>
		/// <returns>Returns a player object</returns>
		public Player GetPlayerFromNumber(int pn)
		{
			switch(pn)
			{
				case 1:
					return Player1;
				case 2:
					return Player2;
				default:
					throw new Exception("Invalid player number: " + pn);
			}
		}
		
		public void RemoveHighlights()
		{
			foreach(Tile t in MyTiles)
			{
				t.Color = Colors.Tiles;
			}
		}
		
		/// <summary>
		/// Pick names are indices into Namestack.al, so the list must already hold this board. The
		/// name is popped before the tiles are drawn so each tile's pick name replaces it instead
		/// of nesting under it.
		/// </summary>
		public void Draw()
		{			
				// Load our board into the Namestack. Remember the gluPick windows?
				int BoardName = Namestack.al.IndexOf(this);
				Gl.glPushName(BoardName);
				// The "Board" itself is just a larger rectangle than the "tiles" of the board

				Colors.SetGlColor(Colors.Board);
				// The slab reaches 1 unit past the tile area on each side: 9 × 1.25 + 2 = 13.25
				// across, starting at -1.
				Geometry.Shapes.DrawCube(new Geometry.Point3Df(-1.0f, -1.0f, -0.26f), new Geometry.Point3Df(9.0f*1.25f + 2f, 9.0f*1.25f + 2f, 0.25f)); 
				
				// Now draw in our tiles
				Gl.glPopName();
				
				foreach(Tile t in MyTiles)
				{
					// Each tile pushes it's own name
					t.Draw();
				}
				// Now draw our players, starting with their pawns
				foreach(Player P in MyPlayers)
				{
					P.Pawn.Draw();
					// Walls are drawn as part of their owner, whether placed or still stacked.
					foreach(Wall w in P.WallList)
						w.Draw();
				}
		}
        public static ArrayList nameStack = new ArrayList();
	}
}
