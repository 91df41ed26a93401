/*
 * Reads a maximum-length block through the shared base type and sets a PVR-specific title.
 */
using System.IO;
using Tormera.Devices.DataCollection.ADR.GenericHeaders;

namespace Tormera.Devices.DataCollection.ADR.PVR
{
    public class PvrMaximumLengthBlock : MaximumLengthBlock
    {
        public PvrMaximumLengthBlock(Stream input) : base(input) 
        {
            BlockTitleEncoding = PvrMaximumLengthBlockText.BlockTitleEncoding;
        }
    }
}
