namespace Tormera.Devices.DataCollection.ADR.Setup
{
  /// <summary>
  /// Identifier for the file base array settings.
  /// </summary>
  public enum ArraySettingsIdentifier
  {
    /// <summary>
    /// The values start at 1, so zero names no member.
    /// </summary>
    ActiveArrayCount = 1,
    ArrayDetails = 2,
    AutocalibrationType = 3,
    ArraySensorIdMapping = 4
  }
}
