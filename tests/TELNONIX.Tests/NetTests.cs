/*
 * Tests two clients and a server playing over loopback. Most tests build a Game, which seats both
 * players with player 1 to move, drive it through the clients' mouse handlers or raw commands, and
 * pump the message loop until the expected events arrive. Each Game is disposed at the end of its
 * test. A few tests use raw sockets or a bare listener instead, so they control the exact bytes on
 * the wire.
 */
using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Text;
using TELNONIX.Boards;
using TELNONIX.Exceptions;
using TELNONIX.Geometry;
using TELNONIX.Net;
using TELNONIX.Net.Messages;
using Xunit;

namespace TELNONIX.Tests
{
	/// <summary>
	/// Two clients playing through a server over loopback.
	/// </summary>
	public class NetTests
	{
		/// <summary>
		/// Wraps one object in an ArrayList, the form in which the client's mouse handlers take the
		/// picked objects.
		/// </summary>
		private static ArrayList List(object o)
		{
			ArrayList l = new ArrayList();
			l.Add(o);
			return l;
		}

		/// <summary>
		/// Drags the mover's pawn onto tile (x, y) of its own board, as the window hands the
		/// picked objects over, and waits for the turn to pass.
		/// </summary>
		private static void DragPawn(Game g, Client mover, int x, int y)
		{
			Tile target = mover.Board.GetTile(x, y);
			Assert.Equal(Client.ClickState.OK, mover.Handle_MouseClick(0, 0, List(mover.Player.Pawn)));
			Assert.NotEqual(Client.DragState.Invalid, mover.Handle_MouseDrag(0, 0, List(target)));
			// The drag shades the target tile to alpha 0.3, the preview of a legal move, before
			// the release commits it.
			Assert.Equal(0.3f, target.Color.Alpha);
			Assert.Equal(Client.ReleaseState.OK, mover.Handle_MouseRelease(0, 0, List(target)));
			// 3 - PlayerNumber maps player 1 to 2 and 2 to 1, so this waits for the opponent's
			// turn.
			g.WaitForTurn(3 - mover.PlayerNumber);
		}

		/// <summary>
		/// Reads the player's position from the server's board and from both clients' boards, so a
		/// move must have reached every copy.
		/// </summary>
		private static void AssertEverywhere(Game g, int player, int x, int y)
		{
			Board2[] boards = { g.Server.Board, g.One.Board, g.Two.Board };
			foreach (Board2 b in boards)
			{
				Assert.Equal(x, b.GetPlayerFromNumber(player).Position.X);
				Assert.Equal(y, b.GetPlayerFromNumber(player).Position.Y);
			}
		}

		[Fact]
		public void PlayersAreSeatedAndNamed()
		{
			// A turn length of Int32.MaxValue seconds keeps the timer from passing the turn while
			// the test runs.
			using (Game g = new Game(Int32.MaxValue))
			{
				Assert.Equal(1, g.One.PlayerNumber);
				Assert.Equal(2, g.Two.PlayerNumber);
				Assert.Equal("Ann", g.Two.Board.Player1.Pawn.Name);
				// Both players joined as "Ann"; the second is renamed "Ann (2)", and both that
				// client and the other board learn the new name.
				Assert.Equal("Ann (2)", g.One.Board.Player2.Pawn.Name);
				Assert.Equal("Ann (2)", g.Two.Name);
				Assert.Equal("Ann", ((WhoseTurn)g.ServerEvents.Last(typeof(WhoseTurn))).Name);
				Assert.Equal(1, ((WhoseTurn)g.TwoEvents.Last(typeof(WhoseTurn))).Turn);

				// A third player is turned away.
				TcpClient third = new TcpClient("127.0.0.1", g.Port);
				// The reply is expected whole in one read of 64 bytes.
				byte[] reply = new byte[64];
				int read = third.GetStream().Read(reply, 0, reply.Length);
				Assert.Equal("server full.", Encoding.ASCII.GetString(reply, 0, read));
				third.Close();
			}
		}

		[Fact]
		public void NamesSentBeforeTheLoginsKeepTheCommandsWhole()
		{
			TestServer server = new TestServer(new Board2());
			server.Port = Game.FreePort();
			server.Listen(Int32.MaxValue);
			// Two players that have not sent their names yet.
			TcpClient first = new TcpClient("127.0.0.1", server.Port);
			TcpClient second = new TcpClient("127.0.0.1", server.Port);
			// With the timeout, Read throws after five seconds instead of hanging if "PlayerTurn"
			// never comes.
			second.ReceiveTimeout = 5000;
			string text = "";
			byte[] reply = new byte[1024];
			// Reads accumulate, since the commands may arrive split across reads.
			while (text.IndexOf("PlayerTurn") < 0)
				text += Encoding.ASCII.GetString(reply, 0, second.GetStream().Read(reply, 0, reply.Length));
			// Commands end in '.', so the split gives one command each plus an empty piece after
			// the last '.'. A command starting with anything but "Player" or "name" means two
			// commands were run together.
			foreach (string command in text.Split('.'))
				Assert.True(command == "" || command.StartsWith("Player") || command.StartsWith("name"), command);
			Assert.Contains("name 2 Waiting for server (2)", text);

			// The second player's end of the connection closes, as when its program ends: it
			// leaves the game.
			second.Client.Shutdown(SocketShutdown.Send);
			// Waits at most 100 pumps for player 2 to be dropped, while player 1 must stay seated.
			for (int i = 0; i < 100 && server.UserOf(2) != null; i++)
				Game.Pump();
			Assert.Null(server.UserOf(2));
			Assert.NotNull(server.UserOf(1));
			first.Close();
			second.Close();
			server.StopListening();
			server.DisconnectAllUsers();
		}

		[Fact]
		public void MovesAndJumpsReachEveryBoardAndPassTheTurn()
		{
			using (Game g = new Game(Int32.MaxValue))
			{
				DragPawn(g, g.One, 4, 1);
				AssertEverywhere(g, 1, 4, 1);
				Assert.Equal(Client.MoveStates.Complete, g.One.MoveState);
				Assert.Equal(Client.MoveStates.ChooseStart, g.Two.MoveState);

				// Three rounds take player 1 from (4, 1) to (4, 4) and player 2 from (4, 8) to (4,
				// 5). Player 2's drag to (4, 3) is then a jump over player 1.
				g.Play(g.Two, "move down");
				g.Play(g.One, "move up");
				g.Play(g.Two, "move down");
				g.Play(g.One, "move up");
				g.Play(g.Two, "move down");
				g.Play(g.One, "move up");
				DragPawn(g, g.Two, 4, 3);
				AssertEverywhere(g, 2, 4, 3);
				Assert.Equal(PlayerContents.Player2, g.One.Board.GetTile(4, 3).Player);
			}
		}

		[Fact]
		public void MovesOutOfTurnOrAgainstTheRulesAreRefused()
		{
			using (Game g = new Game(Int32.MaxValue))
			{
				Assert.Equal(Client.ClickState.Invalid, g.Two.Handle_MouseClick(0, 0, List(g.Two.Player.Pawn)));
				// The first command is sent as player 2, out of turn. The others are sent as
				// player 1: a jump with no pawn to jump, and three wall commands that are refused,
				// two of them with letters where numbers go.
				string[] refused = { "move down", "jump up", "placehwall 8 0 1", "placehwall a 0 1", "placevwall 0 b 1" };
				foreach (string command in refused)
				{
					bool thrown = false;
					try
					{
						// Calls HandleMessage directly, so the CommandException reaches the test.
						g.Server.Handle(g.Server.UserOf(command == "move down" ? 2 : 1), command);
					}
					catch (CommandException)
					{
						thrown = true;
					}
					Assert.True(thrown, command);
				}
				// No refused command changed the turn, player 2's position or player 1's walls.
				Assert.Equal(1, g.Server.PlayerTurn);
				AssertEverywhere(g, 2, 4, 8);
				Assert.Equal(10, g.Server.Board.Player1.WallsRemaining);

				// Clicking or letting go over nothing while holding the pawn drops it.
				Assert.Equal(Client.ClickState.OK, g.One.Handle_MouseClick(0, 0, List(g.One.Player.Pawn)));
				// A click over nothing while the pawn is held drops it, so the next click can pick
				// it up again.
				Assert.Equal(Client.ClickState.Invalid, g.One.Handle_MouseClick(0, 0, new ArrayList()));
				Assert.Equal(Client.ClickState.OK, g.One.Handle_MouseClick(0, 0, List(g.One.Player.Pawn)));
				// Letting go over nothing likewise drops the pawn and returns the client to
				// ChooseStart.
				Assert.Equal(Client.ReleaseState.Invalid, g.One.Handle_MouseRelease(0, 0, new ArrayList()));
				Assert.Equal(Client.MoveStates.ChooseStart, g.One.MoveState);
				Assert.Null(g.One.PickedObject);
			}
		}

		[Fact]
		public void AWallIsPlacedThroughTheReleasePath()
		{
			using (Game g = new Game(Int32.MaxValue))
			{
				Wall w = (Wall)g.One.Player.WallList[0];
				Assert.Equal(Client.ClickState.OK, g.One.Handle_MouseClick(0, 0, List(w)));
				// The orientation is set on the held wall before the drag.
				w.Orientation = Wall.Orientations.Vertical;
				Assert.Equal(Client.DragState.CanPlaceWall, g.One.Handle_MouseDrag(0, 0, List(g.One.Board.GetTile(3, 3))));
				Assert.Equal(0.3f, w.Color.Alpha);
				Assert.Equal(Client.ReleaseState.OK, g.One.Handle_MouseRelease(0, 0, List(g.One.Board.GetTile(3, 3))));
				g.WaitForTurn(2);
				Board2[] boards = { g.Server.Board, g.One.Board, g.Two.Board };
				foreach (Board2 b in boards)
				{
					// A vertical wall placed at (3, 3) lies between tiles (3, 4) and (4, 4), so
					// tile (3, 4) carries WallRight on every board.
					Assert.True(b.GetTile(3, 4).WallRight);
					Assert.Equal(9, b.Player1.WallsRemaining);
				}

				// The same place is refused to player 2, whose wall goes back to its rack.
				Wall w2 = (Wall)g.Two.Player.WallList[0];
				Assert.Equal(Client.ClickState.OK, g.Two.Handle_MouseClick(0, 0, List(w2)));
				w2.Orientation = Wall.Orientations.Vertical;
				// A vertical wall at (3, 4) runs along the one already placed at (3, 3), so it
				// collides.
				Assert.Equal(Client.DragState.Invalid, g.Two.Handle_MouseDrag(0, 0, List(g.Two.Board.GetTile(3, 4))));
				Assert.Equal(Client.ReleaseState.Invalid, g.Two.Handle_MouseRelease(0, 0, List(g.Two.Board.GetTile(3, 4))));
				// After the refusal, the wall is reset: not moved, horizontal again, and back in
				// its rack colour.
				Assert.False(w2.Moved);
				Assert.Equal(Wall.Orientations.Horizontal, w2.Orientation);
				Assert.Equal(Colors.Wallpaper2.Blue, w2.Color.Blue);
			}
		}

		[Fact]
		public void ChatReachesBothPlayers()
		{
			using (Game g = new Game(Int32.MaxValue))
			{
				g.Two.SendMessage("say hello there");
				for (int i = 0; i < 500 && !(g.OneEvents.Said("Ann (2) says \"hello there\"") && g.TwoEvents.Said("Ann (2) says \"hello there\"")); i++)
					Game.Pump();
				Assert.True(g.OneEvents.Said("Ann (2) says \"hello there\""));
				Assert.True(g.TwoEvents.Said("Ann (2) says \"hello there\""));
			}

			// A line that comes in two reads is read whole.
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			Recorder events = new Recorder();
			Client c = new Client("Cy", new Board2());
			c.EventHandler += new Client.ClientEventHandler(events.OnClientEvent);
			c.Connect((IPEndPoint)listener.LocalEndpoint);
			Socket server = listener.AcceptSocket();
			// The line is cut mid-word, and the pause puts the rest in a second read. The client
			// must join the pieces up to the closing '.'.
			server.Send(Encoding.ASCII.GetBytes("say Bo says \"hello the"));
			System.Threading.Thread.Sleep(300);
			server.Send(Encoding.ASCII.GetBytes("re\"."));
			for (int i = 0; i < 500 && !events.Said("Bo says \"hello there\""); i++)
				Game.Pump();
			Assert.True(events.Said("Bo says \"hello there\""));
			server.Close();
			listener.Stop();
		}

		[Fact]
		public void AWinIsAnnounced()
		{
			using (Game g = new Game(Int32.MaxValue))
			{
				// Player 1 climbs from (4, 0) to (4, 7). Player 2 sidesteps left, then right, and
				// ends at (3, 8) after its seventh move, so the eighth "move up" reaches row 8.
				for (int i = 0; i < 7; i++)
				{
					g.Play(g.One, "move up");
					g.Play(g.Two, i % 2 == 0 ? "move left" : "move right");
				}
				Assert.Null(g.TwoEvents.Last(typeof(Net.Messages.Winner)));
				// Sent without Play, which would wait for a change of turn. The test waits for the
				// Winner event instead.
				g.One.SendMessage("move up");
				for (int i = 0; i < 500 && g.TwoEvents.Last(typeof(Net.Messages.Winner)) == null; i++)
					Game.Pump();
				Net.Messages.Winner won = (Net.Messages.Winner)g.TwoEvents.Last(typeof(Net.Messages.Winner));
				Assert.Equal(1, won.Number);
				Assert.Equal("Ann", won.Name);
				Assert.Equal("Ann", ((Net.Messages.Winner)g.ServerEvents.Last(typeof(Net.Messages.Winner))).Name);
			}
		}

		[Fact]
		public void TheTimerPassesTheTurnAndKeepalivesAreEchoed()
		{
			using (Game g = new Game(2))
			{
				// At zero the turn passes, and a keepalive goes out that both clients echo.
				g.WaitForTurn(2);
				Assert.NotNull(g.OneEvents.Last(typeof(Net.Messages.Timer)));
				// Both users reaching AliveCount 2 shows that each client echoed the keepalive.
				for (int i = 0; i < 500 && !(g.Server.UserOf(1).AliveCount == 2 && g.Server.UserOf(2).AliveCount == 2); i++)
					Game.Pump();
				Assert.Equal(2, g.Server.UserOf(1).AliveCount);
				Assert.Equal(2, g.Server.UserOf(2).AliveCount);

				// A client whose echo is missing at the next round is reported.
				g.Server.UserOf(1).AliveCount = 1;
				g.WaitForTurn(1);
				Assert.True(g.ServerEvents.Said("Ann may be disconnected!"));
				Assert.False(g.ServerEvents.Said("Ann (2) may be disconnected!"));
			}
		}
	}
}
