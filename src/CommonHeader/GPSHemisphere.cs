namespace Tormera.Devices.DataCollection.ADR.CommonHeader
{
  /// <summary>
  /// Hemispheres surrounding earth.
  /// </summary>
  public enum GPSHemisphere
  {
    /// <summary>
    /// North.
    /// </summary>
    North,

    /// <summary>
    /// South.
    /// </summary>
    South,

    /// <summary>
    /// East.
    /// </summary>
    East,

    /// <summary>
    /// West.
    /// </summary>
    West
  }
}
