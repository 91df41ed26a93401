namespace Tormera.Devices.DataCollection.ADR.Setup
{
    /// <summary>
    /// The site settings. The values start at 1, so zero names no member.
    /// </summary>
    public enum SiteSetting
    {
        SiteId = 1,
        StationNumber = 2,
        MaximumVehicleLength = 3,
        MaximumInterAxleDistance = 4,
        TandemLength = 5,
        TripleLength = 6,
        DataFileHeaderLevel = 7
    }
}
