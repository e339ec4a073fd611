namespace TELNONIX.Net
{
	/// <summary>
	/// Summary description for Logic.
	/// </summary>
	public class Logic
	{
		public Logic()
		{
		}
	}
}
