namespace Tormera.Devices.DataCollection.ADR.Setup
{
    /// <summary>
    /// The blocks at the top level of a setup file. The values start at 1, so zero names no member.
    /// </summary>
    public enum SetupFileBaseIdentifier
    {
        SetupFileInformation = 1,
        BinnedData = 2,
        PerVehicleData = 3,
        EventData = 4,
        LogData = 5,
        SiteDetails = 6,
        ArraySettings = 7,
        RecorderData = 8,
        FilingSystem = 9,
        Sensor = 10,
        Firmware = 11,
        TriggerOperations = 12,
        Classification = 13,
        Operational = 14
    }
}
