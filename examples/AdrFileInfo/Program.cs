using System;
using System.IO;
using System.Xml;
using Tormera.Devices.DataCollection.ADR.Loaders;
using Tormera.Devices.DataCollection;

namespace AdrFileInfo
{
    /// <summary>
    /// Loads each file named on the command line with the library's SupportedFileLoader and prints what was loaded:
    /// a data file's report text, or a setup's or package's XML.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("Usage: AdrFileInfo.exe FILE...");
                return 2;
            }

            var loader = new SupportedFileLoader();
            int unsupported = 0;
            foreach (string path in args)
            {
                Console.WriteLine("== {0}", path);
                if (!File.Exists(path))
                {
                    Console.WriteLine("{0} does not exist.", path);
                    unsupported++;
                }
                else if (!loader.Load(path, Print))
                {
                    Console.WriteLine("{0} is not a file of a supported format.", path);
                    unsupported++;
                }
            }

            return unsupported == 0 ? 0 : 1;
        }

        /// <summary>
        /// Prints a loaded file: XML for setups and packages, the report text for data files.
        /// </summary>
        private static bool Print(object file)
        {
            Console.WriteLine("{0}:", file.GetType().Name);
            if (file is IXmlConvertible xml)
            {
                var document = new XmlDocument();
                document.AppendChild(xml.ToXmlElement(document));
                var writer = new XmlTextWriter(Console.Out) { Formatting = Formatting.Indented };
                document.WriteTo(writer);
                writer.Flush();
                Console.WriteLine();
            }
            else
            {
                Console.WriteLine(file);
            }

            return true;
        }
    }
}
