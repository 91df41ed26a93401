namespace Tormera.Devices.DataCollection.ADR.Binned
{
	/// <summary>
	/// Option indicates filter value for FilterIf condition.
	/// </summary>
	public enum BinFilterIfOption
	{
		/// <summary>
		/// Specifies the true value.
		/// </summary>
		True = 0,

		/// <summary>
		/// Specifies the false value.
		/// </summary>
		False = 1,

		/// <summary>
		/// Specifies either true or false value.
		/// </summary>
		Either = 2
	}
}
