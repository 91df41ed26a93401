namespace Tormera.Devices.DataCollection.ADR.Setup
{
    /// <summary>
    /// The settings of one sensor array.
    /// </summary>
    public interface IArrayDetails
    {
    }
}
