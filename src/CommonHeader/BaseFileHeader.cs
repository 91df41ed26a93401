using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using Tormera.Common;
using Tormera.Data.Binary;

namespace Tormera.Devices.DataCollection.ADR.CommonHeader {
	/// <summary>
	/// The version 2 file header data structure. This is the structure most used by ADR 5000 and ADR 6000
	/// systems and contains support for optional information blocks, which were unknown in other file versions.
	/// </summary>
	/// <remarks>
	/// The file header is not required to contain any optional fields and, although they
	/// are in practice always present, it is advised to check for their existance where possible.
	/// </remarks>
	[TypeConverter(typeof(GenericExpandableObjectConverter<BaseFileHeader>))]
	public class BaseFileHeader:IDataFile, IBinaryData, ICanValidate {

		// Version constants.
		private const int MinimumSupportedVersion=2;
		/// <summary>
		/// Reading rejects any version outside this range, so the minimum and maximum together set
		/// which files are accepted.
		/// </summary>
		private const int MaximumSupportedVersion=2;
		/// <summary>
		/// Write always emits this version, whatever version was read.
		/// </summary>
		private const int CurrentVersion=MaximumSupportedVersion;	// we write the most advanced supported version.

		// Length constants.
		private const int SerialLength=8;
		internal const int SiteLength=12;
		internal const int StationLength=12;

		// Instance data.
		private int _version;
		private bool _valid = false;
		private AdrRtc _start;
		private AdrRtc _end;
		private BYTEHexString _serial;
		private int _majorRev; // major revision of firmware.
		private int _minorRev; // minor revision of firmware.
		private StringField _stationId;
		private StringField _siteId;
		private WORDField _commId;
		private BYTEField _numArrays; // Number of arrays.
		private ExtensibleFlagField _infoFlags;
		private AdrLengthBlock[] _infoBlocks;

		/// <summary>
		/// Initializes this instance to a default, perform validation using the <see cref="Read(System.IO.Stream)"/> method
		/// to initialize this instance from data (such as from a data file).
		/// </summary>
		public BaseFileHeader() {
			_start=new AdrRtc();
			_end=new AdrRtc();
			_serial=new BYTEHexString(SerialLength);
			// Station and site IDs are fixed 12-character fields padded with '0'.
			_stationId=new StringField(StationLength,true,true){PaddingCharacter='0'};
			_siteId=new StringField(SiteLength,true,true){PaddingCharacter='0'};
			_commId=new WORDField();
			_numArrays=new BYTEField();
			_infoFlags=new ExtensibleFlagField(15);
			// Fifteen slots, one per optional block flag; an index is both a flag bit and a slot
			// here.
			_infoBlocks=new AdrLengthBlock[15];
			
			this.OriginalFileName=string.Empty;
		}


		/// <summary>
		/// Initializes this instance from a given stream containing the binary information.
		/// </summary>
		/// <param name="input">The input stream, which must support seeking.</param>
		public BaseFileHeader(Stream input) {
			Read(input);
		}



		/// <summary>
		/// Gets or sets the start time for the associated data file.
		/// </summary>
		/// <value>An <see cref="DateTime"/> instance.</value>
		public DateTime Started {
			get { return _start.Date;}
			set { 
				_start.Date=value;
			}
		}

		/// <summary>
		/// Gets or sets the end time for the associated data file.
		/// </summary>
		/// <value>An <see cref="DateTime"/> instance.</value>
 		public DateTime Finished {
			get { return _end.Date;}
			set {
				_end.Date=value;
			}
		}

		/// <summary>
		/// Gets or sets the serial number of the device that created the associated hardware.
		/// </summary>
		/// <value>A <see cref="string"/> containing the hex serial number.</value>
		[LocalizedCategoryAttribute(typeof(BaseFileHeader), "DeviceIdentificationCategory")]
		public string ESN {
			get { return _serial.Value;}
			set {
				_serial.Value=value;
			}
		}

		/// <summary>
		/// Gets or sets the firmware version of the device that created the associated file.
		/// </summary>
		/// <value>A dotted decimal version number, e.g. 2.00.</value>
		[LocalizedCategoryAttribute(typeof(BaseFileHeader), "DeviceIdentificationCategory"),
		 ReadOnly(true)
		]
		public string FirmwareVersion {
			get { 
				// Both parts are printed in hex, the minor part as two digits, so major 2 and
				// minor 0 give "2.00".
				return(string.Format(CultureInfo.CurrentUICulture,"{0:X}.{1:X2}",_majorRev,_minorRev));

			}
			set {
				ValidateParameter.IsNotNull(() => value, BaseFileHeaderText.FirmwareVersionNullNotAllowed);


				// break up taking into account ".".
				int dotpos=value.IndexOf(".",0,StringComparison.Ordinal);
				// Parsed as hex, as the getter prints it, so "2.10" is shown back as "2.10".
				_majorRev=int.Parse(value.Substring(0,dotpos),NumberStyles.HexNumber,CultureInfo.CurrentUICulture);
				_minorRev=int.Parse(value.Substring(dotpos+1),NumberStyles.HexNumber,CultureInfo.CurrentUICulture);
			}
		}


		/// <summary>
		/// Get the firmware version as a single number, useful for comparisons.
		/// </summary>
		protected int FirmwareVersionNumeric {
			get {
				// Major shifted by one byte, so 2.01 gives 513 and ordering follows major first,
				// then minor.
				return (_majorRev * 256) + _minorRev;
			}
		}

		/// <summary>
		/// Gets or sets the comms ID of the device that created the associated data file.
		/// </summary>
		/// <value>Device's existing comms ID.</value>
		[LocalizedCategoryAttribute(typeof(BaseFileHeader), "DeviceIdentificationCategory")]
		public int CommID {
			get { return _commId.Value;}
			set {
				_commId.Value=value;
			}
		}

		/// <summary>
		/// Gets or sets the SITE ID of the device that created the associated data file.
		/// </summary>
		/// <value>Device's existing site ID.</value>
		[LocalizedCategoryAttribute(typeof(BaseFileHeader), "DeviceIdentificationCategory")]
		public string SiteID {
			get { return _siteId.Value;}
			set {
				_siteId.Value=value;
			}
		}

		/// <summary>
		/// Gets or sets the station ID of the device that created the associated data file.
		/// </summary>
		/// <value>Device's station ID.</value>
		[LocalizedCategoryAttribute(typeof(BaseFileHeader), "DeviceIdentificationCategory")]
		public string StationID {
			get { return _stationId.Value;}
			set {
				_stationId.Value=value;
			}
		}


		/// <summary>
		/// Gets or sets the number of arrays in the system during this datfile.
		/// </summary>
		/// <value>Number of arrays in this dat-file.</value>
		public int NumberOfArrays {
			get { return _numArrays.Val;}
			set {
				_numArrays.Val=(byte) value;
			}
		}

		/// <summary>
		/// Gets the number of optional information segments added to the system (note: does not include trailing non-existant data).
		/// </summary>
		/// <value>The optional data upper bound.</value>
		[Browsable(false)]
		public int OptionalDataUpperBound {
			get { return _infoFlags.UpperBound;}
		}

		/// <summary>
		/// Check whether a optional block is present 
		/// </summary>
		/// <param name="index">The index.</param>
		/// <returns></returns>
		public bool OptionalDataPresent(OptionalBaseFileData index) {
			try {
				// An index the flag field does not hold counts as absent rather than an error.
				return (_infoFlags[(int)index]);
			} catch (IndexOutOfRangeException) {
				return false;
			}
		}

		/// <summary>
		/// Get access to an optional data block type.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <returns></returns>
		public AdrLengthBlock OptionalDataBlock(OptionalBaseFileData index) {
			AdrLengthBlock result=null;
			// The slot is returned only while its flag is set, so a stale block behind a cleared
			// flag is never returned.
			if (OptionalDataPresent(index)) {
				result=_infoBlocks[(int)index];
			}
			return (result);
		}

		/// <summary>
		/// Add an optional data block.
		/// </summary>
		/// <exception cref="T:System.ArgumentException">UnsupportedOptionalBlock</exception>
		/// <param name="index">The index.</param>
		/// <returns></returns>
		public AdrLengthBlock AddOptionalDataBlock(OptionalBaseFileData index) {
			AdrLengthBlock block;
			// Each type gets the block class its typed getter casts to; an index with no block
			// class (SensorToArrayMapping) gets a plain length block. An existing block at the
			// index is replaced.
			switch (index) {
				case OptionalBaseFileData.SensorIDInfo:
                    block = new ADRSensorIDBlock();
					break;
				case OptionalBaseFileData.SensorSensitivityAndDebounce:
                    block = new ADRSensitivityBlock();
					break;
				case OptionalBaseFileData.SensorBoardsFitted:
                    block = new ADRSensorBoardBlock(); //Obsolete in file version > 1.
					break;
				case OptionalBaseFileData.SensorArrayInfo:
                    block = new ADRSensorArrayBlock();
					break;
				case OptionalBaseFileData.LocationInfo:
					block=new GPSBlock();
					break;
				case OptionalBaseFileData.AdditionalFileInfo:
					block=new AdrFileInfoBlock();
					break;
				case OptionalBaseFileData.RecorderEquipment:
					block=new ADREquipmentInfoBlock();
					break;
				case OptionalBaseFileData.EnhancedArrayInfo:
					block=new AdrEnhancedArrayBlock();
					break;
				case OptionalBaseFileData.EnhancedSensorInfo:
					block=new ADREnhancedSensorBlock();
					break;
				case OptionalBaseFileData.AdditionalSettings:
					block=new AdrEnhancedSettingsBlock();
					break;
				case OptionalBaseFileData.FileAllocation:
					block=new ADRFileAllocationBlock();
					break;
				case OptionalBaseFileData.LastReboot:
					block=new ADRLastRebootBlock();
					break;
				case OptionalBaseFileData.HardwareMonitoring:
					block=new ADRHardwareMonitorBlock();
					break;
				case OptionalBaseFileData.ViolationLimits:
					block=new ADRViolationBlock();
					break;
				default: // anything else - put a default pkrlengthblock in there
					block=new AdrLengthBlock();
					break;
			}
			_infoFlags[(int)index]=true;
			_infoBlocks[(int)index]=block;
			return block;
		}


        /// <summary>
        /// Add an optional data block, or update existing value.
        /// </summary>
        /// <param name="block">The block.</param>
        /// <exception cref="ArgumentException">UnsupportedOptionalBlock</exception>
		private void AddOrUpdateOptionalDataBlock(AdrLengthBlock block) {
			int index=-1;
			if (block == null) return;
			// Only the enhanced and basic array blocks can be set this way; any other type throws.
			if (block is AdrEnhancedArrayBlock) {
				index=(int) OptionalBaseFileData.EnhancedArrayInfo;
			}
            if (block is ADRSensorArrayBlock) {
                index = (int)OptionalBaseFileData.SensorArrayInfo;
			}

            if (index < 0) {
				throw new ArgumentException(BaseFileHeaderText.UnsupportedOptionalBlock);
			}
			_infoFlags[index]=true;
			_infoBlocks[index]=block;
		}

        /// <summary>
        /// Gets the location information insofar as it is available, may return <b>null</b>if this is not provided.
        /// </summary>
        /// <value>The location information.</value>
		[TypeConverter(typeof(GenericExpandableObjectConverter<GPSBlock>))]
		public GPSBlock LocationInfo {
			// Null when the location flag is clear; the cast throws if the slot holds a block of
			// another type.
			get { return ((GPSBlock) OptionalDataBlock(OptionalBaseFileData.LocationInfo));}
		}

        /// <summary>
        /// Obtain anf modifhy the additional file information provided by ADR 6000 files.
        /// </summary>
        /// <value>The additional file information block.</value>
		[TypeConverter(typeof(GenericExpandableObjectConverter<AdrFileInfoBlock>))]
		public AdrFileInfoBlock FileInformation {
			get { return (AdrFileInfoBlock) OptionalDataBlock(OptionalBaseFileData.AdditionalFileInfo);}
		}


        /// <summary>
        /// Gets the equipment information.
        /// </summary>
        /// <value>The equipment information.</value>
		[TypeConverter(typeof(GenericExpandableObjectConverter<ADREquipmentInfoBlock>))]
        public ADREquipmentInfoBlock EquipmentInfo {
            get { return (ADREquipmentInfoBlock)OptionalDataBlock(OptionalBaseFileData.RecorderEquipment); }
		}

        /// <summary>
        /// Obtains the basic array information, includes information about the types of all sensors in the system. Superseded by <see cref="ArrayInfo"/>.
        /// </summary>
        /// <value>The basic array information.</value>
		[TypeConverter(typeof(GenericExpandableObjectConverter<ADRSensorArrayBlock>))]
        public ADRSensorArrayBlock BasicArrayInfo {
            get { return (ADRSensorArrayBlock)OptionalDataBlock(OptionalBaseFileData.SensorArrayInfo); }
			set {
				AddOrUpdateOptionalDataBlock(value);
			}
		}

		/// <summary>
		/// Obtains the enhanced array information, includes information about the types of all sensors in the system.
		/// Superceeds <see cref="BasicArrayInfo"/>, which is included for backwards compatability.
		/// </summary>
		/// <value>The enhanced array info.</value>
		[TypeConverter(typeof(GenericExpandableObjectConverter<AdrEnhancedArrayBlock>))]
		public AdrEnhancedArrayBlock ArrayInfo {
			// Setting replaces any existing enhanced array block and sets its flag.
			get { return ((AdrEnhancedArrayBlock) OptionalDataBlock(OptionalBaseFileData.EnhancedArrayInfo));}
			set { 
				AddOrUpdateOptionalDataBlock(value);
			}
		}

		/// <summary>
		/// Gets the sensor info, including specific sensor type, characteristics, sensitivity, debounce time etc.
		/// </summary>
		/// <value>Sensor info.</value>
		[TypeConverter(typeof(GenericExpandableObjectConverter<ADREnhancedSensorBlock>))]
		public ADREnhancedSensorBlock SensorInfo {
			get {
                return ((ADREnhancedSensorBlock)OptionalDataBlock(OptionalBaseFileData.EnhancedSensorInfo));
            }
		}


        /// <summary>
        /// Gets additional settings which can be stored in the file header.
        /// </summary>
        /// <value>The additional settings block.</value>
		[TypeConverter(typeof(GenericExpandableObjectConverter<AdrEnhancedSettingsBlock>))]
        public AdrEnhancedSettingsBlock AdditionalSettings {
            get { return (AdrEnhancedSettingsBlock)OptionalDataBlock(OptionalBaseFileData.AdditionalSettings); }
		}

		/// <summary>
		/// Gets the allocation of file space in the device that created this file.
		/// </summary>
		/// <value>A <see cref="ADRFileAllocationBlock"/> instance.</value>
		[TypeConverter(typeof(GenericExpandableObjectConverter<ADRFileAllocationBlock>))]
		public ADRFileAllocationBlock FileAllocation {
			get { return ((ADRFileAllocationBlock) OptionalDataBlock(OptionalBaseFileData.FileAllocation));}
		}

		/// <summary>
		/// Gets the last time the device that created this file was rebooted.
		/// </summary>
		/// <value>A <see cref="ADRLastRebootBlock"/> instance.</value>
		[TypeConverter(typeof(GenericExpandableObjectConverter<ADRLastRebootBlock>))]
		public ADRLastRebootBlock LastRebootInfo {
			get { return ((ADRLastRebootBlock) OptionalDataBlock(OptionalBaseFileData.LastReboot));}
		}

		/// <summary>
		/// Gets information about the state of various data conditions ( battery level, temperature, power supply ) monitored by the device.
		/// </summary>
		/// <value>A <see cref="ADRHardwareMonitorBlock"/> instance.</value>
		[TypeConverter(typeof(GenericExpandableObjectConverter<ADRHardwareMonitorBlock>))]
		public ADRHardwareMonitorBlock HardwareMonitoring {
			get { return ((ADRHardwareMonitorBlock) OptionalDataBlock(OptionalBaseFileData.HardwareMonitoring));}
		}

		/// <summary>
		/// Gets the violation levels ( for alert pages ) used on the device when this file was collected.
		/// </summary>
		/// <value>A <see cref="ADRViolationBlock"/> instance.</value>
		[TypeConverter(typeof(GenericExpandableObjectConverter<ADRViolationBlock>))]
		public ADRViolationBlock ViolationLimits {
			get { return ((ADRViolationBlock) OptionalDataBlock(OptionalBaseFileData.ViolationLimits));}
		}

		#region IDataFile Members

		public string OriginalFileName { get; private set; }

		#endregion

		public override string ToString() {
			StringWriter stringout=new StringWriter(CultureInfo.CurrentUICulture);
			stringout.WriteLine(BaseFileHeaderText.BasicFileHeader);
			stringout.WriteLine("{0} {1}",BaseFileHeaderText.VersionNumber,CurrentVersion);
			stringout.WriteLine("{0} {2} {1:HH:mm:ss}",BaseFileHeaderText.StartAt,Started,Started.ToString(Tormera.Common.Properties.Settings.Default.DateFormat));
			stringout.WriteLine("{0} {2} {1:HH:mm:ss}",BaseFileHeaderText.EndAt,Finished,Finished.ToString(Tormera.Common.Properties.Settings.Default.DateFormat));
			stringout.WriteLine("{0}: {1}",BaseFileHeaderText.SerialNumber,ESN);
			stringout.WriteLine("{0}: {1}",BaseFileHeaderText.FirmwareVersion,FirmwareVersion);
			stringout.WriteLine("{0}: {1}",BaseFileHeaderText.CommsID,CommID);
			stringout.WriteLine("{0}: {1}",BaseFileHeaderText.SiteID,SiteID);
			stringout.WriteLine("{0}: {1}",BaseFileHeaderText.StationNumber,StationID);
			stringout.WriteLine("{0}: {1}",BaseFileHeaderText.Arrays,NumberOfArrays);

			// The loop includes UpperBound. Flags above 14 have no named block type and are
			// labelled as unknown.
			for (int i=0;i<=_infoFlags.UpperBound;i++) {
				if (_infoFlags[i]) {
					if (i > (int)OptionalBaseFileData.ViolationLimits) {
						stringout.WriteLine("{0} {1}",BaseFileHeaderText.UnknownBlockID,i);
					}
					stringout.Write(_infoBlocks[i]);
				}
			} 
			return (stringout.ToString());
		}


		/// <summary>
		/// Reads the binary data from the specified stream.
		/// </summary>
		/// <param name="input">The input stream.</param>
        /// <exception cref="IOException">UnsupportedFileVersion</exception>
        /// <exception cref="FatalFileReaderException">File header appears to be corrupt.</exception>
		public void Read(Stream input) {
			// The header stays invalid unless reading reaches the end without a fatal error.
			_valid = false;
			ValidateParameter.IsNotNull(() => input);

			this.OriginalFileName = input.GetFileNameFromStreamIfAvailable();

			// The first byte must be 0xFF; anything else, including end of stream (-1), is treated
			// as a corrupt header.
			if(input.ReadByte() == 0xff) {
				_version=input.ReadByte();
				if( _version<MinimumSupportedVersion || _version>MaximumSupportedVersion) {
					throw new IOException(Tormera.Devices.DataCollection.ADR.Properties.Resources.UnsupportedFileVersion);
				}

				// If we're here, then the version is supported..
				_start=new AdrRtc(input);
				_end=new AdrRtc(input);
				_serial=new BYTEHexString(input,SerialLength);
				_minorRev=input.ReadByte();
				_majorRev=input.ReadByte();
				_commId=new WORDField();
				_commId.Read(input);
				_stationId=new StringField(input,StationLength,true,true){PaddingCharacter='0'};
				_siteId=new StringField(input,SiteLength,true,true){PaddingCharacter='0'};
				_numArrays=new BYTEField();
				_numArrays.Read(input);
				// Reading may raise UpperBound to cover every flag byte present, so files with
				// more flag bytes still parse.
				_infoFlags=new ExtensibleFlagField(15); //There are only 15 optional blocks.
				_infoFlags.Read(input);
				// One slot per flag index, UpperBound included.
				_infoBlocks=new AdrLengthBlock[_infoFlags.UpperBound+1];

				// Set before the loop, so an optional block that fails to read leaves the header
				// invalid.
				_valid = true;
				//Now, read all of the remaining stuff in.
				for (int blockbit=0;blockbit<=_infoFlags.UpperBound;blockbit++) {
					OptionalBaseFileData blocktype=(OptionalBaseFileData) blockbit;
					try {
						if (OptionalDataPresent(blocktype)) {
							_infoBlocks[blockbit]=ReadOptionalBlock(input,blocktype);
						}
					} catch (IOException) {
						// if it's an IO exception, the file may be ok, but we don't handle the
						// current optional stream correctly. Its flag is cleared, as its slot
						// stays empty.
						_valid=false;
						_infoFlags[blockbit]=false;
					}
				}
			} else {
				throw new FatalFileReaderException("File header appears to be corrupt.");
			}
		}

		/// <summary>
		/// Reads an optional data block from a stream, identified by an index type.
		/// </summary>
		/// <param name="input">The input stream containing the block data.</param>
		/// <param name="index">The index identifying the block.</param>
		/// <returns>A <see cref="AdrLengthBlock"/> instance.</returns>
        private static AdrLengthBlock ReadOptionalBlock(Stream input, OptionalBaseFileData index) {
            AdrLengthBlock datablock;
            switch (index) {
                case OptionalBaseFileData.SensorIDInfo:
                    datablock = new ADRSensorIDBlock(input);
                    break; //Obsolete in file version > 1.
                case OptionalBaseFileData.SensorSensitivityAndDebounce:
                    datablock = new ADRSensitivityBlock(input);
                    break;
                case OptionalBaseFileData.SensorBoardsFitted:
                    datablock = new ADRSensorBoardBlock(input);
                    break; //Obsolete in file version > 1.
                case OptionalBaseFileData.SensorArrayInfo:
                    datablock = new ADRSensorArrayBlock(input);
                    break;
                case OptionalBaseFileData.LocationInfo:
                    datablock = new GPSBlock(input);
                    break;
                case OptionalBaseFileData.AdditionalFileInfo:
                    datablock = new AdrFileInfoBlock(input);
                    break;
                case OptionalBaseFileData.RecorderEquipment:
                    datablock = new ADREquipmentInfoBlock(input);
                    break; //ADR6000
                case OptionalBaseFileData.EnhancedArrayInfo:
                    datablock = new AdrEnhancedArrayBlock(input);
                    break;
                case OptionalBaseFileData.EnhancedSensorInfo:
                    datablock = new ADREnhancedSensorBlock(input);
                    break;
                case OptionalBaseFileData.AdditionalSettings:
					datablock=new AdrEnhancedSettingsBlock(input);
					break;	// ADR6000
				case OptionalBaseFileData.FileAllocation:
					datablock=new ADRFileAllocationBlock(input);
					break;	// ADR6000
				case OptionalBaseFileData.LastReboot:
					datablock=new ADRLastRebootBlock(input);
					break; // ADR6000
				case OptionalBaseFileData.HardwareMonitoring:
					datablock=new ADRHardwareMonitorBlock(input);
					break;	// ADR6000
				case OptionalBaseFileData.ViolationLimits:
					datablock=new ADRViolationBlock(input);
					break;	// ADR6000
				// An unknown index still consumes its bytes as a plain length block, so later
				// blocks stay aligned.
				default: // anything else - put a default pkrlengthblock in there
					datablock=new AdrLengthBlock(input);
					break;
			}
			return (datablock);
		}


		/// <summary>
		/// Writes the binary form to a stream.
		/// </summary>
		/// <param name="output">The output stream.</param>
		/// <returns></returns>
		public bool Write(Stream output) {
			ValidateParameter.IsNotNull(() => output,BaseFileHeaderText.outputNullNotAllowed);
			
			output.WriteByte(0xff);
			output.WriteByte(CurrentVersion);
			_start.Write(output);
			_end.Write(output);
			_serial.Write(output);
			output.WriteByte((byte)_minorRev);
			output.WriteByte((byte)_majorRev);
			_commId.Write(output);
			_stationId.Write(output);
			_siteId.Write(output);
			_numArrays.Write(output);
			_infoFlags.Write(output);
			// Blocks must go out in the same ascending bit order that Read expects.
			for (int i=0;i<=_infoFlags.UpperBound;i++) {
				if (_infoFlags[i]) {
					_infoBlocks[i].Write(output);
				}
			}
			return (true);
		}

		#region ICanValidate Members

		public virtual bool PerformValidation(ValidationFailureHandler failureHandler, IContext validationContext) {
			ValidateParameter.IsNotNull(() => failureHandler);
			
			// A header that failed to read is invalid without consulting the handler.
			bool returnvalue = _valid;
			if(returnvalue) {
				// Valid range is 1 to 64 arrays; the handler's return value becomes the result.
				if (this.NumberOfArrays < 1 || this.NumberOfArrays > 64) {
					returnvalue = failureHandler(this, new ValidationFailure("BadArrayCount", "Number of arrays out of range. (Value was " + this.NumberOfArrays + ". Should be between 1 and 64)", ValidationFailureSeverity.Severe));
				}
			}

			return returnvalue;
		}

		public void PopulateContextFromFile(IContext context) {
			if (context == null) throw new ArgumentNullException("context");

			context.SetValue("File",OriginalFileName);
			context.SetValue("DeviceId1",this.SiteID);
			context.SetValue("DeviceId2",this.StationID);
			context.SetValue("DateStarted",this.Started);				         
			context.SetValue("ESN", this.ESN);		
			context.SetValue("FileType",GetFileType());
		}

		protected virtual DataFileType GetFileType() {
			// Without the additional file info block the type falls back to Other.
			return OptionalDataPresent(OptionalBaseFileData.AdditionalFileInfo) ? this.FileInformation.FileType : Tormera.Common.DataFileType.Other;
		}

		#endregion


		/// <summary>
		/// Number of flows in the system.
		/// </summary>
		/// <returns></returns>
        public int GetNumberOfFlowsInSystem() {
            // Throws if the basic array block is absent, since BasicArrayInfo then returns null.
            return BasicArrayInfo.Entries.Sum(e => SensorArray.GetFlowCount(e));
        } 
	}
}
