namespace Tormera.Devices.DataCollection.ADR.CommonHeader
{
  /// <summary>
  /// Flags indicating data available in GPS info record.
  /// </summary>
  public enum GPSInfoFlags
  {
    /// <summary>
    /// True if data was gathered in southern hemisphere; false if it was gathered in northern.
    /// </summary>
    GPSInfoSouthernHemisphere,

    /// <summary>
    /// True if data was gathered in western hemisphere; false if it was gathered in eastern.
    /// </summary>
    GPSInfoWesternHemisphere,

    /// <summary>
    /// Creator ID available.
    /// </summary>
    GPSInfoCreatorID,

    /// <summary>
    /// Creator revision available.
    /// </summary>
    GPSInfoCreatorRev,

    /// <summary>
    /// GPS type available.
    /// </summary>
    GPSInfoType,

    /// <summary>
    /// GPS datetime available.
    /// </summary>
    GPSInfoGPSDateTime,

    /// <summary>
    /// UTCFix available.
    /// </summary>
    GPSInfoUTCFix
  }
}
