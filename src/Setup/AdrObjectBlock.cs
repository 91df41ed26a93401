using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Tormera.Data.Binary;
using System.Xml;
using Tormera.Common;

namespace Tormera.Devices.DataCollection.ADR.Setup
{
	/// <summary>
	/// A simple, intrinsic-free block of data (i.e. byte array) that can be serialized to and from an ADR block.
	/// </summary>
	public class AdrObjectBlock : IAdrObjectBlock, IXmlConvertible, IRaisesChanged
	{
		/// <summary>
		/// Raw block contents with no framing. Write emits exactly these bytes and nothing else.
		/// </summary>
		private byte[] _data;

		/// <summary>
		/// Raised when <see cref="Data"/> values change.
		/// </summary>
		public event EventHandler<SettingChangeEventArgs> Changed;

		/// <summary>
		/// Construct the block from a empty data.
		/// </summary>
		public AdrObjectBlock()
		{
			_data = new byte[0];
		}

		/// <summary>
		/// Construct the block from an input stream.
		/// </summary>
		/// <param name="input">A stream to read the length portion of the block from.</param>
		/// <param name="maximumLength">The maximum number of bytes to read.</param>
		public AdrObjectBlock(Stream input, long maximumLength)
		{
			InternalRead( input, maximumLength );
		}

		/// <summary>
		/// The length of <see cref="Data"/>.
		/// </summary>
		public int DataLength
		{
			get
			{
				return _data.Length;
			}
		}

		/// <summary>
		/// An array of bytes representing the data contained within.
		/// </summary>
		[Browsable(false)]
		public byte[] Data
		{
			get
			{
				return _data;
			}

			set
			{
				var oldData = _data;
				_data = value;
				// This is a reference comparison. Reassigning the same array, even after changing
				// its contents, raises no event, while a new array with equal contents does.
				if(oldData != value && Changed != null)
				{
					Changed(this, new SettingChangeEventArgs("Data", oldData));
				}
			}
		}

		/// <summary>
		/// A string describing this block.
		/// </summary>
		/// <returns>The data length and the data bytes in hexadecimal.</returns>
		public override string ToString()
		{
			StringWriter output = new StringWriter();
			
			output.WriteLine( AdrLengthBlockText.DataLength, _data.Length );
			StringBuilder builder = new StringBuilder( AdrLengthBlockText.DataString );

			// Bytes are formatted with "X" and no zero padding, so 0x0A shows as "A". This text is
			// for display only, unlike the XML form.
			for ( int i = _data.GetLowerBound(0); i <= _data.GetUpperBound( 0 ); i++ )
			{
				if ( i > _data.GetLowerBound( 0 ) ) builder.Append( ", " );
				builder.Append( _data[i].ToString( "X" ) );
			}

			output.WriteLine( builder.ToString() );

			return output.ToString();
		}

		/// <summary>
		/// Read an object from an input stream.
		/// </summary>
		/// <param name="input">The stream to read an object from. The stream should be positioned past the object identifier.</param>
		/// <param name="maximumLength">The maximum number of bytes to read from the <paramref name="input"/> stream.</param>
		/// <returns>The number of bytes read from the <paramref name="input"/> stream.</returns>
		[Obsolete("Use the alternate Read method taking an IEnumerable<byte> parameter.", true)]		
		public virtual long Read( Stream input, long maximumLength )
		{
			return InternalRead( input, maximumLength );
			
		}

		private long InternalRead( Stream input, long maximumLength )
		{
			// Up to maximumLength bytes are read, fewer where the stream ends first; the block
			// holds and reports the bytes read.
			_data = BinaryFieldIO.ReadUpTo( input, Convert.ToInt32( maximumLength ) );

			return _data.Length;
		}

		/// <summary>
		/// Write an object to the output stream. 
		/// </summary>
		/// <param name="output">The stream to write the object to.</param>
		/// <returns><c>true</c> if successful, <c>false</c> otherwise.</returns>
		public virtual bool Write( Stream output )
		{
			if ( _data.Length != 0 )
			{
				output.Write( _data, 0, _data.Length );	
			}
			
			return true;
		}

		/// <summary>
		/// Create an instance from an XML element, and return that instance.
		/// </summary>
		/// <param name="element">The <see cref="XmlElement"/> to create an object from.</param>
		/// <returns>An instance created from <paramref name="element"/>.</returns>
		public object FromXmlElement( XmlElement element )
		{
			// Two hex characters make one byte, so "0A1F" becomes {0x0A, 0x1F}. An odd trailing
			// character is dropped, and non-hex text makes byte.Parse throw FormatException.
			int count = element.InnerXml.Length / 2;
			var newData = new byte[count];
			for (int i = 0; i < count; i++)
			{
				newData[i] = byte.Parse( element.InnerXml.Substring( i * 2, 2 ), NumberStyles.HexNumber );
			}
			// Assigns the field directly, so Changed is not raised when loading from XML. The
			// current instance is updated and returned, not a new one.
			_data = newData;

			return this;
		}

		/// <summary>
		/// Convert an item into an XML element.
		/// </summary>
		/// <param name="document">A parent document to create the element from.</param>
		/// <returns>A <see cref="XmlElement"/> representing this element.</returns>
		public XmlElement  ToXmlElement(XmlDocument document)
		{
			XmlElement result = document.CreateElement( "AdrObjectBlock" );
			XmlAttribute typeAtt = document.CreateAttribute( "Type" );
			// Holds the runtime type name, so a derived block records its own type while the
			// element name stays "AdrObjectBlock".
			typeAtt.InnerText = GetType().Name;
			result.Attributes.Append( typeAtt );

			result.InnerXml = HexStr( _data );

			return result;
		}

		/// <summary>
		/// Renders a byte array in a hexadecimal string.
		/// </summary>
		/// <param name="bytes">The array to render.</param>
		/// <returns>A string</returns>
		private string HexStr(byte[] bytes)
		{
			// Writes two uppercase characters per byte (55 + 10 gives 'A', 48 gives '0'), so 0x3C
			// becomes "3C". This is the form FromXmlElement reads back.
			char[] array = new char[bytes.Length * 2];
			int i = 0;
			for ( int j = 0; j < bytes.Length; j++, i++ )
			{
				byte nibble = (byte)( bytes[j] >> 4 );
				array[i] = (char)( ( nibble > 9 ) ? ( nibble + 55 ) : ( nibble + 48 ) );
				nibble = (byte)( bytes[j] & 15 );
				array[++i] = (char)( ( nibble > 9 ) ? ( nibble + 55 ) : ( nibble + 48 ) );
			}
			return new string( array );
		}

		/// <summary>
		/// Read up to <paramref name="maximumLength"/> bytes from a data source as the data of this block.
		/// </summary>
		/// <param name="inputData">A source of data, presumably the remainder unused from a previous read.</param>
		/// <param name="maximumLength">The maximum number of bytes to read.</param>
		/// <returns>The remainder of the data after reading the block.</returns>
		public virtual IEnumerable<byte> Read(IEnumerable<byte> inputData, int maximumLength)
		{
			// If fewer than maximumLength bytes are available, everything is taken and the
			// remainder is empty. Take and Skip each enumerate inputData, so a lazy source is
			// evaluated twice.
			_data = inputData.Take(maximumLength).ToArray();

			return inputData.Skip( _data.Length ).ToArray();
		}
	}
}
