namespace Tormera.Common.Conversion
{
    /// <summary>
    /// The units a length can be shown in.
    /// </summary>
    public enum LengthUnit
    {
        /// <summary>
        /// In metres.
        /// </summary>
        Meters,

        /// <summary>
        /// In feet.
        /// </summary>
        Feet
    }
}
