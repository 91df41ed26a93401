/*
 * Reads a ratio and timeout block through the base constructor, then assigns the binned header's
 * own block title encoding.
 */
using System.IO;
using Tormera.Devices.DataCollection.ADR.GenericHeaders;

namespace Tormera.Devices.DataCollection.ADR.Binned
{
    public class AdrBinnedRatioTimeoutBlock : RatioAndTimeoutBlock
    {
        public AdrBinnedRatioTimeoutBlock(Stream input)
            : base(input)
        {
            BlockTitleEncoding = AdrBinnedRatioTimeoutBlockText.BlockTitleEncoding;
        }
    }
}
