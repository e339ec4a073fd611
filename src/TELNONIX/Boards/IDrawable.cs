using System.Windows.Forms;

namespace TELNONIX.Boards
{
	/// <summary>
	/// Objects that implement this interface are required to implement a drawing
	/// mechanism for OpenGL to call each iteration (endless loop, etc.).
	/// </summary>
	public interface IDrawable
	{
		/// <summary>
		/// Draw this instance from the available context.  GL.glContextSet() must
		/// have already been called before calling this function, or chaos will result.
		/// </summary>
		void Draw();
	}
}
