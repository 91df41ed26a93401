using System.Globalization;

namespace Tormera.Common
{
    /// <summary>
    /// Helpers for strings.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// Formats the string with the arguments, as string.Format does in the current culture.
        /// </summary>
        public static string FormatWith(this string format, params object[] args)
        {
            return string.Format(CultureInfo.CurrentCulture, format, args);
        }

        /// <summary>
        /// Right-aligns the number in a field of exactly <paramref name="width"/> characters: blanks
        /// for null, and '*'s when the number does not fit.
        /// </summary>
        public static string AsSimpleFieldOfWidth(this int? value, int width)
        {
            string text = value?.ToString(CultureInfo.CurrentCulture) ?? string.Empty;
            return text.Length > width ? new string('*', width) : text.PadLeft(width);
        }
    }
}
