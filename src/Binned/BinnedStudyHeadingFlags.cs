/*
 * Power-of-two heading flags that combine with bitwise OR; each name parallels a
 * BinnedStudyHeadingType value.
 */
using System;

namespace Tormera.Devices.DataCollection.ADR.Binned
{
  [Flags]
  public enum BinnedStudyHeadingFlags
  {
    None = 0,
    Channel = 1,
    Class = 2,
    Speed = 4,
    Headway = 8,
    Gap = 16,
    Length = 32,
    Gross = 64,
    Single = 128,
    Tandem = 256,
    Triple = 512
  }
}
