using System;

namespace Tormera.Devices.DataCollection.ADR.PVR
{
  /// <summary>
  /// Available properties for an ADR vehicle.
  /// </summary>
  public enum PvrVehicleDetail
  {
    /// <summary>
    /// Number of axles for the vehicle.
    /// </summary>
    NumberOfAxles,

    /// <summary>
    /// The speed of the vehicle[ mi/h ].
    /// </summary>
    Speed,

    /// <summary>
    /// The FHWA 13 class bin of the vehicle.
    /// </summary>
    Class,

    /// <summary>
    /// The headway, or time between the vehicle's pulse and the vehicle in front of it's pulse
    /// [ s ].
    /// </summary>
    Headway,

    /// <summary>
    /// The gap, or time between the vehicle's last pulse and the vehicle in front of it's pulse
    /// [ s ].
    /// </summary>
    Gap,

    /// <summary>
    /// The magnetic or axle-based length of the vehicle [ ft ].
    /// </summary>
    MagneticLength,

    /// <summary>
    /// The wheelbase length of the vehicle [ ft ].
    /// </summary>
    WheelbaseLength,

    /// <summary>
    /// Additional flags available for some other properties.
    /// </summary>
    Status,

    /// <summary>
    /// The temperature recorded when the vehicle was detected.
    /// </summary>
    Temperature,

    /// <summary>
    /// A consecutive vehicle number for the collection run.
    /// </summary>
    VehicleNumber,

    /// <summary>
    /// The gross vehicle weight [ kips ].
    /// </summary>
    GrossWeight,

    /// <summary>
    /// Array containing the number of elements equal to number of axles. Where the value of each
    /// element is the distance between the last axle and the current one. The first element is
    /// always 0 and represents the distance between the first and first axles [ inches ].
    /// </summary>
    InterAxleSpacing,

    /// <summary>
    /// Array containing the number of elements equal to the number of axles. Each element
    /// represents the weight of that axle [ kips ].
    /// </summary>
    AxleWeights,

    /// <summary>
    /// Array containing the number of elements equal to the number of axles. Each element
    /// represents the weight of the wheels of that axle.
    /// </summary>
    WheelWeights,

    /// <summary>
    /// A violation code attached to the vehicle's desired speed.
    /// </summary>
    ViolationCode,

    /// <summary>
    /// The acceleration of the vehicle [ ft/s). This is the change in speed during the reaction
    /// time.
    /// </summary>
    Acceleration,

    /// <summary>
    /// Autocalibration is 16 by position. These are sequential indexes, not bits, and
    /// PvrVehicleDetailFlags reserves 0x80 and 0x8000 for AdditionalFlags1 and AdditionalFlags2, so
    /// flag bits do not map to these values by position.
    /// </summary>
    Autocalibration,
    /// <summary>
    /// The true argument makes any use a compile error, but the member still holds value 17.
    /// Removing it would shift SensorsUsed from 18 to 17.
    /// </summary>
    [Obsolete("Where applicable, temperature calibration factors are now included alongside any automatic calibration updates.", true)]
    TemperatureCalibration,
    SensorsUsed
  }
}
