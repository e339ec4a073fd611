using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using TELNONIX.Boards;
using TELNONIX.Net;

namespace TELNONIX.Tests
{
	/// <summary>
	/// Keeps the events that a server or a client posts.
	/// </summary>
	public class Recorder
	{
		public ArrayList Events = ArrayList.Synchronized(new ArrayList());

		public void OnClientEvent(object sender, ClientEventArgs e) { Events.Add(e.stateObject); }
		public void OnServerEvent(object sender, ServerEventArgs e) { Events.Add(e.stateObject); }

		/// <summary>
		/// The last event of type t, or null.
		/// </summary>
		public object Last(Type t)
		{
			lock (Events.SyncRoot)
			{
				for (int i = Events.Count - 1; i >= 0; i--)
					if (t.IsInstanceOfType(Events[i]))
						return Events[i];
			}
			return null;
		}

		/// <summary>
		/// Whether a Say event holds text.
		/// </summary>
		public bool Said(string text)
		{
			lock (Events.SyncRoot)
			{
				foreach (object o in Events)
					if (o is Net.Messages.Say && ((Net.Messages.Say)o).Text.IndexOf(text) >= 0)
						return true;
			}
			return false;
		}
	}

	/// <summary>
	/// A server that lets a test hand it a command as if a user had sent it.
	/// </summary>
	public class TestServer : Server
	{
		public TestServer(Board2 board) : base(board) { }

		public User UserOf(int player)
		{
			foreach (User u in ConnectedUsers)
				if (u.PlayerNumber == player)
					return u;
			return null;
		}

		public void Handle(User user, string message)
		{
			HandleMessage(user, message);
		}
	}

	/// <summary>
	/// A game over loopback as the window joins it: a server on a free port and two clients, each
	/// on its own board, seated and with player 1 to move.
	/// </summary>
	public class Game : IDisposable
	{
		public TestServer Server;
		public Client One, Two;
		public Recorder ServerEvents = new Recorder(), OneEvents = new Recorder(), TwoEvents = new Recorder();
		public int Port;

		public Game(int turnSeconds)
		{
			Port = FreePort();
			Server = new TestServer(new Board2());
			Server.EventHandler += new Server.ServerEventHandler(ServerEvents.OnServerEvent);
			Server.Port = Port;
			Server.Listen(turnSeconds);
			One = Join("Ann", OneEvents);
			// Player 1 is seated and named before player 2 comes.
			for (int i = 0; i < 500 && !(Server.UserOf(1) != null && Server.UserOf(1).name == "Ann"); i++)
				Pump();
			Two = Join("Ann", TwoEvents);
			WaitForTurn(1);
			for (int i = 0; i < 500 && !(One.Board.Player2.Pawn.Name == "Ann (2)" && Two.Name == "Ann (2)"); i++)
				Pump();
		}

		/// <summary>
		/// A port on this machine that nothing listens at.
		/// </summary>
		public static int FreePort()
		{
			TcpListener free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			int port = ((IPEndPoint)free.LocalEndpoint).Port;
			free.Stop();
			return port;
		}

		public Client Join(string name, Recorder events)
		{
			Client c = new Client(name, new Board2());
			c.EventHandler += new Client.ClientEventHandler(events.OnClientEvent);
			c.Connect(new IPEndPoint(IPAddress.Loopback, Port));
			return c;
		}

		/// <summary>
		/// Runs this thread's messages, the server's timer among them, and waits a little.
		/// </summary>
		public static void Pump()
		{
			Application.DoEvents();
			Thread.Sleep(10);
		}

		/// <summary>
		/// Waits until both clients have been told that it is the player's turn.
		/// </summary>
		public void WaitForTurn(int player)
		{
			for (int i = 0; i < 500 && !(TurnOf(OneEvents) == player && TurnOf(TwoEvents) == player); i++)
				Pump();
			if (TurnOf(OneEvents) != player || TurnOf(TwoEvents) != player)
				throw new Exception("The turn did not pass to player " + player + ".");
		}

		private static int TurnOf(Recorder events)
		{
			Net.Messages.WhoseTurn turn = (Net.Messages.WhoseTurn)events.Last(typeof(Net.Messages.WhoseTurn));
			return (turn == null) ? 0 : turn.Turn;
		}

		/// <summary>
		/// Sends a command for the player to move and waits until the other player is to move.
		/// </summary>
		public void Play(Client mover, string command)
		{
			mover.SendMessage(command);
			WaitForTurn(3 - mover.PlayerNumber);
		}

		public void Dispose()
		{
			Server.StopListening();
			Server.DisconnectAllUsers();
		}
	}
}
