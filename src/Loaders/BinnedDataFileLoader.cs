using System;
using System.IO;
using log4net;
using Tormera.Common;

namespace Tormera.Devices.DataCollection.ADR.Loaders
{
    using Tormera.Devices.DataCollection.ADR.Binned;
    using Tormera.Devices.DataCollection.ADR.Properties;

    /// <summary>
    /// Handles attempts to load a binned data file.
    /// </summary>
    public class BinnedDataFileLoader : IFileLoader, IFileLoader<AdrBinnedDataFile>
    {
        /// <summary>
        /// Represents the logging class.
        /// </summary>
        private readonly ILog _logger = LogManager.GetLogger(typeof(BinnedDataFileLoader));

        #region IFileLoader Members

        /// <summary>
        /// Loads the specified file and calls the callback function provided in the call.
        /// </summary>
        /// <param name="filename">A fully-qualified filename.</param>
        /// <param name="callback">A callback that is executed when the file is successfully loaded.</param>
        public bool Load(string filename, FileLoaderDelegate callback)
        {
            // On success the callback's result becomes the return value, so a refusing callback
            // reports false.
            bool loaded = TryLoadFile(filename, out AdrBinnedDataFile file);

            if (loaded)
            {
                loaded = callback(file);
            }

            return loaded;
        }

        /// <summary>
        /// Gets a string identifying this loader. Will be unique among all other FileLoader objects.
        /// </summary>
        public string Identifier
        {
            get { return "Data.Binned"; }
        }

        /// <summary>
        /// Gets a configured filter string for this loader.
        /// </summary>
        public string FilterString
        {
            get { return Resources.BinnedData_FileFilterString; }
        }
        #endregion

        #region IFileLoader<DataFile> Members

        /// <summary>
        /// Tries to load the specified file.
        /// </summary>
        /// <param name="path">The file.</param>
        /// <param name="file">The file object.</param>
        /// <returns><see langword="true"/> if the <paramref name="file"/> is successfully read, <see langword="false"/> otherwise.</returns>
        public bool TryLoadFile(string path, out AdrBinnedDataFile file)
        {
            bool parsedSuccessfully = false;
            file = null;
            // The stream is opened outside the try, so a missing or unopenable file throws to the
            // caller instead of returning false.
            using (FileStream inputStream = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                // It will try to read the binned data file and will either succeed and return the file,
                // or unsuccessfully read it and return null.
                try
                {
                    AdrBinnedDataFile temp = new AdrBinnedDataFile();
                    temp.Read(inputStream);
                    // The out parameter is assigned only after a full read, so a partly read
                    // object never escapes.
                    file = temp;
                    parsedSuccessfully = true;
                }
                catch (FileReaderException)
                {
                    // FileReaderException marks a file that is not binned data; it gives false,
                    // not an exception.
                    _logger.DebugFormat(Resources.FileDoesNotAppearToBeBinnedData, path);
                }
                catch (Exception ex)
                {
                    // Any other failure is logged and rethrown unchanged.
                    _logger.Error("Exception attempting to read binned data.", ex);
                    throw;
                }
            }

            return parsedSuccessfully;
        }

        #endregion
    }
}
