/*
 * Weight unit choices; KIPS is the zero, default, value.
 */
namespace Tormera.Devices.DataCollection.ADR.Binned
{
  public enum FileWeightUnit
  {
    KIPS,
    TONNES
  }
}
