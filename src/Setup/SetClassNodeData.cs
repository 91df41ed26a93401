namespace Tormera.Devices.DataCollection.ADR.Setup
{
    /// <summary>
    /// The node data for a node that sets the vehicle's class.
    /// </summary>
    public class SetClassNodeData : ClassTreeGenericNodeData
    {
    }
}
