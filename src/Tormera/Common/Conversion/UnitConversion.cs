using System;
using System.Globalization;

namespace Tormera.Common.Conversion
{
    /// <summary>
    /// Converts between a stored unit and the external unit <see cref="DefaultExternalUnit"/>, by a fixed factor per unit.
    /// Text is read and written in the invariant culture.
    /// </summary>
    /// <typeparam name="TUnit">The enumeration of external units.</typeparam>
    public abstract class UnitConversion<TUnit> : IUnitConversion
        where TUnit : struct, Enum
    {
        /// <summary>
        /// Gets or sets the unit that text is read and written in.
        /// </summary>
        public TUnit DefaultExternalUnit { get; set; }

        /// <summary>
        /// The number of stored units in one <paramref name="unit"/>.
        /// </summary>
        protected abstract decimal StoredUnitsPer(TUnit unit);

        public decimal Parse(string text)
        {
            return decimal.Parse(text, CultureInfo.InvariantCulture) * StoredUnitsPer(DefaultExternalUnit);
        }

        public string ToString(decimal value, bool includeUnits, int decimals)
        {
            var text = Math.Round(value / StoredUnitsPer(DefaultExternalUnit), decimals).ToString(CultureInfo.InvariantCulture);
            return includeUnits ? text + " " + DefaultExternalUnit : text;
        }
    }
}
