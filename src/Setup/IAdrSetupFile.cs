namespace Tormera.Devices.DataCollection.ADR.Setup
{
    /// <summary>
    /// An ADR setup file.
    /// </summary>
    public interface IAdrSetupFile
    {
        /// <summary>
        /// Gets the site settings, or <c>null</c> when absent.
        /// </summary>
        ISiteSettings SiteDetails { get; }

        /// <summary>
        /// Gets the array settings, or <c>null</c> when absent.
        /// </summary>
        IArraySettings ArraySettings { get; }

        /// <summary>
        /// Adds the block with its default value when it is absent.
        /// </summary>
        void CreateIfNotPresent(SetupFileBaseIdentifier blockId);
    }
}
