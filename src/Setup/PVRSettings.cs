namespace Tormera.Devices.DataCollection.ADR.Setup
{
    /// <summary>
    /// Settings controlling vehicle recognition and processing, kept as raw bytes.
    /// </summary>
    public class PVRSettings : AdrObjectBlock
    {
    }
}
