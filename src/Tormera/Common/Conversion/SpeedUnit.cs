namespace Tormera.Common.Conversion
{
    /// <summary>
    /// The units a speed can be shown in.
    /// </summary>
    public enum SpeedUnit
    {
        /// <summary>
        /// In kilometres per hour.
        /// </summary>
        KilometersPerHour,

        /// <summary>
        /// In miles per hour.
        /// </summary>
        MilesPerHour
    }
}
