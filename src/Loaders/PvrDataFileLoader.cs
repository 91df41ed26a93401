using System;
using System.IO;
using log4net;
using Tormera.Common;
using Tormera.Devices.DataCollection.ADR.PVR;

namespace Tormera.Devices.DataCollection.ADR.Loaders
{
    using Tormera.Devices.DataCollection.ADR.Properties;

    /// <summary>
    /// Loads PVR data files.
    /// </summary>
    public class PvrDataFileLoader : IFileLoader
    {
        /// <summary>
        /// Represents the logging class
        /// </summary>
        private readonly ILog _logger = LogManager.GetLogger(typeof(PvrDataFileLoader));

        #region IFileLoader Members

        /// <summary>
        /// Loads the specified file and either returns the PVR data file, or back the fatal error that occurred while reading it.
        /// </summary>
        /// <exception cref="ArgumentException">Is thrown if <paramref name="callback"/> is <see langword="null"/>.</exception>
        /// <param name="filename">A fully-qualified filename.</param>
        /// <param name="callback">A callback that is executed when the file is successfully loaded.</param>
        public bool Load(string filename, FileLoaderDelegate callback)
        {
            // Checked before the file is opened, so a null callback never reads the file.
            if (callback == null) throw new ArgumentNullException("callback", "Callback function cannot be null.");

            // The callback runs after a read with no fatal reader exception; its result is
            // returned.
            if (TryLoadFile(filename, out PvrDataFile file))
            {
                return callback(file);
            }

            return false;
        }

        /// <summary>
        /// Tries to load the specified file and reports the error back if not.
        /// </summary>
        /// <param name="path">The path to the file.</param>
        /// <param name="file">The file.</param>
        /// <returns><see langword="true"/> if successful; otherwise <see langword="false"/>.</returns>
        public bool TryLoadFile(string path, out PvrDataFile file)
        {
            bool parsedResult = false;
            
            // Open failures, including a missing file, propagate instead of returning false.
            using (FileStream inputStream = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                // Created before reading, so the out value is never null, even after a failed or
                // partial read.
                file = new PvrDataFile();
                try
                {
                    file.Read(inputStream);
                    parsedResult = true;
                }
                catch (FatalFileReaderException ex)
                {
                    // Must stay ahead of the FileReaderException handler if it derives from it, or
                    // format mismatches would be logged as damaged PVR data.
                    _logger.Debug($"{path} does not appear to be a valid PVR data file.", ex);
                }
                catch (FileReaderException)
                {
                    // A recoverable read problem is logged as a warning, and the vehicles read
                    // before it are handed on.
                    parsedResult = true;
                    _logger.WarnFormat("While file {0} appears to be PVR data, a problem was encountered reading it. Only valid vehicle records will be available.", file.OriginalFileName);
                }
            }

            return parsedResult;
        }

        /// <summary>
        /// Gets the file format that can be read by this loader instance.
        /// </summary>
        public string Identifier
        {
            get { return "Data.PerVehicle"; }
        }

        /// <summary>
        /// Gets the filter string that will locate files that should be passed to this loader.
        /// </summary>
        public string FilterString
        {
            get { return "ADR PVR data file (*.pvr)|*.pvr"; }
        }

        #endregion
    }
}
