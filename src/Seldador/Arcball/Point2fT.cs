/*
 * A two-component float point, using only Tuple2fT's X and Y.
 */
namespace Seldador.Arcball {
	public class Point2fT: Tuple2fT {
		public Point2fT() {
		}
	}
}
