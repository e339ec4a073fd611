/*
 * Holds a 4x4 float matrix with the same column-major export as Matrix3fT, plus helpers for its
 * upper-left 3x3 rotation and scale block. SetRotationFromMatrix3f first reads the block's current
 * scale, then copies a 3x3 matrix in and multiplies it by that scale. The fourth row and column
 * are left unchanged by every helper here except Zero and LoadIdentity.
 */
using System;

namespace Seldador.Arcball {
	public class Matrix4fT {
		public float M00 = (float)0.0;
		public float SX  = (float)0.0;
		public float M10 = (float)0.0;
		public float M20 = (float)0.0;
		public float M30 = (float)0.0;
		public float M01 = (float)0.0;
		public float M11 = (float)0.0;
		public float SY  = (float)0.0;
		public float M21 = (float)0.0;
		public float M31 = (float)0.0;
		public float M02 = (float)0.0;
		public float M12 = (float)0.0;
		public float M22 = (float)0.0;
		public float SZ  = (float)0.0;
		public float M32 = (float)0.0;
		public float M03 = (float)0.0;
		public float M13 = (float)0.0;
		public float M23 = (float)0.0;
		public float M33 = (float)0.0;
		public float SW  = (float)0.0;

		public float[] ToGLArray 
		{ 
			get 
			{
				float[] ret = new float[16];
				ret[0] = M00; ret[1] = M10; ret[2] = M20; ret[3] = M30;
				ret[4] = M01; ret[5] = M11; ret[6] = M21; ret[7] = M31;
				ret[8] = M02; ret[9] = M12; ret[10] = M22; ret[11] = M32;
				ret[12] = M03; ret[13] = M13; ret[14] = M23; ret[15] = M33;
				return ret;
			} 
		}

		/// <summary>
		/// Copies only the upper-left 3x3 block of B into A. A's fourth row and column keep their
		/// values.
		/// </summary>
		public static void SetRotationScaleFrom(ref Matrix4fT A,Matrix4fT B)
		{
			A.M00 = B.M00;  A.M01 = B.M01;   A.M02 = B.M02; 
			A.M10 = B.M10;  A.M11 = B.M11;   A.M12 = B.M12;
			A.M20 = B.M20;  A.M21 = B.M21;   A.M22 = B.M22;
		}
		public void Zero() {
			M00 = (float)0.0; M01 = (float)0.0; M02 = (float)0.0; M03 = (float)0.0; 
			M10 = (float)0.0; M11 = (float)0.0; M12 = (float)0.0; M13 = (float)0.0;
			M20 = (float)0.0; M21 = (float)0.0; M22 = (float)0.0; M23 = (float)0.0; 
			M30 = (float)0.0; M31 = (float)0.0; M32 = (float)0.0; M33 = (float)0.0; 
		}

		public void LoadIdentity() {
			Zero();
			M00 = (float)1.0;
			M11 = (float)1.0;
			M22 = (float)1.0;
			M33 = (float)1.0;
		}

		/// <summary>
		/// Passes null for both matrices, so only the scale is computed.
		/// </summary>
		public float SingularValueDecomposition() 
		{
			Matrix3fT skipRot3 = null;
			return SingularValueDecomposition(ref skipRot3,ref skipRot3);
		}

		public float SingularValueDecomposition(ref Matrix3fT rot3,ref Matrix3fT rot4) 
		{
			// The scale is the root mean square of the nine entries taken per column. A pure
			// rotation has three unit columns, giving sqrt(3/3) = 1. A rotation scaled by 2 gives
			// sqrt(12/3) = 2.
			float scale = (float)System.Math.Sqrt(( M00*M00 + M10*M10 + M20*M20 +
				M01*M01 + M11*M11 + M21*M21 +
				M02*M02 + M12*M12 + M22*M22 ) / 3.0f);


			// rot3 receives a copy of the block with each column divided by its own length. A zero
			// column gives an infinite factor and NaN entries.
			if (rot3 != null) 
			{
				rot3.M00 = M00;
				rot3.M10 = M10;
				rot3.M20 = M20;
				rot3.M01 = M01;
				rot3.M11 = M11;
				rot3.M21 = M21;
				rot3.M02 = M02;
				rot3.M12 = M12;
				rot3.M22 = M22;

				float invNorm = (float)1.0/(float)System.Math.Sqrt( M00*M00 + M10*M10 + M20*M20 );	
				rot3.M00 *= invNorm;
				rot3.M10 *= invNorm;
				rot3.M20 *= invNorm;

				invNorm = (float)1.0/(float)System.Math.Sqrt( M01*M01 + M11*M11 + M21*M21 );
				rot3.M01 *= invNorm;
				rot3.M11 *= invNorm;
				rot3.M21 *= invNorm;

				invNorm = (float)1.0/(float)System.Math.Sqrt( M02*M02 + M12*M12 + M22*M22 );
				rot3.M02 *= invNorm;
				rot3.M12 *= invNorm;
				rot3.M22 *= invNorm;
			}

			// rot4 is not overwritten. Its current columns are multiplied by the inverse column
			// lengths of this matrix.
			if (rot4 != null) {
				float invNorm = (float)1.0/(float)System.Math.Sqrt( M00*M00 + M10*M10 + M20*M20 );	
				rot4.M00 *= invNorm;
				rot4.M10 *= invNorm;
				rot4.M20 *= invNorm;

				invNorm = (float)1.0/(float)System.Math.Sqrt( M01*M01 + M11*M11 + M21*M21 );	
				rot4.M01 *= invNorm;
				rot4.M11 *= invNorm;
				rot4.M21 *= invNorm;

				invNorm = (float)1.0/(float)System.Math.Sqrt( M02*M02 + M12*M12 + M22*M22 );	
				rot4.M02 *= invNorm;
				rot4.M12 *= invNorm;
				rot4.M22 *= invNorm;
			}
			return scale;
		}

		public void SetRotationScaleFrom(Matrix3fT B)
		{
			M00 = B.M00; M01 = B.M01; M02 = B.M02; 
			M10 = B.M10; M11 = B.M11; M12 = B.M12;
			M20 = B.M20; M21 = B.M21; M22 = B.M22;
		}

		/// <summary>
		/// Scales the 3x3 block only. Translation and the bottom row stay as they are.
		/// </summary>
		public void MultiplyRotationScale(float scale) {
			M00 *= scale; M01 *= scale; M02 *= scale; 
			M10 *= scale; M11 *= scale; M12 *= scale;
			M20 *= scale; M21 *= scale; M22 *= scale;
		}

		/// <summary>
		/// The scale must be read before SetRotationScaleFrom overwrites the block. Example: if the
		/// block was a rotation scaled by 2 and B is a rotation, the result is B scaled by 2.
		/// </summary>
		public void SetRotationFromMatrix3f(Matrix3fT B)
		{
			float scale = this.SingularValueDecomposition();
			this.SetRotationScaleFrom(B);
			this.MultiplyRotationScale(scale);
		}
	}
}
