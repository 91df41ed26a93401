namespace Tormera.Devices.DataCollection.ADR.Setup
{
  /// <summary>
  /// Array setting elements that are available in main.stp version 3.04.15 and above.
  /// </summary>
  public enum ArraySettingDetail
  {
    /// <summary>
    /// The explicit values start at 1, so default(ArraySettingDetail) is 0 and matches no member.
    /// </summary>
    ArrayType = 1,
    CountRatio = 2,
    Timeout = 3,
    AutocalibrationAxleNumber = 4,
    AutocalibrationClass = 5,
    AutocalibrationTargetWeight = 6,
    AutocalibrationStatusMask = 7,
    AutocalibrationNumberOfVehicles = 8,
    AutocalibrationMaxPercentageDifference = 9,
    ArrayDimensions = 10,
    PrimaryDirection = 11
  }
}
