/*
 * Tests for the ADR setup file model. BuildSetup fills one setup with a site, two arrays, a binned
 * study, a class tree and trigger operations. Tests write it as binary (.stp) or XML and read it
 * back, then check it with AssertSameSetup. Other tests cover rejection of malformed binary input,
 * validation failure ids, Changed event names, property-grid access to nullable settings, heading
 * units on XML load and default heading tables. The loader test writes real files to a temporary
 * folder and always deletes it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml;
using Tormera.Common;
using Tormera.Data.Binary;
using Tormera.Devices.DataCollection.ADR.Binned;
using Tormera.Devices.DataCollection.ADR.Loaders;
using Tormera.Devices.DataCollection.ADR.Setup;
using Xunit;

namespace Tormera.Devices.DataCollection.ADR.Tests
{
    public class SetupTests
    {
        /// <summary>
        /// A setup with site, two arrays, a binned study with headings, a class tree and trigger operations.
        /// </summary>
        internal static ADRSetupFile BuildSetup()
        {
            // Each top-level section is created with CreateIfNotPresent before its property is
            // read, so the casts and member accesses below act on an existing object.
            var setup = new ADRSetupFile();
            setup.CreateIfNotPresent(SetupFileBaseIdentifier.SetupFileInformation);
            setup.SetupDetails.FileCreator = "SetupTests 1.0";

            setup.CreateIfNotPresent(SetupFileBaseIdentifier.SiteDetails);
            // The cast to SiteSettings reaches MaximumVehicleLength. AssertSameSetup casts the
            // read-back SiteDetails the same way.
            var site = (SiteSettings)setup.SiteDetails;
            // AssertSameSetup expects this id to come back as "SITE_0000001", with the dot
            // replaced by an underscore.
            site.SiteId = "SITE.0000001";
            site.StationNumber = "000000000042";
            site.MaximumVehicleLength = 65535;
            site.DataFileHeaderLevel = 2;

            setup.CreateIfNotPresent(SetupFileBaseIdentifier.ArraySettings);
            var arrays = (ArraySettings)setup.ArraySettings;
            arrays.CreateIfNotPresent(ArraySettingsIdentifier.ArrayDetails);
            arrays.ArrayDetails.CreateIfNotPresent(1);
            arrays.ArrayDetails[1].ArrayType = ADRSensorArrayType.Pair;
            // AssertSameSetup expects DirectionForFlow(1) to be 90 for this array, whose primary
            // direction is 270.
            arrays.ArrayDetails[1].PrimaryDirection = 270;
            arrays.ArrayDetails.CreateIfNotPresent(2);
            // Array 2 only creates its PrimaryDirection entry and never sets it. The test expects
            // DirectionForFlow(1) to return -1 for this array.
            arrays.ArrayDetails[2].CreateIfNotPresent(ArraySettingDetail.PrimaryDirection);
            // The count matches the two arrays created above.
            // ChangedCarriesTheSettingNameAndArrayCountTrimsTheTables lowers it to 1 to trim the
            // tables.
            arrays.ActiveArrayCount = 2;

            setup.CreateIfNotPresent(SetupFileBaseIdentifier.BinnedData);
            var binned = setup.BinnedData;
            binned.RecordBinnedData = true;
            binned.RecordingStartTime = new DateTime(2024, 5, 6, 7, 8, 9);
            // A null end time must survive both round trips; AssertSameSetup checks it with
            // Assert.Null.
            binned.RecordingEndTime = null;
            binned.Interval = 900;
            binned.StudyDetails = new StudyTable(new StudySettings());
            var study = binned.StudyDetails[1];
            // Creating the heading table also gives heading 1 a type. The read-back check expects
            // Channel there, although this builder never sets it.
            study.CreateIfNotPresent(StudySettingDetail.Headings);
            study.Headings[2].HeadingType = BinnedStudyHeadingType.Speed;
            // Copies the default speed limits, so the first limit is 8941, the value
            // AssertSameSetup checks.
            study.Headings[2].Limits = DefaultHeadingSettings.For(BinnedStudyHeadingType.Speed).Limits;
            study.FlowMapping = new FlowMappingDetails(new[] { 1, 2 });

            setup.CreateIfNotPresent(SetupFileBaseIdentifier.Classification);
            var tree = setup.Classification;
            tree.TreeName = "FHWA13";
            tree.DefaultUnclassifiedVehicle = 14;
            tree.CreateIfNotPresent(ClassTreeSettingsIdentifier.ClassTree);
            // The node is cast to AxleTestNodeData on the next line, after its type is set to
            // AxlesLessThan.
            tree.Nodes[0].NodeType = ClassTreeNodeType.AxlesLessThan;
            ((AxleTestNodeData)tree.Nodes[0].Data).Count = 3;
            tree.Nodes[0].Pass = 1;

            // Trigger operations are created with no contents. They are still expected to be
            // non-null and the last section after a round trip.
            setup.CreateIfNotPresent(SetupFileBaseIdentifier.TriggerOperations);
            return setup;
        }

        internal static byte[] Bytes(IAdrObjectBlock block)
        {
            // Writes the block's binary form into memory and returns the bytes, which lets tests
            // compare or re-read any IAdrObjectBlock.
            var stream = new MemoryStream();
            block.Write(stream);
            return stream.ToArray();
        }

        private static void AssertSameSetup(ADRSetupFile expected, ADRSetupFile actual)
        {
            // IsEquivalentTo covers the whole tree. The explicit checks after it pin single
            // values, so a failure shows which field changed.
            Assert.True(expected.IsEquivalentTo(actual));
            Assert.Equal("SetupTests 1.0", actual.SetupDetails.FileCreator);
            Assert.Equal("SITE_0000001", actual.SiteDetails.SiteId);
            Assert.Equal(65535, ((SiteSettings)actual.SiteDetails).MaximumVehicleLength);
            var arrays = actual.ArraySettings.ArrayDetails;
            Assert.Equal(90, arrays[1].DirectionForFlow(1));
            Assert.Equal(-1, arrays[2].DirectionForFlow(1));
            Assert.Equal(new DateTime(2024, 5, 6, 7, 8, 9), actual.BinnedData.RecordingStartTime);
            Assert.Null(actual.BinnedData.RecordingEndTime);
            Assert.Equal(900, actual.BinnedData.Interval);
            var headings = actual.BinnedData.StudyDetails[1].Headings;
            Assert.Equal(BinnedStudyHeadingType.Channel, headings[1].HeadingType);
            Assert.Equal(8941, headings[2].Limits[0].Value);
            Assert.Equal(new[] { 1, 2 }, actual.BinnedData.StudyDetails[1].FlowMapping.Cast<int>());
            Assert.Equal(ClassTreeNodeType.AxlesLessThan, actual.Classification.Nodes[0].NodeType);
            Assert.Equal((short)14, actual.Classification.DefaultUnclassifiedVehicle);
            Assert.NotNull(actual.TriggerOperations);
            // Enumerating the setup yields section identifiers in write order, from
            // SetupFileInformation first to TriggerOperations last.
            Assert.Equal(SetupFileBaseIdentifier.SetupFileInformation, actual.First());
            Assert.Equal(SetupFileBaseIdentifier.TriggerOperations, actual.Last());
        }

        [Fact]
        public void SetupWrittenAsStpIsReadBackEqual()
        {
            var setup = BuildSetup();
            var bytes = Bytes(setup);

            var back = new ADRSetupFile();
            // Read returns the number of bytes it consumed. Equality with the length shows the
            // whole written stream was read.
            Assert.Equal(bytes.Length, back.Read(new MemoryStream(bytes), bytes.Length));

            AssertSameSetup(setup, back);
        }

        [Fact]
        public void SetupWrittenAsXmlIsReadBackEqual()
        {
            var setup = BuildSetup();
            var document = new XmlDocument();
            document.AppendChild(setup.ToXmlElement(document));

            // FromXmlElement is called on a fresh instance and returns a base type, so the result
            // is cast back.
            var back = (ADRSetupFile)new ADRSetupFile().FromXmlElement(document.DocumentElement);

            Assert.Equal("ADRSetupFile", document.DocumentElement.Name);
            AssertSameSetup(setup, back);
        }

        [Fact]
        public void LoadersReadTheirOwnFormatAndRefuseTheOther()
        {
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            try
            {
                var setup = BuildSetup();
                var binaryFile = Path.Combine(folder, "main.stp");
                File.WriteAllBytes(binaryFile, Bytes(setup));
                var xmlFile = Path.Combine(folder, "main.xmlsetup");
                var document = new XmlDocument();
                document.AppendChild(setup.ToXmlElement(document));
                document.Save(xmlFile);

                var loaded = new List<ADRSetupFile>();
                // The callback records each setup a loader produced and returns true.
                FileLoaderDelegate callback = file => { loaded.Add((ADRSetupFile)file); return true; };

                Assert.True(new SetupFileLoader().Load(binaryFile, callback));
                Assert.True(new TextSetupFileLoader().Load(xmlFile, callback));
                // Each loader returns false for the other format. The callback is not called then,
                // so the list ends with exactly two entries.
                Assert.False(new SetupFileLoader().Load(xmlFile, callback));
                Assert.False(new TextSetupFileLoader().Load(binaryFile, callback));

                // OriginalFileName is expected to be the path each file was loaded from, in load
                // order.
                Assert.Equal(new[] { binaryFile, xmlFile }, loaded.Select(file => file.OriginalFileName));
                Assert.All(loaded, file => AssertSameSetup(setup, file));
            }
            finally
            {
                // Recursive delete in finally removes both files even when an assertion fails.
                Directory.Delete(folder, true);
            }
        }

        [Theory]
        [InlineData(new byte[] { 0x01, 0x00 })]                          // ends inside a frame
        [InlineData(new byte[] { 0x01, 0x00, 0x05, 0x41 })]              // length beyond the data
        [InlineData(new byte[] { 0x01, 0x00, 0x00, 0x14, 0x00, 0x00 })] // undefined identifier
        [InlineData(new byte[] { 0x04, 0x00, 0x00 })]                    // raw block before the setup information
        [InlineData(new byte[] { 0xFF, 0x00, 0x00 })]                    // multi-byte tag
        public void MalformedStpIsNotASetupFile(byte[] data)
        {
            // ThrowsAny also accepts types derived from FileReaderException, so each malformed
            // case may raise a more specific reader error.
            Assert.ThrowsAny<FileReaderException>(() => new ADRSetupFile().Read(new MemoryStream(data), data.Length));
        }

        [Fact]
        public void ABlockReadFromAStreamThatEndsEarlyHoldsOnlyTheBytesThere()
        {
            // Asking for 4 bytes from a 2-byte stream keeps only the 2 bytes present, with no
            // padding.
            Assert.Equal(new byte[] { 1, 2 }, new AdrObjectBlock(new MemoryStream(new byte[] { 1, 2 }), 4).Data);

            var filter = new VehicleMonitorFilter();
            // Read returns 2, the bytes actually consumed, instead of the 3 requested. The single
            // flag byte 0x05 sets the first three flags and leaves Class false.
            Assert.Equal(2, filter.Read(new MemoryStream(new byte[] { 0x01, 0x05 }), 3));
            Assert.Equal(new[] { true, true, true, false }, new[] { filter.VehicleStatus, filter.ArrivalTime, filter.FlowInformation, filter.Class });
        }

        private static bool Validate(ICanValidate item, List<string> failures)
        {
            // The handler records each failure's Id and returns false. The method returns
            // PerformValidation's overall result.
            return item.PerformValidation((sender, failure) => { failures.Add(failure.Id); return false; }, null);
        }

        [Fact]
        public void ValidationChecksSiteDetailsThroughTheSetupFile()
        {
            var setup = BuildSetup();
            var failures = new List<string>();
            // The complete setup passes and adds nothing to the list. That keeps the shared list
            // empty, so only the later failure is compared.
            Assert.True(Validate(setup, failures));

            // Twelve characters were set in BuildSetup. The two-character value fails only the
            // station check, STA001, and SiteDetails is reached through the setup file.
            setup.SiteDetails.StationNumber = "42";
            Assert.False(Validate(setup, failures));
            Assert.Equal(new[] { "STA001" }, failures);
        }

        /// <summary>
        /// Row 1 passes. Row 2, with 100 speed limits, fails with Heading0001. Row 3, with a None
        /// heading given one limit, fails with Heading0002.
        /// </summary>
        [Theory]
        [InlineData(BinnedStudyHeadingType.Speed, 15, BinnedStudyHeadingType.Class, 15, null)]
        [InlineData(BinnedStudyHeadingType.Speed, 100, BinnedStudyHeadingType.Class, 15, "Heading0001")]
        [InlineData(BinnedStudyHeadingType.None, 1, BinnedStudyHeadingType.Class, 15, "Heading0002")]
        public void ValidationChecksAHeadingTable(BinnedStudyHeadingType second, int secondLimits, BinnedStudyHeadingType third, int thirdLimits, string failure)
        {
            var headings = new StudySettings();
            headings.CreateIfNotPresent(StudySettingDetail.Headings);
            var table = headings.Headings;
            table[2].HeadingType = second;
            table[2].Limits = new WORDField[secondLimits];
            table[3].HeadingType = third;
            table[3].Limits = new WORDField[thirdLimits];

            var failures = new List<string>();
            Assert.Equal(failure == null, Validate(headings, failures));
            // An empty array is expected when validation passes, so no failure id may be recorded
            // on success.
            Assert.Equal(failure == null ? new string[0] : new[] { failure }, failures);
        }

        [Fact]
        public void ChangedCarriesTheSettingNameAndArrayCountTrimsTheTables()
        {
            var setup = BuildSetup();
            var arrays = (ArraySettings)setup.ArraySettings;
            arrays.CreateIfNotPresent(ArraySettingsIdentifier.ArraySensorIdMapping);
            arrays.ArraySensorMappingTable.CreateIfNotPresent(1);
            arrays.ArraySensorMappingTable.CreateIfNotPresent(2);
            var names = new List<string>();
            // Each change raises Changed with a dotted path from the setup root, including indexed
            // parts such as Array[2].
            setup.Changed += (sender, e) => names.Add(e.Name);

            setup.SiteDetails.SiteId = "000000000002";
            // Lowering the count to 1 trims ArrayDetails and ArraySensorMappingTable to one entry.
            // It also raises a change named for the removed Array[2].
            arrays.ActiveArrayCount = 1;
            setup.BinnedData.StudyDetails[1].Headings[2].HeadingType = BinnedStudyHeadingType.Gap;

            Assert.Equal(1, arrays.ArrayDetails.Count);
            Assert.Equal(1, arrays.ArraySensorMappingTable.Count);
            Assert.Contains("SiteDetails.SiteId", names);
            Assert.Contains("ArraySettings.ActiveArrayCount", names);
            Assert.Contains("ArraySettings.ArrayDetails.Array[2]", names);
            Assert.Contains("BinnedData.StudyDetails.Study[1].Headings.Heading[2].HeadingType", names);
            // 65 is outside the accepted range, so the setter throws instead of growing the
            // tables.
            Assert.Throws<ArgumentOutOfRangeException>(() => arrays.ActiveArrayCount = 65);
        }

        [Fact]
        public void ThePropertyGridCreatesFindsAndRemovesEachNullableSettingByItsPropertyName()
        {
            var setup = new ADRSetupFile();
            setup.CreateIfNotPresent(SetupFileBaseIdentifier.SetupFileInformation);
            // The setup needs SetupFileInformation first. The other two owners start empty.
            foreach (var owner in new ISetupObjectCollection[] { setup, new BinnedDataSetup(), new StudySettings() })
            {
                var properties = TypeDescriptor.GetProperties(owner).Cast<PropertyDescriptor>()
                    .Where(property => property.Attributes.OfType<EditorAttribute>().Any(editor => editor.EditorTypeName.Contains("NullableTypeEditor")));
                Assert.NotEmpty(properties);
                foreach (var property in properties)
                {
                    owner.CreateIfNotPresent(property.Name);
                    Assert.NotNull(owner[property.Name]);
                    // The string indexer and the property getter must return the same object, so
                    // both paths reach one stored setting.
                    Assert.Same(owner[property.Name], property.GetValue(owner));
                    owner.Remove(property.Name);
                    // Remove by property name must clear what the property returns.
                    Assert.Null(property.GetValue(owner));
                }
            }
        }

        [Fact]
        public void ANullHeadingTypeReadsNullAndCanBeSetAgain()
        {
            var heading = new HeadingSettings(BinnedStudyHeadingType.Speed, 10, 20);
            // A null heading type must survive a binary round trip and still serialize to XML.
            // After it is set again, it must round-trip as Class.
            heading.HeadingType = null;
            var back = new HeadingSettings();
            var bytes = Bytes(heading);
            back.Read(new MemoryStream(bytes), bytes.Length);

            Assert.Null(back.HeadingType);
            Assert.NotNull(back.ToXmlElement(new XmlDocument()));
            back.HeadingType = BinnedStudyHeadingType.Class;
            bytes = Bytes(back);
            var again = new HeadingSettings();
            again.Read(new MemoryStream(bytes), bytes.Length);
            Assert.Equal(BinnedStudyHeadingType.Class, again.HeadingType);
        }

        [Fact]
        public void AHeadingLimitChangeIsRaisedAfterAnXmlLoad()
        {
            var document = new XmlDocument();
            document.AppendChild(BuildSetup().ToXmlElement(document));
            var setup = (ADRSetupFile)new ADRSetupFile().FromXmlElement(document.DocumentElement);
            var names = new List<string>();
            setup.Changed += (sender, e) => names.Add(e.Name);

            // Changes a limit value on a setup loaded from XML. Objects built by FromXmlElement
            // must still pass change events up to the setup.
            setup.BinnedData.StudyDetails[1].Headings[2].Limits[0].Value = 9000;

            // StartsWith matches any event name under this limit's path.
            Assert.Contains(names, name => name.StartsWith("BinnedData.StudyDetails.Study[1].Headings.Heading[2].HeadingLimits.Limits[0]"));
        }

        [Fact]
        public void EmptySiteDetailsFailTheSiteAndStationChecks()
        {
            var failures = new List<string>();
            // This handler returns true. An empty SiteSettings reports both SITE001 and STA001, in
            // that order.
            new SiteSettings().PerformValidation((sender, failure) => { failures.Add(failure.Id); return true; }, null);

            Assert.Equal(new[] { "SITE001", "STA001" }, failures);
        }

        [Theory]
        [InlineData("Internal", "8941,65534", 8941)]
        [InlineData("MilesPerHour", "20,25", 8941)]
        [InlineData("Meters", "5.2,6.5", 5200)]
        [InlineData("Pounds", "1000", 454)]
        public void HeadingLimitsAreReadFromXmlInTheirUnits(string units, string text, int first)
        {
            var document = new XmlDocument();
            // The root element name, Units attribute and comma-separated text form the minimal
            // input HeadingLimits reads.
            document.LoadXml("<HeadingLimits Units=\"" + units + "\">" + text + "</HeadingLimits>");

            var limits = (HeadingLimits)new HeadingLimits().FromXmlElement(document.DocumentElement);

            // Values are converted to internal units. Per these rows, 20 miles per hour and
            // internal 8941 both read as 8941, 5.2 meters reads as 5200, and 1000 pounds reads as
            // 454.
            Assert.Equal(first, limits.Limits[0].Value);
            Assert.Equal(text.Split(',').Length, limits.Limits.Length);
        }

        [Theory]
        [InlineData(BinnedStudyHeadingType.None, 0, 0)]
        [InlineData(BinnedStudyHeadingType.Channel, 4, 0)]
        [InlineData(BinnedStudyHeadingType.Class, 15, 0)]
        [InlineData(BinnedStudyHeadingType.Speed, 15, 8941)]
        [InlineData(BinnedStudyHeadingType.Gross, 13, 16000)]
        public void DefaultHeadingSettingsFollowTheManual(BinnedStudyHeadingType type, int count, int first)
        {
            // Each default table ends with 65534 when it has any limits. None has no limits, so
            // the range checks are skipped.
            var heading = DefaultHeadingSettings.For(type);

            Assert.Equal(type, heading.HeadingType);
            Assert.Equal(count, heading.Limits.Length);
            if (count > 0)
            {
                Assert.Equal(first, heading.Limits[0].Value);
                Assert.Equal(65534, heading.Limits[count - 1].Value);
            }
        }
    }
}
