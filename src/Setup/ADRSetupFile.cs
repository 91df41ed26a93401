using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using Tormera.Data.Binary;
using Tormera.Data.Settings;

namespace Tormera.Devices.DataCollection.ADR.Setup
{
	///<summary>
	/// A type that represents an ADR Setup file.
	///</summary>
	[TypeConverter( typeof( GenericExpandableObjectConverter<IAdrSetupFile> ) )]
	public class ADRSetupFile : SetupObjectCollection<SetupFileBaseIdentifier>, IAdrSetupFile
	{
		///<summary>
		/// Basic information describing this file.
		///<seealso cref="SetupFileInformation"/>
		///</summary>
		[TypeConverter( typeof( GenericExpandableObjectConverter<SetupFileInformation> ) )]
		public SetupFileInformation SetupDetails
		{
			get
			{
				// The as-cast yields null when the stored block is not a SetupFileInformation.
				// Every property below follows the same rule with its own type.
				return this[SetupFileBaseIdentifier.SetupFileInformation] as SetupFileInformation;
			}
		}

		///<summary>
		/// Settings controlling how binned data should be recorded.
		///<seealso cref="BinnedDataSetup"/>
		///</summary>
		[TypeConverter( typeof( GenericExpandableObjectConverter<BinnedDataSetup> ) )]
		[Editor( typeof(NullableTypeEditor), typeof( UITypeEditor ) )]
		public BinnedDataSetup BinnedData
		{
			get
			{
				return this[SetupFileBaseIdentifier.BinnedData] as BinnedDataSetup;
			}			
		}
	
		///<summary>
		/// Settings controlling vehicle recognition and processing.
		///<seealso cref="PVRSettings"/>
		///</summary>
		[TypeConverter( typeof( GenericExpandableObjectConverter<PVRSettings> ) )]
		[Editor( typeof(NullableTypeEditor), typeof( UITypeEditor ) )]
		public PVRSettings PerVehicleData
		{
			get
			{
				return this[SetupFileBaseIdentifier.PerVehicleData] as PVRSettings;
			}			
		}

		///<summary>
		/// Settings controlling capture of data during specific events and traffic conditions.
		///</summary>
		[TypeConverter( typeof( GenericExpandableObjectConverter<AdrObjectBlock> ) )]
		[Editor( typeof(NullableTypeEditor), typeof( UITypeEditor ) )]
		public AdrObjectBlock EventDataRecording
		{
			get
			{
				// EventData, LogData, FilingSystem, Firmware and Operational have no case in
				// GetSetupObject, so whatever block they hold comes from base.GetSetupObject.
				return this[SetupFileBaseIdentifier.EventData] as AdrObjectBlock;
			}
		}

		///<summary>
		/// Settings controlling long term capture of data.
		///</summary>
		[TypeConverter( typeof( GenericExpandableObjectConverter<AdrObjectBlock> ) )]
		[Editor( typeof(NullableTypeEditor), typeof( UITypeEditor ) )]
		public AdrObjectBlock LogDataRecording
		{
			get
			{
				return this[SetupFileBaseIdentifier.LogData] as AdrObjectBlock;
			}
		}

		///<summary>
		/// Settings controlling site-specific data collection and recording.
		///</summary>
		[TypeConverter( typeof( GenericExpandableObjectConverter<SiteSettings> ) )]
		[Editor( typeof(NullableTypeEditor), typeof( UITypeEditor ) )]
		public ISiteSettings SiteDetails
		{
			get
			{
				return this[SetupFileBaseIdentifier.SiteDetails] as ISiteSettings;
			}
		}

		///<summary>
		/// Settings controlling the setup of each individual sensor.
		///</summary>
		[TypeConverter( typeof( GenericExpandableObjectConverter<ArraySettings> ) )]
		[Editor( typeof(NullableTypeEditor), typeof( UITypeEditor ) )]
		public IArraySettings ArraySettings
		{
			get
			{
				return this[SetupFileBaseIdentifier.ArraySettings] as IArraySettings;
			}
		}

		///<summary>
		/// Settings controlling the recorder during service intervals.
		///</summary>
		[TypeConverter( typeof( GenericExpandableObjectConverter<RecorderSettings> ) )]
		[Editor( typeof(NullableTypeEditor), typeof( UITypeEditor ) )]
		public IRecorderSettings RecorderData
		{
			get
			{
				return this[SetupFileBaseIdentifier.RecorderData] as IRecorderSettings;
			}
		}

		/// <summary>
		/// Settings controlling how files are to be managed and stored on the device.
		/// </summary>
		[TypeConverter( typeof( GenericExpandableObjectConverter<AdrObjectBlock> ) )]
		[Editor( typeof(NullableTypeEditor), typeof( UITypeEditor ) )]
		public AdrObjectBlock FilingSystem
		{
			get
			{
				return this[SetupFileBaseIdentifier.FilingSystem] as AdrObjectBlock;
			}
		}
		/// <summary>
		/// Settings related to the physical characteristics of a sensor.
		/// </summary>
		[TypeConverter( typeof( GenericExpandableObjectConverter<SensorBlock> ) )]
		[Editor( typeof(NullableTypeEditor), typeof( UITypeEditor ) )]
		public SensorBlock Sensor
		{
			get
			{
				return this[SetupFileBaseIdentifier.Sensor] as SensorBlock;
			}
		}
		/// <summary>
		/// Describes unit firmware upgrade details, and previous upgrades, when available.
		/// </summary>
		[TypeConverter( typeof( GenericExpandableObjectConverter<AdrObjectBlock> ) )]
		[Editor( typeof(NullableTypeEditor), typeof( UITypeEditor ) )]
		public AdrObjectBlock Firmware
		{
			get
			{
				return this[SetupFileBaseIdentifier.Firmware] as AdrObjectBlock;
			}
		}
		/// <summary>
		/// Settings related to operations such as reset, erase, firmware upgrade, etc.
		/// </summary>
		[TypeConverter( typeof( GenericExpandableObjectConverter<AdrObjectBlock> ) )]
		[Editor( typeof(NullableTypeEditor), typeof( UITypeEditor ) )]
		public TriggerSettings TriggerOperations
		{
			get
			{
				return this[SetupFileBaseIdentifier.TriggerOperations] as TriggerSettings;
			}
		}
		/// <summary>
		/// Settings related to the configuration of user classification assignments.
		/// </summary>		
		[TypeConverter( typeof( GenericExpandableObjectConverter<AdrObjectBlock> ) )]
		[Editor( typeof(NullableTypeEditor), typeof( UITypeEditor ) )]
		public ClassTreeSettings Classification
		{
			get
			{
				return this[SetupFileBaseIdentifier.Classification] as ClassTreeSettings;
			}
		}
		/// <summary>
		/// Settings related to the global configuration of sensors and the interaction between flows and roadway zones.
		/// </summary>
		[TypeConverter( typeof( GenericExpandableObjectConverter<AdrObjectBlock> ) )]
		[Editor( typeof(NullableTypeEditor), typeof( UITypeEditor ) )]
		public AdrObjectBlock Operational
		{
			get
			{
				return this[SetupFileBaseIdentifier.Operational] as AdrObjectBlock;
			}
		}

		/// <summary>
		/// Gets or sets the original name of the setup file this was loaded from.
		/// </summary>
		/// <value>The name of the file.</value>
		public string OriginalFileName { get; internal set; }

		/// <summary>
		/// Initialize an ADR setup file from a nominal default configuration.
		/// </summary>
		public ADRSetupFile()
		{
			// Starts as an empty string rather than null. Only this assembly can set it.
			OriginalFileName = string.Empty;
		}

		/// <summary>
		/// Given a setup file identifier, return an appropriate setup object to manage that object.
		/// </summary>
		/// <param name="blockId">An identifier from the <see cref="SetupFileBaseIdentifier"/> enumeration.</param>
		/// <exception cref="UnknownSetupFileIdentifierException">The <paramref name="blockId"/> was not one understood by this type.</exception>
		/// <exception cref="FatalFileReaderException">Setup information was requested, but no setup information block was present in this file as it should be.</exception>
		/// <returns>An object capable of identifying and manipulating a block in a setup file without having type-specific information.</returns>
		protected internal override IAdrObjectBlock GetSetupObject( SetupFileBaseIdentifier blockId )
		{
			IAdrObjectBlock newObject;

			// Each typed block created here must match the cast in its property. Otherwise the
			// property yields null even when the block is present.
			switch( blockId )
			{
				case SetupFileBaseIdentifier.SetupFileInformation:
					newObject = new SetupFileInformation();
					break;
				case SetupFileBaseIdentifier.BinnedData:
					newObject = new BinnedDataSetup();
					break;
				case SetupFileBaseIdentifier.PerVehicleData:
					newObject = new PVRSettings();
					break;
				case SetupFileBaseIdentifier.SiteDetails:
					newObject = new SiteSettings();
					break;
				case SetupFileBaseIdentifier.ArraySettings:
					newObject = new ArraySettings();
					break;
				case SetupFileBaseIdentifier.RecorderData:
					newObject = new RecorderSettings();
					break;
				case SetupFileBaseIdentifier.Sensor:
					newObject = new SensorBlock();
					break;
				case SetupFileBaseIdentifier.TriggerOperations:
					newObject = new TriggerSettings();
					break;
				case SetupFileBaseIdentifier.Classification:
					newObject = new ClassTreeSettings();
					break;
				default:
					// SetupFileInformation has its own case, so the first test always holds here.
					// Blocks without a typed class are refused until setup information exists,
					// while typed blocks such as ArraySettings are accepted before it.
					if ( blockId != SetupFileBaseIdentifier.SetupFileInformation &&
						 !ContainsKey( SetupFileBaseIdentifier.SetupFileInformation ) )
					{
						throw new FatalFileReaderException(
							"No setup information block was found. It is required that this be the first item in a setup file." );
					}
					newObject = base.GetSetupObject( blockId );
						// This will throw the UnknownSetupFileIdentifierException
					break;
			}

			return newObject;
		}


		/// <summary>
		/// The properties <see cref="EventDataRecording"/> and <see cref="LogDataRecording"/> stand for the identifiers
		/// <see cref="SetupFileBaseIdentifier.EventData"/> and <see cref="SetupFileBaseIdentifier.LogData"/>; every other property has its identifier's name.
		/// </summary>
		protected override SetupFileBaseIdentifier IdNamed( string name )
		{
			switch( name )
			{
				case nameof( EventDataRecording ):
					return SetupFileBaseIdentifier.EventData;
				case nameof( LogDataRecording ):
					return SetupFileBaseIdentifier.LogData;
				default:
					return base.IdNamed( name );
			}
		}

		/// <summary>
		/// Provide an enumerator over the keys in a reasonable order.
		/// </summary>
		/// <returns>An enumerator that yields identifiers from this object in specific order.</returns>
		/// <remarks>
		/// <para>This resorts the keys produced by the underlying collection in a way that the required item is present first, and an optional item (Trigger Operations) is present last.</para>
		/// <para>While not strictly necessary, the devices write the blocks in this file in this order, and this ordering facilitates binary comparisons between writes by a device and read/re-write operations as a result.</para>
		/// </remarks>
		public override IEnumerator<SetupFileBaseIdentifier> GetEnumerator()
		{
			// Keys are copied out as ints and turned back into identifiers below. This works on a
			// snapshot, so later changes to the collection do not affect the returned order.
			int[] data = new int[this.Keys.Count];
			this.Keys.CopyTo( data, 0 );
			SetupFileBaseIdentifier[] newData = new SetupFileBaseIdentifier[data.Length];
			bool hadTrigger = false;
			int cursor = 0;

			// The fixed head order, for the blocks present, is SetupFileInformation,
			// ArraySettings, SiteDetails, RecorderData. For example, keys {Sensor,
			// TriggerOperations, SetupFileInformation} yield SetupFileInformation, Sensor,
			// TriggerOperations.
			if (ContainsKey(SetupFileBaseIdentifier.SetupFileInformation))
				newData[cursor++] = SetupFileBaseIdentifier.SetupFileInformation;
			if (ContainsKey(SetupFileBaseIdentifier.ArraySettings))
				newData[cursor++] = SetupFileBaseIdentifier.ArraySettings;
			if (ContainsKey(SetupFileBaseIdentifier.SiteDetails))
				newData[cursor++] = SetupFileBaseIdentifier.SiteDetails;
			if (ContainsKey(SetupFileBaseIdentifier.RecorderData))
				newData[cursor++] = SetupFileBaseIdentifier.RecorderData;

			foreach ( int i in data )
			{
				// The cast also accepts undefined values, so unknown ids pass through in the
				// middle group.
				SetupFileBaseIdentifier id = (SetupFileBaseIdentifier) i;

				switch (id)
				{
					case SetupFileBaseIdentifier.SetupFileInformation:
					case SetupFileBaseIdentifier.ArraySettings:
					case SetupFileBaseIdentifier.SiteDetails:
					case SetupFileBaseIdentifier.RecorderData:
						continue;
					case SetupFileBaseIdentifier.TriggerOperations:
						hadTrigger = true;
						continue;
				}

				newData[cursor++] = id;
			}

			// Each key is placed exactly once, so the array sized to Keys.Count is exactly filled
			// and TriggerOperations takes the last slot.
			if (hadTrigger)
				newData[cursor] = SetupFileBaseIdentifier.TriggerOperations;

			return newData.Cast<SetupFileBaseIdentifier>().GetEnumerator();
		}
	}
}
