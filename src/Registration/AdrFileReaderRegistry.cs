using System;
using Tormera.Devices.DataCollection.ADR.Binned;
using Tormera.Common;
using Tormera.Common.Text;
using Tormera.Devices.DataCollection.ADR.Loaders;
using StructureMap;

namespace Tormera.Devices.DataCollection.ADR.Registration
{
    /// <summary>
    /// The registry for types located in this assembly
    /// </summary>
    /// <seealso cref="StructureMap.Registry" />
    [CLSCompliant(false)]
    public class AdrFileReaderRegistry : Registry
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AdrFileReaderRegistry" /> class.
        /// </summary>
        public AdrFileReaderRegistry()
        {
            // MultipleFileLoader is registered several times under instance names, so a caller can
            // resolve a loader by name or get all of them.
            For<MultipleFileLoader>().Add<DataFileLoader>().Named("DataFileLoader");
            For<MultipleFileLoader>().Add<SupportedFileLoader>().Named("SupportedFileLoader");
            // BinnedFileTokenReplacer is the default whenever a TokenReplacer<AdrBinnedDataFile>
            // is requested.
            For<TokenReplacer<AdrBinnedDataFile>>().Use<BinnedFileTokenReplacer>();
        }
    }
}
