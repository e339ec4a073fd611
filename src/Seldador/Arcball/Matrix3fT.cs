/*
 * Holds a 3x3 float matrix in named fields, where M01 is row 0, column 1. ToGLArray exports the
 * nine entries column by column, and the multiply operator forms the usual row-by-column product.
 * SetRotationFromQuaternion does not change the matrix it is called on. It returns a new rotation
 * matrix, which can then be combined with others through the operator.
 */
namespace Seldador.Arcball {
	public class Matrix3fT
	{
		public float M00 = (float)0.0;
		public float SX  = (float)0.0;
		public float M10 = (float)0.0;
		public float M20 = (float)0.0;
		public float M01 = (float)0.0;
		public float M11 = (float)0.0;
		public float SY  = (float)0.0;
		public float M21 = (float)0.0;
		public float M02 = (float)0.0;
		public float M12 = (float)0.0;
		public float M22 = (float)0.0;
		public float SZ  = (float)0.0;

		/// <summary>
		/// The columns are written one after another, so ret[1] is M10 and ret[3] is M01. This is
		/// column-major order.
		/// </summary>
		public float[] ToGLArray 
		{ 
			get 
			{
				float[] ret = new float[9];
				ret[0] = M00; ret[1] = M10; ret[2] = M20; 
				ret[3] = M01; ret[4] = M11; ret[5] = M21; 
				ret[6] = M02; ret[7] = M12; ret[8] = M22; 			
				return ret;
			} 
		}

		public void Zero() {
			M00 = (float)0.0; M01 = (float)0.0; M02 = (float)0.0; 
			M10 = (float)0.0; M11 = (float)0.0; M12 = (float)0.0; 
			M20 = (float)0.0; M21 = (float)0.0; M22 = (float)0.0; 
		}
		public void LoadIdentity() {
			Zero();
			M00 = (float)1.0;
			M11 = (float)1.0;
			M22 = (float)1.0;
		}

		/// <summary>
		/// The quaternion need not have unit length, because s = 2/n divides out its squared norm.
		/// Example: Q = (0, 0, 1, 1) gives n 2 and s 1, so M00 0, M01 -1, M10 1 and M22 1, which is
		/// a 90-degree turn about Z.
		/// </summary>
		public Matrix3fT SetRotationFromQuaternion(Quat4fT Q)
		{
			Matrix3fT Result = new Matrix3fT();

			float n, s;
			float xs, ys, zs;
			float wx, wy, wz;
			float xx, xy, xz;
			float yy, yz, zz;

			n = Q.X * Q.X + Q.Y * Q.Y + Q.Z * Q.Z + Q.W * Q.W;
			// A zero quaternion gives s 0, so every product is 0 and the result is the identity.
			s = (n > 0) ? 2.0f / n : (float)0.0; 

			xs = Q.X * s;  ys = Q.Y * s;  zs = Q.Z * s;
			wx = Q.W * xs; wy = Q.W * ys; wz = Q.W * zs;
			xx = Q.X * xs; xy = Q.X * ys; xz = Q.X * zs;
			yy = Q.Y * ys; yz = Q.Y * zs; zz = Q.Z * zs;

			Result.M00 = 1.0f - (yy + zz);
			Result.M01 = xy - wz;
			Result.M02 = xz + wy;
			Result.M10 = xy + wz;
			Result.M11 = 1.0f - (xx + zz);
			Result.M12 = yz - wx;
			Result.M20 = xz - wy;
			Result.M21 = yz + wx;
			Result.M22 = 1.0f - (xx + yy);
			return Result;
		}
		
		/// <summary>
		/// Each result entry is row i of A times column j of B. Applied to column vectors, A*B acts
		/// as B first, then A.
		/// </summary>
		public static Matrix3fT operator *(Matrix3fT A,Matrix3fT B)
		{
			Matrix3fT result = new Matrix3fT();

			result.M00 = A.M00 * B.M00 + A.M01 * B.M10 + A.M02 * B.M20;
			result.M01 = A.M00 * B.M01 + A.M01 * B.M11 + A.M02 * B.M21;
			result.M02 = A.M00 * B.M02 + A.M01 * B.M12 + A.M02 * B.M22;

			result.M10 = A.M10 * B.M00 + A.M11 * B.M10 + A.M12 * B.M20;
			result.M11 = A.M10 * B.M01 + A.M11 * B.M11 + A.M12 * B.M21;
			result.M12 = A.M10 * B.M02 + A.M11 * B.M12 + A.M12 * B.M22;

			result.M20 = A.M20 * B.M00 + A.M21 * B.M10 + A.M22 * B.M20;
			result.M21 = A.M20 * B.M01 + A.M21 * B.M11 + A.M22 * B.M21;
			result.M22 = A.M20 * B.M02 + A.M21 * B.M12 + A.M22 * B.M22;
			
			return result;
		}
	}
}
