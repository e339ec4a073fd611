using System;
using System.Threading;
using System.Net.Sockets;
using System.Windows.Forms;
using System.Text;

namespace TELNONIX.Net
{
	/// <summary>
	/// Represents an online user playing the TELNONIX game.
	/// </summary>
	/// <remarks>
	/// To send messages to it's control, call SendMessage, and to have the control listen for information
	/// from this instance, call WaitForData.
	/// </remarks>
	public class User
	{
		/// <summary>
		/// Constructs a new client of the specified name and PlayerNumber of zero by default.
		/// </summary>
		/// <param name="name">[String] name: The name of this user.</param>
		public User(string name)
		{
			this.name = name;
			// 0 means no seat; ConnectUser assigns 1 or 2.
			playerNumber = 0;
		}

		/// <summary>
		/// The socket used to connect to the other host.
		/// </summary>
		public Socket connectSocket;

		/// <summary>
		/// The socket used to maintain contact with the other host.
		/// </summary>
		public Socket workSocket;

		/// <summary>
		/// The buffer size, or amount of incoming input (bytes) that the client can receive up to.
		/// </summary>
		public const int BUFFER_SIZE = 1024;
    
		/// <summary>
		/// The buffer allocated for incoming input, or information sent from the server to this client.
		/// </summary>
		public byte[] buffer = new byte[BUFFER_SIZE];

		/// <summary>
		/// The callback used for callback messages sent from the server.
		/// </summary>
		public AsyncCallback workerCallback;
        #region Timeout
		/// <summary>
		/// A count for each "keepalive" received by the client for the server.  This type of integer must be
		/// the same on both ends and continously grow between them in order for correct server monitoring.
		/// </summary>
		private int aliveCount = 1;

		/// <summary>
		/// Gets or sets the per-client AliveCount value for the server's asserting.
		/// </summary>
		public int AliveCount
		{
			// The server writes its current counter here when a keepalive reply arrives.
			set { aliveCount = value; }
			get { return aliveCount; }
		}
		#endregion
        #region PlayerNumber

		/// <summary>
		/// The user name of this client.
		/// </summary>
		public string name;

		/// <summary>
		/// The player number assigned to this client for the server and game.
		/// </summary>
		public int playerNumber;

		/// <summary>
		/// Gets or sets the PlayerNumber property for this inner class.  A property is not used, and neither is
		/// the Properties for VB.NET compatability in this class.
		/// </summary>
		public int PlayerNumber
		{
			set { playerNumber = value; }
			get { return playerNumber; }
		}
        #endregion
		/// <summary>
		/// Allows thread synchronization for multithreaded events.
		/// </summary>
		object Synchronizer = new object();
        #region Begin/EndReceive

		/// <summary>
		/// Waits for information from the server.
		/// </summary>
		/// <param name="callback">[System.AsyncCallback] callback: the function to call whenever data is received.</param>
		public void WaitForData(AsyncCallback callback)
		{
			try 
			{
				// Only the first callback given is kept, and later calls reuse it. The User itself
				// is passed as the async state, which OnReceiveData casts back.
				if(workerCallback == null)
					workerCallback = callback;
				workSocket.BeginReceive(buffer, 0, buffer.Length, SocketFlags.None, workerCallback, this);
			}
			catch(SocketException e)
			{
				MessageBox.Show(e.Message);
			}
		}
        #endregion
        #region Disconnect
		/// <summary>
		/// Disconnects the local socket from the remote host.
		/// </summary>
		public void Disconnect()
		{
			// Can be called more than once: a second Shutdown throws ObjectDisposedException,
			// which is ignored, and closing a closed socket does nothing. A pending receive then
			// completes with ObjectDisposedException in its callback.
			workerCallback = null;
			try { workSocket.Shutdown(SocketShutdown.Both); }
			catch(SocketException) { }
			catch(ObjectDisposedException) { }
			finally { workSocket.Close(); }
		}
		#endregion
        #region SendMessage

		/// <summary>
		/// Sends a string of data to the local socket to be transmitted to the remote host.
		/// </summary>
		/// <param name="text">[String] text: The message to send.</param>
		public int SendMessage(string text)
		{
			// The appended dot is the command terminator the other side splits on, so "Player 1"
			// is sent as "Player 1.". Text already ending in a dot is left alone, and inner dots
			// make it several commands.
			text = text.Trim();
			if(!text.EndsWith("."))
				text = text + ".";
			byte [] data = System.Text.Encoding.ASCII.GetBytes(text);
			
			// The lock keeps sends from the timer thread and socket threads from overlapping on
			// this socket. Send blocks and returns the bytes sent; errors on a closed socket
			// propagate to the caller.
			lock(Synchronizer) return workSocket.Send(data, 0, data.Length, SocketFlags.None);
		}
		#endregion
	}
}
