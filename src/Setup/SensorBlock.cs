namespace Tormera.Devices.DataCollection.ADR.Setup
{
    /// <summary>
    /// Settings related to the physical characteristics of a sensor, kept as raw bytes.
    /// </summary>
    public class SensorBlock : AdrObjectBlock
    {
    }
}
