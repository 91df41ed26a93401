namespace Tormera.Data.Settings
{
    /// <summary>
    /// The settings a recorder keeps for its service intervals.
    /// </summary>
    public interface IRecorderSettings
    {
    }
}
