using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using log4net;
using Tormera.Common;
using Tormera.Data.Binary;

namespace Tormera.Devices.DataCollection.ADR.Setup
{
	/// <summary>
	///     The ADR class providing specific handling for the vehicle monitor flags.
	/// </summary>
	/// <seealso cref="IAdrObjectBlock" />
	/// <seealso cref="IXmlConvertible" />
	/// <seealso cref="IRaisesChanged" />
	public class VehicleMonitorFilter : IAdrObjectBlock, IXmlConvertible, IRaisesChanged
	{
		#region Fields

		/// <summary>
		///     The logger associated with this class.
		/// </summary>
		private readonly ILog _logger = LogManager.GetLogger(typeof(VehicleMonitorFilter));

		/// <summary>
		///     The flags array that holds the results of this class.
		/// </summary>
		private readonly bool[] _flags;

		#endregion

		#region Constructors

		/// <summary>
		///     Initializes a new instance of the <see cref="VehicleMonitorFilter"/> class.
		/// </summary>
		public VehicleMonitorFilter()
		{
			// The array is sized by the largest enum value, not the enum count, so each flag's
			// value indexes it directly. For example, a largest value of 19 gives 20 slots.
			var maximumValue = Enum.GetValues(typeof(VehicleMonitorFilterFlag))
				.Cast<int>()
				.Max();
			_flags = new bool[maximumValue + 1];
		}

		#endregion

		#region Properties

		/// <summary>
		///     Gets or sets the state of the <see cref="VehicleMonitorFilterFlag"/> value at the specified index.
		/// </summary>
		/// <value>
		///     The <see cref="bool"/> value at the specified key or index.
		/// </value>
		/// <param name="key">
		///     The key or index for the value being queried.
		/// </param>
		/// <returns>
		///     The state of the value being queried.
		/// </returns>
		public bool this[VehicleMonitorFilterFlag key]
		{
			get
			{
				var index = Convert.ToInt16(key);
				return _flags[index];
			}
			set
			{
				var index = Convert.ToInt16(key);
				// Assigning the value a flag already has raises no Changed event.
				if (_flags[index] == value)
				{
					return;
				}
				_flags[index] = value;
				// The previous value is !value because this point is reached only when the value
				// actually changed.
				OnChanged(Enum.GetName(typeof(VehicleMonitorFilterFlag), key), !value);
			}
		}

		/// <summary>
		///     Gets or sets a value indicating whether [arrival time].
		/// </summary>
		/// <value><c>true</c> if [arrival time]; otherwise, <c>false</c>.</value>
		public bool ArrivalTime
		{
			get => this[VehicleMonitorFilterFlag.ArrivalTime];

			set => this[VehicleMonitorFilterFlag.ArrivalTime] = value;
		}

		/// <summary>
		///     Gets or sets a value indicating whether [arrival date].
		/// </summary>
		/// <value><c>true</c> if [arrival date]; otherwise, <c>false</c>.</value>
		public bool ArrivalDate
		{
			get => this[VehicleMonitorFilterFlag.ArrivalDate];

			set => this[VehicleMonitorFilterFlag.ArrivalDate] = value;
		}

		/// <summary>
		///     Gets or sets a value indicating whether [flow information].
		/// </summary>
		/// <value>
		///     <c>true</c> if [flow information]; otherwise, <c>false</c>.
		/// </value>
		public bool FlowInformation
		{
			get => this[VehicleMonitorFilterFlag.FlowInformation];

			set => this[VehicleMonitorFilterFlag.FlowInformation] = value;
		}

		/// <summary>
		///     Gets or sets a value indicating whether [nose].
		/// </summary>
		/// <value><c>true</c> if [nose]; otherwise, <c>false</c>.</value>
		public bool Nax
		{
			get => this[VehicleMonitorFilterFlag.Nax];

			set => this[VehicleMonitorFilterFlag.Nax] = value;
		}

		/// <summary>
		///     Gets or sets a value indicating whether [headway].
		/// </summary>
		/// <value><c>true</c> if [headway]; otherwise, <c>false</c>.</value>
		public bool Headway
		{
			get => this[VehicleMonitorFilterFlag.Headway];

			set => this[VehicleMonitorFilterFlag.Headway] = value;
		}

		/// <summary>
		///     Gets or sets a value indicating whether [gap].
		/// </summary>
		/// <value><c>true</c> if [gap]; otherwise, <c>false</c>.</value>
		public bool Gap
		{
			get => this[VehicleMonitorFilterFlag.Gap];

			set => this[VehicleMonitorFilterFlag.Gap] = value;
		}

		/// <summary>
		///     Gets or sets a value indicating whether [magnetic length].
		/// </summary>
		/// <value><c>true</c> if [magnetic length]; otherwise, <c>false</c>.</value>
		public bool MagneticLength
		{
			get => this[VehicleMonitorFilterFlag.MagneticLength];

			set => this[VehicleMonitorFilterFlag.MagneticLength] = value;
		}

		/// <summary>
		///     Gets or sets a value indicating whether [total wheelbase].
		/// </summary>
		/// <value><c>true</c> if [total wheelbase]; otherwise, <c>false</c>.</value>
		public bool TotalWheelbase
		{
			get => this[VehicleMonitorFilterFlag.TotalWheelbase];

			set => this[VehicleMonitorFilterFlag.TotalWheelbase] = value;
		}

		/// <summary>
		///     Gets or sets a value indicating whether [vehicle status].
		/// </summary>
		/// <value><c>true</c> if [vehicle status]; otherwise, <c>false</c>.</value>
		public bool VehicleStatus
		{
			get => this[VehicleMonitorFilterFlag.VehicleStatus];

			set => this[VehicleMonitorFilterFlag.VehicleStatus] = value;
		}

		/// <summary>
		///     Gets or sets a value indicating whether [vehicle number].
		/// </summary>
		/// <value><c>true</c> if [vehicle number]; otherwise, <c>false</c>.</value>
		public bool VehicleNumber
		{
			get => this[VehicleMonitorFilterFlag.VehicleNumber];

			set => this[VehicleMonitorFilterFlag.VehicleNumber] = value;
		}

		/// <summary>
		///     Gets or sets a value indicating whether [gross weight].
		/// </summary>
		/// <value><c>true</c> if [gross weight]; otherwise, <c>false</c>.</value>
		public bool GrossWeight
		{
			get => this[VehicleMonitorFilterFlag.GrossWeight];

			set => this[VehicleMonitorFilterFlag.GrossWeight] = value;
		}

		/// <summary>
		///     Gets or sets a value indicating whether [first axle weight].
		/// </summary>
		/// <value><c>true</c> if [first axle weight]; otherwise, <c>false</c>.</value>
		public bool FirstAxleWeight
		{
			get => this[VehicleMonitorFilterFlag.FirstAxleWeight];

			set => this[VehicleMonitorFilterFlag.FirstAxleWeight] = value;
		}

		/// <summary>
		///     Gets or sets a value indicating whether [all axle weights].
		/// </summary>
		/// <value><c>true</c> if [all axle weights]; otherwise, <c>false</c>.</value>
		public bool AllAxleWeights
		{
			get => this[VehicleMonitorFilterFlag.AllAxleWeights];

			set => this[VehicleMonitorFilterFlag.AllAxleWeights] = value;
		}

		/// <summary>
		///     Gets or sets a value indicating whether [individual wheelbases].
		/// </summary>
		/// <value><c>true</c> if [individual wheelbases]; otherwise, <c>false</c>.</value>
		public bool IndividualWheelbases
		{
			get => this[VehicleMonitorFilterFlag.IndividualWheelbases];

			set => this[VehicleMonitorFilterFlag.IndividualWheelbases] = value;
		}

		/// <summary>
		///     Gets or sets a value indicating whether [violation codes].
		/// </summary>
		/// <value><c>true</c> if [violation codes]; otherwise, <c>false</c>.</value>
		public bool ViolationCodes
		{
			get => this[VehicleMonitorFilterFlag.ViolationCodes];

			set => this[VehicleMonitorFilterFlag.ViolationCodes] = value;
		}

		/// <summary>
		///     Gets or sets a value indicating whether [acceleration].
		/// </summary>
		/// <value><c>true</c> if [acceleration]; otherwise, <c>false</c>.</value>
		public bool Acceleration
		{
			get => this[VehicleMonitorFilterFlag.Acceleration];

			set => this[VehicleMonitorFilterFlag.Acceleration] = value;
		}

		/// <summary>
		///     Gets or sets a value indicating whether [class].
		/// </summary>
		/// <value><c>true</c> if [class]; otherwise, <c>false</c>.</value>
		public bool Class
		{
			get => this[VehicleMonitorFilterFlag.Class];

			set => this[VehicleMonitorFilterFlag.Class] = value;
		}

		/// <summary>
		///     Gets or sets a value indicating whether [speed].
		/// </summary>
		/// <value><c>true</c> if [speed]; otherwise, <c>false</c>.</value>
		public bool Speed
		{
			get => this[VehicleMonitorFilterFlag.Speed];

			set => this[VehicleMonitorFilterFlag.Speed] = value;
		}

		/// <summary>
		///     Gets or sets a value indicating whether [road temperature].
		/// </summary>
		/// <value><c>true</c> if [road temperature]; otherwise, <c>false</c>.</value>
		public bool RoadTemperature
		{
			get => this[VehicleMonitorFilterFlag.RoadTemperature];

			set => this[VehicleMonitorFilterFlag.RoadTemperature] = value;
		}

		/// <summary>
		///     Gets or sets a value indicating whether [axle group count].
		/// </summary>
		/// <value><c>true</c> if [axle group count]; otherwise, <c>false</c>.</value>
		public bool AxleGroupCount
		{
			get => this[VehicleMonitorFilterFlag.AxleGroupCount];

			set => this[VehicleMonitorFilterFlag.AxleGroupCount] = value;
		}

		/// <summary>
		///     Gets the length of the data.
		/// </summary>
		/// <value>The length of the data.</value>
		public int DataLength
		{
			get
			{
				// Scans down from the top for the highest set flag. With none set, length ends at
				// -1.
				var length = _flags.Length - 1;
				for (; length >= 0; --length)
				{
					if (_flags[length])
					{
						break;
					}
				}
				// This is the number of bytes needed to reach the highest set flag. Highest flag 9
				// gives (9+8)/8 = 2, flag 0 gives 1, and no set flags gives 7/8 = 0.
				return (length + 8) / 8;
			}
		}

		#endregion

		#region Events

		/// <summary>
		///     Occurs when Changed.
		/// </summary>
		public event EventHandler<SettingChangeEventArgs> Changed;

		#endregion

		#region Public Methods

		/// <summary>
		///     Reads the flags from the stream.
		/// </summary>
		/// <param name="input">The input <see cref="Stream"/>.</param>
		/// <param name="maximumLength">The maximum length of the stream.</param>
		/// <returns>
		///     The number of bytes read from the stream.
		/// </returns>
		public long Read(Stream input, long maximumLength)
		{
			// Convert.ToInt32 throws OverflowException when maximumLength exceeds int.MaxValue.
			// Fewer bytes are read where the stream ends first; the count read is returned.
			var length = Convert.ToInt32(maximumLength);
			var data = BinaryFieldIO.ReadUpTo(input, length);
			Read(data, data.Length);
			return data.Length;
		}

		/// <summary>
		///     Writes the flags to the stream.
		/// </summary>
		/// <param name="output">The output <see cref="Stream"/>.</param>
		/// <returns>
		///     <see langword="true"/> if the write was successful, <see langword="false"/> otherwise.
		/// </returns>
		public bool Write(Stream output)
		{
			// Big enough for every flag: 20 flags give (20+8)/8 = 3 bytes.
			var data = new byte[(_flags.Length + 8) / 8];
			var values = Enum.GetValues(typeof(VehicleMonitorFilterFlag));
			foreach (int item in values)
			{
				if (!_flags[item])
				{
					continue;
				}
				// Flag n goes to bit n % 8 of byte n / 8. For example, flag 10 goes to byte 1, bit
				// 2.
				var byteIndex = item / 8;
				var bitIndex = item % 8;
				data[byteIndex] |= Convert.ToByte(1 << bitIndex);
			}
			// Only the bytes up to the highest set flag are written, with the most significant
			// byte first. With no flags set, nothing is written.
			var outputData = data.Take(DataLength).Reverse().ToArray();
			output.Write(outputData, 0, outputData.Length);
			return true;
		}

		/// <summary>
		/// Reads from the input data until all local data are filled. The number of bytes actually used should be returned.
		/// </summary>
		/// <param name="inputData">The input <see cref="Stream"/>.</param>
		/// <param name="maximumLength">The maximum length of the stream.</param>
		/// <returns>
		///     The number of bytes read.
		/// </returns>
		public IEnumerable<byte> Read(IEnumerable<byte> inputData, int maximumLength)
		{
			// The input is most significant byte first, the reverse of the buffer order in Write.
			// With two bytes, the first holds flags 8–15 and the second holds flags 0–7.
			var data = inputData.Take(maximumLength).ToArray();
			var remaining = data.Length;

			while (remaining > 0)
			{
				var item = data[data.Length - remaining];
				--remaining;
				for (int index = 0; index < 8; ++index)
				{
					// remaining has already been decremented, so it is this byte's position
					// counted from the last byte.
					var bitIndex = remaining * 8 + index;
					// Bits beyond the last known flag are dropped.
					if (bitIndex > _flags.GetUpperBound(0))
					{
						continue;
					}
					// Only flags covered by the bytes read are overwritten. After a one-byte read,
					// flags 8 and above keep their previous values.
					_flags[bitIndex] = (item & (1 << index)) != 0;
				}
			}

			// Returns what follows the consumed bytes. Skip is deferred, so the caller enumerates
			// inputData again.
			return inputData.Skip(maximumLength);
		}

		/// <summary>
		///     Copies the data from the element supplied.
		/// </summary>
		/// <param name="element">The element containing the data.</param>
		/// <returns>
		///     An object instance parsed from the element supplied.
		/// </returns>
		public object FromXmlElement(XmlElement element)
		{
			// All flags are cleared first, so any flag without a child element ends up false.
			for (var index = 0; index < _flags.Length; ++index)
			{
				_flags[index] = false;
			}

			foreach (XmlNode node in element.ChildNodes)
			{
				var child = node as XmlElement;
				if (child == null)
				{
					continue;
				}
				try
				{
					// Element names are matched case-insensitively. An unknown name makes
					// Enum.Parse throw ArgumentException, which is logged, and the element is
					// skipped.
					var flag = Convert.ToInt16(Enum.Parse(typeof(VehicleMonitorFilterFlag), child.Name, true));
					_flags[flag] = true;
				}
				catch (ArgumentException)
				{
					_logger.WarnFormat("{0} is not a valid option. Ignoring.", child.Name);
				}
			}
			return this;
		}

		/// <summary>
		///     Copies the data to the element provided.
		/// </summary>
		/// <param name="document">The document containing the element.</param>
		/// <returns>
		///     An object instance parsed from the element supplied.
		/// </returns>
		public XmlElement ToXmlElement(XmlDocument document)
		{
			// The root element takes the runtime type name, so a subclass writes a different
			// element name.
			var result = document.CreateElement(GetType().Name);

			var values = Enum.GetValues(typeof(VehicleMonitorFilterFlag));
			foreach (int value in values)
			{
				if (!_flags[value])
				{
					continue;
				}
				// One empty child element per set flag, named after the enum value. FromXmlElement
				// parses the same names back.
				var item = document.CreateElement(Enum.GetName(typeof(VehicleMonitorFilterFlag), value));
				result.AppendChild(item);
			}
			return result;
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Called when the settings has has changed.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="previousValue">if set to <c>true</c> [previous value].</param>
		private void OnChanged(string name, bool previousValue)
		{
			// Raising with no subscribers is a no-op because of the null-conditional call.
			Changed?.Invoke(this, new SettingChangeEventArgs(name, previousValue));
		}

		#endregion
	} //VehicleMonitorFilter
}
