/*
 * A two-component float vector with no members beyond Tuple2fT's.
 */
namespace Seldador.Arcball {
	public class Vector2fT: Tuple2fT {
		public Vector2fT() {
		}
	}
}
