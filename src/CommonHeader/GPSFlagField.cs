/*
 * Wraps an extensible flag field with an indexer that takes GPSInfoFlags, cast to integer
 * positions. A field is either created new, with 7 passed to the base, or read from a stream.
 */
using System.IO;
using Tormera.Data.Binary;

namespace Tormera.Devices.DataCollection.ADR.CommonHeader
{
    public class GPSFlagField : ExtensibleFlagField
    {
        public GPSFlagField()
            : base(7)
        {
        }

        public GPSFlagField(Stream iStream)
            : base(iStream)
        {
        }

        public bool this[GPSInfoFlags index]
        {
            get { return base[(int)index]; }
            set { base[(int)index] = value; }
        }
    }
}
