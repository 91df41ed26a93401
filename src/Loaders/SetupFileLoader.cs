using System;
using System.IO;
using log4net;
using Tormera.Common;
using Tormera.Devices.DataCollection.ADR.Setup;

namespace Tormera.Devices.DataCollection.ADR.Loaders
{
    using Tormera.Devices.DataCollection.ADR.Properties;

    /// <summary>
    /// Loads an ADR setup file.
    /// </summary>
    public class SetupFileLoader : IFileLoader
    {
        /// <summary>
        /// Represents the logging class.
        /// </summary>
        private readonly ILog _logger = LogManager.GetLogger(typeof(SetupFileLoader));

        #region IFileLoader Members

        /// <summary>
        /// Loads the specified file and converts it to the kind of object specified when the loader was created.
        /// </summary>
        /// <see cref="Tormera.Common.IFileLoader.Load"/>
        /// <exception cref="T:System.Exception">is thrown if an unspecified problem is encountered while opening or reading the file.</exception>
        public bool Load(string filename, FileLoaderDelegate callback)
        {
            // Binary setup files use the same bounded retry scheme as the ADR 6000 loader.
            FileInfo finfo = new FileInfo(filename);
            ADRSetupFile setup = ReadFile(finfo);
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
        /// <returns>Returns ADRSetupFile.</returns>
        private ADRSetupFile ReadFile(FileInfo file)
        {
            ADRSetupFile setup = null;
            lock (file)
            {
                // Up to 10 attempts, one second apart, for IO failures other than a missing file.
                int retries = 10;
                do
                {
                    try
                    {
                        using (FileStream stream = file.Open(FileMode.Open, FileAccess.Read))
                        {
                            try
                            {
                                // OriginalFileName is set before Read so it is available while
                                // reading.
                                ADRSetupFile strongTemp = new ADRSetupFile
                                                                    {
                                                                        OriginalFileName = file.FullName
                                                                    };
                                // The stream length is passed so the reader knows how many bytes
                                // belong to the file.
                                strongTemp.Read(stream, stream.Length);
                                // Successfully read a file in this case.
                                // Keep it outside of these blocks to keep from blocking the file
                                // while other consumers are trying to read it. Normal exune/datafile behavior would keep
                                // the file open while a report runs.
                                setup = strongTemp;
                            }
                            catch (FileReaderException ex)
                            {
                                // This is not an ADR Setup File
                                _logger.Debug(string.Format("{0} does not appear to be an ADR Setup file.", file.FullName), ex);
                                // Breaking leaves setup null with retries unchanged, so a wrong
                                // format ends the loop without the final warning.
                                break;
                            }
                        }
                    }
                    catch (FileNotFoundException)
                    {
                        // This must precede the IOException handler, since FileNotFoundException
                        // derives from IOException and would otherwise be retried ten times.
                        _logger.DebugFormat("File {0} appears not to exist.", file.FullName);
                        // Zeroing retries ends the loop and triggers the warning below.
                        retries = 0;
                    }
                    catch (IOException ex)
                    {
                        // As of today, no one has ever figured out a way to 
                        // get a reproducible test for this.
                        _logger.Debug(string.Format("Caught exception attempting to access {0} (even though it " +
                                                    "is theoretically locked by us). Will retry in a moment.",
                                                    file.FullName),
                                                    ex);
                        // The wait happens while still holding the lock on the FileInfo.
                        System.Threading.Thread.Sleep(1000);
                        retries--;
                    }
                    catch (FileReaderException)
                    {
                        // A FileReaderException raised outside the inner try, such as while
                        // opening or disposing, ends retrying without a wait.
                        retries = 0;
                    }
                    catch (Exception e)
                    {
                        // Unexpected failures are reported and rethrown with no retry.
                        ExceptionHandler.SubmitExceptionToFogBugz(e);
                        throw;
                    }
                } while (setup == null && retries > 0);

                if (retries == 0)
                {
                    _logger.WarnFormat("Unable to read file {0}, Another process may be using the file.", file.FullName);
                }
            }

            // Null when the file is missing, not this format, or still locked after all attempts.
            return setup;
        }

        /// <summary>
        /// Gets the loader identifier, which is guaranteed to be unique across all Loader instances.
        /// </summary>
        public string Identifier
        {
            get { return "Setup.ADR"; }
        }

        /// <summary>
        /// Gets the filter string to be used to find files that this loader is intended to process.
        /// </summary>
        public string FilterString
        {
            get { return "ADR Setup file (*.stp)|*.stp"; }
        }

        #endregion
    }
}
