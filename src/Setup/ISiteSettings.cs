namespace Tormera.Devices.DataCollection.ADR.Setup
{
    /// <summary>
    /// The settings that identify a site.
    /// </summary>
    public interface ISiteSettings
    {
        string SiteId { get; set; }

        string StationNumber { get; set; }

        /// <summary>
        /// Adds the setting with its default value when it is absent.
        /// </summary>
        void CreateIfNotPresent(SiteSetting blockId);
    }
}
