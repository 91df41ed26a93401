namespace Tormera.Devices.DataCollection.ADR.Setup
{
    /// <summary>
    /// The settings of one study heading.
    /// </summary>
    public interface IHeadingSettings
    {
    }
}
