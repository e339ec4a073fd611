using Tao.OpenGl;
using System.Collections;
namespace TELNONIX.Geometry
{
	/// <summary>
	/// Holds the drawable objects whose indices serve as OpenGL pick names.
	/// </summary>
	public class Namestack
	{			
        /// <summary>
        /// An object's index in this list is its OpenGL pick name. Entries are matched back by
        /// index, so their order must stay as it was when drawn.
        /// </summary>
        public static ArrayList al = new ArrayList();
	}
}
