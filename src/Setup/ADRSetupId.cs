using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Globalization;

namespace Tormera.Devices.DataCollection.ADR.Setup
{
	/// <summary>
	/// An object whose type is indicated by ASN.1 Object Type (OID) class and ID pairings for serializing.
	///</summary>
	public class ADRSetupId : IAdrObjectBlock
	{
		/// <summary>
		/// The object class. Defaults to the universal tag class, as the ADR supports no other object classes.
		/// </summary>
		public SetupClass Class = SetupClass.Universal;

		/// <summary>
		/// Indicates whether the object is constructed from a sequence of other objects, or a single (primitive) object. Typically zero.
		/// </summary>
		public bool Constructed = false;

		/// <summary>
		/// Construct an empty object.
		///</summary>
		public ADRSetupId()
		{
			Id = 0;
		}

		/// <summary>
		/// Identifies which type of object this item represents.
		///</summary>
		/// <remarks>
		///	<para>While tag values are defined in <i>ANSI X3.231 1994 Sections 12.7.2-12.11</i> they represent <b>instances</b> of a given <see cref="Enum"/> (i.e. NameForm), but are not the actual "defines". Thus, a Byte, Integer, NameForm, NumericRecordString and SEQUENCE <see cref="Enum"/> would all have 0x02 as a valid tag, despite being completely unrelated. As such, the relevant type(s) should be used to define the type of this value.
		///</para>
		/// <para>
		/// Care must be taken, even when the context is known correctly to use the namesake <see cref="Enum"/> for instance when an object ID of 2 is indicated, because the object could have been exchanged between a device supporting the actual standard and the ADR device, which has a different definition of some of these instances.
		/// </para>
		/// </remarks>
		public int Id
		{
			get;
			set;
		}

		/// <summary>
		/// Indicates how much data this object, when serialized and written, will occupy on disk. This is constant.
		/// </summary>
		public int DataLength
		{
			get
			{
				// The single-byte form only carries ids 0–30. ToString calls this property, so it
				// throws for ids above 30.
				if (Id > 30)
				{
					throw new InvalidDataException("The object ID is of an unsupported type.");
				}
				return 1;
			}
		}
		/// <summary>
		/// Reads the object from an input stream. Reads one byte.
		/// </summary>
		/// <param name="input">The stream to read from.</param>
		/// <param name="maximumLength">The maximum number of bytes to read from the <paramref name="input"/> stream.</param>
		/// <returns>The number of bytes read from the stream. Always 1.</returns>
		/// <exception cref="InvalidDataException">The stream object id indicated an object type with an undefined object identifier.</exception>
		public long Read( Stream input, long maximumLength )
		{
			int currentByte = input.ReadByte();

			// An empty stream throws here instead of reading -1 as a tag.
			if ( currentByte == -1 )
			{
				throw new EndOfStreamException();
			}

			// Byte layout: bits 7–6 hold the class, bit 5 the constructed flag, and bits 4–0 the
			// id. For example, 0x62 is class 1, constructed, id 2.
			Class = (SetupClass) ( ( currentByte & 0xC0 ) >> 6 );
			Constructed = ( currentByte & 0x20 ) > 0;
			int newId = currentByte & 0x1f;

			// In ASN.1 BER, low bits of 0x1F mark a multi-byte tag, which is not supported here.
			if ( newId == 0x1f )
			{
				// Reading Position throws NotSupportedException on a non-seekable stream, and that
				// would replace this exception.
				throw new InvalidDataException( string.Format( "The object ID ({0:X}), occuring at position {1} is of an unsupported type.", newId, input.Position ) );
				
			}

			Id = newId;
			return 1;
		}

		/// <summary>
		/// Writes the object to an output stream. Reuses the value that was read in (unless a new object, in which case default attribute values are used.)
		/// </summary>
		/// <param name="output">The stream to write to.</param>
		/// <returns><c>true</c> if writing was successful. Throws on internal error.</returns>
        /// <exception cref="InvalidDataException">The setup class/pair is not valid. There are no other indications as to why it might not be.</exception>
		public bool Write( Stream output )
		{
			int currentByte = (int)Class << 6;

			if ( Constructed ) 
			{
				currentByte |= 0x20;
			}

			// Ids of 31 or more cannot be encoded in the low five bits of the single tag byte.
			if ( Id < 0x1f )
			{
				currentByte |= Id;
			}
			else throw new InvalidDataException( "The object ID is of an unsupported type." );


			output.WriteByte( (byte)currentByte );
			return true;
		}

		/// <summary>
		/// Read at most one byte from <paramref name="inputData"/> to determine the OID type.
		/// </summary>
		/// <param name="inputData">A source of data, presumably the remainder unused from a previous read.</param>
		/// <param name="maximumLength">The maximum number of bytes to read. Values larger than 1 have no greater effect than 1.</param>
		/// <exception cref="InvalidDataException">The object id indicated an object type with an undefined object identifier.</exception>
		/// <returns>The remainder of the data after reading the segment.</returns>
		public IEnumerable<byte> Read(IEnumerable<byte> inputData, int maximumLength)
		{
			// maximumLength is ignored and exactly one byte is consumed. An empty source makes
			// First throw InvalidOperationException.
			byte currentByte = inputData.First();

			Class = (SetupClass)((currentByte & 0xC0) >> 6);
			Constructed = (currentByte & 0x20) > 0;
			int newId = currentByte & 0x1f;

			if (newId == 0x1f)
			{
				throw new InvalidDataException(string.Format("The object ID ({0:X}) is of an unsupported type.", newId));
			}

			Id = newId;

			// The remainder is a lazy Skip over the original source, not a copy, so the caller
			// enumerates that source again.
			return inputData.Skip( 1 );
		}

		/// <summary>
		/// Return the (enumerated) value indicated by the identifier as a <see cref="Type"/> of <typeparamref name="TEnum"/>.
		/// </summary>
		/// <typeparam name="TEnum">An <see cref="Enum"/> type appropriate to the interpretation you want to place on the ID value. Int-convertible to this value.</typeparam>
		/// <returns>A value of type <typeparamref name="TEnum"/>.</returns>
		public TEnum IdAs<TEnum>()
		{
			// TEnum must be an enum type, or Enum.Parse throws ArgumentException. An Id with no
			// defined name still parses, as an unnamed value.
			return (TEnum) Enum.Parse( typeof(TEnum), Id.ToString( CultureInfo.InvariantCulture ) );
		}

		/// <summary>
		/// Render this item in the form {SetupId xx, Length: yyy}
		/// </summary>
		/// <returns>A string.</returns>
		public override string ToString()
		{
			return string.Format( "{{SetupId {0}, Length: {1}}}", Id, DataLength );
		}
	}
}
