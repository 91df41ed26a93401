/*
 * Tests the loaders that detect a file's format and hand the parsed object to a callback, and the
 * StructureMap registry that exposes them. xUnit makes a new instance for each test, so each test
 * gets its own random temp folder, created in the constructor and deleted with its contents in
 * Dispose. WriteFiles writes one file per supported format using the sibling test classes, plus
 * decoys. Load records the type handed to the callback and checks it was called at most once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using StructureMap;
using Tormera.Common;
using Tormera.Common.Text;
using Tormera.Devices.DataCollection.ADR.Binned;
using Tormera.Devices.DataCollection.ADR.Loaders;
using Tormera.Devices.DataCollection.ADR.PVR;
using Tormera.Devices.DataCollection.ADR.Registration;
using Tormera.Devices.DataCollection.ADR.Setup;
using Tormera.Devices.DataCollection.ADR6000;
using Xunit;

namespace Tormera.Devices.DataCollection.ADR.Tests
{
    public class LoadersTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public LoadersTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// A binned file built by the binned tests' helper; the test expects its DeviceId1 token to
        /// be 17.
        /// </summary>
        private static AdrBinnedDataFile Binned() => BinnedTests.MakeFile(new DateTime(2026, 3, 2, 10, 0, 0), 15, 15);

        /// <summary>
        /// Writes one file of each supported kind, as the library writes them, and one of no supported format.
        /// </summary>
        private Dictionary<string, string> WriteFiles()
        {
            // The map from short name to full path lets each test pick the file it needs.
            var files = new Dictionary<string, string>();
            // A local function that writes the file and records its path under its name.
            string Save(string name, byte[] bytes) => files[name] = WriteFile(name, bytes);
            Save("data.prn", BinnedTests.Bytes(Binned()));
            Save("data.pvr", PvrTests.PvrFile(DateTime.MaxValue, "2.0", PvrTests.Truck));
            Save("main.stp", SetupTests.Bytes(SetupTests.BuildSetup()));
            var document = new XmlDocument();
            document.AppendChild(SetupTests.BuildSetup().ToXmlElement(document));
            // The XML setup is saved through XmlDocument rather than as raw bytes, so its path is
            // recorded by hand.
            document.Save(files["main.xmlsetup"] = Path.Combine(_folder, "main.xmlsetup"));
            // Generating the package reports success as a bool, so a failure there stops the test
            // early.
            Assert.True(Adr6000Tests.MakePackage().GenerateConfigurationPackage(files["site.6000cfg"] = Path.Combine(_folder, "site.6000cfg")));
            // Decoys: plain text, XML that is not a setup, HTML, and an .xmlsetup whose root is
            // ADRSetupFile but whose content is not a setup. All four must be refused.
            Save("notes.txt", System.Text.Encoding.ASCII.GetBytes("Not an ADR file."));
            Save("note.xml", System.Text.Encoding.ASCII.GetBytes("<?xml version=\"1.0\"?><note><to>someone</to><body>not a setup</body></note>"));
            Save("page.xml", System.Text.Encoding.ASCII.GetBytes("<html/>"));
            Save("other.xmlsetup", System.Text.Encoding.ASCII.GetBytes("<ADRSetupFile><to>someone</to></ADRSetupFile>"));
            return files;
        }

        private string WriteFile(string name, byte[] bytes)
        {
            var path = Path.Combine(_folder, name);
            File.WriteAllBytes(path, bytes);
            return path;
        }

        private static Type Load(IFileLoader loader, string path)
        {
            Type loaded = null;
            // Assert.Null(loaded) makes the test fail if the callback runs a second time for one
            // file.
            bool result = loader.Load(path, file => { Assert.Null(loaded); loaded = file.GetType(); return true; });
            // Load must report success exactly when it handed a file to the callback.
            Assert.Equal(loaded != null, result);
            return loaded;
        }

        [Fact]
        public void SupportedFileLoaderHandsEachFileOverAsItsOwnTypeAndRefusesOthers()
        {
            var files = WriteFiles();
            var loader = new SupportedFileLoader();

            Assert.Equal(typeof(AdrBinnedDataFile), Load(loader, files["data.prn"]));
            Assert.Equal(typeof(PvrDataFile), Load(loader, files["data.pvr"]));
            Assert.Equal(typeof(ADRSetupFile), Load(loader, files["main.stp"]));
            Assert.Equal(typeof(ADRSetupFile), Load(loader, files["main.xmlsetup"]));
            Assert.Equal(typeof(ADR6000ConfigurationPackage), Load(loader, files["site.6000cfg"]));
            Assert.Null(Load(loader, files["notes.txt"]));
            Assert.Null(Load(loader, files["note.xml"]));
            Assert.Null(Load(loader, files["page.xml"]));
            Assert.Null(Load(loader, files["other.xmlsetup"]));
        }

        [Fact]
        public void DataFileLoaderLoadsTheDataFormatsAndRefusesASetup()
        {
            var files = WriteFiles();
            var loader = new DataFileLoader();

            Assert.Equal(typeof(AdrBinnedDataFile), Load(loader, files["data.prn"]));
            Assert.Equal(typeof(PvrDataFile), Load(loader, files["data.pvr"]));
            // DataFileLoader handles only the binned and PVR formats, so a setup file is refused
            // even though SupportedFileLoader accepts it.
            Assert.Null(Load(loader, files["main.stp"]));
        }

        [Fact]
        public void TheRegistryResolvesEachLoaderByNameAndTheBinnedTokenReplacer()
        {
            // Both loaders are registered as named MultipleFileLoader instances.
            var container = new Container(new AdrFileReaderRegistry());

            Assert.IsType<DataFileLoader>(container.GetInstance<MultipleFileLoader>("DataFileLoader"));
            Assert.IsType<SupportedFileLoader>(container.GetInstance<MultipleFileLoader>("SupportedFileLoader"));
            Assert.Equal(new[] { typeof(DataFileLoader), typeof(SupportedFileLoader) },
                         container.GetAllInstances<MultipleFileLoader>().Select(l => l.GetType()).OrderBy(t => t.Name));
            var replacer = container.GetInstance<TokenReplacer<AdrBinnedDataFile>>();
            Assert.IsType<BinnedFileTokenReplacer>(replacer);
            // Known tokens are replaced from the file (DeviceId1 becomes 17, FileType becomes
            // Binned), and an unknown token such as {Lane} is left as it is.
            Assert.Equal("Site 17 Binned {Lane}", replacer.Replace("Site {DeviceId1} {FileType} {Lane}", Binned()));
        }

        [Fact]
        public void FilterStringJoinsTheLoadersFiltersForADialog()
        {
            // The filter is a dialog-style "description|pattern" list, so patterns sit at odd
            // indexes.
            var parts = new DataFileLoader().FilterString.Split('|');

            Assert.Equal(new[] { "*.prn", "*.pvr" }, new[] { parts[1], parts[3] });
            // Ten parts means five description and pattern pairs.
            Assert.Equal(10, new SupportedFileLoader().FilterString.Split('|').Length);
        }

        [Fact]
        public void ACallbackThatRefusesABinnedFileMakesTheLoadFail()
        {
            var path = WriteFile("data.prn", BinnedTests.Bytes(Binned()));
            int calls = 0;

            // The load result follows the callback's answer, and the callback is called once even
            // when it refuses.
            Assert.False(new SupportedFileLoader().Load(path, file => { calls++; return false; }));
            Assert.Equal(1, calls);
        }
    }
}
