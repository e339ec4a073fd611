/*
 * Runs one player's side of a networked board game over TCP. Connect logs in by name and starts an
 * asynchronous read loop that cuts the incoming text into dot-terminated commands. HandleMessage
 * applies those commands to the shared Board2 and raises ClientEventArgs for chat, timer, turn and
 * winner notices. The mouse handlers drive the MoveStates machine: a click puts the player's pawn
 * or wall in pickedObject, a drag previews the target, and a release sends a move, jump or wall
 * command. The pawn and wall checks read Player, which only a "player" command sets.
 */
using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;

using TELNONIX.Boards;
using TELNONIX.Geometry;
using TELNONIX.Net.Messages;
using TELNONIX.Exceptions;

namespace TELNONIX.Net
{
	// Possible args for the ClientEvents. This is mostly used for Chat.
	public class ClientEventArgs : EventArgs
	{
		/// <summary>
		/// Holds the message object being reported (a Say, Timer, WhoseTurn or Winner here), so
		/// subscribers must test its type before using it.
		/// </summary>
		public object stateObject;
		public ClientEventArgs(object stateObject)
		{
			this.stateObject = stateObject;
		}
	}

	/// <summary>
	/// Summary description for Client.
	/// </summary>
	public class Client
	{
		public delegate void ClientEventHandler(object sender, ClientEventArgs e);
		const int BUFFER_LENGTH = 1024;
		/// <summary>
		/// HandleMessage maps player number 1 to Board.Player1 and any other number to
		/// Board.Player2.
		/// </summary>
		public const int PLAYER_WHITE   = 1;
		public const int PLAYER_BLACK   = 2;
		/// <summary>
		/// ChooseStart means nothing is held, ChooseEnd means a pawn or wall is held, and Complete
		/// means a command was sent or it is the opponent's turn.
		/// </summary>
		public enum MoveStates{ChooseStart, ChooseEnd, Complete}
		public enum ClickState{Invalid, OK}
		public enum HoverState{Nothing, Invalid, OK}
		public enum ReleaseState{Invalid, OK}
		public enum DragState{Invalid, CanMove, CanJump, CanPlaceWall}

		/// <summary>
		/// Holds the pawn or wall grabbed by a click, or null. ReleaseObject clears it and puts the
		/// object back the way it was.
		/// </summary>
		protected object pickedObject = null;
		public object PickedObject
		{
			get{return pickedObject;}
			set{pickedObject = value;}
		}

		protected Player MyPlayer;
		protected int localClients = 0;

		public Player Player
		{
			get{return MyPlayer;}
		}

		private int playerNumber;
		string name = "Not Set";
		private string opponentName = "Opponent";
		/// <summary>
		/// Reused by every receive. Only one receive is pending at a time, because the next
		/// BeginReceive is issued only after the previous data has been processed.
		/// </summary>
		byte[] buffer = new byte[BUFFER_LENGTH];
		/// <summary>
		/// The text after the last dot received, the start of a command whose end has not come yet.
		/// </summary>
		string unfinished = "";
		/// <summary>
		/// Counted once per receive callback while connected, including the callback that finds
		/// zero bytes.
		/// </summary>
		private int recievedMessages = 0;

		/// <summary>
		/// Turns a socket error code into readable text for HandleException. Any code not listed
		/// gets the generic fallback text.
		/// </summary>
		public static string SocketErrorCodeDescription(int ErrorCode){
			switch(ErrorCode){
				case 10004: 
					return "Interrupted function call.";
				case 10013: 
					return "Permission denied.";
				case 10014: 
					return "Bad address.";
				case 10022: 
					return "Invalid argument.";
				case 10024: 
					return "Too many open files.";
				case 10035: 
					return "Resource temporarily unavailable."; 
				case 10036: 
					return "Operation now in progress."; 
				case 10037: 
					return "Operation already in progress."; 
				case 10038: 
					return "Socket operation on nonsocket.";
				case 10039: 
					return "Destination address required."; 
				case 10040: 
					return "Message too long.";
				case 10041: 
					return "Protocol wrong type for socket.";
				case 10042: 
					return "Bad protocol option.";
				case 10043: 
					return "Protocol not supported.";
				case 10044: 
					return "Socket type not supported.";
				case 10045: 
					return "Operation not supported."; 
				case 10046: 
					return "Protocol family not supported.";
				case 10047: 
					return "Address family not supported by protocol family.";
				case 10048: 
					return "Address already in use.";
				case 10049: 
					return "Cannot assign requested address."; 
				case 10050: 
					return "Network is down.";
				case 10051: 
					return "Network unreachable.";
				case 10052: 
					return "Network dropped connection on reset."; 
                case 10053: 
					return "Software caused connection abort."; 
				case 10054: 
					return "Connection reset by peer.";
				case 10055: 
					return "No buffer space available.";
				case 10056: 
					return "Socket is already connected.";
				case 10057: 
					return "Socket is not connected."; 
				case 10058: 
					return "Cannot send after socket shutdown.";
				case 10060: 
					return "Connection timed out."; 
				case 10061: 
					return "Connection refused."; 
				case 10064: 
					return "Host is down."; 
				case 10065: 
					return "No route to host."; 
				case 10067: 
					return "Too many processes."; 
				case 10091: 
					return "Network subsystem is unavailable."; 
				case 10092: 
					return "Winsock.dll version out of range.";
				case 10093: 
					return "Successful WSAStartup not yet performed.";
				case 10101: 
					return "Graceful shutdown in progress.";
				case 10109: 
					return "Class type not found.";
				case 11001: 
					return "Host not found.";
				case 11002: 
					return "Nonauthoritative host not found.";
				case 11003: 
					return "This is a nonrecoverable error.";
				case 11004: 
					return "Valid name, no data record of requested type.";
				default: 
					return "OS dependent or unrecognized error. Look up errorcode in Winsock 2 API for more information.";
			}
		}
		
		/// <summary>
		/// General Exception Handler that can branch for SocketExceptions.
		/// </summary>
		DialogResult HandleException(Exception e){
			// Socket errors also show their numeric code and the description from
			// SocketErrorCodeDescription. With only an OK button, the returned result is always
			// OK.
			if(e is SocketException){
				SocketException se = (SocketException)e;
				return MessageBox.Show("SocketException caught by Client.\r\n\r\nSource: " + se.Source + "\r\n\r\nSocket error code: " + se.ErrorCode + "\r\n\r\nError code description: " + SocketErrorCodeDescription(se.ErrorCode) + "\r\n\r\nMessage: " + se.Message,"Exception Caught",MessageBoxButtons.OK,MessageBoxIcon.Error);
			}else{
				return MessageBox.Show("Exception caught by Client: " + e.GetType() + "\r\n\r\nSource: " + e.Source + "\r\n\r\nMessage: " + e.Message,"Exception Caught",MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Constructor for the client. Lingers for 3 seconds after the socket's closed.
		/// </summary>
		public Client(string name, Board2 board)
		{
			// The name and the board are both required, and a null for either throws before any
			// socket is made.
			if(name != null)
				this.name = name;
			else
				throw new ArgumentNullException("name");
			if(board != null)
				Board = board;
			else
				throw new ArgumentNullException("board");
			
			// The socket is created once here, so after Disconnect closes it, this Client object
			// cannot connect again.
			LingerOption lo = new LingerOption(true, 3);
			socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream,ProtocolType.Tcp);
			socket.SetSocketOption(SocketOptionLevel.Socket,SocketOptionName.Linger,lo);
		}

		// Appliction Networking Parmeters
		private Socket socket;

		// Application State Parameters
		protected MoveStates myState = MoveStates.ChooseStart;
		public int RecievedMessages
		{
			get{return recievedMessages;}
			set{recievedMessages = value;}
		}

		// Data structures for the game that hold important information
		public Board2 Board;

		// Event Handling
		ClientEventHandler clientEventHandler;
		/// <summary>
		/// Subscription is locked because the receive callback raises events on a thread pool
		/// thread, not the UI thread. Handlers that touch controls must marshal back to the UI
		/// thread themselves.
		/// </summary>
		public event ClientEventHandler EventHandler
		{
			add { lock(this) { clientEventHandler += value; } }
			remove { lock(this) { clientEventHandler -= value; } }
		}
		/// <summary>
		/// Throws until a "player" command has set MyPlayer.
		/// </summary>
		public Tile MyTile
		{
			get
			{
				if(MyPlayer!=null){
					return Board.GetTile(MyPlayer.Position.X,MyPlayer.Position.Y);
				}else	
					throw new Exception("Doesn't exist yet.");
			}
		}

		// Post events.
		protected virtual void PostEvent(ClientEventArgs e){
			// Calls the handlers synchronously on the calling thread. For server commands, that is
			// the socket callback thread.
			if(clientEventHandler!=null)
				clientEventHandler(this,e);
		}

		// Gets the current state of the client at this moment.
		public MoveStates MoveState{
			get{ return myState; }
			set{ myState = value; }
		}

		public bool Connected{
			get{ return socket.Connected; }
		}

		public int PlayerNumber{
			get{ return playerNumber; }
		}

		public string Name{
			get{ return name; }
		}

		/// <summary>
		/// Connect to the server
		/// </summary>		
		/// <exception cref="SocketException">A SocketException was thrown.</exception>		
		public void Connect(IPEndPoint ep){
			// The connect call blocks. The login is sent before the first receive is posted, so
			// the server's replies wait in the socket until reading starts.
			PostEvent(new ClientEventArgs(new Say("Client: Attempting to connect to: " + ep.ToString())));
			socket.Connect(ep);
			SendLogin();
			socket.BeginReceive(buffer,0,BUFFER_LENGTH,SocketFlags.None,new AsyncCallback(OnReceiveMsg),null);
		}

		public void SendLogin()
		{
			SendMessage("name " + name);
		}

		public void SendMessage(string msg)
		{
			// Silently drops the text when not connected. The dot terminator is appended because
			// the receiving side splits commands on '.', so a dot inside the text also ends a
			// command for this client's own parser.
			if(socket.Connected){
				if(!msg.EndsWith("."))
					msg = msg + ".";
				byte[] buf = Encoding.ASCII.GetBytes(msg);
				socket.Send(buf,0,buf.Length,SocketFlags.None);
			}
		}

		/// <summary>
		/// Deal with the message using self-made protocol.
		/// </summary>
		private void OnReceiveMsg(IAsyncResult asyncResult){
			// Any exception here, including one raised by a command handler or an event
			// subscriber, ends the connection.
			try{
				if(socket.Connected){
					RecievedMessages++;
					int received = socket.EndReceive(asyncResult);
					// Nothing received means the server closed the connection; receiving again
					// would only return nothing at once, over and over.
					if(received == 0){
						PostEvent(new ClientEventArgs(new Net.Messages.Say("Disconnected.")));
						Disconnect();
						return;
					}
					// Text held over from the previous read is put in front of the new bytes so
					// that a split command is rejoined.
					string rcvMsg = unfinished + Encoding.ASCII.GetString(buffer,0,received);
					// A command split across two reads waits after its last dot for the rest.
					int end = rcvMsg.LastIndexOf('.') + 1;
					unfinished = rcvMsg.Substring(end);
					ProcessMessages(rcvMsg.Substring(0,end));
					socket.BeginReceive(buffer,0,buffer.Length,SocketFlags.None,new AsyncCallback(OnReceiveMsg),socket);
				}else{
					// When the socket is no longer connected, no new receive is posted, so reading
					// stops here.
					MessageBox.Show("Disconnected y'all");
				}
			}catch(Exception){
				Disconnect();
			}
		}

		/// <summary>
		/// Can be called more than once, from the receive callback or from command handlers. A
		/// socket that is already closed throws ObjectDisposedException, and the method returns. A
		/// SocketException from Shutdown is ignored, and the socket is still closed.
		/// </summary>
		public void Disconnect(){
			try{
				socket.Shutdown(SocketShutdown.Both);
			}catch(ObjectDisposedException){
				return;
			}catch(SocketException){
			}
			socket.Close();
		}

		/// <summary>
		/// Empty pieces, such as the one after the final dot or one between two dots, are skipped.
		/// Each command that fails shows its own message box.
		/// </summary>
		protected void ProcessMessages(string message){
			string[] messages = message.Split('.');
			foreach(string msg in messages)
				if(msg.Length > 0)
					if(HandleMessage(msg) != MsgHandlerResult.Success)
						MessageBox.Show("The client recieved an invalid command from the server.\r\nMessage: " + msg,"Invalid Server Command",MessageBoxButtons.OK,MessageBoxIcon.Information);
		}

		/// <summary>
		/// Splits on single spaces and lowercases only the first word, so the arguments keep their
		/// case. A prefix that is not known, or a wrong number of arguments, gives Failure.
		/// Branches without their own return end in Success.
		/// </summary>
		private MsgHandlerResult HandleMessage(string message){
			string[] split = message.Split(' ');
			string prefix = split[0].ToLower();
			// Only 1 or 2 is accepted. The BFS is built for the player's own pawn here so that
			// later drag previews can highlight paths.
			if(prefix == "player" && split.Length > 1){
				int thisPlayer;
				try{thisPlayer = Convert.ToInt32(split[1],10);}catch(Exception){return MsgHandlerResult.Failure;}
				switch(thisPlayer){
					case 1:
						playerNumber = thisPlayer;
						MyPlayer = Board.Player1;
						Board.UpdateBFS(MyPlayer);
						PostEvent(new ClientEventArgs(new Say("(" + playerNumber + "): Sending login...")));
						return MsgHandlerResult.Success;
					case 2:
						playerNumber = thisPlayer;
						MyPlayer = Board.Player2;
						Board.UpdateBFS(MyPlayer);
						PostEvent(new ClientEventArgs(new Say("(" + playerNumber + "): Sending login...")));
						return MsgHandlerResult.Success;
					default:
						return MsgHandlerResult.Failure;
				}
			}else if((prefix == "name") && (split.Length >= 2)){
				int num;
				try{num = Convert.ToInt32(split[1],10);}catch(Exception){return MsgHandlerResult.Failure;}			
				string name = "";
				for(int j=2;j<split.Length;j++)
					name += split[j] + " ";
				name = name.TrimEnd(' ');
				Player p = (num==TELNONIX.Net.Client.PLAYER_WHITE)? Board.Player1 : Board.Player2;
				p.Pawn.Name = name;
				if(num == playerNumber)
					this.name = name;
				else
					this.opponentName = name;
			}else if(prefix == "keepalive"){
				// Sends the same text back; SendMessage adds the dot that splitting removed.
				SendMessage(message);
				return MsgHandlerResult.Success;
			}else if((prefix == "timeleft")){
				try{
					int secs = Convert.ToInt32(split[1],10);
					PostEvent(new ClientEventArgs(new Net.Messages.Timer(secs)));
				}catch(Exception){return MsgHandlerResult.Failure;}			
			}else if(prefix == "bye"){
				PostEvent(new ClientEventArgs(new Net.Messages.Say("Disconnected.")));
				Disconnect();
				return MsgHandlerResult.Success;
			}else if(message.ToLower() == "server full"){
				PostEvent(new ClientEventArgs(new Net.Messages.Say("Server was full.")));
				MessageBox.Show("Server was full.");
				Disconnect();
			}else if(prefix == "jump" && split.Length == 3){
				int player;
				try{player = Convert.ToInt32(split[1],10);}catch(Exception){return MsgHandlerResult.Failure;}			
				string dir = split[2].ToLower();
				try{
					switch(dir){
						case "up":
							Board.JumpUp(player);
							break;
						case "down":
							Board.JumpDown(player);
							break;
						case "left":
							Board.JumpLeft(player);
							break;
						case "right":
							Board.JumpRight(player);
							break;
						default:
							return MsgHandlerResult.Failure;
					}
					return MsgHandlerResult.Success;
				}catch(Exception){return MsgHandlerResult.Failure;}			
			}else if(prefix == "move" && split.Length == 3){
				int player;
				try{player = Convert.ToInt32(split[1],10);}catch(Exception){return MsgHandlerResult.Failure;}			
				string dir = split[2].ToLower();
				try{
					switch(dir){
						case "up":
							Board.MoveUp(player);
							break;
						case "right":
							Board.MoveRight(player);
							break;
						case "left":
							Board.MoveLeft(player);
							break;
						case "down":
							Board.MoveDown(player);
							break;
						default:
							return MsgHandlerResult.Failure;
					}
					return MsgHandlerResult.Success;
				}catch(Exception){return MsgHandlerResult.Failure;}			
			}else if(prefix == "placehwall" && split.Length == 5){
				int player, y, x, index;
				try{
					player = Convert.ToInt32(split[1],10);
					x = Convert.ToInt32(split[2],10);
					y = Convert.ToInt32(split[3],10);
					index = Convert.ToInt32(split[4],10);
					Board.PlaceWall(player,index,x,y,Wall.Orientations.Horizontal);
					return MsgHandlerResult.Success;
				}catch(Exception e1){PostEvent(new ClientEventArgs(new Say("Uh oh: " + e1)));return MsgHandlerResult.Failure;}			
			}else if(prefix == "placevwall" && split.Length == 5){
				int player, y, x, index;
				try{
					player = Convert.ToInt32(split[1],10);
					x = Convert.ToInt32(split[2],10);
					y = Convert.ToInt32(split[3],10);
					index = Convert.ToInt32(split[4],10);
					Board.PlaceWall(player,index,x,y,Wall.Orientations.Vertical);
					return MsgHandlerResult.Success;
				}catch(Exception e1){PostEvent(new ClientEventArgs(new Say("Uh oh: " + e1)));return MsgHandlerResult.Failure;}			
			}else if(prefix == "say" && split.Length > 1){
				// Removes the four characters of "say " and trims, so "say  hi " posts "hi".
				string say = "";
				say = message.Substring(4,message.Length-4);
				say = say.Trim();
				PostEvent(new ClientEventArgs(new Net.Messages.Say(say)));
				return MsgHandlerResult.Success;
			}else if(prefix == "playerturn" && split.Length == 2){					
				try{
					int who = Convert.ToInt32(split[1],10);
					Board.UpdateBFS(Player);
					PostEvent(new ClientEventArgs(new Net.Messages.WhoseTurn(who,(who==1)?Board.Player1.Pawn.Name : Board.Player2.Pawn.Name)));
					if(who == playerNumber)
						myState = MoveStates.ChooseStart;
					else{
						ReleaseObject();
						myState = MoveStates.Complete;
					}
				}catch(Exception){return MsgHandlerResult.Failure;}
			}else if(prefix == "winner" && split.Length == 2){
				try{
					int who = Convert.ToInt32(split[1],10);
					// Player number 1 takes Player1's pawn name, and any other number takes
					// Player2's.
					PostEvent(new ClientEventArgs(new Net.Messages.Winner(who,(who==1)?Board.Player1.Pawn.Name : Board.Player2.Pawn.Name)));
				}catch(Exception){return MsgHandlerResult.Failure;}
			}else if(prefix == "say" && message.Length > 4){
				PostEvent(new ClientEventArgs(new Net.Messages.Say(message.Substring(4,message.Length-4))));
				return MsgHandlerResult.Success;	
			}
			else
				return MsgHandlerResult.Failure;
	
			return MsgHandlerResult.Success;
		}

		// Mouse Handling -----------------------------------------------------------------
		
		// Mouse over an object with the pointer while none is clicked
		public HoverState Handle_MouseHover(int x,int y,ArrayList selectedObjects){
			object up;
			if(selectedObjects.Count > 0)
				up = selectedObjects[selectedObjects.Count-1];	
			else
				return HoverState.Nothing;
			Board.RemoveHighlights();

			if(MoveState == MoveStates.ChooseStart)
			{
				if(IsMyPawn(up) && MoveState == MoveStates.ChooseStart)
					return HoverState.OK;
				else if(IsMyWall(up) && MoveState == MoveStates.ChooseStart)
				{
					Wall w = (Wall)up;
					if(!w.Moved)
						return HoverState.OK;
					else
						return HoverState.Nothing;
				}
				else
					return HoverState.Nothing;
			}else
				return HoverState.Nothing;
		}

		// Mouse clicked an object.
		public ClickState Handle_MouseClick(int x,int y,ArrayList selectedObjects){
			object up;
			// An empty selection drops anything held and restarts the turn.
			if(selectedObjects.Count > 0){
				up = selectedObjects[selectedObjects.Count-1];	
			}else{
				ReleaseObject();
				myState = MoveStates.ChooseStart;
				return ClickState.Invalid;
			}

			if(IsMyPawn(up) && MoveState == MoveStates.ChooseStart){
				pickedObject = up;
				myState = MoveStates.ChooseEnd;
				return ClickState.OK;
			}else if(IsMyWall(up) && MoveState == MoveStates.ChooseStart){
				Wall w = (Wall)up;
				if(!w.Moved)
				{
					pickedObject = up;
					myState = MoveStates.ChooseEnd;
					return ClickState.OK;
				}
				else
					return ClickState.Invalid;
			}else{
				ReleaseObject();
				myState = MoveStates.ChooseStart;
				return ClickState.Invalid;
			}
		}

		// Mouse release on an object.
		public ReleaseState Handle_MouseRelease(int x,int y,ArrayList selectedObjects)
		{
			object up = null;
			
			if(myState != MoveStates.ChooseEnd)
			{
				ReleaseObject();
				return ReleaseState.Invalid;
			}

			// A release over no tile, an empty selection included, drops the held object.
			if(selectedObjects.Count > 0 || myState == MoveStates.ChooseEnd)
			{
				bool found = false;
				for(int i=selectedObjects.Count-1;i>=0;i--){
					if(selectedObjects[i] is Tile){
						up = selectedObjects[i];
						found = true;
						break;
					}
				}
				if(!found){
					myState = MoveStates.ChooseStart;
					ReleaseObject();
					return ReleaseState.Invalid;
				}

			}
			// A tile is always found by this point, because the path where none is found has
			// already returned.
			Tile t = (Tile)up;
			
			if(IsMyWall(pickedObject))
			{
				Wall w = (Wall)pickedObject;
				try{
					// An illegal placement throws CommandException, which drops the wall and
					// returns to ChooseStart.
					Board.CanPlaceWall(PlayerNumber, w.Index, t.X, t.Y, w.Orientation);
					
					switch(w.Orientation)
					{
						case Wall.Orientations.Vertical:
							ReleaseObject();
							SendMessage("placevwall " + t.X + " " + t.Y + " " + w.Index);
							myState = MoveStates.Complete;
							break;
						case Wall.Orientations.Horizontal:
							ReleaseObject();
							SendMessage("placehwall " + t.X + " " + t.Y + " " + w.Index);
							myState = MoveStates.Complete;
							break;
					}
					return ReleaseState.OK;
				}catch(CommandException){
					ReleaseObject();
					myState = MoveStates.ChooseStart;
					return ReleaseState.Invalid;
				}
			}
			else if(IsMyPawn(pickedObject))
			{
				// The differences are current position minus target. For a pawn at (4,4), tile
				// (5,4) gives x_diff -1 and sends "move right", and tile (4,6) gives y_diff -2 and
				// sends "jump up". Up therefore means increasing Y.
				Tile pos = Board.GetTile(Player.Position.X,Player.Position.Y);
				int x_diff = pos.X - t.X;
				int y_diff = pos.Y - t.Y;
				
				if(x_diff == -1 && y_diff == 0 && Board.CanMoveRight(PlayerNumber)){
					SendMessage("move right");
					MoveState = MoveStates.Complete;
					ReleaseObject();
					return ReleaseState.OK;
				}else if(x_diff == 1 && y_diff == 0 && Board.CanMoveLeft(PlayerNumber)){
					SendMessage("move left");
					MoveState = MoveStates.Complete;
					ReleaseObject();
					return ReleaseState.OK;
				}else if(y_diff == -1 && x_diff == 0 && Board.CanMoveUp(PlayerNumber)){
					SendMessage("move up");
					MoveState = MoveStates.Complete;
					ReleaseObject();
					return ReleaseState.OK;
				}else if(y_diff == 1 && x_diff == 0 && Board.CanMoveDown(PlayerNumber)){
					SendMessage("move down");
					MoveState = MoveStates.Complete;
					ReleaseObject();
					return ReleaseState.OK;
				}else if(x_diff == -2 && y_diff == 0 && Board.CanJumpRight(PlayerNumber)){
					SendMessage("jump right");
					MoveState = MoveStates.Complete;
					ReleaseObject();
					return ReleaseState.OK;	
				}else if(x_diff == 2 && y_diff == 0 && Board.CanJumpLeft(PlayerNumber)){
					SendMessage("jump left");
					MoveState = MoveStates.Complete;
					ReleaseObject();
					return ReleaseState.OK;	
				}else if(y_diff == -2 && x_diff == 0 && Board.CanJumpUp(PlayerNumber)){
					SendMessage("jump up");
					MoveState = MoveStates.Complete;
					ReleaseObject();
					return ReleaseState.OK;	
				}else if(y_diff == 2 && x_diff == 0 && Board.CanJumpDown(PlayerNumber)){
					SendMessage("jump down");
					MoveState = MoveStates.Complete;
					ReleaseObject();
					return ReleaseState.OK;	
				}else{
					MoveState = MoveStates.ChooseStart;
					ReleaseObject();
					return ReleaseState.Invalid;	
				}
			}	
			else
			{
				MoveState = MoveStates.ChooseStart;
				ReleaseObject();
				return ReleaseState.Invalid;	
			}
		}

		/// <summary>
		/// Sends a wall back to its owner's row beside the board: x 11.25 for Player1, -2.5 for
		/// Player2, stacked by index. Index 3 gives y (3-1)*1.25-0.25 = 2.25.
		/// </summary>
		private void ResetWall(Wall w)
		{
			Point3Df linedUp;
			if(Board.Player1.WallList.Contains(w))
			{
				w.Color = Colors.Wallpaper1;
				linedUp = new Point3Df(11.25f,(w.Index - 1)*1.25f-.25f,.16f);
				w.MoveTo(Wall.Orientations.Horizontal, linedUp);
				w.MoveTowardDestination(.999f);
			}
			else if(Board.Player2.WallList.Contains(w))
			{
				w.Color = Colors.Wallpaper2;
				linedUp = new Point3Df(-2.5f,(w.Index - 1)*1.25f-.25f,.16f);
				w.MoveTo(Wall.Orientations.Horizontal, linedUp);
				w.MoveTowardDestination(.999f);
			}
		}

		/// <summary>
		/// Previews a drag without sending anything. It returns Invalid when nothing is held or no
		/// tile is under the pointer.
		/// </summary>
		public DragState Handle_MouseDrag(int x,int y,ArrayList selectedObjects)
		{
			object up = null;
			Wall w;

			if(selectedObjects.Count == 0 || pickedObject == null)
				return DragState.Invalid;

			bool found = false;

			for(int i=selectedObjects.Count-1;i>=0;i--){
				if(selectedObjects[i] is Tile){
					up = selectedObjects[i];
					found = true;
					break;
				}
			}

			if(!found)
				return DragState.Invalid;

			Tile t = (Tile)up;

			Board.RemoveHighlights();

			if(IsMyWall(pickedObject))
			{
				w = (Wall)pickedObject;
				
				try{			
					// If the placement is legal, the wall turns translucent green; if not, it
					// still follows the pointer in the catch.
					Board.CanPlaceWall(PlayerNumber,  w.Index,  t.X, t.Y, w.Orientation);

					w.Color = Colors.Green;
					w.Color.Alpha = .3f;

					switch(w.Orientation)
					{
						case Wall.Orientations.Vertical:
							// Tiles are spaced 1.25 apart, and a vertical wall is offset by 1 in
							// x. Tile (2,3) puts it at (3.5, 3.75); a horizontal wall on the same
							// tile sits at (2.5, 4.75).
							w.MoveTo(w.Orientation, new Point3Df(t.X*1.25f+1,t.Y*1.25f,.01f));
							w.Color.Alpha = .3f;
							break;
						case Wall.Orientations.Horizontal:
							w.MoveTo(w.Orientation, new Point3Df(t.X*1.25f,t.Y*1.25f+1,.01f));
							w.Color.Alpha = .3f;
							break;
					}

					return DragState.CanPlaceWall;
					
				}catch(CommandException){
					switch(w.Orientation)
					{
						case Wall.Orientations.Vertical:
							w.MoveTo(w.Orientation, new Point3Df(t.X*1.25f+1,t.Y*1.25f,.01f));
							break;
						case Wall.Orientations.Horizontal:
							w.MoveTo(w.Orientation, new Point3Df(t.X*1.25f,t.Y*1.25f+1,.01f));
							break;
					}
					return DragState.Invalid;
				}
			}
			else if(IsMyPawn(pickedObject))
			{
				Tile pos = Board.GetTile(Player.Position.X,Player.Position.Y);
				int x_diff = pos.X - t.X;
				int y_diff = pos.Y - t.Y;
				
				// Uses the same distance and Board checks as Handle_MouseRelease, so the preview
				// agrees with what a release would send.
				if(x_diff == -1 && y_diff == 0 && Board.CanMoveRight(PlayerNumber)){
					RemoveHighlightPathTo(t);
					HighlightPathTo(t);
					return DragState.CanMove;
				}else if(x_diff == 1 && y_diff == 0 && Board.CanMoveLeft(PlayerNumber)){
					RemoveHighlightPathTo(t);
					HighlightPathTo(t);
					return DragState.CanMove;
				}else if(y_diff == -1 && x_diff == 0 && Board.CanMoveUp(PlayerNumber)){
					RemoveHighlightPathTo(t);
					HighlightPathTo(t);
					return DragState.CanMove;
				}else if(y_diff == 1 && x_diff == 0 && Board.CanMoveDown(PlayerNumber)){
					RemoveHighlightPathTo(t);
					HighlightPathTo(t);
					return DragState.CanMove;
				}else if(x_diff == -2 && y_diff == 0 && Board.CanJumpRight(PlayerNumber)){
					RemoveHighlightPathTo(t);
					HighlightPathTo(t);
					return DragState.CanJump;	
				}else if(x_diff == 2 && y_diff == 0 && Board.CanJumpLeft(PlayerNumber)){
					RemoveHighlightPathTo(t);
					HighlightPathTo(t);
					return DragState.CanJump;	
				}else if(y_diff == -2 && x_diff == 0 && Board.CanJumpUp(PlayerNumber)){
					RemoveHighlightPathTo(t);
					HighlightPathTo(t);
					return DragState.CanJump;	
				}else if(y_diff == 2 && x_diff == 0 && Board.CanJumpDown(PlayerNumber)){
					RemoveHighlightPathTo(t);
					HighlightPathTo(t);
					return DragState.CanJump;	
				}else{
					RemoveHighlightPathTo(t);
					return DragState.Invalid;	
				}
			}	
			else
			{
				RemoveHighlightPathTo(t);
				return DragState.Invalid;	
			}
		}

		/// <summary>
		/// Colors every node on the BFS shortest path to the tile. The BFS was last built from the
		/// player's own pawn by UpdateBFS.
		/// </summary>
		private void HighlightPathTo(Tile t)
		{
			Graphs2.Node2 end = Board.BFS.GetNode(t);
			ArrayList shortestPathToMe = Board.BFS.ShortestPath(end);
			foreach(Graphs2.Node2 n in shortestPathToMe)
			{
				n.Tile.Color = Colors.LimeJello;
				n.Tile.Color.Alpha = .3f;
			}
		}

		/// <summary>
		/// Puts the tiles on that same shortest path back to the plain tile color.
		/// </summary>
		private void RemoveHighlightPathTo(Tile t)
		{
			Graphs2.Node2 end = Board.BFS.GetNode(t);
			ArrayList shortestPathToMe = Board.BFS.ShortestPath(end);
			foreach(Graphs2.Node2 n in shortestPathToMe)
				n.Tile.Color = Colors.Tiles;
			
		}

		/// <summary>
		/// Restores only the pawn's alpha, taken from Player1's color for either pawn.
		/// </summary>
		public void ResetPawn(Pawn P)
		{
			P.Color.Alpha = Colors.Player1.Alpha;
		}

		/// <summary>
		/// Always clears highlights and pickedObject. A held wall goes back to its row beside the
		/// board.
		/// </summary>
		public void ReleaseObject()
		{
			Board.RemoveHighlights();
			if(IsMyWall(pickedObject))
			{
				ResetWall((Wall)pickedObject);
				pickedObject = null;
			}
			else if(IsMyPawn(pickedObject))
			{
				ResetPawn((Pawn)pickedObject);
				pickedObject = null;
			}
			else
			{
				pickedObject = null;
			}
		}

		/// <summary>
		/// Compares by reference with the player's own pawn, so the opponent's pawn can never be
		/// picked.
		/// </summary>
		private bool IsMyPawn(object o)
		{
			if(o is Pawn && o == Player.Pawn)
				return true;
			else
				return false;
		}

		/// <summary>
		/// A wall counts only if it is in the player's own WallList.
		/// </summary>
		private bool IsMyWall(object o)
		{
			if(o is Wall && Player.WallList.Contains(o))
				return true;
			else
				return false;
		}
	}
}
