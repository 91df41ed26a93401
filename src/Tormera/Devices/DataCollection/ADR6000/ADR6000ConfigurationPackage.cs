using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using Antlr.StringTemplate;
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Tar;
using log4net;
using Tormera.Common;
using Tormera.Core;
using Tormera.Devices.DataCollection.ADR.ADR6000;
using Tormera.Devices.DataCollection.ADR.Setup;

namespace Tormera.Devices.DataCollection.ADR6000
{
	/// <summary>
	/// Contains all data necessary to uniquely identify each specific
	/// study type for a Tormera AWS configuration.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class ADR6000ConfigurationPackage : ICanValidate, IRaisesChanged, IXmlConvertible
	{
		private readonly ILog _logger = LogManager.GetLogger(typeof (ADR6000ConfigurationPackage));

		/// <summary>
		/// The object that contains the device-specific configuration
		/// or setup for the DataCollectionDevice.
		/// </summary>
		public string DeviceConfiguration { get; set; }

		/// <summary>
		/// The device's configuration template.
		/// </summary>
		public string DeviceConfigurationTemplate { get; set; }

		/// <summary>
		/// Object that contains the versions of all software necessary
		/// to run this study configuration.
		/// </summary>
		public string CreatedBySoftware { get; set; }

		private string _description = string.Empty;

		public string Description
		{
			get { return _description; }
			set { SetPropertyAndRaiseChangeEvent("Description", ref _description, value); }
		}

		/// <summary>
		/// Builds the event args from the old value before assigning, so handlers see the previous
		/// value. Args are created only when someone is subscribed, and the event is raised even
		/// when the value is unchanged.
		/// </summary>
		private void SetPropertyAndRaiseChangeEvent(string propertyName, ref string container, string value)
		{
			SettingChangeEventArgs e = null;
			// Reads the delegate once so the null check and the call use the same handler list.
			var handlers = Changed;
			if (handlers != null)
			{
				e = new SettingChangeEventArgs(propertyName, container);
			}

			container = value;

			if (handlers != null)
			{
				handlers(this, e);
			}
		}

		/// <summary>
		/// The person that created this study.
		/// </summary>
		public string CreatedByPerson { get; set; }

		/// <summary>
		/// This placeholder name is kept until a file name is assigned, read from a package or used
		/// to build a summary.
		/// </summary>
		private string _filename = "Never_Saved.6000cfg";

		/// <summary>
		/// The name of the configuration file from which this package was extracted.
		/// </summary>
		public string Filename {
			get
			{
				return _filename;
			}
			set
			{
				// Only the file name part is kept, so "C:\a\b.6000cfg" becomes "b.6000cfg".
				_filename = Path.GetFileName(value);
			}
		}

		private IAdrSetupFile _studyConfiguration;
		/// <summary>
		/// The object that contains the study configuration for the
		/// DataCollectionDevice.
		/// </summary>
		[TypeConverter(typeof(ExpandableObjectConverter))]
		public IAdrSetupFile StudyConfiguration
		{
			get
			{
				return _studyConfiguration;
			}
			set
			{
				// The previous configuration is captured before the swap so the Changed event can
				// carry it.
				IAdrSetupFile previousStudyConfig = _studyConfiguration;

				// Unhook from the old configuration first so it no longer forwards its changes
				// into this package.
				DetachConfigurationEventHandlers();
				_studyConfiguration = value;
				AttachConfigurationEventHandlers();

				OnChange("StudyConfiguration", previousStudyConfig);
			}
		}

		/// <summary>
		/// Default constructor.
		/// </summary>
		public ADR6000ConfigurationPackage()
		{
			DeviceConfiguration = String.Empty;
			DeviceConfigurationTemplate = ADR6000ConfigurationResource.ADR6000ConfigurationDefaultTemplate;
			CreatedBySoftware = String.Empty;
			CreatedByPerson = String.Empty;
			// SiteDetails with SiteId and StationNumber are created up front because both
			// templates read StudyConfiguration.SiteDetails.SiteId and StationNumber.
			_studyConfiguration = new ADRSetupFile();
			_studyConfiguration.CreateIfNotPresent(SetupFileBaseIdentifier.SiteDetails);
			_studyConfiguration.SiteDetails.CreateIfNotPresent(SiteSetting.SiteId);
			_studyConfiguration.SiteDetails.CreateIfNotPresent(SiteSetting.StationNumber);
			AttachConfigurationEventHandlers();
		}

		/// <summary>
		/// Validate the ADR6000ConfigurationPackage object.
		/// </summary>
		/// <param name="failureHandler">The method that will respond to any validation failures.</param>
		/// <param name="validationContext">The context for validation (not used by this implementation).</param>
		/// <returns> true if this package is valid, otherwise false.</returns>
		public bool PerformValidation(ValidationFailureHandler failureHandler, IContext validationContext)
		{
			bool valid = true;
			// A null handler falls back to stopping at the first error. Each later check runs only
			// while the last handler result was true.
			failureHandler = failureHandler ?? StandardValidationHandler.StopOnFirstError;

			if (_studyConfiguration == null)
			{
				valid = failureHandler(this, new ValidationFailure("", "Study configuration must be specified."));
			}

			if (valid)
			{
				if (String.IsNullOrEmpty(DeviceConfiguration))
				{
					valid = failureHandler(this, new ValidationFailure("", "Device configuration must be specified."));
				}
			}

			if (valid)
			{
				// The study configuration is validated only when it implements ICanValidate;
				// otherwise it counts as valid.
				var studyConfig = _studyConfiguration as ICanValidate;
				if (studyConfig != null)
				{
					valid = studyConfig.PerformValidation(failureHandler, null);
				}
			}

			return valid;
		}

		private void AttachConfigurationEventHandlers()
		{
			var raisesChanged = _studyConfiguration as IRaisesChanged;
			if (raisesChanged != null)
			{
				raisesChanged.Changed += StudyChanged;
			}
		}

		private void DetachConfigurationEventHandlers()
		{
			var raisesChanged = _studyConfiguration as IRaisesChanged;
			if (raisesChanged != null)
			{
				raisesChanged.Changed -= StudyChanged;
			}
		}

		private void StudyChanged(object sender, SettingChangeEventArgs e)
		{
			OnChange("StudyConfiguration", e);
		}

		/// <summary>
		/// Generates the XML configuration summary for the package.
		/// </summary>
		/// <returns>The configuration summary as text</returns>
		internal string GetConfigurationSummary(string fileName)
		{
			// This is set first so the template, which receives this package, sees the output file
			// name without its folder.
			_filename = Path.GetFileName(fileName);

			var group = new StringTemplateGroup(new StringReader(ADR6000ConfigurationResource.ADR6000ConfigurationDefaultTemplate));
			var template = group.GetInstanceOf("ConfigurationSummary");
			var confSummary = new XmlDocument();
			template.SetAttribute("Configuration", this);
			template.SetAttribute("SiteId", StudyConfiguration.SiteDetails.SiteId);
			template.SetAttribute("StationNumber", StudyConfiguration.SiteDetails.StationNumber);
			confSummary.InnerXml = template.ToString();
			// Normalize merges adjacent text nodes, and the appended newline makes the output end
			// with a line feed.
			confSummary.Normalize();
			var endLine = confSummary.CreateWhitespace("\n");
			confSummary.AppendChild(endLine);

			// Write the XmlDocument to a string
			var memStream = new MemoryStream();
			// The output is ASCII with tab indentation and \n line ends. The bytes are pure ASCII,
			// so decoding them as UTF-8 below gives the same text.
			var settings = new XmlWriterSettings {
				Encoding = Encoding.ASCII,
				NewLineChars = "\n",
				Indent = true,
				IndentChars = "\t",
				NewLineHandling = NewLineHandling.Replace,
			};
			var xmlWriter = XmlWriter.Create(memStream, settings);
			confSummary.Save(xmlWriter);
			return Encoding.UTF8.GetString(memStream.ToArray());
		}

		/// <summary>
		/// Hashes every file directly in the folder, one "hash *name" line each, sorted by name.
		/// </summary>
		internal static string GetSignatures(DirectoryInfo folder)
		{
			// ReSharper disable once UseObjectOrCollectionInitializer
			var filesignatures = new FileSignatureCollection(folder);
			return filesignatures.ToString();
		}

		public bool GenerateCfgFromStp()
		{
			try {

				// Create a temporary object to store computed values used by the
				// StringTemplate-based cnf builder.  This object is cleared and
				// recreated each time this method is called.
				var metadata = new ADR6000CfgMetadata();

				// Create new copies of the StringTemplateGroup and StringTemplate objects
				var group = new StringTemplateGroup(new StringReader(ADR6000ConfigurationResource.ADR6000ConfigurationDefaultTemplate));
				var template = group.GetInstanceOf("MainCnf");

				// Every listed array is treated as active. Convert.ToByte throws above 255, which
				// the catch below logs.
				var activeArrays = _studyConfiguration.ArraySettings.ArrayDetails.Count;

				// Set the active array count to the array count so that the simple
				// string template interface can be used.
				_studyConfiguration.ArraySettings.ActiveArrayCount = Convert.ToByte(activeArrays);

				// this is taken as the arrays to be actively handled by the recording software
				// there are boards on each end designed to be backup devices for others on this
				// unit or another unit.

				// calculate and store temporary values that will be necessary to
				// support cnf generation
				metadata.NumberOfDetectors = (activeArrays + 1) / 2;
				// Forward lanes get the larger half. For example, 5 arrays give 3 detectors, 3
				// forward, 2 reverse and LanesPadded "05"; 4 arrays give 2, 2, 2 and "04".
				metadata.LanesForward = (activeArrays + 1) / 2;
				metadata.LanesReverse = activeArrays - metadata.LanesForward;
				metadata.LanesPadded = String.Format("{0:D2}", activeArrays);

				// This needs LanesForward, which is set above.
				SetPivotPoints(activeArrays, metadata);

				// generate the channel parameters
				var s = new StringBuilder();
				var iterator = 0;
				// Emits one ttyS pair per two arrays, and always at least one pair. For example, 5
				// arrays give ttyS2/3, ttyS4/5 and ttyS6/7, while 0 or 1 array gives ttyS2/3 only.
				do
				{
					iterator += 2;
					s.AppendFormat(" /dev/ttyS{0},9600,7 /dev/ttyS{1},19200,a", iterator, iterator + 1);
				} while (iterator < (_studyConfiguration.ArraySettings.ActiveArrayCount));

				metadata.ChannelSetupParameters = s.ToString();

				// set up channel and lane metadata
				metadata.channels = new ChannelMetadata[metadata.NumberOfDetectors];
				for (var i = 0; i < metadata.NumberOfDetectors; i++)
				{
					var channel = new ChannelMetadata(i);
					// The second lane counts as used only while Channel + 1 is below the array
					// count.
					channel.SecondLaneUsed = channel.Channel + 1 < activeArrays;
					metadata.channels[i] = channel;
				}

				metadata.Lanes = new LaneMetadata[activeArrays];
				for (var i = 0; i < activeArrays; i++)
				{
					// Lane indexes are 1-based.
					var lane = new LaneMetadata { Index = i + 1 };
					metadata.Lanes[i] = lane;
				}

				metadata.Flows = new FlowMetadata[activeArrays * 2];
				for (var i = 0; i < (activeArrays * 2); i++)
				{
					// There are two flows per array, numbered from 1. The second argument pairs
					// them, so flows 1 and 2 give 1, and flows 3 and 4 give 2.
					var flow = new FlowMetadata(i + 1, (i + 2) / 2);
					metadata.Flows[i] = flow;
				}

				// Set attributes on `template` to calculated values.
				// These can be referenced in the placeholders that
				// are embeded in the template.
				template.SetAttribute("ActiveArrayCount", _studyConfiguration.ArraySettings.ActiveArrayCount);
				template.SetAttribute("SiteId", StudyConfiguration.SiteDetails.SiteId);
				template.SetAttribute("StationNumber", StudyConfiguration.SiteDetails.StationNumber);

				// Provide temporary metadata to the template for re-use in placeholder
				// expressions.
				template.SetAttribute("Metadata", metadata);

				// Allow logging of cnf generation errors
				template.ErrorListener = new LoggingErrorListener();

				// Rendering happens here, so template errors reach the listener set above. If
				// anything in this block throws, DeviceConfiguration keeps its previous value and
				// false is returned.
				DeviceConfiguration = template.ToString();

			} catch (Exception e) {

				// Generation is failing for some reason -- log the exception so
				// that we can review the stack trace.
				_logger.Error("Exception caught while generating ADR 6000 device configuration from ADR style setup file.", e);
				ExceptionHandler.SubmitExceptionToFogBugz(e, true);
				return false;
			}

			return true;
		}

		/// <summary>
		/// There is one pivot point per gap between adjacent arrays. For example, 5 arrays with 3
		/// forward lanes give 300, 300, 0, 300, and 4 arrays with 2 forward give 300, 0, 300. With
		/// 0 or 1 array, a single zero entry is still provided.
		/// </summary>
		private void SetPivotPoints(int activeArrays, ADR6000CfgMetadata metadata)
		{
			if (activeArrays > 1)
			{
				metadata.PivotPoints = new int[activeArrays - 1];
				for (var i = 0; i < metadata.PivotPoints.Length; i++)
				{
					// The PivotPoint between the last forward lane and
					// the first reverse lane is always 0.  And for the sake
					// of simplicity and clarity for the time being, the other
					// two are set to 300 in all cases.
					if ((i + 1) == metadata.LanesForward)
					{
						metadata.PivotPoints[i] = 0;
					}
					else
					{
						metadata.PivotPoints[i] = 300;
					}
				}
			}
			else
			{
				// The PivotPoint between the last forward lane and
				// the first reverse lane is always 0.
				metadata.PivotPoints = new int[1];
			}
		}

		public bool GenerateConfigurationPackage(string fileName)
		{
			// A fresh random temp folder is used per call and deleted once the archive is written.
			var tempFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(tempFolder);

			// Create the main.stp file and write the configuration to it
			var fileStream = new FileStream(Path.Combine(tempFolder, "main.stp"), FileMode.Create, FileAccess.Write);
			// The cast requires the study configuration to be the concrete ADRSetupFile.
			var setupFile = (ADRSetupFile)_studyConfiguration;
			// Stamps the creating assembly's version into the setup before it is written.
			setupFile.SetupDetails.FileCreator = Assembly.GetExecutingAssembly().GetInformationalVersionStringAssumingGitVersion();
			setupFile.Write(fileStream);
			fileStream.Close();

			// Generate the main.cnf text, write the cnf to the main.cnf file; no package is written
			// when generation fails.
			if (!GenerateCfgFromStp())
			{
				Directory.Delete(tempFolder, true);
				return false;
			}
			// DeviceConfiguration was just regenerated from the current setup. Characters outside
			// ASCII are written as '?'.
			fileStream = new FileStream(Path.Combine(tempFolder, "main.cnf"), FileMode.Create, FileAccess.Write);
			var buffer = Encoding.ASCII.GetBytes(DeviceConfiguration);
			fileStream.Write(buffer, 0, buffer.Length);
			fileStream.Close();

			// Generate the xml summary, write the summary to the file
			buffer = Encoding.ASCII.GetBytes(GetConfigurationSummary(fileName));
			fileStream = new FileStream(Path.Combine(tempFolder, "ConfigurationSummary.xml"), FileMode.Create, FileAccess.Write);
			fileStream.Write(buffer, 0, buffer.Length);
			fileStream.Close();

			// Calculate the md5sums.txt signatures for the files created so far, write
			// the signatures to the file.
			buffer = Encoding.ASCII.GetBytes(GetSignatures(new DirectoryInfo(tempFolder)));
			// md5sums.txt is created only after the other three files exist, so it lists exactly
			// those three and not itself.
			fileStream = new FileStream(Path.Combine(tempFolder, "md5sums.txt"), FileMode.Create, FileAccess.Write);
			fileStream.Write(buffer, 0, buffer.Length);
			fileStream.Close();

			// Create a new package file for output, compress it with gzip, and tar the
			// four files together under the temporary directory.
			using (var outFile = new FileStream(fileName, FileMode.Create, FileAccess.Write))
			{
				Stream gzoStream = new GZipOutputStream(outFile);
				// A blocking factor of 20 gives the usual 10240-byte tar records.
				var tarArchive = TarArchive.CreateOutputTarArchive(gzoStream, 20);
				// Entries judged to be text have their line ends translated on the way into the
				// archive.
				tarArchive.AsciiTranslate = true;

				// Entries are stored under flat names in the order summary, cnf, stp, md5sums.
				var tarEntry = GetEntryForFile(Path.Combine(tempFolder, "ConfigurationSummary.xml"));
				tarArchive.WriteEntry(tarEntry, false);

				tarEntry = GetEntryForFile(Path.Combine(tempFolder, "main.cnf"));
				tarArchive.WriteEntry(tarEntry, false);

				tarEntry = GetEntryForFile(Path.Combine(tempFolder, "main.stp"));
				tarArchive.WriteEntry(tarEntry, false);

				tarEntry = GetEntryForFile(Path.Combine(tempFolder, "md5sums.txt"));
				tarArchive.WriteEntry(tarEntry, false);

				// Closing the archive also finishes the gzip stream before the file is closed.
				tarArchive.Close();
				outFile.Close();
			}

			// Delete the contents of the temporary folder
			Directory.Delete(tempFolder, true);
			return true;
		}

		private static TarEntry GetEntryForFile(string fileName)
		{
			var tarEntry = TarEntry.CreateEntryFromFile(fileName);
			// Stores only the file name, so the temp folder path does not appear in the archive.
			tarEntry.Name = Path.GetFileName(fileName);
			return tarEntry;
		}

		/// <summary>
		/// Occurs when a configuration element is updated.
		/// </summary>
		public event EventHandler<SettingChangeEventArgs> Changed;

		///	<summary>
		/// Raises the Changed event for the specified setting, and
		/// provides the previous value as the EventArgs.
		///	</summary>
		///	<param name="s"> Name of property that changed. </param>
		///	<param name="previousValue"> Name of previous value of the property that changed. </param>
		private void OnChange(string s, object previousValue)
		{
			if (Changed != null)
			{
				Changed(this, new SettingChangeEventArgs(s, previousValue));
			}
		}

		/// <summary>
		/// Raises the Changed event for the specified setting.
		/// </summary>
		/// <param name="s"> Name of property that changed. </param>
		/// <param name="e"> Container for previous value of property that changed, and change registration status . </param>
		private void OnChange(string s, SettingChangeEventArgs e)
		{
			// Forwards a nested change to this package's subscribers, with the name prefixed
			// through PrependName.
			if (Changed != null)
			{
				Changed(this, e.PrependName(s));
			}
		}

		/// <summary>
		/// Reads the configuration from a gzipped stream.
		/// </summary>
		public bool ReadConfigurationPackage(Stream input)
		{
			// Generate a temporary folder name and create the folder
			var tempFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			// This stays false unless every step below completes.
			var readSuccessful = false;

			var gzIS = new GZipInputStream(input);
			var tarInputStream = new TarInputStream(gzIS);

			// Only end-of-stream, gzip and tar failures become a false result. Other exceptions
			// propagate after the finally block deletes the folder.
			try
			{
				Directory.CreateDirectory(tempFolder);
				ExtractEntries(tarInputStream, tempFolder);

				// Nothing is read from the package unless every hash listed in md5sums.txt
				// matches.
				if (SignaturesValid(tempFolder))
				{
					var doc = new XmlDocument();
					doc.Load(Path.Combine(tempFolder, "ConfigurationSummary.xml"));
					// The summary must carry ConfigurationVersion; a missing node throws rather
					// than returning false.
					var version = new Version(doc.SelectSingleNode("/ADR6000Configuration/ConfigurationVersion")
											.InnerText);
					if (FileVersionIsSupported(version))
					{
						CreatedByPerson = doc.SelectSingleNode("/ADR6000Configuration/CreatedByPerson").InnerText;
						CreatedBySoftware = doc.SelectSingleNode("/ADR6000Configuration/CreatedBySoftware").InnerText;
						// These fields are set directly, so no Changed event is raised and the
						// stored name is not reduced to a file name.
						_description = doc.SelectSingleNode("/ADR6000Configuration/Description").InnerText;
						_filename = doc.SelectSingleNode("/ADR6000Configuration/OriginalFileName").InnerText;

						// Extract the configuration file (main.cnf) and write the configuration to a string
						var cnfReader = new StreamReader(Path.Combine(tempFolder, "main.cnf"));
						DeviceConfiguration = cnfReader.ReadToEnd();
						cnfReader.Close();

						// Extract the ADR setup file (main.stp) and re-create the study configuration
						var file = new ADRSetupFile();
						using (var setupFileReader = new FileStream(Path.Combine(tempFolder, "main.stp"), FileMode.Open, FileAccess.Read))
							file.Read(setupFileReader, setupFileReader.Length);
						// Hooked as the StudyConfiguration setter does, without raising Changed.
						DetachConfigurationEventHandlers();
						_studyConfiguration = file;
						AttachConfigurationEventHandlers();

						readSuccessful = true;
					}
				}
			}
			catch (EndOfStreamException)
			{
			}
			catch (GZipException)
			{
			}
			catch (TarException)
			{
			}
			finally
			{
				Directory.Delete(tempFolder, true);
			}

			return readSuccessful;
		}

		private static void ExtractEntries(TarInputStream tarInput, string destinationFolder)
		{
			// The trailing separator makes the prefix test exact. With base "C:\t\ab\", a
			// destination in "C:\t\abc" does not pass.
			var basePath = Path.GetFullPath(destinationFolder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
			TarEntry entry;
			while ((entry = tarInput.GetNextEntry()) != null)
			{
				// Tar names use '/', which is converted before resolving so that GetFullPath
				// collapses ".." segments.
				var name = entry.Name.Replace('/', Path.DirectorySeparatorChar);
				var destination = Path.GetFullPath(Path.Combine(basePath, name));
				// An entry resolving outside the folder stops extraction with TarException, which
				// the reader turns into false.
				if (!(destination.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar).StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
				{
					throw new TarException("Entry is outside the target folder: " + entry.Name);
				}

				if (entry.IsDirectory)
				{
					Directory.CreateDirectory(destination);
					continue;
				}

				// Parent folders are created for nested entries.
				Directory.CreateDirectory(Path.GetDirectoryName(destination));
				using (var output = new FileStream(destination, FileMode.Create, FileAccess.Write))
				{
					tarInput.CopyEntryContents(output);
				}
			}
		}

		private static bool SignaturesValid(string tempPath)
		{
			var signaturesValid = true;
			// Matches "hash *name" or "hash  name" lines as written by FileSignatureCollection.
			// Lines that do not match are skipped.
			var signatureRegex = new Regex("(\\w+)\\s+[\\* ]([\\w\\.]+)");

			var signatures = new FileSignatureCollection(new DirectoryInfo(tempPath));
			using (var md5Sums = new StreamReader(Path.Combine(tempPath, "md5sums.txt")))
			{
				// Stops at the first missing or mismatched file.
				while (!md5Sums.EndOfStream && signaturesValid)
				{
					var line = md5Sums.ReadLine();
					if (line == null) continue;

					var match = signatureRegex.Match(line);
					if (match.Success)
					{
						var hash = match.Groups[1];
						var hashedFile = match.Groups[2];

						if (!signatures.ContainsKey(hashedFile.ToString()))
						{
							signaturesValid = false;
						}
						else
						{
							var fileSignature = signatures[hashedFile.ToString()];
							// The comparison is case-sensitive, and FileSignature produces
							// lowercase hex.
							if (fileSignature.HashValue != hash.ToString())
							{
								signaturesValid = false;
							}
						}
					}
				}
			}
			return signaturesValid;
		}

		private static bool FileVersionIsSupported(Version version)
		{
			// Only exactly 1.0.0 is accepted. Version.Equals compares all parts, so "1.0", whose
			// build is -1, is rejected.
			return version.Equals(new Version(1, 0, 0));
		}

		#region IXmlConvertible Members

		/// <summary>
		/// Unknown child elements are ignored, including the Version element that ToXmlElement
		/// writes. Only the Description setter raises Changed, and Filename is reduced to its file
		/// name.
		/// </summary>
		public object FromXmlElement(XmlElement element)
		{
			foreach (XmlNode node in element.ChildNodes)
			{
				var childElement = node as XmlElement;
				if (childElement != null)
					switch (childElement.Name)
					{
					case "CreatedByPerson": CreatedByPerson = childElement.InnerText;
						break;
					case "CreatedBySoftware": CreatedBySoftware = childElement.InnerText;
						break;
					case "Description": Description = childElement.InnerText;
						break;
					case "Filename": Filename= childElement.InnerText;
						break;
					case "ADRSetupFile":
						// An existing setup is updated in place; a new one is created only when
						// none exists.
						if (_studyConfiguration == null)
						{
							_studyConfiguration = new ADRSetupFile();
						}
						var file = _studyConfiguration as IXmlConvertible;
						if (file != null)
						{
							file.FromXmlElement(childElement);
						}
						break;
					}
			}

			return this;
		}

		public XmlElement ToXmlElement(XmlDocument document)
		{
			var element = document.CreateElement("ADR6000ConfigurationPackage");

			var version = document.CreateElement("Version");
			version.InnerText = new Version(1, 0, 0).ToString(3);
			element.AppendChild(version);

			var child = document.CreateElement("CreatedByPerson");
			child.InnerText = CreatedByPerson;
			element.AppendChild(child);

			child = document.CreateElement("CreatedBySoftware");
			child.InnerText = CreatedBySoftware;
			element.AppendChild(child);

			child = document.CreateElement("Description");
			child.InnerText = Description;
			element.AppendChild(child);

			child = document.CreateElement("Filename");
			child.InnerText = Filename;
			element.AppendChild(child);

			// The setup element is appended only when the study configuration supports XML
			// conversion.
			var xmlStudyConfiguration = StudyConfiguration as IXmlConvertible;
			if(xmlStudyConfiguration != null)
			{
				child = xmlStudyConfiguration.ToXmlElement(document);
				element.AppendChild(child);
			}

			return element;
		}

		#endregion
	}
}
