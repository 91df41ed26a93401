namespace Tormera.Common.Converters
{
	/// <summary>
	/// Names the unit a raw speed is stored in; sizes are in kilometres per hour.
	/// </summary>
	public class SpeedConverterParameter : MeasurementConverterParameter
	{
		private SpeedConverterParameter(string key, decimal kilometersPerHour)
			: base(key, kilometersPerHour)
		{
		}

		/// <summary>
		/// Speeds in miles per hour.
		/// </summary>
		public static SpeedConverterParameter MilesPerHour { get; } = new SpeedConverterParameter("MilesPerHour", 1.609344m);

		/// <summary>
		/// The unit speeds are shown in.
		/// </summary>
		public static SpeedConverterParameter ApplicationDefaults => MilesPerHour;
	}
}
