using System;
using System.ComponentModel;
using System.Globalization;

namespace Tormera.Devices.DataCollection.ADR
{
	/// <summary>
	/// A <see cref="TypeConverter"/> usable for types that don't have their own converter (for instance, enumerated types or structures.)
	/// </summary>
	/// <typeparam name="T">The type to generically convert to.</typeparam>
	public class GenericExpandableObjectConverter<T> : ExpandableObjectConverter
	{
		/// <summary>
		/// Indicate whether or not this converter will translate <typeparamref name="T"/> (obliviously) to another type.
		/// </summary>
		/// <param name="context">The <see cref="ITypeDescriptorContext"/> providing type information about the requested attribute.</param>
		/// <param name="destinationType">The desired final type.</param>
		/// <returns><c>true</c> if the converter will convert <typeparamref name="T"/> to <paramref name="destinationType"/>, <c>false</c> otherwise.</returns>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			// Declares T itself as a conversion target; ConvertTo hands a T back as it is.
			if (destinationType == typeof(T))
				return true;

			return base.CanConvertTo(context, destinationType);
		}

		/// <summary>
		/// Renders any present <typeparamref name="T"/>, i.e. non-null, as the string "[Present]", and any instance of <typeparamref name="T"/> that is missing (i.e. <c>null</c>), as the string "[Not Present]".
		/// </summary>
		/// <param name="context">The <see cref="ITypeDescriptorContext"/> providing type information on the objects being converted.</param>
		/// <param name="culture">The culture to render objects in.</param>
		/// <param name="value">The object to convert to a string.</param>
		/// <param name="destinationType">The type of object to convert to.</param>
		/// <returns>A string describing the rendered type.</returns>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			object retval;
			// Only string display is replaced, so an editor shows presence rather than the
			// object's own ToString. The base converter still supplies the expandable child
			// properties.
			if (destinationType == typeof(string))
			{
				if (value == null)
				{
					retval = "[Not Present]";
				}
				else
				{
					retval = "[Present]";
				}
			}
			else if (destinationType == typeof(T) && value is T)
			{
				retval = value;
			}
			else
			{
				retval = base.ConvertTo(context, culture, value, destinationType);
			}

			return retval;
		}
	}
}
