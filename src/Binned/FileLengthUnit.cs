/*
 * Length unit choices; FEET is the zero, default, value.
 */
namespace Tormera.Devices.DataCollection.ADR.Binned
{
  public enum FileLengthUnit
  {
    FEET,
    METER
  }
}
