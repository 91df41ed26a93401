/*
 * Holds the four parameter bytes of a class-tree node and moves them unchanged between binary
 * streams, byte sequences and XML attributes. Subclasses give the bytes meaning through the Byte0
 * to Byte3 properties and the little-endian word helpers, and override the attribute methods to
 * rename or reinterpret them. In XML each byte is a ByteN attribute that is omitted when zero and
 * read back as zero when missing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;

namespace Tormera.Devices.DataCollection.ADR.Setup
{
    public class ClassTreeGenericNodeData : IClassTreeNodeData, IAdrObjectBlock
    {
        /// <summary>
        /// Holds four bytes from construction; only the sequence Read replaces the array, and the
        /// new array's length then sets DataLength.
        /// </summary>
        protected byte[] data;
        public ClassTreeGenericNodeData()
        {
            data = new byte[4];
        }

        public byte Byte0
        {
            get { return data[0]; }
            set { data[0] = value; }
        }

        public byte Byte1
        {
            get { return data[1]; }
            set { data[1] = value; }
        }

        public byte Byte2
        {
            get { return data[2]; }
            set { data[2] = value; }
        }

        public byte Byte3
        {
            get { return data[3]; }
            set { data[3] = value; }
        }

        /// <summary>
        /// Stores the value little-endian, so 300 becomes 44 at index and 1 at index + 1. Index
        /// must be 0 to 2 so that both bytes fit.
        /// </summary>
        protected void SetWordAtIndex(int index, int value)
        {
            data[index + 0] = Convert.ToByte((value & 0xff));
            data[index + 1] = Convert.ToByte((value / 256) & 0xff);
        }

        protected int GetWordAtIndex(int index)
        {
            // Inverse of SetWordAtIndex: bytes 44 and 1 give 44 + 1 * 256 = 300.
            return (data[0 + index] + (data[1 + index] * 256));
        }

        /// <summary>
        /// Returns the default only when the attribute is absent; a present value that is not an
        /// integer throws ArgumentException instead of falling back.
        /// </summary>
        protected int GetAttributeValue(XmlElement element, string name, int defaultValue)
        {
            int result = defaultValue;
            XmlAttribute valueAttribute = element.Attributes[name];
            if (valueAttribute != null)
            {
                if (!int.TryParse(valueAttribute.Value, out result))
                {
                    throw new ArgumentException(string.Format("The value associated with the attribute {0} was not in the correct format.", name), "element");
                }
            }
            return (result);
        }

        /// <summary>
        /// The same rule for booleans, parsed with bool.TryParse.
        /// </summary>
        protected bool GetAttributeValue(XmlElement element, string name, bool defaultValue)
        {
            bool result = defaultValue;
            XmlAttribute valueAttribute = element.Attributes[name];
            if (valueAttribute != null)
            {
                if (!bool.TryParse(valueAttribute.Value, out result))
                {
                    throw new ArgumentException(string.Format("The value associated with the attribute {0} was not in the correct format.", name), "element");
                }
            }
            return (result);
        }
        #region IClassTreeNodeData Members

        public virtual void ParseAttributes(XmlElement element)
        {
            for (int i = 0; i < data.Length; i++)
            {
                string attributeName = string.Format("Byte{0}", i);
                int parameter = GetAttributeValue(element, attributeName, 0);
                // Values above 255 throw here; negative values reach Convert.ToByte, which throws
                // OverflowException.
                if (parameter > 255)
                {
                    throw new ArgumentOutOfRangeException("element", string.Format("The value associated with the attribute {0} must be less than or equal to 255.", attributeName));
                }
                data[i] = Convert.ToByte(parameter);
            }
        }

        public virtual void AppendAttributes(XmlElement element)
        {
            GenerateByteAttribute(element, 0, 0);
            GenerateByteAttribute(element, 1, 0);
            GenerateByteAttribute(element, 2, 0);
            GenerateByteAttribute(element, 3, 0);
        }

        protected void GenerateByteAttribute(XmlElement element, int index, byte defaultValue)
        {
            // Bytes equal to the default are skipped, which matches ParseAttributes filling a
            // missing attribute with 0.
            if (data[index] != defaultValue)
            {
                XmlDocument document = element.OwnerDocument;
                XmlAttribute attribute = document.CreateAttribute(string.Format("Byte{0}", index));
                attribute.InnerText = data[index].ToString(CultureInfo.InvariantCulture);
                element.Attributes.Append(attribute);
            }
        }

        public int DataLength
        {
            get { return (data.Length); }
        }

        public long Read(System.IO.Stream input, long maximumLength)
        {
            // Returns what Stream.Read reports, which can be fewer than four bytes near the end of
            // the stream.
            return (input.Read(data, 0, data.Length));
        }

        public bool Write(System.IO.Stream output)
        {
            output.Write(data, 0, data.Length);
            return (true);
        }

        #endregion

        #region IAdrObjectBlock Members

        IEnumerable<byte> IAdrObjectBlock.Read(IEnumerable<byte> inputData, int maximumLength)
        {
            // Takes up to four bytes. With fewer available the array shrinks, and so do DataLength
            // and the number of bytes Write emits.
            this.data = inputData.Take(4).ToArray();
            return (inputData.Skip(4));
        }

        #endregion
    }
}
