using System;
using System.ComponentModel;
using System.IO;
using System.Resources;
using System.Text;
using Tormera.Data.Binary;


namespace Tormera.Devices.DataCollection.ADR
{
	/// <summary>
	/// Describes an entry in a peak interval table in an ADR Mode 5 Setup or Log file.
	/// </summary>
	[TypeConverter(typeof(GenericExpandableObjectConverter<PeakIntervalEntry>))]
	public class PeakIntervalEntry : IBinaryData
	{
		/// <summary>
		/// The binary form is exactly three bytes in field order: begin hour, end hour, interval.
		/// </summary>
		private byte _hourBegin;
		private byte _hourEnd;
		private byte _interval;
		
		/// <summary>
		/// Default constructor.
		/// </summary>
		public PeakIntervalEntry()
		{}

		/// <summary>
		/// Initialize from known values.
		/// </summary>
		/// <param name="hourBegin">The first hour of the interval, expressed as a byte.</param>
		/// <param name="hourEnd">The last hour of the interval, expressed as a byte.</param>
		/// <param name="interval">The interval, in minutes, that the peak record has bins for.</param>
		public PeakIntervalEntry(byte hourBegin, byte hourEnd, byte interval)
		{
			_hourBegin = hourBegin;
			_hourEnd = hourEnd;
			_interval = interval;
		}

		/// <summary>
		/// Initializes an entry from an input stream.
		/// </summary>
		/// <param name="inputStream">The input from which to read data. </param>
		public PeakIntervalEntry(Stream inputStream)
		{
			Read(inputStream);
		}

		/// <summary>
		/// Initializes an entry from specific known values.
		/// </summary>
		/// <param name="startHour">The beginning hour for this interval. Will be truncated to an unsigned byte.</param>
		/// <param name="endHour">The ending hour for this interval. Will be truncated to an unsigned byte.</param>
		/// <param name="interval">The interval for the bins, in minutes. Will be truncated to an unsigned byte.</param>
		public PeakIntervalEntry(int startHour, int endHour, int interval)
		{
			// Convert.ToByte throws OverflowException for values outside 0–255 (for example 256 or
			// -1) rather than truncating them.
			HourBegin = Convert.ToByte(startHour);
			HourEnd = Convert.ToByte(endHour);
			Interval = Convert.ToByte(interval);
		}

		/// <summary>
		/// Write this entry to an output stream.
		/// </summary>
		/// <param name="output">The stream to write to.</param>
		/// <returns><c>true</c> if successful, <c>false</c> otherwise.</returns>
		public bool Write(Stream output)
		{
			if( output == null )
			{
				throw new ArgumentNullException( "output", new ResourceManager(GetType()).GetString("outputNullNotAllowed") );
			}

			// The byte order must match Read, or the entries come back with their fields swapped.
			output.WriteByte( _hourBegin );
			output.WriteByte( _hourEnd );
			output.WriteByte( _interval );
			return true;
		}
		
		/// <summary>
		/// Read this entry from an input stream.
		/// </summary>
		/// <param name="input">The stream to read from.</param>
		public void Read(Stream input)
		{
			if ( input == null )
			{
				throw new ArgumentNullException("input", new ResourceManager( GetType() ).GetString("inputNullNotAllowed"));
			}

			// A stream that ends within the three bytes throws EndOfStreamException.
			var bytes = BinaryFieldIO.ReadBytes(input, 3);
			_hourBegin = bytes[0];
			_hourEnd = bytes[1];
			_interval = bytes[2];
		}

		/// <summary>
		/// The beginning of the peak record. The hour is is expressed from 0-23.
		/// </summary>
		public byte HourBegin
		{
			get { return _hourBegin; }
			set { _hourBegin = value;}
		}

		/// <summary>
		/// The ending peak hour. The hour is is expressed from 0-23.
		/// </summary>
		public byte HourEnd
		{
			get { return _hourEnd; }
			set { _hourEnd = value; }
		}

		/// <summary>
		/// The interval the bins in the peak record are expressed in, in minutes.
		/// </summary>
		public byte Interval
		{
			get { return _interval; }
			set { _interval = value; }
		}

		#region Overrides & Operators

		/// <summary>
		/// Equality operator.
		/// </summary>
		/// <param name="left">The object to the left of the equals sign.</param>
		/// <param name="right">The object to the right of the equals sign.</param>
		/// <returns>Compares the values of the left and right operands and indicates whether they are the same.</returns>
		public static bool operator==(PeakIntervalEntry left, PeakIntervalEntry right)
		{
			// A null operand equals only another null. Equals and GetHashCode are not
			// overridden, so collections still compare by reference.
			if (ReferenceEquals(left, null) || ReferenceEquals(right, null)) return ReferenceEquals(left, right);
			if (left.HourBegin == right.HourBegin &&
				left.HourEnd == right.HourEnd &&
				left.Interval == right.Interval) return true;

			else return false;
		}

		/// <summary>
		/// Inequality operator.
		/// </summary>
		/// <param name="left">The object to the left of the operator.</param>
		/// <param name="right">The object to the right of the operator.</param>
		/// <returns>Compares the values of the left and right operands and indicates whether they are different.</returns>
		public static bool operator!=(PeakIntervalEntry left, PeakIntervalEntry right)
		{
			if (ReferenceEquals(left, null) || ReferenceEquals(right, null)) return !ReferenceEquals(left, right);
			if (( left.HourBegin != right.HourBegin ||
				left.HourEnd != right.HourEnd ) ||
				left.Interval != right.Interval) return true;

			else return false;
		}

		/// <summary>
		/// Renders the current structure in comma-delimited text.
		/// </summary>
		/// <returns>A string describing this PeakIntervalEntry.</returns>
		public override string ToString()
		{
			StringWriter output = new StringWriter();

			// Every value is followed by a comma, including the last. For example, 7, 9 and 15
			// render as "7,9,15,".
			output.Write("{0},", _hourBegin);
			output.Write("{0},", _hourEnd);
			output.Write("{0},", _interval);
			
			return output.ToString();
		}
		#endregion
	}
}
