namespace Tormera.Common.Conversion
{
    /// <summary>
    /// The units a weight can be shown in.
    /// </summary>
    public enum WeightUnit
    {
        /// <summary>
        /// In kilograms.
        /// </summary>
        Kilograms,

        /// <summary>
        /// In pounds.
        /// </summary>
        Pounds
    }
}
