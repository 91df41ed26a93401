using System;
using System.IO;
using log4net;
using Tormera.Common;
using Tormera.Devices.DataCollection.ADR.Setup;
using System.Xml;

using Tormera.Devices.DataCollection.ADR.Properties;

namespace Tormera.Devices.DataCollection.ADR.Loaders
{
    /// <summary>
    /// Loads an ADR setup file in the XML format.
    /// </summary>
    public class TextSetupFileLoader : IFileLoader
    {
        /// <summary>
        /// Represents the logging class
        /// </summary>
        private readonly ILog _logger = LogManager.GetLogger(typeof(TextSetupFileLoader));

        #region IFileLoader Members

        /// <summary>
        /// Loads the specified file and converts it to the kind of object specified when the loader was created.
        /// </summary>
        /// <see cref="Tormera.Common.IFileLoader.Load"/>
        /// <exception cref="T:System.Exception">is thrown if an unspecified problem is encountered while opening or reading the file.</exception>
        public bool Load(string filename, FileLoaderDelegate callback)
        {
            var finfo = new FileInfo(filename);
            // Retrying on locked files is handed to OpenRetryingIfNecessary instead of a local
            // loop.
            var setup = finfo.OpenRetryingIfNecessary(InternalReadFile);

            if (setup != null)
            {
                // The callback's result is ignored; a non-null setup alone means success.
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
        private ADRSetupFile InternalReadFile(FileInfo file)
        {
            ADRSetupFile setup;
            string path = file.FullName;

            using (FileStream stream = file.Open(FileMode.Open, FileAccess.Read))
            {
                try
                {
                    ADRSetupFile strongTemp = new ADRSetupFile()
                    {
                        OriginalFileName = path
                    };

                    XmlDocument document = new XmlDocument();
                    // A file that is not well-formed XML throws XmlException here.
                    document.Load(stream);
                        
                    // Failures inside FromXmlElement that are not XmlException propagate
                    // unchanged.
                    strongTemp.FromXmlElement(document.DocumentElement);
                        
                    setup = strongTemp;
                }
                catch (XmlException ex)
                {
                    // This is not a Text Setup File.

                    string message = $"{path} does not appear to be an XML format ADR Setup file.";

                    // This is an unknown file type. Log it in the base log.
                    _logger.Debug(message, ex);
                    // This is rethrown as FatalFileReaderException so callers see a format
                    // mismatch, with the XML error kept as the inner exception.
                    throw new FatalFileReaderException(message, ex);
                }
            }

            return setup;
        }


        /// <summary>
        /// Gets the loader identifier, which is guaranteed to be unique across all Loader instances.
        /// </summary>
        /// <value>A unique string identifier of type <see cref="T:System.String"/>.</value>
        public string Identifier
        {
            get { return "Setup.ADR.XML"; }
        }

        /// <summary>
        /// Gets the filter string to be used to find files that this loader is intended to process.
        /// </summary>
        /// <value>Filter string used open files saved in the text setup format from dialog boxes.</value>
        public string FilterString
        {
            get { return "XML format ADR Setup file (*.xmlsetup)|*.xmlsetup"; }
        }

        #endregion
    }
}
