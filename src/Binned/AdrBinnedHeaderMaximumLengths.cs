/*
 * Reads a maximum-length block through the base constructor, then assigns the binned header's own
 * block title encoding.
 */
using System.IO;
using Tormera.Devices.DataCollection.ADR.GenericHeaders;

namespace Tormera.Devices.DataCollection.ADR.Binned
{
    public class AdrBinnedHeaderMaximumLengths : MaximumLengthBlock
    {
        public AdrBinnedHeaderMaximumLengths(Stream input)
            : base(input)
        {
            BlockTitleEncoding = AdrBinnedHeaderMaximumLengthsText.BlockTitleEncoding;
        }
    }
}
