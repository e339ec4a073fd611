using Tao.OpenGl;

namespace TELNONIX.Geometry
{
	/// <summary>
	/// Simple solids drawn with OpenGL.
	/// </summary>
	public class Shapes
	{
		/// <summary>
		/// Draws the axis-aligned box from position to position + size as six quads, each with
		/// its outward normal so lighting shades it.
		/// </summary>
		public static void DrawCube(Point3Df position, Point3Df size)
		{
			float x0 = position.X, y0 = position.Y, z0 = position.Z;
			float x1 = x0 + size.X, y1 = y0 + size.Y, z1 = z0 + size.Z;
			Gl.glBegin(Gl.GL_QUADS);
			// Top and bottom
			Gl.glNormal3f(0f, 0f, 1f);
			Gl.glVertex3f(x0, y0, z1); Gl.glVertex3f(x1, y0, z1); Gl.glVertex3f(x1, y1, z1); Gl.glVertex3f(x0, y1, z1);
			Gl.glNormal3f(0f, 0f, -1f);
			Gl.glVertex3f(x0, y0, z0); Gl.glVertex3f(x0, y1, z0); Gl.glVertex3f(x1, y1, z0); Gl.glVertex3f(x1, y0, z0);
			// Front and back
			Gl.glNormal3f(0f, -1f, 0f);
			Gl.glVertex3f(x0, y0, z0); Gl.glVertex3f(x1, y0, z0); Gl.glVertex3f(x1, y0, z1); Gl.glVertex3f(x0, y0, z1);
			Gl.glNormal3f(0f, 1f, 0f);
			Gl.glVertex3f(x0, y1, z0); Gl.glVertex3f(x0, y1, z1); Gl.glVertex3f(x1, y1, z1); Gl.glVertex3f(x1, y1, z0);
			// Left and right
			Gl.glNormal3f(-1f, 0f, 0f);
			Gl.glVertex3f(x0, y0, z0); Gl.glVertex3f(x0, y0, z1); Gl.glVertex3f(x0, y1, z1); Gl.glVertex3f(x0, y1, z0);
			Gl.glNormal3f(1f, 0f, 0f);
			Gl.glVertex3f(x1, y0, z0); Gl.glVertex3f(x1, y1, z0); Gl.glVertex3f(x1, y1, z1); Gl.glVertex3f(x1, y0, z1);
			Gl.glEnd();
		}

		/// <summary>
		/// Draws one box in the given colour under owner's pick name, its index in Namestack.al.
		/// </summary>
		public static void DrawPickableCube(object owner, Color4f color, Point3Df position, Point3Df size)
		{
			Gl.glPushName(Namestack.al.IndexOf(owner));
			Colors.SetGlColor(color);
			DrawCube(position, size);
			Gl.glPopName();
		}
	}
}
