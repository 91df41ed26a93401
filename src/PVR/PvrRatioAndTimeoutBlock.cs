/*
 * Reads a ratio-and-timeout block from the stream through the base class, then switches its title
 * encoding to the PVR one.
 */
using System.IO;
using Tormera.Devices.DataCollection.ADR.GenericHeaders;

namespace Tormera.Devices.DataCollection.ADR.PVR
{
    public class PvrRatioAndTimeoutBlock : RatioAndTimeoutBlock
    {
        public PvrRatioAndTimeoutBlock(Stream input)
            : base(input)
        {
            BlockTitleEncoding = PvrRatioAndTimeoutBlockText.BlockTitleEncoding;
        }
    }
}
