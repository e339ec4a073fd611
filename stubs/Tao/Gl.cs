// Stands in for the Tao Framework's Tao.OpenGl.Gl, which no registry here serves: the same
// names, declared straight onto the system's OpenGL library (libGL.so.1).
using System;
using System.Runtime.InteropServices;

namespace Tao.OpenGl
{
	/// <summary>
	/// The OpenGL functions and constants that TELNONIX calls.
	/// </summary>
	public sealed class Gl
	{
		private const string Library = "libGL.so.1";

		public const int GL_QUADS = 0x0007;
		public const int GL_DEPTH_BUFFER_BIT = 0x00000100;
		public const int GL_COLOR_BUFFER_BIT = 0x00004000;
		public const int GL_FRONT_AND_BACK = 0x0408;
		public const int GL_DEPTH_TEST = 0x0B71;
		public const int GL_LIGHTING = 0x0B50;
		public const int GL_COLOR_MATERIAL = 0x0B57;
		public const int GL_BLEND = 0x0BE2;
		public const int GL_NORMALIZE = 0x0BA1;
		public const int GL_VIEWPORT = 0x0BA2;
		public const int GL_SRC_ALPHA = 0x0302;
		public const int GL_ONE_MINUS_SRC_ALPHA = 0x0303;
		public const int GL_LIGHT0 = 0x4000;
		public const int GL_POSITION = 0x1203;
		public const int GL_AMBIENT_AND_DIFFUSE = 0x1602;
		public const int GL_MODELVIEW = 0x1700;
		public const int GL_PROJECTION = 0x1701;
		public const int GL_RENDER = 0x1C00;
		public const int GL_SELECT = 0x1C02;

		[DllImport(Library)] public static extern void glBegin(int mode);
		[DllImport(Library)] public static extern void glEnd();
		[DllImport(Library)] public static extern void glVertex3f(float x, float y, float z);
		[DllImport(Library)] public static extern void glNormal3f(float x, float y, float z);
		[DllImport(Library)] public static extern void glColor4f(float red, float green, float blue, float alpha);
		[DllImport(Library)] public static extern void glColorMaterial(int face, int mode);
		[DllImport(Library)] public static extern void glLightfv(int light, int pname, float[] parameters);
		[DllImport(Library)] public static extern void glEnable(int cap);
		[DllImport(Library)] public static extern void glBlendFunc(int sfactor, int dfactor);
		[DllImport(Library)] public static extern void glClearColor(float red, float green, float blue, float alpha);
		[DllImport(Library)] public static extern void glClear(int mask);
		[DllImport(Library)] public static extern void glViewport(int x, int y, int width, int height);
		[DllImport(Library)] public static extern void glGetIntegerv(int pname, int[] parameters);
		[DllImport(Library)] public static extern void glMatrixMode(int mode);
		[DllImport(Library)] public static extern void glLoadIdentity();
		[DllImport(Library)] public static extern void glMultMatrixf(float[] m);
		[DllImport(Library)] public static extern void glTranslatef(float x, float y, float z);
		[DllImport(Library)] public static extern void glSelectBuffer(int size, IntPtr buffer);
		[DllImport(Library)] public static extern int glRenderMode(int mode);
		[DllImport(Library)] public static extern void glInitNames();
		[DllImport(Library)] public static extern void glPushName(int name);
		[DllImport(Library)] public static extern void glPopName();
	}
}
