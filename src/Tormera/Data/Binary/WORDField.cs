using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Tormera.Common;

namespace Tormera.Data.Binary
{
    /// <summary>
    /// An unsigned 16-bit field, little-endian unless <see cref="NetworkByteOrder"/> is set.
    /// </summary>
    public class WORDField : IBinaryData
    {
        private const int Size = 2;
        private readonly string _name;
        private readonly int _minimum;
        private readonly int _maximum;
        private int _value;

        public event EventHandler<SettingChangeEventArgs> Changed;

        public WORDField() : this(false, "Value")
        {
        }

        public WORDField(int value) : this()
        {
            Value = value;
        }

        public WORDField(bool networkByteOrder, string name) : this(0, ushort.MaxValue, networkByteOrder)
        {
            _name = name;
        }

        public WORDField(int minimum, int maximum, bool networkByteOrder)
        {
            _name = "Value";
            _minimum = minimum;
            _maximum = maximum;
            NetworkByteOrder = networkByteOrder;
        }

        public WORDField(int minimum, int maximum, bool networkByteOrder, Stream input)
            : this(minimum, maximum, networkByteOrder)
        {
            Read(input);
        }

        /// <summary>
        /// Gets or sets whether the field is stored most significant byte first.
        /// </summary>
        public bool NetworkByteOrder { get; set; }

        /// <summary>
        /// Gets or sets the value, which must lie between the field's minimum and maximum.
        /// </summary>
        public int Value
        {
            get => _value;
            set
            {
                if (value < _minimum || value > _maximum) throw new ArgumentOutOfRangeException(nameof(value), value, _name);
                var old = _value;
                _value = value;
                if (old != value) Changed?.Invoke(this, new SettingChangeEventArgs(_name, old));
            }
        }

        public void Read(Stream input)
        {
            _value = (int)BinaryFieldIO.ToNumber(BinaryFieldIO.ReadBytes(input, Size), NetworkByteOrder);
        }

        /// <summary>
        /// Reads the field from the start of <paramref name="data"/> and returns the bytes that follow it.
        /// </summary>
        public IEnumerable<byte> Read(IEnumerable<byte> data, int maximumLength)
        {
            _value = (int)BinaryFieldIO.ToNumber(BinaryFieldIO.TakeBytes(data, Size, maximumLength), NetworkByteOrder);
            return data.Skip(Size);
        }

        public bool Write(Stream output)
        {
            output.Write(BinaryFieldIO.ToBytes(_value, Size, NetworkByteOrder), 0, Size);
            return true;
        }

        public override string ToString()
        {
            return _value.ToString(CultureInfo.CurrentCulture);
        }
    }
}
