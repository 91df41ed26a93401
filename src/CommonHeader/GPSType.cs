namespace Tormera.Devices.DataCollection.ADR.CommonHeader
{
  /// <summary>
  /// The type of the GPS Info recording.
  /// </summary>
  public enum GPSType
  {
    /// <summary>
    /// Captured when recording is initially started.
    /// </summary>
    DataFileRecordingStarted,
    
    /// <summary>
    /// Captured when recording is finalized.
    /// </summary>
    DataFileRecordingFinished,

    /// <summary>
    /// Captured while recording is occurring.
    /// </summary>
    DataFileCollected
  }
}
