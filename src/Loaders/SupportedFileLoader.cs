namespace Tormera.Devices.DataCollection.ADR.Loaders
{
    using Tormera.Common;

    /// <summary>
    /// Handles individual loading of all supported files for the ADR library.
    /// </summary>
    public sealed class SupportedFileLoader : MultipleFileLoader
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SupportedFileLoader"/> class.
        /// </summary>
        public SupportedFileLoader()
        {
            // Registers every format this library can open: two data loaders and three setup
            // loaders, each with a distinct Identifier.
            Add(new BinnedDataFileLoader());
            Add(new PvrDataFileLoader());
            Add(new SetupFileLoader());
            Add(new TextSetupFileLoader());
            Add(new Adr6000SetupFileLoader());
        }
    }
}
