using System;

namespace Tormera.Devices.DataCollection.ADR.PVR
{
	// ReSharper disable InconsistentNaming
  /// <summary>
  /// Flags to be used with ADR 6000 Binary Format (.pvr file) v5.0 and above.
  /// </summary>
  [Flags]
  public enum PvrVehicleDetailFlags
  {
    NumberOfAxles = 0x01,
    Speed = 0x02,
    Class = 0x04,
    Headway = 0x08,
    Gap = 0x10,
    MagneticLength = 0x20,
    WheelbaseLength = 0x40,

    /// <summary>
    /// Bits 0x80 and 0x8000 belong to the AdditionalFlags members, so detail bits skip those
    /// positions.
    /// </summary>
    AdditionalFlags1 = 0x80,

    Status = 0x100,
    Temperature = 0x200,
    VehicleNumber = 0x400,
    GrossWeight = 0x800,
    InterAxleSpacing = 0x1000,
    AxleWeights = 0x2000,
    WheelWeights = 0x4000,
    
    AdditionalFlags2 = 0x8000,
   
    ViolationCode = 0x10000,
    Acceleration = 0x20000,
    Autocalibration = 0x40000,
    TemperatureCalibration = 0x80000,

    SensorsUsed = 0x100000,

    ArrivalDate = 0x200000,
    ArrivalTime = 0x400000,

    Flow = 0x800000,

    /// <summary>
    /// All sets every bit from 0x000001 to 0x800000, including both AdditionalFlags bits.
    /// </summary>
    All = 0xFFFFFF,
    None = 0x0,
  }
	// ReSharper restore InconsistentNaming
}
