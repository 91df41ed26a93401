using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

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
        /// Gets the MD5 hash of the string's UTF-8 bytes as 32 upper-case hex digits, so equal strings give equal keys.
        /// </summary>
        public static string GetHashEncodedAsHex(this string text)
        {
            using (var md5 = MD5.Create())
            {
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("X2", CultureInfo.InvariantCulture)));
            }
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
