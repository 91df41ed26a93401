namespace Tormera.Devices.DataCollection.ADR.CommonHeader
{
  /// <summary>
  /// The types of optional base data that may be available in an ADR data file.
  /// </summary>
  public enum OptionalBaseFileData
  {
    /// <summary>
    /// Sensor ID available.
    /// </summary>
    SensorIDInfo,

    /// <summary>
    /// Sensitivity and debounde info available.
    /// </summary>
    SensorSensitivityAndDebounce,
    
    /// <summary>
    /// The values are implicit, so SensorBoardsFitted is 2 and ViolationLimits is 14. Inserting a
    /// member earlier shifts every later value.
    /// </summary>
    SensorBoardsFitted,

    /// <summary>
    /// Sensor array info
    /// </summary>
    SensorArrayInfo,
    
    SensorToArrayMapping,
    LocationInfo,
    AdditionalFileInfo,
    RecorderEquipment,
    EnhancedArrayInfo,
    EnhancedSensorInfo,
    AdditionalSettings,
    FileAllocation,
    LastReboot,
    HardwareMonitoring,
    ViolationLimits
  }
}
