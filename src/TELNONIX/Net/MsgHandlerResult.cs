namespace TELNONIX.Net
{
	/// <summary>
	/// Represents a result code of a TELNONIX network message being handled.
	/// </summary>
	public enum MsgHandlerResult
	{
		/// <summary>
		/// Represents failure in handling a message, e.g., invalid message syntax or move illegality.
		/// </summary>
		Failure = 0,

		/// <summary>
		/// Represents successful message handling.
		/// </summary>
		Success = 1
	}
}
