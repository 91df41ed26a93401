namespace Tormera.Devices.DataCollection.ADR.Setup
{
    /// <summary>
    /// The test a classification tree node makes. The node's type byte holds the value; an unused node holds 0xFF.
    /// </summary>
    public enum ClassTreeNodeType
    {
        NotUsed = -1,
        AxlesLessThan = 1,
        SpacingLessThan = 2,
        SetClass = 3
    }
}
