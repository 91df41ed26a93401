/*
 * Holds a 4-byte unsigned number that BinaryFieldIO reads from and writes to a stream,
 * little-endian or, when the constructor's flag asks, most significant byte first; the minimum and
 * maximum given at construction apply only to values set through Value, not to values read.
 */
using System;
using System.IO;

namespace Tormera.Data.Binary
{
    /// <summary>
    /// An unsigned 32-bit field, little-endian unless network byte order is asked for.
    /// </summary>
    public class DWORDField : IBinaryData
    {
        private const int Size = 4;
        private readonly long _minimum;
        private readonly long _maximum;
        private readonly bool _networkByteOrder;
        private long _value;

        public DWORDField(long minimum, long maximum, bool networkByteOrder)
        {
            _minimum = minimum;
            _maximum = maximum;
            _networkByteOrder = networkByteOrder;
        }

        /// <summary>
        /// Reads the four bytes at once, so the stream must already be positioned at this field.
        /// </summary>
        public DWORDField(long minimum, long maximum, bool networkByteOrder, Stream input)
            : this(minimum, maximum, networkByteOrder)
        {
            Read(input);
        }

        /// <summary>
        /// Gets or sets the value, which must lie between the field's minimum and maximum.
        /// </summary>
        public long Value
        {
            get => _value;
            set
            {
                if (value < _minimum || value > _maximum) throw new ArgumentOutOfRangeException(nameof(value), value, null);
                _value = value;
            }
        }

        public void Read(Stream input)
        {
            // Decodes the bytes as unsigned: 01 00 00 00 gives 1 little-endian but 16777216 in
            // network order. A stream that ends early throws EndOfStreamException.
            _value = BinaryFieldIO.ToNumber(BinaryFieldIO.ReadBytes(input, Size), _networkByteOrder);
        }

        public bool Write(Stream output)
        {
            output.Write(BinaryFieldIO.ToBytes(_value, Size, _networkByteOrder), 0, Size);
            return true;
        }

        public override string ToString()
        {
            return _value.ToString();
        }
    }
}
