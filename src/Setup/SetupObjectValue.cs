using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Tormera.Common;

namespace Tormera.Devices.DataCollection.ADR.Setup
{
    /// <summary>
    /// A block holding a single value. Its binary form is the value's bytes and its XML form is an element,
    /// named after the block's type, whose text is the value. Reading sets the value without raising Changed.
    /// </summary>
    public abstract class SetupObjectValue : RaisesChangedBase, IAdrObjectBlock, IXmlConvertible
    {
        /// <summary>
        /// Gets the value's bytes.
        /// </summary>
        protected abstract byte[] GetBytes();

        /// <summary>
        /// Sets the value from all of <paramref name="data"/>.
        /// </summary>
        protected abstract void SetBytes(byte[] data);

        /// <summary>
        /// Gets the value as text.
        /// </summary>
        protected abstract string GetText();

        /// <summary>
        /// Sets the value from text made by <see cref="GetText"/>.
        /// </summary>
        protected abstract void SetText(string text);

        public int DataLength => GetBytes().Length;

        public bool Write(Stream output)
        {
            var data = GetBytes();
            output.Write(data, 0, data.Length);
            return true;
        }

        public long Read(Stream input, long maximumLength) => SetupBlockFraming.ReadFromStream(this, input, maximumLength);

        public IEnumerable<byte> Read(IEnumerable<byte> inputData, int maximumLength)
        {
            var data = inputData.Take(maximumLength).ToArray();
            SetBytes(data);
            return inputData.Skip(data.Length);
        }

        public object FromXmlElement(XmlElement element)
        {
            SetText(element.InnerText);
            return this;
        }

        public XmlElement ToXmlElement(XmlDocument document)
        {
            // A generic type's name carries its arity after a backquote, which XML names do not allow.
            var element = document.CreateElement(GetType().Name.Split('`')[0]);
            element.InnerText = GetText();
            return element;
        }

        /// <summary>
        /// Integers are stored as the fewest big-endian two's-complement bytes that hold them, so -1 is FF and 255 is 00 FF.
        /// </summary>
        protected static byte[] IntegerBytes(long value)
        {
            var bytes = new List<byte>();
            do
            {
                bytes.Insert(0, (byte)value);
                value >>= 8;
            }
            while (value != ((bytes[0] & 0x80) == 0 ? 0 : -1));
            return bytes.ToArray();
        }

        /// <summary>
        /// Reads an integer stored by <see cref="IntegerBytes"/>. No bytes read as zero.
        /// </summary>
        protected static long IntegerValue(byte[] data)
        {
            long value = data.Length > 0 && (data[0] & 0x80) != 0 ? -1 : 0;
            foreach (var b in data)
            {
                value = (value << 8) | b;
            }
            return value;
        }
    }

    /// <summary>
    /// A block holding a single value of type <typeparamref name="TValue"/>.
    /// </summary>
    public abstract class SetupObjectValue<TValue> : SetupObjectValue
    {
        protected TValue value;

        /// <summary>
        /// Gets or sets the value. Changed is raised, with an empty name, when it changes; the owning collection puts the setting's name in front.
        /// </summary>
        public virtual TValue Value
        {
            get => value;
            set => SetField(ref this.value, value, string.Empty);
        }
    }
}
