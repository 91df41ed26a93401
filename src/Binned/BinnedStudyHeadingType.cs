/*
 * Sequential heading kinds, one per value, unlike the combinable BinnedStudyHeadingFlags.
 */
namespace Tormera.Devices.DataCollection.ADR.Binned
{
  public enum BinnedStudyHeadingType
  {
    None = 0,
    Channel = 1,
    Class = 2,
    Speed = 3,
    Headway = 4,
    Gap = 5,
    Length = 6,
    Gross = 7,
    Single = 8,
    Tandem = 9,
    Triple = 10
  }
}
