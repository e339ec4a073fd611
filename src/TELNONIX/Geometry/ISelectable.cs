namespace TELNONIX.Geometry
{
	/// <summary>
	/// Indicates whether a 3D object can be selected or not (e.g., whether it is painted with lighting).
	/// </summary>
	public interface ISelectable
	{
		/// <summary>
		/// Gets or sets the Selected property.
		/// </summary>
		bool Selected { get; set; }
	}
}
