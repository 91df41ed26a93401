/*
 * Holds four optional dimension values and converts them between XML and a binary block made of
 * one count byte followed by two-byte words. Reading from either a stream or a byte sequence first
 * clears all four values. It then fills them in the fixed order axle-to-axle, loop-to-loop, loop
 * length, axle-to-loop, for as many words as the count gives. Writing emits either a count of 0
 * alone or a count of 4 with all four words, and DataLength gives 1 or 9 for these two cases. The
 * XML form keeps only the dimensions that have a value.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Tormera.Common;
using Tormera.Data.Binary;

namespace Tormera.Devices.DataCollection.ADR.Setup
{
    internal class ArrayDimensions : RaisesChangedBase, IAdrObjectBlock, IXmlConvertible
    {
        /// <summary>
        /// Each dimension is null when not set; Write and DataLength treat the block as empty only
        /// when all four are null.
        /// </summary>
        private int? axleToAxleSpacing;
        private int? loopToLoopSpacing;
        private int? loopLength;
        private int? axleToLoopSpacing;

        /// <summary>
        /// Only dimensions whose child elements are present are filled; the others keep their
        /// current values because nothing is cleared first. The loop casts every child to
        /// XmlElement, so the element is expected to contain element children only. Unknown names
        /// are skipped, and text that int.Parse rejects throws.
        /// </summary>
        public object FromXmlElement(XmlElement element)
        {
            foreach (XmlElement node in element.ChildNodes)
            {
                switch (node.Name)
                {
                    case "AxleToAxle":
                        axleToAxleSpacing = int.Parse(node.InnerText);
                        break;
                    case "LoopToLoop":
                        loopToLoopSpacing = int.Parse(node.InnerText);
                        break;
                    case "LoopLength":
                        loopLength = int.Parse(node.InnerText);
                        break;
                    case "AxleToLoop":
                        axleToLoopSpacing = int.Parse(node.InnerText);
                        break;
                }
            }
            return this;
        }

        public XmlElement ToXmlElement(XmlDocument document)
        {
            // The element is named after the runtime type, so for this class it is
            // "ArrayDimensions".
            var element = document.CreateElement(GetType().Name);
            AddElement(element, "AxleToAxle", axleToAxleSpacing);
            AddElement(element, "LoopToLoop", loopToLoopSpacing);
            AddElement(element, "LoopLength", loopLength);
            AddElement(element, "AxleToLoop", axleToLoopSpacing);
            return element;
        }

        private void AddElement(XmlElement element, string name, int? value)
        {
            // An unset dimension is omitted rather than written as an empty element.
            if (value.HasValue)
            {
                XmlElement node = element.OwnerDocument.CreateElement(name);
                node.InnerText = value.ToString();
                element.AppendChild(node);
            }
        }

        public int DataLength
        {
            get
            {
                // One count byte plus four two-byte words gives 9; with nothing set, only the
                // count byte is written, giving 1.
                if (axleToAxleSpacing.HasValue || loopToLoopSpacing.HasValue || loopLength.HasValue || axleToLoopSpacing.HasValue)
                {
                    return 9;
                }
                return 1;
            }
        }

        public int? AxleToAxleSpacing
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return axleToAxleSpacing; }
            [System.Diagnostics.DebuggerStepThrough]
            set { base.SetField(ref axleToAxleSpacing, value, "AxleToAxleSpacing"); }
        }

        public int? LoopToLoopSpacing
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return loopToLoopSpacing; }
            [System.Diagnostics.DebuggerStepThrough]
            set { base.SetField(ref loopToLoopSpacing, value, "LoopToLoopSpacing"); }
        }

        public int? LoopLength
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return loopLength; }
            [System.Diagnostics.DebuggerStepThrough]
            set { base.SetField(ref loopLength, value, "LoopLength"); }
        }

        public int? AxleToLoopSpacing
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return axleToLoopSpacing; }
            [System.Diagnostics.DebuggerStepThrough]
            set { base.SetField(ref axleToLoopSpacing, value, "AxleToLoopSpacing"); }
        }

        public long Read(System.IO.Stream input, long maximumLength)
        {
            // A count above four is accepted: the extra words are read and discarded so that the
            // stream stays aligned. Dimensions beyond the count are cleared to null.
            axleToAxleSpacing = loopToLoopSpacing = loopLength = axleToLoopSpacing = null;
            // The count byte decides how many of the dimensions below are filled; each step tests
            // the count and then decrements it. Example: a count of 2 sets axle-to-axle and
            // loop-to-loop, leaves the other two null and returns 1 + 2 * 2 = 5.
            int numberOfEntries = input.ReadByte();
            int bytesRead = 1;
            var reader = new WORDField(false, "Temp");
            if (numberOfEntries-- > 0)
            {
                reader.Read(input);
                bytesRead += 2;
                axleToAxleSpacing = reader.Value;
            }
            if (numberOfEntries-- > 0)
            {
                reader.Read(input);
                bytesRead += 2;
                loopToLoopSpacing = reader.Value;
            }
            if (numberOfEntries-- > 0)
            {
                reader.Read(input);
                bytesRead += 2;
                loopLength = reader.Value;
            }
            if (numberOfEntries-- > 0)
            {
                reader.Read(input);
                bytesRead += 2;
                axleToLoopSpacing = reader.Value;
            }
            while (numberOfEntries-- > 0)
            {
                reader.Read(input);
                bytesRead += 2;
            }
            // The total includes the count byte and every word consumed, discarded ones too, so a
            // count of 6 returns 13.
            return bytesRead;
        }

        public bool Write(System.IO.Stream output)
        {
            // All four words are written with a count of 4 even when only some dimensions are set,
            // so the output length matches DataLength.
            if (axleToAxleSpacing.HasValue || loopToLoopSpacing.HasValue || loopLength.HasValue || axleToLoopSpacing.HasValue)
            {
                output.WriteByte(4);
                WriteDimension(output, axleToAxleSpacing);
                WriteDimension(output, loopToLoopSpacing);
                WriteDimension(output, loopLength);
                WriteDimension(output, axleToLoopSpacing);
            }
            else
            {
                output.WriteByte(0);
            }
            return true;
        }

        /// <summary>
        /// Mirrors the stream overload on a byte sequence. Each word is taken two bytes at a time
        /// by skipping past the bytes already consumed. The bytes after the last word read, extra
        /// words included, are returned for the next block. An empty sequence makes First throw.
        /// </summary>
        public IEnumerable<byte> Read(IEnumerable<byte> inputData, int maximumLength)
        {
            axleToAxleSpacing = loopToLoopSpacing = loopLength = axleToLoopSpacing = null;
            int numberOfEntries = inputData.First();
            int bytesRead = 1;
            var reader = new WORDField(false, "Temp");
            if (numberOfEntries-- > 0)
            {
                reader.Read(inputData.Skip(bytesRead), 2);
                bytesRead += 2;
                axleToAxleSpacing = reader.Value;
            }
            if (numberOfEntries-- > 0)
            {
                reader.Read(inputData.Skip(bytesRead), 2);
                bytesRead += 2;
                loopToLoopSpacing = reader.Value;
            }
            if (numberOfEntries-- > 0)
            {
                reader.Read(inputData.Skip(bytesRead), 2);
                bytesRead += 2;
                loopLength = reader.Value;
            }
            if (numberOfEntries-- > 0)
            {
                reader.Read(inputData.Skip(bytesRead), 2);
                bytesRead += 2;
                axleToLoopSpacing = reader.Value;
            }
            while (numberOfEntries-- > 0)
            {
                reader.Read(inputData.Skip(bytesRead), 2);
                bytesRead += 2;
            }
            return inputData.Skip(bytesRead);
        }

        /// <summary>
        /// A null dimension is written as 0, so after a write and a read it comes back as 0 rather
        /// than null.
        /// </summary>
        private void WriteDimension(Stream output, int? value)
        {
            var field = new WORDField(false, "Temp");
            if (value.HasValue)
            {
                field.Value = value.Value;
            }
            else
            {
                field.Value = 0;
            }
            field.Write(output);
        }
    }
}
