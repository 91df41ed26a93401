namespace Tormera.Devices.DataCollection.ADR.CommonHeader
{
  /// <summary>
  /// Available data flags for extended array info.
  /// </summary>
  public enum ExtendedArrayInfoFlags
  {
    /// <summary>
    /// Sensor IDs.
    /// </summary>
    SensorIDs,

    /// <summary>
    /// Array spacings [ cm ] .
    /// </summary>
    ArraySpacings,

    /// <summary>
    /// Max inter-axle space [ cm ].
    /// </summary>
    MaxInterAxleSpace,
  
    /// <summary>
    /// Max vehicle length [ cm ].
    /// </summary>
    MaxVehicleLength,

    /// <summary>
    /// Axile count info.
    /// </summary>
    AxleCountInfo,

    /// <summary>
    /// Axle grouping info.
    /// </summary>
    AxleGroupInfo,
    
    /// <summary>
    /// Autocalibration info.
    /// </summary>
    AutocalInfo
  }
}
