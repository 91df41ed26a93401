namespace Tormera.Common.Conversion
{
    /// <summary>
    /// Converts values between the units a device stores and the units shown to a person.
    /// </summary>
    public interface IUnitConversion
    {
        /// <summary>
        /// Parses text in the external unit and returns the value in the stored unit.
        /// </summary>
        decimal Parse(string text);

        /// <summary>
        /// Renders a stored value in the external unit, rounded to at most <paramref name="decimals"/> places.
        /// </summary>
        /// <param name="value">The value in the stored unit.</param>
        /// <param name="includeUnits"><c>true</c> to append the unit's name.</param>
        /// <param name="decimals">The largest number of decimal places shown.</param>
        string ToString(decimal value, bool includeUnits, int decimals);
    }
}
