namespace Tormera.Devices.DataCollection.ADR.Setup
{
    /// <summary>
    /// The trigger operation settings. No identifier is known yet, so a trigger block holds no settings.
    /// </summary>
    public enum TriggerIdentifier
    {
    }
}
