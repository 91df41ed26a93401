using Tormera.Data.Settings;

namespace Tormera.Devices.DataCollection.ADR.Setup
{
    /// <summary>
    /// Settings controlling the recorder during service intervals, kept as raw bytes.
    /// </summary>
    public class RecorderSettings : AdrObjectBlock, IRecorderSettings
    {
    }
}
