namespace Tormera.Devices.DataCollection.ADR.CommonHeader
{
  /// <summary>
  /// Sensor types supported by the collection system
  /// </summary>
  public enum ADRSensorType
  {
    /// <summary>
    /// Road tube.
    /// </summary>
    RoadTube,

    /// <summary>
    /// Axle.
    /// </summary>
    Axle,

    /// <summary>
    /// Induction loop.
    /// </summary>
    Loop,

    /// <summary>
    /// Weigh in motion (WIM).
    /// </summary>
    Wim
  }
}
