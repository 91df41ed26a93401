namespace Tormera.Common.Converters
{
	/// <summary>
	/// Names the unit a raw length is stored in; sizes are in metres.
	/// </summary>
	public class LengthConverterParameter : MeasurementConverterParameter
	{
		private LengthConverterParameter(string key, decimal meters)
			: base(key, meters)
		{
		}

		/// <summary>
		/// Lengths in tenths of a foot.
		/// </summary>
		public static LengthConverterParameter TenthsOfFeet { get; } = new LengthConverterParameter("TenthsOfFeet", 0.03048m);

		/// <summary>
		/// The unit lengths are shown in: feet.
		/// </summary>
		public static LengthConverterParameter ApplicationDefaults { get; } = new LengthConverterParameter("Feet", 0.3048m);
	}
}
