namespace Tormera.Devices.DataCollection.ADR.Loaders
{
    using Tormera.Common;

    /// <summary>
    /// Enables loading all supported ADR file formats from a single class.
    /// </summary>
    public class DataFileLoader : MultipleFileLoader
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DataFileLoader"/> class.
        /// </summary>
        public DataFileLoader()
        {
            // Only the two data formats are registered here; the setup loaders are in
            // SupportedFileLoader.
            Add(new BinnedDataFileLoader());
            Add(new PvrDataFileLoader());
        }
    }
}
