namespace TELNONIX.Geometry
{
	/// <summary>
	/// Defines a two dimensional point with floating-point dimensions.
	/// </summary>
	public interface IPoint2Df
	{
		/// <summary>
		/// Gets or sets the X-axis value in the 2-dimensional Euclidean System.
		/// </summary>
		float X { get; set; }

		/// <summary>
		/// Gets or sets the Y-axis value in the 2-dimensional Euclidean System.
		/// </summary>
		float Y { get; set; }
	}

	/// <summary>
	/// Defines a two dimensional point with integer dimensions.
	/// </summary>
	public interface IPoint2Di
	{
		/// <summary>
		/// Gets or sets the X-axis value in the 2-dimensional Euclidean System.
		/// </summary>
		int X { get; set; }

		/// <summary>
		/// Gets or sets the Y-axis value in the 2-dimensional Euclidean System.
		/// </summary>
		int Y { get; set; }
	}

	/// <summary>
	/// Defines a three dimensional point with floating-point dimensions.
	/// </summary>
	public interface IPoint3Df
	{
		/// <summary>
		/// Gets or sets the X-axis value in the 3-dimensional Euclidean System.
		/// </summary>
		float X { get; set; }

		/// <summary>
		/// Gets or sets the Y-axis value in the 3-dimensional Euclidean System.
		/// </summary>
		float Y { get; set; }

		/// <summary>
		/// Gets or sets the Z-axis value in the 3-dimensional Euclidean System.
		/// </summary>
		float Z { get; set; }
	}

	/// <summary>
	/// Defines a three dimensional point with integer dimensions.
	/// </summary>
	public interface IPoint3Di
	{
		/// <summary>
		/// Gets or sets the X-axis value in the 3-dimensional Euclidean System.
		/// </summary>
		int X { get; set; }

		/// <summary>
		/// Gets or sets the Y-axis value in the 3-dimensional Euclidean System.
		/// </summary>
		int Y { get; set; }

		/// <summary>
		/// Gets or sets the Z-axis value in the 3-dimensional Euclidean System.
		/// </summary>
		int Z { get; set; }
	}
}
