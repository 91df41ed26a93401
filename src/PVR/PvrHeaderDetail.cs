namespace Tormera.Devices.DataCollection.ADR.PVR
{
  /// <summary>
  /// Elements of data that may be present in a .pvr header. Available in newer versions of ADR
  /// and above.
  /// </summary>
  public enum PvrHeaderDetail
  {
    /// <summary>
    /// Minimum (length element 0) and maximum (length element 1) vehicle lengths.
    /// </summary>
    MaximumLengths,

    /// <summary>
    /// Identifies a ratio by which manual calibration was adjusted, and the timeout between a
    /// detected 'double ratio.'
    /// </summary>
    RatioAndTimeout,

    /// <summary>
    /// Alarm thresholds; were alarms triggered as the result of a manual calibration operation.
    /// </summary>
    AlarmThresholds,

    /// <summary>
    /// Initial thershold used for volume counting after manual calibration.
    /// </summary>
    InitialCalibrationFactors,

    /// <summary>
    /// Temperature calibration factors at the time the file was collected.
    /// </summary>
    TemperatureCalibrationFactors,

    /// <summary>
    /// Automatic calibration factors that were present when this file was collected.
    /// </summary>
    AutomaticCalibrationFactors
  }
}
