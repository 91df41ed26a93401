namespace Tormera.Common.Converters
{
	/// <summary>
	/// Converts raw length values into the unit of <see cref="LengthConverterParameter.ApplicationDefaults"/>.
	/// </summary>
	public class LengthConverter : MeasurementConverter
	{
		/// <inheritdoc />
		protected override MeasurementConverterParameter ApplicationDefaults => LengthConverterParameter.ApplicationDefaults;
	}
}
