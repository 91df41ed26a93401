namespace Tormera.Devices.DataCollection.ADR.Setup
{
    /// <summary>
    /// The settings of one binned study.
    /// </summary>
    public enum StudySettingDetail
    {
        Headings = 1,
        FlowToChannelMapping = 2
    }
}
