namespace Tormera.Devices.DataCollection.ADR.CommonHeader
{
  /// <summary>
  /// Weigh in motion algorithim setting.
  /// </summary>
  public enum WIMAlgorithmSetting
  {
    /// <summary>
    /// Positive algorithim for found weigh-in-motion sensor.
    /// </summary>
    Positive,

    /// <summary>
    /// Negative algorithim for found weigh-in-motion sensor.
    /// </summary>
    Negetive
  }
}
