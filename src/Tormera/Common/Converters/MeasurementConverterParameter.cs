namespace Tormera.Common.Converters
{
	/// <summary>
	/// Names the unit a raw value of one measure is stored in.
	/// </summary>
	public abstract class MeasurementConverterParameter
	{
		/// <summary>
		/// Creates a unit.
		/// </summary>
		/// <param name="key">The name of the unit.</param>
		/// <param name="unitSize">The size of one unit, in the base unit of its measure.</param>
		protected MeasurementConverterParameter(string key, decimal unitSize)
		{
			Key = key;
			UnitSize = unitSize;
		}

		/// <summary>
		/// The name of the unit, e.g. "MilesPerHour".
		/// </summary>
		public string Key { get; }

		/// <summary>
		/// The size of one unit, in the base unit of its measure.
		/// </summary>
		internal decimal UnitSize { get; }
	}
}
