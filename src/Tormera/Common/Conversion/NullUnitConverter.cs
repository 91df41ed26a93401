using System;
using System.Globalization;

namespace Tormera.Common.Conversion
{
    /// <summary>
    /// Leaves values in the stored unit.
    /// </summary>
    public class NullUnitConverter : IUnitConversion
    {
        public decimal Parse(string text)
        {
            return decimal.Parse(text, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The stored unit has no name, so <paramref name="includeUnits"/> adds nothing.
        /// </summary>
        public string ToString(decimal value, bool includeUnits, int decimals)
        {
            return Math.Round(value, decimals).ToString(CultureInfo.InvariantCulture);
        }
    }
}
