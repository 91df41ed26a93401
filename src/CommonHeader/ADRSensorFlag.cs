namespace Tormera.Devices.DataCollection.ADR.CommonHeader
{
  /// <summary>
  /// Sensor flag indicates what data is included in Sensor data table.
  /// </summary>
  public enum ADRSensorFlag
  {
    /// <summary>Debounce available</summary>
    Debounce, 
    
    /// <summary>Sensitivity available</summary>
    Sensitivity,

    /// <summary>Hysteresis available</summary>
    Hysteresis,

    /// <summary>Offset available</summary>
    Offset
  }
}
