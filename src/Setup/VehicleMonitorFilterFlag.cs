namespace Tormera.Devices.DataCollection.ADR.Setup
{
    /// <summary>
    /// The items a vehicle monitor records. Each value is the flag's bit number in a <see cref="VehicleMonitorFilter"/>.
    /// </summary>
    public enum VehicleMonitorFilterFlag
    {
        ArrivalTime = 0,
        ArrivalDate = 1,
        FlowInformation = 2,
        Nax = 3,
        Headway = 4,
        Gap = 5,
        MagneticLength = 6,
        TotalWheelbase = 7,
        VehicleStatus = 8,
        VehicleNumber = 9,
        GrossWeight = 10,
        FirstAxleWeight = 11,
        AllAxleWeights = 12,
        IndividualWheelbases = 13,
        ViolationCodes = 14,
        Acceleration = 15,
        Class = 16,
        Speed = 17,
        RoadTemperature = 18,
        AxleGroupCount = 19
    }
}
