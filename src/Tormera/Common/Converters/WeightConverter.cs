namespace Tormera.Common.Converters
{
	/// <summary>
	/// Converts raw weight values into the unit of <see cref="WeightConverterParameter.ApplicationDefaults"/>.
	/// </summary>
	public class WeightConverter : MeasurementConverter
	{
		/// <inheritdoc />
		protected override MeasurementConverterParameter ApplicationDefaults => WeightConverterParameter.ApplicationDefaults;
	}
}
