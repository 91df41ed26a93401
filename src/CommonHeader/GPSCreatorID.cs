namespace Tormera.Devices.DataCollection.ADR.CommonHeader
{
  /// <summary>
  /// The GPS recordings creator.
  /// </summary>
  public enum GPSCreatorID
  {
    /// <summary>
    /// Created by ADR
    /// </summary>
    ADR,

    /// <summary>
    /// Created by Setup Object
    /// </summary>
    SetupObject,

    /// <summary>
    /// Created by ZLink PPC
    /// </summary>
    ZLink_PPC,

    /// <summary>
    /// Unknown
    /// </summary>
    Unknown = 255
  }
}
