using System;
using System.IO;
using log4net;
using Tormera.Common;
using Tormera.Devices.DataCollection.ADR6000;

namespace Tormera.Devices.DataCollection.ADR.Loaders
{
    /// <summary>
    /// Loads an ADR 6000 setup package.
    /// </summary>
    public class Adr6000SetupFileLoader : IFileLoader
    {
        /// <summary>
        /// Represents the logging class
        /// </summary>
        private readonly ILog _logger = LogManager.GetLogger(typeof(Adr6000SetupFileLoader));

        #region IFileLoader Members

        /// <summary>
        /// Loads the specified file.
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <param name="callback">The callback.</param>
        /// <exception cref="T:System.Exception">is thrown if an unspecified problem is encountered while opening or reading the file.</exception>
        public bool Load(string filename, FileLoaderDelegate callback)
        {
            // Setup packages are read through a bounded retry loop because the file may be locked
            // by another process.
            FileInfo finfo = new FileInfo(filename);
            ADR6000ConfigurationPackage setup = ReadFile(finfo);
            if (setup != null)
            {
                // The callback's result is ignored; a successful read alone decides the return
                // value.
                callback(setup);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reads the file.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <returns>Returns ADR6000ConfigurationPackage.</returns>
        private ADR6000ConfigurationPackage ReadFile(FileInfo file)
        {
            ADR6000ConfigurationPackage setup = null;
            // The lock is taken on this FileInfo instance.
            lock (file)
            {
                // Up to 10 attempts, sleeping one second after each IOException, so a locked file
                // can stall the caller for about ten seconds.
                int retries = 10;
                do
                {
                    try
                    {
                        using (FileStream stream = file.Open(FileMode.Open, FileAccess.Read))
                        {
                            ADR6000ConfigurationPackage strongTemp = new ADR6000ConfigurationPackage();
                            // Successfully read a file in this case.
                            // Keep it outside of these blocks to keep from blocking the file
                            // while other consumers are trying to read it. Normal exune/datafile behavior would keep
                            // the file open while a report runs.
                            if (strongTemp.ReadConfigurationPackage(stream))
                            {
                                setup = strongTemp;
                            }
                            else
                            {
                                // This is not an ADR6000 Setup File
                                _logger.DebugFormat("{0} does not appear to be an ADR 6000 Setup package.", file.FullName);
                                // Zeroing retries as well as breaking means the warning below is
                                // also written for files of another format.
                                retries = 0;
                                break;
                            }
                        }
                    }
                    catch (IOException ex)
                    {
                        // As of today, no one has ever figured out a way to 
                        // get a reproducible test for this.
                        _logger.Debug(string.Format("Caught exception attempting to access {0} (even though it " +
                                                    "is theoretically locked by us). Will retry in a moment.",
                                                    file.FullName),
                                                    ex);
                        // The wait happens while still holding the lock.
                        System.Threading.Thread.Sleep(1000);
                        retries--;
                    }
                    catch (Exception e)
                    {
                        // Any non-IO failure is reported and rethrown with no retry.
                        ExceptionHandler.SubmitExceptionToFogBugz(e);
                        throw;
                    }
                } while (setup == null && retries > 0);

                // Retries reach zero both when attempts run out and when the format is rejected.
                if (retries == 0)
                {
                    _logger.WarnFormat("Unable to read file {0}, Another process may be using the file.", file.FullName);
                }
            }

            // Null when the file could not be read as a package.
            return setup;
        }

        /// <summary>
        /// Gets the loader identifier, which is guaranteed to be unique across all Loader instances.
        /// </summary>
        public string Identifier
        {
            get { return "Setup.ADR6000"; }
        }

        /// <summary>
        /// Gets the filter string to be used to find files that this loader is intended to process.
        /// </summary>
        public string FilterString
        {
            get { return "ADR 6000 Setup file (*.6000cfg)|*.6000cfg"; }
        }

        #endregion
    }
}
