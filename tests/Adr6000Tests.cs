/*
 * Exercises ADR6000ConfigurationPackage and Adr6000SetupFileLoader end to end: a package built
 * from an in-code setup is written to a gzip-compressed tar file in a per-instance temporary
 * folder, then read back, altered through Repack, or round-tripped through XML. MakeSetup and
 * MakePackage supply the study configuration, Generate writes the standard package the alteration
 * tests start from, and Read reports only whether ReadConfigurationPackage accepted a file. Other
 * tests check the Changed event names, the validation messages and the generated main.cnf text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Tar;
using Tormera.Common;
using Tormera.Devices.DataCollection.ADR.Loaders;
using Tormera.Devices.DataCollection.ADR.Setup;
using Tormera.Devices.DataCollection.ADR6000;
using Xunit;

namespace Tormera.Devices.DataCollection.ADR.Tests
{
	public class Adr6000Tests : IDisposable
	{
		/// <summary>
		/// A random name under the temp path gives each test instance its own folder; the
		/// constructor creates it and Dispose deletes it with everything inside.
		/// </summary>
		private readonly string _folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

		public Adr6000Tests()
		{
			Directory.CreateDirectory(_folder);
		}

		public void Dispose()
		{
			Directory.Delete(_folder, true);
		}

		/// <summary>
		/// The arrays count sets both how many array detail entries are created, numbered from 1,
		/// and ActiveArrayCount, which is cast to byte.
		/// </summary>
		private static ADRSetupFile MakeSetup(int arrays)
		{
			var setup = new ADRSetupFile();
			setup.CreateIfNotPresent(SetupFileBaseIdentifier.SetupFileInformation);
			setup.CreateIfNotPresent(SetupFileBaseIdentifier.SiteDetails);
			setup.SiteDetails.SiteId = "SITE00000001";
			setup.SiteDetails.StationNumber = "000000000042";
			setup.CreateIfNotPresent(SetupFileBaseIdentifier.ArraySettings);
			var arraySettings = (ArraySettings)setup.ArraySettings;
			arraySettings.CreateIfNotPresent(ArraySettingsIdentifier.ArrayDetails);
			for (var i = 1; i <= arrays; i++)
			{
				arraySettings.ArrayDetails.CreateIfNotPresent(i);
			}
			arraySettings.ActiveArrayCount = (byte)arrays;
			return setup;
		}

		/// <summary>
		/// The description holds an ampersand and angle brackets, so both the package and XML round
		/// trips must keep markup characters unchanged.
		/// </summary>
		internal static ADR6000ConfigurationPackage MakePackage()
		{
			return new ADR6000ConfigurationPackage {
				StudyConfiguration = MakeSetup(3),
				Description = "Lanes 1 & 2 <north>",
				CreatedByPerson = "A. Tester",
				CreatedBySoftware = "Tests 1.0",
			};
		}

		/// <summary>
		/// Serialises a setup file so two setups can be compared byte for byte rather than by
		/// reference.
		/// </summary>
		private static byte[] Bytes(IAdrSetupFile setup)
		{
			var stream = new MemoryStream();
			((ADRSetupFile)setup).Write(stream);
			return stream.ToArray();
		}

		private string Generate()
		{
			// Every altering test starts from this same generated file; a false result from
			// generation fails the test at once.
			var path = Path.Combine(_folder, "site.6000cfg");
			Assert.True(MakePackage().GenerateConfigurationPackage(path));
			return path;
		}

		/// <summary>
		/// Rewrites the package at <paramref name="path"/>, passing each entry through <paramref name="change"/>.
		/// </summary>
		private static void Repack(string path, Func<string, byte[], byte[]> change)
		{
			// All entries are buffered in memory first because File.Create below truncates the
			// very file being read. Names and order are kept, so each entry is written back under
			// its own name.
			var entries = new List<KeyValuePair<string, byte[]>>();
			using (var input = new TarInputStream(new GZipInputStream(File.OpenRead(path)), Encoding.ASCII))
			{
				TarEntry entry;
				while ((entry = input.GetNextEntry()) != null)
				{
					var data = new MemoryStream();
					input.CopyEntryContents(data);
					entries.Add(new KeyValuePair<string, byte[]>(entry.Name, change(entry.Name, data.ToArray())));
				}
			}
			using (var output = new TarOutputStream(new GZipOutputStream(File.Create(path)), Encoding.ASCII))
			{
				foreach (var entry in entries)
				{
					var tarEntry = TarEntry.CreateTarEntry(entry.Key);
					// The tar header carries the entry length, so Size must be set before
					// PutNextEntry writes it.
					tarEntry.Size = entry.Value.Length;
					output.PutNextEntry(tarEntry);
					output.Write(entry.Value, 0, entry.Value.Length);
					output.CloseEntry();
				}
			}
		}

		[Fact]
		public void GeneratedPackageReadsBackThroughPackageAndLoader()
		{
			var original = MakePackage();
			var path = Path.Combine(_folder, "site.6000cfg");
			Assert.True(original.GenerateConfigurationPackage(path));

			var read = new ADR6000ConfigurationPackage();
			using (var stream = File.OpenRead(path))
			{
				Assert.True(read.ReadConfigurationPackage(stream));
			}
			object loaded = null;
			// The callback stores the object it is handed and returns true when one was given.
			Assert.True(new Adr6000SetupFileLoader().Load(path, file => (loaded = file) != null));

			// Reading directly and loading through the loader must give the same values; Filename
			// holds only the file name, not the folder.
			foreach (var package in new[] { read, (ADR6000ConfigurationPackage)loaded })
			{
				Assert.Equal("Lanes 1 & 2 <north>", package.Description);
				Assert.Equal("A. Tester", package.CreatedByPerson);
				Assert.Equal("Tests 1.0", package.CreatedBySoftware);
				Assert.Equal("site.6000cfg", package.Filename);
				Assert.Equal(original.DeviceConfiguration, package.DeviceConfiguration);
				Assert.Equal(Bytes(original.StudyConfiguration), Bytes(package.StudyConfiguration));
			}
			var names = new List<string>();
			// A change deep inside the read study configuration is reported once, under its full
			// dotted path.
			read.Changed += (sender, e) => names.Add(e.Name);
			read.StudyConfiguration.SiteDetails.SiteId = "SITE00000002";
			Assert.Equal(new[] { "StudyConfiguration.SiteDetails.SiteId" }, names);
		}

		[Fact]
		public void AConfigurationThatCannotBeGeneratedWritesNoPackage()
		{
			var package = new ADR6000ConfigurationPackage();
			package.StudyConfiguration.CreateIfNotPresent(SetupFileBaseIdentifier.SetupFileInformation);
			var path = Path.Combine(_folder, "site.6000cfg");

			// A study configuration with only the file information section cannot be generated,
			// and the failure must leave no partial file behind.
			Assert.False(package.GenerateConfigurationPackage(path));
			Assert.False(File.Exists(path));
		}

		[Fact]
		public void MainCnfReflectsTheArrayCount()
		{
			var package = MakePackage();
			Assert.True(package.GenerateCfgFromStp());

			// Lines are joined with "\n" alone and the final empty string adds a trailing line
			// feed, so the text must match exactly; the three array and lane entries follow from
			// MakeSetup(3).
			var expected = string.Join("\n",
				"site SITE00000001",
				"station 000000000042",
				"arrays 3",
				"lanes 03",
				"lanes_forward 2",
				"lanes_reverse 1",
				"detectors 2",
				"ports /dev/ttyS2,9600,7 /dev/ttyS3,19200,a /dev/ttyS4,9600,7 /dev/ttyS5,19200,a",
				"pivot_points 300 0",
				"detector 1 first_lane 0 second_lane yes",
				"detector 2 first_lane 2 second_lane no",
				"lane 1", "lane 2", "lane 3",
				"flow 1 lane 1", "flow 2 lane 1", "flow 3 lane 2", "flow 4 lane 2", "flow 5 lane 3", "flow 6 lane 3",
				"");
			Assert.Equal(expected, package.DeviceConfiguration);
		}

		private static bool Read(string path)
		{
			using (var stream = File.OpenRead(path))
			{
				return new ADR6000ConfigurationPackage().ReadConfigurationPackage(stream);
			}
		}

		[Fact]
		public void PackageChangedAfterSigningIsRefused()
		{
			var path = Generate();
			// Only main.cnf gains a line while md5sums.txt stays as generated, so the listed
			// checksum no longer matches and reading must fail.
			Repack(path, (name, data) => name == "main.cnf" ? data.Concat(Encoding.ASCII.GetBytes("lane 4\n")).ToArray() : data);

			Assert.False(Read(path));
		}

		[Theory]
		[InlineData("1.0.0", true)]
		[InlineData("1.0", false)]
		[InlineData("1.0.0.0", false)]
		public void OnlyConfigurationVersion100IsRead(string version, bool accepted)
		{
			var path = Generate();
			var summary = Encoding.ASCII.GetBytes("<ADR6000Configuration><ConfigurationVersion>" + version + "</ConfigurationVersion><CreatedByPerson/>" +
												  "<CreatedBySoftware/><Description/><OriginalFileName/></ADR6000Configuration>\n");
			var hash = string.Concat(MD5.Create().ComputeHash(summary).Select(b => b.ToString("x2")));
			// The lookahead replaces just the word before " *ConfigurationSummary.xml", leaving
			// the checksums of the other entries untouched.
			Repack(path, (name, data) => name == "ConfigurationSummary.xml" ? summary
				: name == "md5sums.txt" ? Encoding.ASCII.GetBytes(Regex.Replace(Encoding.ASCII.GetString(data), @"\w+(?= \*ConfigurationSummary\.xml)", hash))
				: data);

			Assert.Equal(accepted, Read(path));
		}

		[Fact]
		public void FileThatIsNotAPackageGivesFalse()
		{
			var path = Path.Combine(_folder, "other.6000cfg");
			File.WriteAllBytes(path, new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 });
			var called = false;

			// Eight arbitrary bytes are not a package: Load returns false without ever invoking
			// the callback.
			Assert.False(new Adr6000SetupFileLoader().Load(path, file => called = true));
			Assert.False(called);
		}

		[Fact]
		public void PerformValidationReportsEachMissingPart()
		{
			var failures = new List<string>();
			// The handler records each message and returns false.
			ValidationFailureHandler collect = (sender, failure) => { failures.Add(failure.Message); return false; };

			var package = MakePackage();
			// Fails first because DeviceConfiguration stays empty until GenerateCfgFromStp fills
			// it, passes once it is filled, and fails again after StudyConfiguration is cleared;
			// the passing call adds no message, so exactly two are collected.
			Assert.False(package.PerformValidation(collect, null));
			package.GenerateCfgFromStp();
			Assert.True(package.PerformValidation(collect, null));
			package.StudyConfiguration = null;
			Assert.False(package.PerformValidation(collect, null));

			Assert.Equal(new[] { "Device configuration must be specified.", "Study configuration must be specified." }, failures);
		}

		[Fact]
		public void XmlElementRoundTripKeepsMarkupCharacters()
		{
			var original = MakePackage();
			// Filename is set to a full path, yet the copy holds only the file name.
			original.Filename = Path.Combine(_folder, "site.6000cfg");
			var element = original.ToXmlElement(new XmlDocument());

			var copy = (ADR6000ConfigurationPackage)new ADR6000ConfigurationPackage().FromXmlElement(element);

			Assert.Equal(original.Description, copy.Description);
			Assert.Equal(original.CreatedByPerson, copy.CreatedByPerson);
			Assert.Equal(original.CreatedBySoftware, copy.CreatedBySoftware);
			Assert.Equal("site.6000cfg", copy.Filename);
			Assert.Equal(Bytes(original.StudyConfiguration), Bytes(copy.StudyConfiguration));
		}

		[Fact]
		public void ChangedIsForwardedFromTheStudyConfiguration()
		{
			var package = new ADR6000ConfigurationPackage();
			var previous = MakeSetup(1);
			package.StudyConfiguration = previous;
			var names = new List<string>();
			package.Changed += (sender, e) => names.Add(e.Name);

			package.StudyConfiguration.SiteDetails.SiteId = "SITE00000002";
			package.StudyConfiguration = MakeSetup(2);
			// Once replaced, the previous setup is no longer forwarded, so this edit adds nothing:
			// only the first edit and the replacement itself are reported.
			previous.SiteDetails.SiteId = "SITE00000003";

			Assert.Equal(new[] { "StudyConfiguration.SiteDetails.SiteId", "StudyConfiguration" }, names);
		}
	}
}
