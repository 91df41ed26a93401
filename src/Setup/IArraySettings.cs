namespace Tormera.Devices.DataCollection.ADR.Setup
{
    /// <summary>
    /// The settings of the sensor arrays.
    /// </summary>
    public interface IArraySettings
    {
        byte? ActiveArrayCount { get; set; }

        ArrayTable ArrayDetails { get; }
    }
}
