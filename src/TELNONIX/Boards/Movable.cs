using TELNONIX.Geometry;

namespace TELNONIX.Boards
{
	/// <summary>
	/// A board object that glides from where it is to a destination, as the Camera does.
	/// </summary>
	public class Movable
	{
		/// <summary>
		/// Where the object is drawn now.
		/// </summary>
		public Point3Df Position = new Point3Df();
		protected Point3Df Source = new Point3Df();
		protected Point3Df Destination = new Point3Df();
		protected float Alpha = 0f;
		protected bool Moving = false;

		public Movable(Point3Df position)
		{
			Position.Clone(position);
			Destination.Clone(position);
		}

		/// <summary>
		/// Starts a glide from the current place toward position.
		/// </summary>
		public void MoveTo(Point3Df position)
		{
			Source.Clone(Position);
			Destination.Clone(position);
			Alpha = 0f;
			Moving = true;
		}

		/// <summary>
		/// Adds factor to the glide and blends the place toward the destination. Returns true on
		/// every step that moved, the last included, then false while still.
		/// </summary>
		public bool MoveTowardDestination(float factor)
		{
			if (!Moving)
				return false;
			Alpha += factor;
			if (Alpha >= 1f)
			{
				Alpha = 1f;
				Moving = false;
			}
			Position.X = Interpolation.LinearInterpolation(Alpha, Source.X, Destination.X);
			Position.Y = Interpolation.LinearInterpolation(Alpha, Source.Y, Destination.Y);
			Position.Z = Interpolation.LinearInterpolation(Alpha, Source.Z, Destination.Z);
			return true;
		}

		/// <summary>
		/// Draws one box of the given size and colour at offset from the current place, under
		/// the object's own pick name.
		/// </summary>
		protected void DrawBox(Point3Df offset, Point3Df size, Color4f color)
		{
			Shapes.DrawPickableCube(this, color, new Point3Df(Position.X + offset.X, Position.Y + offset.Y, Position.Z + offset.Z), size);
		}
	}
}
