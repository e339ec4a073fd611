// Stands in for the Tao Framework's Tao.OpenGl.Glu, which no registry here serves: the same
// names, declared straight onto the system's GLU library (libGLU.so.1).
using System.Runtime.InteropServices;

namespace Tao.OpenGl
{
	/// <summary>
	/// The GLU functions that TELNONIX calls.
	/// </summary>
	public sealed class Glu
	{
		private const string Library = "libGLU.so.1";

		[DllImport(Library)] public static extern void gluPerspective(double fovy, double aspect, double zNear, double zFar);
		[DllImport(Library)] public static extern void gluLookAt(double eyeX, double eyeY, double eyeZ, double centerX, double centerY, double centerZ, double upX, double upY, double upZ);
		[DllImport(Library)] public static extern void gluPickMatrix(double x, double y, double width, double height, int[] viewport);
	}
}
