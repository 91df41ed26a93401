/*
 * Speed unit choices; MPH is the zero, default, value.
 */
namespace Tormera.Devices.DataCollection.ADR.Binned
{
  public enum FileSpeedUnit
  {
    MPH,
    KPH
  }
}
