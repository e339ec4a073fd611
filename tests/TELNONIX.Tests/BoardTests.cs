using System;
using System.Collections;
using TELNONIX.Boards;
using TELNONIX.Exceptions;
using TELNONIX.Graphs2;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TELNONIX.Tests
{
	/// <summary>
	/// The rules of the board: steps, jumps, walls and the paths to the goal rows.
	/// </summary>
	public class BoardTests
	{
		/// <summary>
		/// Places a wall the way the server does: checked first, then placed.
		/// </summary>
		private static void Place(Board2 board, int player, int wn, int x, int y, Wall.Orientations o)
		{
			Assert.True(board.CanPlaceWall(player, wn, x, y, o));
			board.PlaceWall(player, wn, x, y, o);
		}

		/// <summary>
		/// Returns the refusal's message, or fails when the wall is allowed.
		/// </summary>
		private static string Refusal(Board2 board, int player, int wn, int x, int y, Wall.Orientations o)
		{
			try
			{
				board.CanPlaceWall(player, wn, x, y, o);
			}
			catch (CommandException e)
			{
				return e.Message;
			}
			throw new Exception("The wall at " + x + ", " + y + " was allowed.");
		}

		[Fact]
		public void PawnsStepAndJumpWithinTheRules()
		{
			Board2 board = new Board2();
			// The board's edge and the start row.
			Assert.False(board.CanMoveDown(1));
			Assert.False(board.CanJumpDown(1));
			board.MoveLeft(1);
			Assert.Equal(3, board.Player1.Position.X);
			Assert.Equal(PlayerContents.Empty, board.GetTile(4, 0).Player);
			Assert.Equal(PlayerContents.Player1, board.GetTile(3, 0).Player);
			board.MoveRight(1);

			// Player 1 walks up to the unmoved player 2 and may neither step onto nor jump it.
			for (int i = 0; i < 7; i++)
				board.MoveUp(1);
			Assert.Equal(7, board.Player1.Position.Y);
			Assert.False(board.CanMoveUp(1));
			Assert.False(board.CanJumpUp(1));

			// Face to face in the middle: a jump over the other pawn, not beside it.
			board = new Board2();
			for (int i = 0; i < 4; i++)
				board.MoveUp(1);
			for (int i = 0; i < 3; i++)
				board.MoveDown(2);
			Assert.False(board.CanMoveDown(2));
			Assert.False(board.CanJumpLeft(2));
			Assert.True(board.CanJumpDown(2));
			board.JumpDown(2);
			Assert.Equal(3, board.Player2.Position.Y);
			Assert.Equal(PlayerContents.Player2, board.GetTile(4, 3).Player);
			bool refused = false;
			try
			{
				board.JumpDown(2);
			}
			catch (Exception)
			{
				refused = true;
			}
			Assert.True(refused);

			// A wall on the edge crossed stops both the step and the jump.
			board = new Board2();
			for (int i = 0; i < 4; i++)
				board.MoveUp(1);
			for (int i = 0; i < 3; i++)
				board.MoveDown(2);
			Place(board, 1, 1, 3, 4, Wall.Orientations.Horizontal);
			Assert.False(board.CanJumpDown(2));
			Assert.False(board.CanMoveUp(1));
			Place(board, 1, 2, 3, 3, Wall.Orientations.Vertical);
			Assert.False(board.CanMoveLeft(1));
			Assert.True(board.CanMoveRight(1));
		}

		[Fact]
		public void WallsArePlacedAndCounted()
		{
			Board2 board = new Board2();
			Place(board, 2, 1, 3, 3, Wall.Orientations.Horizontal);
			Assert.True(board.GetTile(3, 3).WallUp);
			Assert.False(board.GetTile(3, 3).AnnexUp);
			Assert.True(board.GetTile(4, 3).AnnexUp);
			Assert.Equal(9, board.Player2.WallsRemaining);
			Assert.True(((Wall)board.Player2.WallList[0]).Moved);
			Assert.Equal(10, board.Player1.WallsRemaining);

			// A wall glides to its place: 3 * 1.25 across, 1.0 above the tile.
			Wall w = (Wall)board.Player2.WallList[0];
			while (board.Update(0.1f)) { }
			Assert.Equal(3.75f, w.Position.X, 3);
			Assert.Equal(4.75f, w.Position.Y, 3);
		}

		[Fact]
		public void WallsAreRefusedOffTheBoardOverlappingCrossingOrUsed()
		{
			Board2 board = new Board2();
			Assert.Contains("off the board", Refusal(board, 1, 1, 8, 2, Wall.Orientations.Horizontal));
			Assert.Contains("off the board", Refusal(board, 1, 1, 2, 8, Wall.Orientations.Vertical));
			Assert.Contains("should not exist", Refusal(board, 1, 11, 2, 2, Wall.Orientations.Vertical));

			Place(board, 1, 1, 3, 3, Wall.Orientations.Horizontal);
			Assert.Contains("already been moved", Refusal(board, 1, 1, 0, 0, Wall.Orientations.Horizontal));
			Assert.Contains("collide", Refusal(board, 1, 2, 4, 3, Wall.Orientations.Horizontal));
			Assert.Contains("collide", Refusal(board, 1, 2, 2, 3, Wall.Orientations.Horizontal));
			// Crossing at the same midpoint, both ways round.
			Assert.Contains("collide", Refusal(board, 1, 2, 3, 3, Wall.Orientations.Vertical));
			Place(board, 1, 2, 6, 5, Wall.Orientations.Vertical);
			Assert.Contains("collide", Refusal(board, 1, 3, 6, 5, Wall.Orientations.Horizontal));
			// Beside the horizontal wall's second half is free; along the vertical wall is not.
			Place(board, 1, 3, 4, 3, Wall.Orientations.Vertical);
			Assert.Contains("collide", Refusal(board, 1, 4, 4, 2, Wall.Orientations.Vertical));
			Assert.Contains("collide", Refusal(board, 1, 4, 4, 4, Wall.Orientations.Vertical));

			// Ten walls, then none left.
			board = new Board2();
			for (int i = 0; i < 10; i++)
				Place(board, 2, i + 1, (i % 4) * 2, i / 4 * 2, Wall.Orientations.Horizontal);
			Assert.Equal(0, board.Player2.WallsRemaining);
			Assert.Contains("walls left", Refusal(board, 2, 1, 7, 7, Wall.Orientations.Vertical));
		}

		[Fact]
		public void PathsToTheGoalRows()
		{
			Board2 board = new Board2();
			Assert.True(board.PathToVictoryExists(board.Player1));
			Assert.True(board.PathToVictoryExists(board.Player2));
			board.UpdateBFS(board.Player1);
			Assert.Equal(8, board.BFS.CostOfTravel(board.BFS.GetNode(board.GetTile(4, 8))));

			ArrayList path = board.BFS.ShortestPath(board.BFS.GetNode(board.GetTile(5, 1)));
			Assert.Equal(3, path.Count);
			Assert.Same(board.GetTile(4, 0), ((Node2)path[0]).Tile);
			Assert.Same(board.GetTile(5, 1), ((Node2)path[2]).Tile);

			// Row 0 walled over from x 0 to 5: player 1 goes round, and the vertical wall that
			// would close the way round is refused, leaving the flags as they were.
			Place(board, 2, 1, 0, 0, Wall.Orientations.Horizontal);
			Place(board, 2, 2, 2, 0, Wall.Orientations.Horizontal);
			Place(board, 2, 3, 4, 0, Wall.Orientations.Horizontal);
			board.UpdateBFS(board.Player1);
			Assert.Equal(12, board.BFS.CostOfTravel(board.BFS.GetNode(board.GetTile(4, 8))));
			Assert.Contains("prevent", Refusal(board, 2, 4, 5, 0, Wall.Orientations.Vertical));
			Assert.False(board.GetTile(5, 0).WallRight);
			Assert.True(board.GetTile(5, 0).WallUp);
			Assert.False(board.GetTile(5, 1).WallRight);
			Assert.False(board.GetTile(5, 1).AnnexRight);
			Assert.True(board.PathToVictoryExists(board.Player1));

			// Player 2 walled in on row 8 from x 3 on: the horizontal wall closing it is refused.
			board = new Board2();
			Place(board, 1, 1, 2, 7, Wall.Orientations.Vertical);
			Place(board, 1, 2, 3, 7, Wall.Orientations.Horizontal);
			Place(board, 1, 3, 5, 7, Wall.Orientations.Horizontal);
			Assert.Contains("prevent", Refusal(board, 1, 4, 7, 7, Wall.Orientations.Horizontal));
			Assert.False(board.GetTile(7, 7).WallUp);
			Assert.False(board.GetTile(8, 7).AnnexUp);
			Assert.True(board.PathToVictoryExists(board.Player2));
		}

		[Fact]
		public void AMovedPawnGlidesToItsTile()
		{
			Board2 board = new Board2();
			board.MoveUp(1);
			Assert.True(board.Update(0.3f));
			Assert.True(board.Player1.Pawn.Position.Y > 0f && board.Player1.Pawn.Position.Y < 1.25f);
			int steps = 0;
			while (board.Update(0.3f))
				steps++;
			Assert.Equal(3, steps);
			Assert.Equal(5.0f, board.Player1.Pawn.Position.X, 3);
			Assert.Equal(1.25f, board.Player1.Pawn.Position.Y, 3);
		}
	}
}
