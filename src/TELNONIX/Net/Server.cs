using System;
using System.Windows.Forms;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Collections; // ArrayList

using TELNONIX.Net.Messages;
using TELNONIX.Boards;

namespace TELNONIX.Net
{
	/// <summary>
	/// Represents a class that stores information that can be used to keep track of
	/// server events during gameplay.
	/// </summary>
	public class ServerEventArgs: System.EventArgs
	{
		/// <summary>
		/// Creates a new ServerEventArgs instance based off of the passed object.
		/// </summary>
		/// <param name="stateObject">[Object] stateObject: A state holding object to store information in.</param>
		public ServerEventArgs (object stateObject) { this.stateObject = stateObject; }

		/// <summary>
		/// A general purpose state object for storing in-game variables.
		/// </summary>
		public object stateObject;
	}

	/// <summary>
	/// Represents a single game instance with 2 clients and 1 server.
	/// </summary>
	public class Server
	{
		/// <summary>
		/// Represents a delegate for handling command issues during gameplay.
		/// </summary>
		public delegate void ServerEventHandler(object sender, ServerEventArgs e);

		/// <summary>
		/// Represents a list of possible server states used for graceful shutdown and the misconfigured server
		/// counting mechanism.
		/// </summary>
		public enum ServerStates
		{
			/// <summary>
			/// This server is in the offline, or reset, state.
			/// </summary>
			Reset,

			/// <summary>
			/// This server is in the online, or listening, state.
			/// </summary>
			Online
		}

		/// <summary>
		/// true if the server is currently listening for connections (and has not been shut down), otherwise, false.
		/// </summary>
		private bool listening = false;

		/// <summary>
		/// A socket used for listening for connections.
		/// </summary>
		private Socket socketListener = null;

		/// <summary>
		/// The reset value for the number of seconds before the backstop is broken and the current player's
		/// turn ends (whether or not (s)he had decided on a move).
		/// </summary>
		private int ticksReset = Int32.MaxValue;

		/// <summary>
		/// true while a game is in progress and the turn timer is running, otherwise, false.
		/// </summary>
		private bool active;

		/// <summary>
		/// Whether or not the server is listening for connections from players.
		/// </summary>
		public bool Listening { get { return listening; } }

		/// <summary>
		/// Controls whether or not the server should enforce a time limit for each player
		/// before the turn ends automatically mentioned earlier.
		/// </summary>
		private System.Windows.Forms.Timer timer1 = new System.Windows.Forms.Timer();

		/// <summary>
		/// The number of remaining "ticks" left in the player's turn.
		/// </summary>
		private int ticks = 1600000; // Infinity at initial startup BEFORE everyone has connected

		/// <summary>
		/// Returns the number of seconds left in the current player's turn.  Takes into account the timeout
		/// value passed into Listen() earlier.
		/// </summary>
		public int SecondsLeft { get { return ticks; } }

		/// <summary>
		/// On misconfigured servers, there's a backup checking mechanism.  Essentially, the server must
		/// receive an echo of it's own "keepalive" at least once every ten seconds (sent from the clients)
		/// while in the online state.  If it does not receive such an echo after ten seconds, it immediately
		/// shuts down, signalling to all clients (via two mechanisms now), that the connection was lost.
		/// This numeric value represents the last received server "keepalive" value.
		/// </summary>
		private int aliveCount = 0;

		/// <summary>
		/// Represents both gracefully shutting down a server, and checking for "misconfigured servers".
		/// </summary>
		public ServerStates State = ServerStates.Reset;

		/// <summary>
		/// An ArrayList containing the users that are currently connected to the game.  While complications do
		/// exist with having more than two awaiting players, the ArrayList defers off problems to later developers
		/// expanding the framework (if supported at all).
		/// </summary>
		protected ArrayList ConnectedUsers = new ArrayList();

		/// <summary>
		/// An object used for synchronizing multi-threading conflicts.
		/// </summary>
		private System.Object Synchronizer = new System.Object();

		/// <summary>
		/// Constructs an instance of the Server class.
		/// </summary>
		/// <param name="board">[Board] board: The game board to operate with.</param>
		public Server(Board2 board)
		{
			// The timer runs from construction, but timer1_Tick only counts down while active is
			// set, so no turn time passes before two players are seated. ticksReset stays
			// Int32.MaxValue, meaning no limit, until Listen supplies a timeout.
			socketListener = null;
			serverName = "Quoridor Classic Game Server";
			serverPort = 8167;
			MyBoard = board;
			MyPlayerTurn = -1;
			timer1.Tick += new EventHandler(timer1_Tick);
			timer1.Interval=1000;
			timer1.Start();
			active = false;
			listening = false;
			ticksReset = System.Int32.MaxValue;
			PostEvent(new ServerEventArgs(new RightPanel("Server Offline.")));
		}

		/// <summary>
		/// Destructs this instance of a server.
		/// </summary>
		~Server()
		{
			// Disconnect the users, if any.
			DisconnectAllUsers();
			// Stop listening.
			StopListening();
		}

		/// <summary>
		/// Disconnects all users.
		/// </summary>
		public void DisconnectAllUsers()
		{
			lock(ConnectedUsers)
			{
				// A closed user's receive callback removes it from the list, so walk a copy.
				foreach(User user in ConnectedUsers.ToArray())
					user.Disconnect();
			}
			ConnectedUsers.Clear();
		}
        #region AliveCount
		/// <summary>
		/// Checks each client to see if their AliveCount value is too low.  This lets the server know if a client
		/// gets lost in the network and should be disconnected.  For example, a chair leg gets unplugged from the
		/// internet port after a while.
		/// </summary>
		private void CheckAliveCounts()
		{
			// A user is behind when the counter recorded for it is lower than the server's.
			// Example: the server sent keepalive 4 ten seconds ago. A user that answered has
			// AliveCount 4, while a silent one still has 3. The silent one only gets a warning;
			// nothing is disconnected here.
			lock(Synchronizer)
			{
				foreach(User user in ConnectedUsers)
					if(user.AliveCount-aliveCount<0)
						PostEvent(new ServerEventArgs(new Say(user.name+" may be disconnected!")));
			}
		}
        #endregion
        #region Board Accessors

		/// <summary>
		/// Gets an instance of the game's Board object.
		/// </summary>
		public Board2 Board { get { return MyBoard; } }

		/// <summary>
		/// Stores a Board object which represents the entire game.
		/// </summary>
		protected Board2 MyBoard;

		/// <summary>
		/// Stores the numeric player count of the player whose turn it is.
		/// </summary>
		protected int MyPlayerTurn;

		/// <summary>
		/// Gets or sets the numeric player count of the player whose turn it is.
		/// </summary>
		public int PlayerTurn
		{
			set
			{
				// Other values are silently ignored. Before the first game the getter returns the
				// -1 set in the constructor, which matches no player.
				if(value == 1 || value == 2)
					MyPlayerTurn = value;
			}
			get { return MyPlayerTurn; }
		}
        #endregion
        #region Networking
		/// <summary>
		/// The name of the server to show to the clients.
		/// </summary>
		private string serverName = "Quoridor Classic Game Server";

		/// <summary>
		/// The port to listen at for connections.
		/// </summary>
		private int serverPort = 8167;

		/// <summary>
		/// Gets or sets the port that the server listens at for connections.
		/// </summary>
		public int Port
		{
			set { serverPort = value; }
			get { return serverPort; }
		}

		/// <summary>
		/// Gets or sets the name of the server as it will appear to players.
		/// </summary>
		public string Name
		{
			set { serverName = value; }
			get { return serverName; }
		}
        #endregion
		/// <summary>
		/// A delegate that handles server events when they occur.
		/// </summary>
		private ServerEventHandler serverEventHandler;

		/// <summary>
		/// An event called whenever the server processes a command from the network.
		/// </summary>
		public event ServerEventHandler EventHandler
		{ [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { serverEventHandler = serverEventHandler + value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { serverEventHandler = serverEventHandler - value; }
		}
		
		/// <summary>
		/// Posts events through a delegate to those subscribing through an event.
		/// </summary>
		/// <param name="e">[ServerEventArgs] e: A ServerEventArgs containing the object to pass to event handlers.</param>
		protected virtual void PostEvent(ServerEventArgs e)
		{
			// Handlers run synchronously on the calling thread. That is the UI thread for timer
			// ticks and a socket callback thread for network events, so subscribers that touch
			// controls have to marshal to the UI thread themselves.
			if(serverEventHandler != null) serverEventHandler(this, e);
		}
        #region Timer Section
		/// <summary>
		/// Called whenever a second passes and the server has the timeout feature turned on.
		/// Once the time left reaches zero, it's time to move on and de-activate that player's
		/// edit capabilities.
		/// </summary>
		/// <param name="sender">[Object] sender: The Object that sent the event.</param>
		/// <param name="e">[EventArgs] e: The arguments to go along with that event.</param>
		private void timer1_Tick(object sender, System.EventArgs e)
		{
			// This is a Windows Forms timer with Interval 1000, so it runs on the UI thread once a
			// second and ticks counts seconds.
			if(active)
			{
				ticks--;
				PostEvent(new ServerEventArgs(new TELNONIX.Net.Messages.Timer(ticks)));
				
				// Keepalive rounds fall on seconds where ticks is a multiple of ten, including 0.
				// The check runs before the counter is bumped, so it tests the replies to the
				// previous round. Because ticks restarts at ticksReset each turn, the gap between
				// rounds can differ from ten seconds. Example: with ticksReset 25, a check at 20
				// followed by a move at 19 gives the next check six seconds later.
				if(ticks % 10 == 0)
				{
					CheckAliveCounts();
					aliveCount++;
					MessageAll("keepalive " + aliveCount);
				}

				MessageAll("timeleft " + ticks);
				
				// NextTurn resets ticks, so ticks is 0 at lowest when it comes from a positive
				// limit. A ticksReset of 0 or below ends every turn on its first tick.
				if(ticks <= 0)
				{
					// Since we have only two players on this version (no ArrayList iteration),
					// we can easily switch them around by comparison (no function call needed).
					NextTurn();
				}
			}
		}
        #endregion
		/// <summary>
		/// Adjusts the values associated with the game state variables.  Also checks for a win, and call to the
		/// BFS function to recompute the shortest path.
		/// </summary>
		private void NextTurn()
		{
			// The turn flips before the win test, and any value other than 1, including -1,
			// becomes 1.
			if(PlayerTurn == 1)
				PlayerTurn = 2;
			else PlayerTurn = 1;

			// TestVictory looks only at positions, so a win is also found when a turn ends by
			// timeout. someoneWon stops the same result from being announced on later turns.
			int result = TestVictory();
			if (result != -1 && !this.Board.someoneWon)
			{
				MessageAll("Winner " + result);
				Board.someoneWon = true;
				PostEvent(new ServerEventArgs(new Winner(result,
					result == 1 ? Board.Player1.Pawn.Name : Board.Player2.Pawn.Name)));
				// Stopping the clock does not end the method: the next turn is still broadcast and
				// the path search still runs.
				active = false;
			}
			MessageAll("PlayerTurn " + PlayerTurn);
			// ticks restarts at the per-turn limit given to Listen.
			ticks = ticksReset;
			PostEvent(new ServerEventArgs(new TELNONIX.Net.Messages.Timer(ticks)));
			PostEvent(new ServerEventArgs(new WhoseTurn(PlayerTurn,
					PlayerTurn == 1 ? Board.Player1.Pawn.Name : Board.Player2.Pawn.Name)));
			Board.UpdateBFS(PlayerTurn == 1 ? Board.Player1 : Board.Player2);
		}
		
		/// <summary>
		/// Draws the game board using OpenGL.
		/// </summary>
		public void DrawBoard()
		{
			Board.Draw();
		}

		/// <summary>
		/// Starts listening for incoming connections.
		/// </summary>
		/// <param name="timeout">[Int32] timeout: the number of seconds that each player has to make a move before it's skipped.  Pass Int32.MaxValue to turn off time limits.</param>
		public void Listen(int timeout)
		{
			// timeout is used as given. Int32.MaxValue means no limit, and 0 or below ends each
			// turn after one second.
			if(!listening)
			{
                ticksReset = timeout;
				active = false;
				// 1 matches a new User's starting AliveCount, so users who join before the first
				// keepalive round are level with the server.
				aliveCount = 1;
				// StopListening closes the socket but keeps the reference, so a closed listener
				// can turn up here. Shutdown then throws ObjectDisposedException, or
				// SocketException on an unconnected listening socket; both are ignored before
				// Close.
				if(socketListener != null)
				{
					try
					{
						socketListener.Shutdown(SocketShutdown.Both);
					}
					// Already shut down.  No problem.
					catch(ObjectDisposedException) { }
					catch(SocketException) { }
					finally { socketListener.Close(); }
					socketListener = null;
				}
				socketListener = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
				// serverPort is read only here, so changing Port affects the next Listen, not a
				// running listener. Bind throws SocketException if the port is in use; it escapes
				// Listen and leaves listening false.
				IPEndPoint ep = new IPEndPoint(IPAddress.Any, serverPort);
				socketListener.Bind(ep);
				// Backlog of 4 pending connections; the two-player limit is enforced in
				// OnClientConnect.
				socketListener.Listen(4);

				PostEvent(new ServerEventArgs(new Say("Listening at endpoint: " + ep.ToString())));
				try
				{
					// Only one accept is outstanding at a time; OnClientConnect starts the next
					// one.
					socketListener.BeginAccept(new System.AsyncCallback(OnClientConnect), null);
				}
				catch(ObjectDisposedException)
				{
					MessageBox.Show("Could not listen.");
					return;
				}
				PostEvent(new ServerEventArgs(new RightPanel("Server Online.")));
				State = ServerStates.Online;
				listening = true;
			}
			else throw new Exception("Already listening.");
		}

		/// <summary>
		/// Stops listening for connections.
		/// </summary>
		public void StopListening()
		{
			// Connected users stay connected; only new connections stop and the turn clock
			// freezes. Closing the listener completes the pending BeginAccept, and OnClientConnect
			// swallows its ObjectDisposedException.
			if(listening)
			{
				try
				{
					socketListener.Shutdown(SocketShutdown.Both);
				}
				catch(ObjectDisposedException) { }
				catch(SocketException) { }
				finally { socketListener.Close(); }
				active = false;
				listening = false;
				// Refresh the right panel to show server no longer accepts connections.
				PostEvent(new ServerEventArgs(new RightPanel("Server Offline.")));
			}
		}

		/// <summary>
		/// Hanldes network messages as they are received.
		/// </summary>
		/// <param name="asyncResult">[IAsyncResult] asyncResult: asycronous callback variables to store in a User instance.</param>
		private void OnClientConnect(IAsyncResult asyncResult)
		{
			// No dots in the name until the user's own arrives: names are sent to the clients, where
			// a dot ends a command.
			User user = new User("Waiting for server");
			try
			{
				user.workSocket = socketListener.EndAccept(asyncResult);
				// Reading starts before the seat check, so a rejected user also has a receive
				// pending. It fails once the socket is closed, and removing a user that is not in
				// the list does nothing.
				user.WaitForData(new System.AsyncCallback(OnReceiveData));
				if(ConnectedUsers.Count < 2) // Only two player games allowed.
				{
					ConnectUser(user);
					PostEvent(new ServerEventArgs(new Say("Connection accepted.")));
					CheckForStartOfGame();
				}
				else
				{
					user.SendMessage("server full");
					user.Disconnect();
				}
				socketListener.BeginAccept(new System.AsyncCallback(OnClientConnect), null);
			}
			catch(ObjectDisposedException) { }
			catch(SocketException e)
			{
				HandleException(e);
			}
		}

		/// <summary>
		/// Checks if a user with the same name already exists.
		/// </summary>
		/// <param name="user">[User] user: The user to evaluate.</param>
		/// <returns>true if a duplicate has been found, otherwise, false</returns>
		private bool IsDuplicateName(User user)
		{
			// The user itself is skipped, so a user already in the list, as after a name command,
			// does not clash with its own entry.
			lock(Synchronizer)
			{
				foreach(User u in ConnectedUsers)
					if(u != user)
						if(u.name == user.name)
							return true;
			}
			return false;
		}

		/// <summary>
		/// Append "(2)" to the user's name if the user already exists.
		/// </summary>
		/// <param name="user">[User] user: The user to process.</param>
		private void ProcessForDuplicateName(ref User user)
		{
			// Duplicate found.  Add "(2)" to user's name for uniqueness.
			if(IsDuplicateName(user))
			{
				int x = 2;
				while(IsDuplicateName(user))
				{
					// Each pass after the first strips the four characters of the previous
					// one-digit suffix before adding the next one: "Bob" becomes "Bob (2)", then
					// "Bob (3)".
					if(x > 2)
						user.name = user.name.Substring(0, user.name.Length-4);
					user.name += " (" + x + ")";
					x++;
				}
			}
		}

		/// <summary>
		/// Adds a user to the list of global users, assigns player number, and notifies board of position.
		/// Also posts event UserLoggedOn.
		/// </summary>
		/// <param name="user">[User] user: The user to log on.</param>
		private void ConnectUser(User user)
		{
			// Renaming happens before Add, so the user is compared only with those already seated.
			ProcessForDuplicateName(ref user);
			ConnectedUsers.Add(user);

			// Example: player 1 left and player 2 remains at index 0, so the count gives 2 but the
			// newcomer gets 3 - 2 = 1.
			user.PlayerNumber = ConnectedUsers.Count;
			// A seat left by a user who went is the one the newcomer takes.
			if(ConnectedUsers.Count == 2)
				user.PlayerNumber = 3 - ((User)ConnectedUsers[0]).playerNumber;
			user.SendMessage("Player " + user.PlayerNumber);

			// Each start square faces the goal row tested in TestVictory: player 1 starts on row 0
			// and wins on row 8, and player 2 does the reverse.
			if(user.playerNumber == 1)
				Board.Player1.MoveTo(4, 0);
			else if(user.playerNumber == 2)
				Board.Player2.MoveTo(4, 8);

			PostEvent(new ServerEventArgs(new UserLoggedOn(user)));
		}

		/// <summary>
		/// Sends the names of the currently logged on users to the one specified.
		/// Messages look like:  name x NAME, where 'x' is the player number and NAME is themselves.
		/// </summary>
		/// <param name="user">[User] user: The user to send these values to.</param>
		private void SendNamesTo(User user)
		{
			// Monitor locks are reentrant, so this lock does not block when the name handler
			// already holds Synchronizer on the same thread.
			lock(Synchronizer)
			{
				foreach(User u in ConnectedUsers)
				{
					// The server's own board shows the same names as the clients' boards.
					Board.GetPlayerFromNumber(u.playerNumber).Pawn.Name = u.name;
					// ProcessMessage splits incoming text on '.', so a name taken from a client
					// command holds no dot. The dot that SendMessage appends is then the only one
					// in this command.
					user.SendMessage("name " + u.playerNumber + " " + u.name);
				}
			}
		}
        #region Starting/Ending
		/// <summary>
		/// Checks to see if there are enough players logged in so that the game may begin.
		/// </summary>
		private void CheckForStartOfGame()
		{
			// If everyone's ready, notify and start playing.
			if(ConnectedUsers.Count == 2)
			{
				// 2 so that the flip in NextTurn gives player 1 the first move. This runs each
				// time the second seat is filled, so a reconnect restarts the turn at player 1.
				PlayerTurn = 2;
				active = true;
				foreach(User user in ConnectedUsers)
				{
					SendNamesTo(user); // For every user, tell them about each other again.
				}
				NextTurn();
			}
		}
        #endregion
		/// <summary>
		/// Handles data received from a user asynchronously for performance.
		/// </summary>
		/// <param name="asyncResult">[IAsyncResult] asyncResult: asycronous callback variables to store in a User instance.</param>
		private void OnReceiveData(IAsyncResult asyncResult)
		{
			// AsyncState is the User passed to BeginReceive, both here and in WaitForData.
			User user = (User) asyncResult.AsyncState;
			try
			{
				// Each receive holds at most BUFFER_SIZE bytes and is parsed on its own, with no
				// carry-over between receives. Several dot-separated commands in one receive are
				// all handled.
				int received = user.workSocket.EndReceive(asyncResult);
				// data != 0!
				if(received > 0)
				{
					// ASCII decoding turns bytes above 127 into '?'.
					string txt = System.Text.Encoding.ASCII.GetString(user.buffer, 0, received);
					txt = txt.Trim();
					ProcessMessage(user, txt);
				}
				else
				{
					// Nothing received: the user closed the connection.
					user.Disconnect();
					lock(Synchronizer) ConnectedUsers.Remove(user);
					return;
				}
				
				// Re-arming only after processing keeps one user's commands in order. If a command
				// closed the socket, as bye does, this throws ObjectDisposedException. The handler
				// below then disconnects again, which changes nothing, and the removal finds
				// nothing.
				user.workSocket.BeginReceive(user.buffer, 0, User.BUFFER_SIZE,
					SocketFlags.None, new System.AsyncCallback(OnReceiveData), user);
			}
			catch(ObjectDisposedException)
			{
				user.Disconnect();
				lock(Synchronizer) ConnectedUsers.Remove(user);
			}
			catch(SocketException)
			{
				user.Disconnect();
				lock(Synchronizer) ConnectedUsers.Remove(user);
			}
		}

		/// <summary>
		/// Handles exceptions by outputting them to the screen through MessageBox.
		/// </summary>
		/// <param name="e">[Exception] e: the exception that was thrown and caught by the application.</param>
		/// <returns>DialogResult: a MessageBox dialog result.</returns>
		private DialogResult HandleException(Exception e)
		{
			if(e is SocketException)
			{ 
				SocketException se = (SocketException)e;
				return MessageBox.Show("SocketException caught by Server.\r\n\r\n"
					+ "Source: " + se.Source
					+ "\r\n\r\nSocket error code: " + se.ErrorCode
					+ "\r\n\r\nError code description: " + Client.SocketErrorCodeDescription(se.ErrorCode)
					+ "\r\n\r\nMessage: " + se.Message, "Exception Caught",
					MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			else
			{
				return MessageBox.Show("Exception caught by Server: " + e.GetType()
					+ "\r\n\r\nSource: " + e.Source
					+ "\r\n\r\nMessage: " + e.Message, "Exception Caught",
					MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Tests to see if a victory condition has been met.
		/// </summary>
		/// <returns>-1 if no one has won yet, 1 if player 1 won, or 2 if player 2 won.</returns>
		private int TestVictory()
		{
			if(Board.Player1.Position.Y == 8) return 1; // in zeroed maze form
			if(Board.Player2.Position.Y == 0) return 2; // in zeroed maze form

			return -1;
		}

		/// <summary>
		/// Processes a message received from a User instance.  A system of callbacks is used due to the design of
		/// the board.  Also, in version prior to v0.2, Server's instance of the board was much more of a monolithic
		/// application (no server class, board and graphics mixed).  This allowed us to resort to hacks in regards
		/// to TWAB.  Now with the server and UI portions of the game software seperated, more finesse is required
		/// when abstracting the board app and seperating out correct responsibilities.  That is, the Server class
		/// can utilitize the Board class as a control unit but it no longer controls messages received whatsoever-
		/// not even callbacks.
		/// </summary>
		/// <param name="user">[User] user: The user that sent the message.</param>
		/// <param name="message">[String] message: The message sent to be processed.</param>
		private void ProcessMessage(User user, string message)
		{
			// Empty pieces, such as the one after a trailing dot, are skipped. A bad command is
			// reported and the rest of the batch still runs.
			string [] messages = message.Split('.');

			foreach(string msg in messages)
			{
				try
				{
					if(msg.Length > 0)
						HandleMessage(user, msg);
				}
				catch(Exceptions.CommandException ce)
				{
					user.SendMessage("Say Invalid command: \"" + msg + "\"");
					// MessageBox.Show blocks this socket thread until it is dismissed, and no
					// further data from this user is read meanwhile.
					MessageBox.Show("The server encountered an invalid command:"
						+ "\r\n\r\n" + msg + "\r\n\r\n" + ce.Message, "Invalid Command",
						MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
			}

		}
        #region Board Logic
		/// <summary>
		/// Reads one number of a wall command; a word that is not a number refuses the command.
		/// </summary>
		/// <param name="arg">[String] arg: The word to read.</param>
		private int WallArgument(string arg)
		{
			try
			{
				// Convert throws FormatException or OverflowException. Turning them into
				// CommandException lets ProcessMessage report the command; any other exception
				// would escape OnReceiveData and stop this user's receive loop.
				return Convert.ToInt32(arg, 10);
			}
			catch(Exception)
			{
				throw new Exceptions.CommandException("Wall was found to be invalid.");
			}
		}

		/// <summary>
		/// Handles a single command from a client.
		/// </summary>
		/// <param name="user">[User] user: The user that sent the message.</param>
		/// <param name="message">[String] message: The message sent to be processed.</param>
		protected void HandleMessage(User user, string message)
		{
			// There should be a response from every command unless handled
			// asynchronously, in which case, a message should be posted.

			// we already know the message is at least one byte long.
			string [] args = message.Split(' ');
			// Split(' ') keeps empty words, so doubled spaces change the word count, and the exact
			// Length checks below reject a command such as "move  up". Only the command word is
			// lower-cased here.
			string command = args[0].ToLower();

			#region name
			// args.Length is always at least 1, so a bare "name" sets an empty name.
			if(command == "name" && args.Length >= 1) // name
			{
				string newName = "";

				for(int i = 1; i < args.Length; i++)
					newName += args[i] + " ";

				newName = newName.Trim();

				// The user has just sent an updated name for us.
				user.name = newName;
				ProcessForDuplicateName(ref user);
				lock(Synchronizer)
				{
					// For every user, tell them about each other again.
					foreach(User u in ConnectedUsers)
						SendNamesTo(u);
				}
			}
			#endregion
			#region keepalive
			else if(command == "keepalive" && args.Length == 2) // keepalive
			{
				int value;
				
				try
				{
					value = Convert.ToInt32(args[1], 10);
					// The reply's number is only validated. The user is marked current with the
					// server's own counter, so any well-formed keepalive counts as an answer.
					user.AliveCount = aliveCount; // Don't bother reading value silly.
				}
				catch(Exception)
				{
					throw new Exceptions.CommandException("Keepalive was found to be invalid.");
				}
			}
			#endregion
			#region jump
			else if(command == "jump" && args.Length == 2) // jump
			{
				// Before the first game PlayerTurn is -1, so every move is refused. A refused move
				// leaves the turn and the clock unchanged.
				if(user.playerNumber != PlayerTurn)
					throw new Exceptions.CommandException("Tried to play move for player " + user.playerNumber + " when it was player " + PlayerTurn + "'s move.");
				
				int playerNum = user.playerNumber;
				string dir = args[1].ToLower();

				if(dir == "right" && Board.CanJumpRight(playerNum))
				{
					Board.JumpRight(playerNum);
					MessageAll("jump " + playerNum + " right");
				}
				else if(dir == "left" && Board.CanJumpLeft(playerNum))
				{
					Board.JumpLeft(playerNum);
					MessageAll("jump " + playerNum + " left");
				}
				else if(dir == "up" && Board.CanJumpUp(playerNum))
				{
					Board.JumpUp(playerNum);
					MessageAll("jump " + playerNum + " up");
				}
				else if(dir == "down" && Board.CanJumpDown(playerNum))
				{
					Board.JumpDown(playerNum);
					MessageAll("jump " + playerNum + " down");
				}
				else throw new Exceptions.CommandException("Move was found to be invalid.");

				NextTurn();
			}
			#endregion
			#region move
			else if(command == "move" && args.Length == 2) // move
			{
				if(user.playerNumber != PlayerTurn)
					throw new Exceptions.CommandException("Tried to play move for player " + user.playerNumber + " when it was player " + PlayerTurn + "'s move.");
				
				int playerNum = user.playerNumber;
				string dir = args[1].ToLower();

				if(dir == "left" && Board.CanMoveLeft(playerNum))
				{
					MessageAll("move " + playerNum + " left");
					Board.MoveLeft(playerNum);
				}
				else if(dir == "right" && Board.CanMoveRight(playerNum))
				{
					MessageAll("move " + playerNum + " right");
					Board.MoveRight(playerNum);
				}
				else if(dir == "up" && Board.CanMoveUp(playerNum))
				{
					MessageAll("move " + playerNum + " up");
					Board.MoveUp(playerNum);
				}
				else if(dir == "down" && Board.CanMoveDown(playerNum))
				{
					MessageAll("move " + playerNum + " down");
					Board.MoveDown(playerNum);
				}
				else throw new Exceptions.CommandException("Move was found to be invalid.");

				NextTurn();
			}
			#endregion
			#region placehwall
			else if(command == "placehwall" && args.Length == 4) // placehwall
			{
				if(user.playerNumber != PlayerTurn)
					throw new Exceptions.CommandException("Tried to play move for player " + user.playerNumber + " when it was player " + PlayerTurn + "'s move.");

				int playerNumber = user.playerNumber;
				// All three numbers are read before the legality test, and a word that is not a
				// number refuses the whole command.
				int wallX = WallArgument(args[1]);
				int wallY = WallArgument(args[2]);
                int wallNumber = WallArgument(args[3]);

				if(Board.CanPlaceWall(playerNumber, wallNumber,
					wallX, wallY, Wall.Orientations.Horizontal))
				{
					MessageAll("placehwall " + playerNumber + " " + wallX + " " + wallY + " " + wallNumber);
					Board.PlaceWall(playerNumber, wallNumber,
						wallX, wallY, Wall.Orientations.Horizontal);
					NextTurn();
				}
				else
					throw new Exceptions.CommandException("Move was found to be invalid.");
			}
			#endregion
			#region placevwall
			else if(command == "placevwall" && args.Length == 4) // placevwall
			{
				if(user.playerNumber != PlayerTurn)
					throw new Exceptions.CommandException("Tried to play move for player " + user.playerNumber + " when it was player " + PlayerTurn + "'s move.");

				int wallX = WallArgument(args[1]);
				int wallY = WallArgument(args[2]);

				int wallNumber = WallArgument(args[3]);
				int playerNumber = user.playerNumber;

				if(Board.CanPlaceWall(playerNumber, wallNumber,
					wallX, wallY, Wall.Orientations.Vertical))
				{
					Board.PlaceWall(playerNumber, wallNumber, wallX, wallY, Wall.Orientations.Vertical);
					MessageAll("placevwall " + playerNumber + " " + wallX + " " + wallY + " " + wallNumber);
					NextTurn();
		                }
				else
					throw new Exceptions.CommandException("Move was found to be invalid.");
			}
			#endregion
			else if(command == "say" && message.Length > 4) // say
			{
				// Substring(4) drops the three-letter command and one space and keeps the text's
				// case: "SAY Hi there" is relayed as "Hi there". Length > 4 requires at least one
				// character after "say ".
				MessageAll("say " + user.name + " says \"" + message.Substring(4,message.Length-4) + "\"");
			}
			else if(command == "bye") // bye
			{
				try
				{
					user.Disconnect();
					lock(Synchronizer) ConnectedUsers.Remove(user);
				}
				catch(SocketException)
				{
					// Ignore.
				}
			}
			else throw new Exceptions.CommandException("Command was not recognized.");
		}
        #endregion

		/// <summary>
		/// Broadcasts (sends) a message to all users connected.
		/// </summary>
		/// <param name="msg">[String] msg: The message to broadcast.</param>
		public void MessageAll(string msg)
		{
			byte [] data = System.Text.Encoding.ASCII.GetBytes(msg);
			
			// Sends and the local Say post happen under Synchronizer, so broadcasts from the timer
			// and socket threads do not interleave. Event handlers run while the lock is held.
			lock(Synchronizer)
			{
				PostEvent(new ServerEventArgs(new Say("Broadcasting \"" + msg + "\"")));
				foreach(User user in ConnectedUsers)
					user.SendMessage(msg);
			}
		}
	}
}
