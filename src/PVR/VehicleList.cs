using System.Collections.Generic;

namespace Tormera.Devices.DataCollection.ADR.PVR
{
    /// <summary>
    /// The vehicles of a .pvr file, in the order they were read.
    /// </summary>
    public class VehicleList : List<Vehicle>
    {
    }
}
