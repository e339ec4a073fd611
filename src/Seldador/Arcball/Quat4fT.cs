/*
 * A quaternion stored as X, Y, Z and W from Tuple4fT. Get3x3RotationMatrix builds a new matrix on
 * every read with the same formula as Matrix3fT.SetRotationFromQuaternion. The quaternion need not
 * be normalized, and a zero quaternion gives the identity.
 */
namespace Seldador.Arcball {
	public class Quat4fT: Tuple4fT
	{
		public Matrix3fT Get3x3RotationMatrix 
		{
			get 
			{
				Matrix3fT Result = new Matrix3fT();

				float n, s;
				float xs, ys, zs;
				float wx, wy, wz;
				float xx, xy, xz;
				float yy, yz, zz;

				n = this.X * this.X + this.Y * this.Y + this.Z * this.Z + this.W * this.W;
				s = (n > 0) ? 2.0f / n : (float)0.0; 

				xs = this.X * s; ys = this.Y * s; zs = this.Z * s;
				wx = this.W * xs; wy = this.W * ys; wz = this.W * zs;
				xx = this.X * xs; xy = this.X * ys; xz = this.X * zs;
				yy = this.Y * ys; yz = this.Y * zs; zz = this.Z * zs;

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
		}
	}
}
