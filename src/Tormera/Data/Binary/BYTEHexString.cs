using System;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Tormera.Data.Binary
{
    /// <summary>
    /// A fixed number of raw bytes shown as upper-case hex, first byte first (8 bytes give 16 digits).
    /// </summary>
    public class BYTEHexString : IBinaryData
    {
        private byte[] _bytes;

        public BYTEHexString(int length)
        {
            _bytes = new byte[length];
        }

        public BYTEHexString(Stream input, int length) : this(length)
        {
            Read(input);
        }

        /// <summary>
        /// Gets or sets the bytes as hex digits; a shorter value is padded on the left with zeros.
        /// </summary>
        public string Value
        {
            get => string.Concat(_bytes.Select(b => b.ToString("X2", CultureInfo.InvariantCulture)));
            set
            {
                var digits = (value ?? string.Empty).PadLeft(_bytes.Length * 2, '0');
                if (digits.Length > _bytes.Length * 2) throw new ArgumentOutOfRangeException(nameof(value), value, null);
                _bytes = Enumerable.Range(0, _bytes.Length)
                    .Select(i => byte.Parse(digits.Substring(i * 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture))
                    .ToArray();
            }
        }

        public void Read(Stream input)
        {
            _bytes = BinaryFieldIO.ReadBytes(input, _bytes.Length);
        }

        public bool Write(Stream output)
        {
            output.Write(_bytes, 0, _bytes.Length);
            return true;
        }

        public override string ToString()
        {
            return Value;
        }
    }
}
