/*
 * Declares a setup collection keyed by TriggerIdentifier, adding nothing to its base class.
 */
namespace Tormera.Devices.DataCollection.ADR.Setup
{
    public class TriggerSettings : SetupObjectCollection<TriggerIdentifier>
    {

    }
}
