using Tormera.Common;
using Tormera.Common.Text;

namespace Tormera.Devices.DataCollection.ADR.Binned
{
    /// <summary>
    /// Replaces tokens in a text with the values of a binned data file: {File}, {DeviceId1}, {DeviceId2},
    /// {DateStarted}, {ESN} and {FileType}, as the file puts them in a context.
    /// </summary>
    public class BinnedFileTokenReplacer : TokenReplacer<AdrBinnedDataFile>
    {
        /// <summary>
        /// Sets the token values from the file's header.
        /// </summary>
        /// <param name="tokens">The context that receives the token values.</param>
        /// <param name="source">The binned data file.</param>
        protected override void PopulateTokens(IContext tokens, AdrBinnedDataFile source)
        {
            source.PopulateContextFromFile(tokens);
        }
    }
}
