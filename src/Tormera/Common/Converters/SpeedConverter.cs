namespace Tormera.Common.Converters
{
	/// <summary>
	/// Converts raw speed values into the unit of <see cref="SpeedConverterParameter.ApplicationDefaults"/>.
	/// </summary>
	public class SpeedConverter : MeasurementConverter
	{
		/// <inheritdoc />
		protected override MeasurementConverterParameter ApplicationDefaults => SpeedConverterParameter.ApplicationDefaults;
	}
}
