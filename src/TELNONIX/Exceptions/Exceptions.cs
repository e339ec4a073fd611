using System;

namespace TELNONIX.Exceptions
{
	/// <summary>
	/// Defines an exception for the server class.
	/// </summary>
	public class CommandException: System.Exception
	{
		/// <summary>
		/// Thrown for malformed or illegal commands; ProcessMessage reports it to the sender and
		/// goes on with the next command.
		/// </summary>
		public CommandException(string message): base(message) { }
	}

	/// <summary>
	/// Exception that is thrown when a server error occurs.
	/// </summary>
	public class ServerException: ApplicationException
	{
		public ServerException() { }
		public ServerException(string message) : base (message) { }
		public ServerException(string message, Exception inner) : base (message, inner) { }
	}
}
