namespace Tormera.Devices.DataCollection.ADR.Setup
{
    /// <summary>
    /// The settings of one study heading.
    /// </summary>
    public enum HeadingDetail
    {
        HeadingType = 1,
        HeadingLimits = 2
    }
}
