namespace Tormera.Devices.DataCollection.ADR.Setup
{
    /// <summary>
    /// The per-vehicle recording settings of one array.
    /// </summary>
    public enum PVRArraySettingDetail
    {
        ClassesToRecord = 1
    }
}
