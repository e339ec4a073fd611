/*
 * Turns mouse positions into rotations for an arcball. SetBounds turns a window size into scale
 * factors, MapPointToSphere uses them to place a pixel on a unit sphere, Click stores that point
 * as the start, and each Drag compares a new point with it to return a quaternion. Drag relies on
 * stVec from Click. Before any Click, stVec is the zero vector, so Drag returns the all-zero
 * quaternion.
 */
namespace Seldador.Arcball {
	public class Arcball
	{
		public const double Epsilon = 1.0e-5;

		public bool MouseDown { get { return mouseDown; } }

		Vector3fT stVec = new Vector3fT();
		Vector3fT enVec = new Vector3fT();
		float adjustWidth = 2.0f;
		float adjustHeight = 2.0f;

		bool mouseDown = false;


		public Arcball(float newWidth, float newHeight)
		{
			stVec.X = 0;
			stVec.Y = 0;
			stVec.Z = 0;
			enVec.X = 0;
			enVec.Y = 0;
			enVec.Z = 0;
			SetBounds(newWidth,newHeight);
		}

        public void SetBounds(float newWidth, float newHeight) 
		{
			// Set new bounds 
			if (newWidth > 1.0 && newHeight > 1.0) 
			{
				// Maps pixel 0 to -1 and the last pixel to +1. Example: width 641 gives 1/320, so
				// x 640 becomes 640/320 - 1 = 1.
				adjustWidth = 1.0f / ((newWidth-1.0f) * 0.5f);
				adjustHeight = 1.0f / ((newHeight-1.0f) * 0.5f);
			}
			else 
			{
				// Sizes of 1 or less would divide by zero or flip the sign, so a fixed factor is
				// used instead.
				adjustWidth = 2.0f;
				adjustHeight = 2.0f;
			}
		}

		public Vector3fT MapPointToSphere(float x, float y, float adjustWidth, float adjustHeight) 
		{
			Vector3fT temp = new Vector3fT();

			x = x*adjustWidth - 1.0f;
			// The sign is reversed so that row 0 maps to +1 and rows further down map lower.
			y = 1.0f - y*adjustHeight;

			float length2 = x*x+y*y;
			if (length2 > 1.0) 
			{
				// Points outside the unit circle are pulled onto its rim with Z 0. Example: (1, 1)
				// has length2 2 and becomes (0.707, 0.707, 0).
				float norm = (float)(1.0/System.Math.Sqrt(length2));
				temp.X = x*norm;
				temp.Y = y*norm;
				temp.Z = 0.0f;
			}
			else 
			{
				temp.X = x;
				temp.Y = y;
				// Points inside the circle are lifted onto the sphere. Example: (0.6, 0) gets Z
				// 0.8, so every result has length 1.
				temp.Z = (float)System.Math.Sqrt(1.0-length2);
			}
			return temp;
		}

		public void Click(int x, int y) 
		{
			//Mouse down - record start position
			stVec = MapPointToSphere(x,y,adjustWidth,adjustHeight);
			mouseDown = true;
		}
		public void Release() { mouseDown = false; }
	

		/// <summary>
		/// If the cross product is shorter than Epsilon, the start and end points are parallel, and
		/// the all-zero quaternion is returned. Matrix3fT.SetRotationFromQuaternion turns that into
		/// the identity.
		/// </summary>
		public Quat4fT Drag(int x, int y) 
		{
			Quat4fT rotQuat = new Quat4fT();

			//called on mouse move (drag).
			//Convert mouse position to sphere position
			enVec = MapPointToSphere(x,y,adjustWidth,adjustHeight);

			//calculate cross prouduct/dot product.
			Vector3fT perpVec = Vector3fT.Cross(stVec,enVec);

			//if the displacement is large enough, we have a valid rotation
			if (perpVec.Length > Epsilon) 
			{
				// Both vectors have unit length, so (cross, dot) is a unit quaternion. It rotates
				// about perpVec by twice the angle between the two sphere points.
				rotQuat.X = perpVec.X;
				rotQuat.Y = perpVec.Y;
				rotQuat.Z = perpVec.Z;
				rotQuat.W = Vector3fT.Dot(stVec,enVec);
			}
			else 
			{
				//invalid
				rotQuat.X = 0;
				rotQuat.Y = 0;
				rotQuat.Z = 0;
				rotQuat.W = 0;	
			}
			return rotQuat;
		}
	}
}
