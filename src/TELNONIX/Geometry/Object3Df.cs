/*
 * Holds a 3D shape as a jagged array of triangle points and an array of normals.
 */
using Tao.OpenGl;
using TELNONIX.Geometry;
namespace TELNONIX.Geometry
{
	public class Object3Df
	{
		public Point3Df[][] tris;
		public Point3Df[] norms;

	}
}
