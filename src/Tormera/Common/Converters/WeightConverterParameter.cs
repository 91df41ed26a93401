namespace Tormera.Common.Converters
{
	/// <summary>
	/// Names the unit a raw weight is stored in; sizes are in kilograms.
	/// </summary>
	public class WeightConverterParameter : MeasurementConverterParameter
	{
		private WeightConverterParameter(string key, decimal kilograms)
			: base(key, kilograms)
		{
		}

		/// <summary>
		/// Weights in tenths of a kip (100 lb).
		/// </summary>
		public static WeightConverterParameter TenthsOfKIPS { get; } = new WeightConverterParameter("TenthsOfKIPS", 45.359237m);

		/// <summary>
		/// Gross weights in kips (1000 lb).
		/// </summary>
		public static WeightConverterParameter GrossInKIPS { get; } = new WeightConverterParameter("GrossInKIPS", 453.59237m);

		/// <summary>
		/// Weights in hundredths of half a kilogram.
		/// </summary>
		public static WeightConverterParameter HundredthsOfHalfKilogram { get; } = new WeightConverterParameter("HundredthsOfHalfKilogram", 0.005m);

		/// <summary>
		/// The unit weights are shown in: kips.
		/// </summary>
		public static WeightConverterParameter ApplicationDefaults { get; } = new WeightConverterParameter("KIPS", 453.59237m);
	}
}
