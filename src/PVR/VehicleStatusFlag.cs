using System;

namespace Tormera.Devices.DataCollection.ADR.PVR
{
  /// <summary>
  /// Status flags that may be attached to a recorded vehicle.
  /// </summary>
  [Flags]
  public enum VehicleStatusFlag
  {
    /// <summary>
    /// NoProblems is zero, so test it by equality; HasFlag(NoProblems) is always true.
    /// </summary>
    NoProblems = 0x0,
    UnbalancedAxles = 0x1,
    ClassifiedByDefault = 0x2,
    VehicleOffScale = 0x4,
    ApparentTailgating = 0x8,
    AverageSpeedUsed = 0x10,
    LagSensorForLengthCalculations = 0x20,
    NoLoopActivation = 0x40,
    ExtraStatusPresent = 0x80,
    AutocalibrationTriggered = 0x100,
    AxleWeightOverflow = 0x200
  }
}
