using System;
using TELNONIX.Boards;

namespace TELNONIX.Net.Messages
{
	/// <summary>
	/// Defines an abstract messages to broadcast for the GUI.
	/// </summary>
	public abstract class Message
	{
		/// <summary>
		/// Stamped in UTC when the message is created, which is when the server posts it, not when
		/// a handler reads it.
		/// </summary>
		public Message() { timeStamp = DateTime.UtcNow; }
		public DateTime timeStamp;
		public DateTime TimeStamp { get { return timeStamp; } }
	}

	/// <summary>
	/// Defines an abstract message consisting of plain text.
	/// </summary>
	public abstract class TextMessage: Message
	{
		/// <summary>
		/// The text is stored as given; null is not rejected.
		/// </summary>
		public TextMessage(string text) { this.text = text; }
		private string text;

		/// <summary>
		/// The text value being carried.
		/// </summary>
		public string Text { get { return text; } }
	}

	/// <summary>
	/// Represents a message announcing that the server logged on a user successfully.
	/// </summary>
	public class UserLoggedOn: Message
	{
		/// <summary>
		/// Holds the live User object, so a later rename through the name command shows up through
		/// this property.
		/// </summary>
		public UserLoggedOn(User user) { this.user = user; }
		private User user;

		/// <summary>
		/// The actual user instance that logged on.
		/// </summary>
		public User User { get { return user; } }
	}

	/// <summary>
	/// Represents a message that can be written out to the text box.
	/// </summary>
	public class Say: TextMessage
	{
		public Say(string message): base(message) { }
	}

	/// <summary>
	/// Represents a stop message that lets the server know it should stop processing events.
	/// </summary>
	public class Stop: Message { public Stop() { } }

	/// <summary>
	/// Represents a start message that lets the server know it should run.
	/// </summary>
	public class Start: Message { public Start() { } }

	/// <summary>
	/// Represents a message that can be sent to the right panel.
	/// </summary>
	public class RightPanel: TextMessage
	{
		public RightPanel(string text): base(text) { }
	}

	/// <summary>
	/// Represents a message that can be sent to the left panel.
	/// </summary>
	public class LeftPanel: TextMessage
	{
		public LeftPanel(string text): base(text) { }
	}

	/// <summary>
	/// Represents a message that can be sent to the middle panel.
	/// </summary>
	public class MiddlePanel: TextMessage
	{
		public MiddlePanel(string text): base(text) { }
	}

	/// <summary>
	/// Represents a message to the GUI indicating that a move has been made on the server.
	/// </summary>
	public class Move: Message
	{
		/// <summary>
		/// Both values are stored without range checks.
		/// </summary>
		public Move(int player, Direction dir)
		{
			this.player = player;
			this.dir = dir;
		}
		private Direction dir;
		private int player;

		/// <summary>
		/// Represents which direction to move in.
		/// </summary>
		public Direction Direction { get { return dir; } }

		/// <summary>
		/// Represents which player made the move, 1 or 2.
		/// </summary>
		public int Player { get { return player; } }
	}

	/// <summary>
	/// Represents a message indicating who's turn it is.
	/// Used mainly for the GUI so it can update it's panels.
	/// </summary>
	public class WhoseTurn: Message
	{
		/// <summary>
		/// The server posts this from NextTurn with the pawn name of the player now on turn;
		/// SendNamesTo sets that pawn name from the user's chosen name.
		/// </summary>
		public WhoseTurn(int turn, string name)
		{
			this.turn = turn;
			this.name = name;
		}
		private int turn;
		private string name;

		/// <summary>
		/// Represents WHOSE turn it is, 1 or 2.
		/// </summary>
		public int Turn { get { return turn; } }

		/// <summary>
		/// Represents the player's name who's turn it is, like "Player 2" by default.
		/// </summary>
		public string Name { get { return name; } }
	}

	/// <summary>
	/// Represents a message indicating who won the game.
	/// Used mainly for the GUI so it can update it's panels.
	/// </summary>
	public class Winner: Message
	{
		/// <summary>
		/// Shares its name with the TELNONIX.Forms.Winner dialog, so code that imports both
		/// namespaces must qualify one of them.
		/// </summary>
		public Winner(int playerNum, string name)
		{
			this.playerNum = playerNum;
			this.name = name;
		}
		private int playerNum;
		private string name;

		/// <summary>
		/// Represents which player won, 1 or 2.
		/// </summary>
		public int Number { get { return playerNum; } }

		/// <summary>
		/// Represents the name of the player who won, like "Player 2" by default.
		/// </summary>
		public string Name { get { return name; } }
	}

	/// <summary>
	/// Represents a message indicating how much time is left in the current turn.
	/// Used mainly for the GUI so it can update it's panels.
	/// </summary>
	public class Timer: Message
	{
		/// <summary>
		/// time is the server's ticks value in seconds. When Listen was given Int32.MaxValue it
		/// stays close to that value, which means no limit. The server names this type in full
		/// because System.Windows.Forms.Timer is also in scope there.
		/// </summary>
		public Timer(int time)
		{
			timeRemaining = time;
		}
		private int timeRemaining;

		/// <summary>
		/// Represents the amount of SECONDS to wait until the Turn ends if the player
		/// does not choose to make a move before then.
		/// </summary>
		public int TimeRemaining { get { return timeRemaining; } }
	}
}
