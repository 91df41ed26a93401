using System;
using System.Globalization;

namespace Tormera.Common.Converters
{
	/// <summary>
	/// Converts raw stored values of one measure into the unit of its application defaults.
	/// </summary>
	public abstract class MeasurementConverter
	{
		/// <summary>
		/// The unit that values are converted into.
		/// </summary>
		protected abstract MeasurementConverterParameter ApplicationDefaults { get; }

		/// <summary>
		/// Converts a raw value into the unit of the application defaults.
		/// </summary>
		/// <param name="value">The raw value, a number.</param>
		/// <param name="targetType"><see cref="string"/> for text in <paramref name="culture"/>, or a numeric type such as <see cref="decimal"/>.</param>
		/// <param name="parameter">The <see cref="MeasurementConverterParameter"/> naming the unit <paramref name="value"/> is stored in; <c>null</c> when it is already in the default unit.</param>
		/// <param name="culture">The culture to format text in.</param>
		/// <returns>The converted value as <paramref name="targetType"/>.</returns>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			decimal result = System.Convert.ToDecimal(value, culture);
			var storedUnit = parameter as MeasurementConverterParameter;

			if (storedUnit != null)
				result = result * storedUnit.UnitSize / ApplicationDefaults.UnitSize;

			if (targetType == typeof(string))
				return result.ToString("0.##", culture);

			return System.Convert.ChangeType(result, targetType, culture);
		}

		/// <summary>
		/// Converts a raw value into the default unit as a right-aligned field of exactly <paramref name="width"/>
		/// characters, with at most one decimal: a tenth that does not fit is rounded away, blanks stand for null.
		/// </summary>
		/// <param name="value">The raw value, or <c>null</c>.</param>
		/// <param name="parameter">The unit <paramref name="value"/> is stored in.</param>
		/// <param name="width">The width of the field.</param>
		public string GetConvertedValueField(int? value, MeasurementConverterParameter parameter, int width)
		{
			if (value == null)
				return new string(' ', width);

			var converted = (decimal)Convert(value, typeof(decimal), parameter, CultureInfo.InvariantCulture);
			string text = converted.ToString("0.#", CultureInfo.InvariantCulture);
			return text.Length <= width
				? text.PadLeft(width)
				: ((int?)Math.Round(converted, MidpointRounding.AwayFromZero)).AsSimpleFieldOfWidth(width);
		}
	}
}
