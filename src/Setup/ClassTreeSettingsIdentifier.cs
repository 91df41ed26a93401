namespace Tormera.Devices.DataCollection.ADR.Setup
{
    /// <summary>
    /// The classification settings. The values start at 1, so zero names no member.
    /// </summary>
    public enum ClassTreeSettingsIdentifier
    {
        ClassTree = 1,
        TreeName = 2,
        NumberOfClassBins = 3,
        DefaultUnclassifiedVehicle = 4,
        ClassTreeDescription = 5,
        AxleGroupLimit = 6,
        MaximumNumberOfAxles = 7
    }
}
