/*
 * Supplies heading text for values below a bound, between bounds, from a bound to a maximum, or
 * all entries.
 */
namespace Tormera.Devices.DataCollection.ADR.Binned.Formatters
{
  internal interface IHeadingFormatter
  {
    string GetLowerText(int upper);
    string GetRangeText(int lower, int upper);
    string GetUpperText(int lower, int maximum);
    string GetAllEntriesText();
  }
}
