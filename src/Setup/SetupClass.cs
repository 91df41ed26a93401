namespace Tormera.Devices.DataCollection.ADR.Setup
{
    /// <summary>
    /// The class of an <see cref="ADRSetupId"/>, held in the top two bits of its tag byte.
    /// </summary>
    public enum SetupClass
    {
        /// <summary>
        /// The universal class, the only one the ADR uses.
        /// </summary>
        Universal = 0
    }
}
