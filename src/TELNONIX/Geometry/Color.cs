using Tao.OpenGl;
namespace TELNONIX.Geometry
{
	/// <summary>
	/// A color, with four values: Red, Green, Blue, and Alpha
	/// Values range from 0.0f to 1.0f
	/// </summary>
	public class Color4f
	{
		/// <summary>
		/// Internal storage for the Red component.
		/// </summary>
		protected float MyRed;
		/// <summary>
		/// Internal storage for the Green component
		/// </summary>
		protected float MyGreen;
		/// <summary>
		/// Internal storage for the Blue component
		/// </summary>
		protected float MyBlue;
		/// <summary>
		/// Internal storage for the Alpha (transparency)
		/// component
		/// </summary>
		protected float MyAlpha;
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="r">Red</param>
		/// <param name="g">Green</param>
		/// <param name="b">Blue</param>
		/// <param name="a">Alpha</param>
		public Color4f(float r, float g, float b, float a)
		{
			MyRed = r;
			MyGreen = g;
			MyBlue = b;
			MyAlpha = a;
		}
		
		/// <summary>
		/// Default Constructor
		/// </summary>
		public Color4f()
		{
			MyRed = 0f;
			MyGreen = 0f;
			MyBlue = 0f;
			MyAlpha = 0f;
		}
		
		#region Public Properties
		/// <summary>
		/// Red component
		/// </summary>
		public float Red
		{
			get{return MyRed;}
			set{MyRed = value;}
		}
		/// <summary>
		/// Green component
		/// </summary>
		public float Green
		{
			get{return MyGreen;}
			set{MyGreen = value;}
		}
		/// <summary>
		/// Blue component
		/// </summary>
		public float Blue
		{
			get{return MyBlue;}
			set{MyBlue = value;}
		}
		/// <summary>
		/// Alpha component
		/// </summary>
		public float Alpha
		{
			get{return MyAlpha;}
			set{MyAlpha = value;}
		}
		#endregion
		
		#region Public Properties -- Methods that return color properties as array formats
		/// <summary>
		/// This is the opposite of a normal property, in that it returns
		/// an array of the color in RGBA format -- good for interfacing with
		/// OpenGL
		/// </summary>
		public float[] ToRGBA_Array
		{
			// A new array is built on every read, so changes to it do not affect the color.
			get
			{
				float[] v = new float[4];
				v[0] = MyRed;
				v[1] = MyGreen;
				v[2] = MyBlue;
				v[3] = MyAlpha;
				return v;
			}
		}
		/// <summary>
		/// This is the opposite of a normal property, in that it returns
		/// an array of the color in RGB format (no alpha) -- good for interfacing with
		/// OpenGL
		/// </summary>
		public float[] ToRGB_Array
		{
			get
			{
				float[] v = new float[3];
				v[0] = MyRed;
				v[1] = MyGreen;
				v[2] = MyBlue;
				return v;
			}
		}
		#endregion
	}
	
	/// <summary>
	/// Each property builds a new Color4f on every read, so a caller can change its copy without
	/// changing the shared color.
	/// </summary>
	public class Colors
	{
		public static Color4f Player1{get{ return new Color4f(0.42f, 0.78f, 0.98f, 1.0f);}}
		public static Color4f Player2{get{ return new Color4f(1.0f, 0.85f, 0.54f, 1.0f);}}
		/// <summary>
		/// Tiles use alpha 0.6, so they are partly transparent.
		/// </summary>
		public static Color4f Tiles{get{ return new Color4f(1.0f, 1.0f, 1.0f, 0.6f);}}
		public static Color4f LimeJello{get{ return new Color4f(0.0f, 1.0f, 0.0f, 0.6f);}}
		public static Color4f Green{get{ return new Color4f(0.0f, 1.0f, 0.0f, 1.0f);}}
		public static Color4f Board{get{ return new Color4f(0.88f, 0.88f, 0.88f, 1.0f);}}
        public static Color4f Wallpaper1 { get { return new Color4f(0.5f, 0.54f, 0.85f, 0.8f); } }  // #8289D9
		public static Color4f Wallpaper2{get{ return new Color4f(1.0f, 0.91f, 0.1f, 0.8f);}}  // dba819 became fac918
		public static Color4f Red{get{ return new Color4f(1.0f, 0.0f, 0.0f, 1.0f);}}
		public static Color4f Yellow{get{ return new Color4f(1.0f, 1.0f, 0.0f, 1.0f);}}
		public static Color4f Gray{get{ return new Color4f(0.5f, 0.5f, 0.5f, 1.0f);}}

		
		public static Color4f ForestGreen{get{ return new Color4f(0.0f, 0.7f, 0.2f, 1.0f);}}
		public static Color4f Brown{get{ return new Color4f(0.6f, 0.5f, 0.4f, 1.0f);}}

        /// <summary>
        /// Sets the current OpenGL color including alpha; it needs a current GL context.
        /// </summary>
        public static void SetGlColor(Color4f Color)
        {
            Gl.glColor4f(Color.Red, Color.Green, Color.Blue, Color.Alpha);
        }
	}
}
