// Stands in for the Tao Framework's Tao.Platform.Windows.SimpleOpenGlControl, which no registry
// here serves. It gets its OpenGL context from GLX on X11 (libX11.so.6, libGL.so.1), as Mono's
// Windows Forms runs there, instead of from WGL.
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Tao.Platform.Windows
{
	/// <summary>
	/// A control that OpenGL draws into: Paint is raised with its context current, then the
	/// buffers are swapped.
	/// </summary>
	public class SimpleOpenGlControl : UserControl
	{
		private const int GLX_RGBA = 4;
		private const int GLX_DOUBLEBUFFER = 5;
		private const int GLX_DEPTH_SIZE = 12;

		[DllImport("libX11.so.6")] private static extern IntPtr XOpenDisplay(IntPtr name);
		[DllImport("libX11.so.6")] private static extern int XDefaultScreen(IntPtr display);
		[DllImport("libGL.so.1")] private static extern IntPtr glXChooseVisual(IntPtr display, int screen, int[] attributes);
		[DllImport("libGL.so.1")] private static extern IntPtr glXCreateContext(IntPtr display, IntPtr visual, IntPtr shareList, bool direct);
		[DllImport("libGL.so.1")] private static extern bool glXMakeCurrent(IntPtr display, IntPtr drawable, IntPtr context);
		[DllImport("libGL.so.1")] private static extern void glXSwapBuffers(IntPtr display, IntPtr drawable);

		private IntPtr display = IntPtr.Zero;
		private IntPtr context = IntPtr.Zero;

		public SimpleOpenGlControl()
		{
			SetStyle(ControlStyles.Opaque | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
		}

		/// <summary>
		/// Opens a display connection of its own and creates an RGBA, double-buffered context
		/// with a depth buffer.
		/// </summary>
		public void InitializeContexts()
		{
			display = XOpenDisplay(IntPtr.Zero);
			if (display == IntPtr.Zero)
				throw new Exception("Could not open the X display.");
			int[] attributes = { GLX_RGBA, GLX_DOUBLEBUFFER, GLX_DEPTH_SIZE, 16, 0 };
			IntPtr visual = glXChooseVisual(display, XDefaultScreen(display), attributes);
			if (visual == IntPtr.Zero)
				throw new Exception("No OpenGL visual.");
			context = glXCreateContext(display, visual, IntPtr.Zero, true);
			if (context == IntPtr.Zero)
				throw new Exception("Could not create an OpenGL context.");
		}

		/// <summary>
		/// Makes this control's context current on the calling thread.
		/// </summary>
		public void MakeCurrent()
		{
			if (context != IntPtr.Zero)
				glXMakeCurrent(display, Handle, context);
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			if (context == IntPtr.Zero)
				return;
			MakeCurrent();
			base.OnPaint(e);
			glXSwapBuffers(display, Handle);
		}
	}
}
