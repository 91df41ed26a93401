/*
 * Models one class-tree node as a five-byte header plus a data object chosen by the test type. The
 * header is a test-type byte followed by little-endian Pass and Fail words. GetNodeSettings picks
 * the data object; the NodeType setter, the stream Read, FromXmlElement and Reset each assign it
 * so that it matches header byte 0. Reset fills the header with 0xFF, so Pass and Fail read 65535.
 * The XML form writes that value as "Exit" and parses it back from any non-numeric text. The
 * byte-sequence Read treats a node as exactly nine bytes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;

namespace Tormera.Devices.DataCollection.ADR.Setup
{
    public class ClassTreeNode : IAdrObjectBlock, IXmlConvertible
    {
        /// <summary>
        /// Replaced rather than edited when the test type changes, so any earlier parameter bytes
        /// are lost.
        /// </summary>
        private IClassTreeNodeData _nodeData;
        private byte[] _data = new byte[5];

        public ClassTreeNode()
        {
            this.Reset();
        }

        private static IClassTreeNodeData GetNodeSettings(ClassTreeNodeType nodeType)
        {
            // Types without a case here fall back to the generic four-byte data.
            switch (nodeType)
            {
                case ClassTreeNodeType.NotUsed:
                    return (new UnusedNodeData());
                case ClassTreeNodeType.AxlesLessThan:
                    return (new AxleTestNodeData());
                case ClassTreeNodeType.SpacingLessThan:
                    return (new SpacingTestNodeData());
                case ClassTreeNodeType.SetClass:
                    return (new SetClassNodeData());
                default:
                    return (new ClassTreeGenericNodeData());
            }
        }
        public int DataLength
        {
            get { return _data.Length + _nodeData.DataLength; }
        }

        public ClassTreeNodeType NodeType
        {
            get
            {
                var nodeType = (ClassTreeNodeType)this._data[0];
                string nodeName = Enum.GetName(typeof(ClassTreeNodeType), nodeType);
                // A test byte that names no ClassTreeNodeType member reads as NotUsed.
                if (string.IsNullOrEmpty(nodeName))
                {
                    nodeType = ClassTreeNodeType.NotUsed;
                }
                return (nodeType);
            }
            set
            {
                // Negative members are stored as 0xFF; the others go through Convert.ToByte, which
                // throws above 255.
                if ((int)value >= 0)
                {
                    this._data[0] = Convert.ToByte(value);
                }
                else
                {
                    this._data[0] = 0xff;
                }
                this._nodeData = GetNodeSettings(value);
            }
        }

        public int Pass
        {
            // Stored little-endian, so 300 is held as 44 then 1. Values above 65535 make
            // Convert.ToByte throw OverflowException in the setter; Fail works the same way.
            get { return (this._data[1] + (this._data[2] * 256)); }
            set
            {
                this._data[1] = Convert.ToByte(value & 0xff);
                this._data[2] = Convert.ToByte(value / 256);
            }
        }

        public int Fail
        {
            get { return (this._data[3] + (this._data[4] * 256)); }
            set
            {
                this._data[3] = Convert.ToByte(value & 0xff);
                this._data[4] = Convert.ToByte(value / 256);
            }
        }

        public IClassTreeNodeData Data
        {
            get { return (_nodeData); }
        }

        public long Read(Stream input, long maximumLength)
        {
            // The budget is checked before any byte is consumed, so the stream position is
            // unchanged when a budget below nine is rejected.
            if (maximumLength < 9)
            {
                throw new ArgumentException(SetupResource.BadClassTreeNodeLength, "maximumLength");
            }
            long bytesRead = input.Read(_data, 0, _data.Length);
            // 0xFF is treated as -1, so the header byte written for negative types maps back to
            // that type.
            this._nodeData = GetNodeSettings((ClassTreeNodeType)(_data[0] == 255 ? -1 : _data[0]));
            // The data object gets what remains of the budget, and its byte count is added to the
            // five header bytes.
            bytesRead += ((IAdrObjectBlock)this._nodeData).Read(input, maximumLength - bytesRead);
            return (bytesRead);
        }

        public bool Write(Stream output)
        {
            output.Write(_data, 0, _data.Length);
            // Writes the header first and then the data, the same order Read expects; the result
            // is the data object's.
            return (this._nodeData.Write(output));
        }

        #region IAdrObjectBlock Members

        public IEnumerable<byte> Read(IEnumerable<byte> inputData, int maximumLength)
        {
            if (maximumLength < 9)
            {
                throw new ArgumentException(SetupResource.BadClassTreeNodeLength, "maximumLength");
            }
            // Exactly nine bytes are taken, and the returned sequence skips nine whatever the data
            // object consumes.
            byte[] nodeBytes = inputData.Take(9).ToArray();
            _data = nodeBytes.Take(5).ToArray();
            try
            {
                // 0xFF maps to -1, as in the stream overload.
                _nodeData = GetNodeSettings((ClassTreeNodeType)(_data[0] == 255 ? -1 : _data[0]));
            }
            catch (Exception ex)
            {
                // Any exception while choosing the data object is written to the console, and the
                // previous data object is kept.
                Console.WriteLine(ex);
            }
            ((IAdrObjectBlock)_nodeData).Read(nodeBytes.Skip(5), 4);
            return (inputData.Skip(9));
        }

        #endregion

        #region IXmlConvertible Members

        public object FromXmlElement(XmlElement element)
        {
            // Test, Pass and Fail attributes are required. GetAttribute throws ArgumentException
            // when one is missing, and Enum.Parse throws for an unknown test name.
            var attribute = this.GetAttribute(element, "Test");
            var nodeType = (ClassTreeNodeType)Enum.Parse(typeof(ClassTreeNodeType), attribute.CreateNavigator().Value);
            this._nodeData = GetNodeSettings(nodeType);
            if (nodeType != ClassTreeNodeType.NotUsed)
            {
                this._data[0] = Convert.ToByte(nodeType);
            }
            else
            {
                this._data[0] = 0xff;
            }
            attribute = this.GetAttribute(element, "Pass");
            int result;
            if (!int.TryParse(attribute.CreateNavigator().Value, out result))
            {
                // Non-numeric text such as the "Exit" written by ToXmlElement becomes 0xFFFF,
                // which closes the round trip.
                result = 0xffff;
            }
            this.Pass = result;
            attribute = GetAttribute(element, "Fail");
            if (!int.TryParse(attribute.CreateNavigator().Value, out result))
            {
                result = 0xffff;
            }
            this.Fail = result;
            // The data object reads its own attributes from the same element after the header is
            // set.
            this._nodeData.ParseAttributes(element);
            return (this);
        }

        private System.Xml.XPath.IXPathNavigable GetAttribute(XmlElement element, string attributeName)
        {
            var attribute = element.Attributes[attributeName];
            if (attribute == null)
            {
                throw new ArgumentException(string.Format("The supplied element must have a {0} attribute.", attributeName), "element");
            }
            return (attribute);
        }

        public XmlElement ToXmlElement(XmlDocument document)
        {
            // An index of -1 leaves out the Index attribute.
            return ToXmlElement(document, -1);
        }
        
        public XmlElement ToXmlElement(XmlDocument document, int index = -1)
        {
            XmlElement element = document.CreateElement("TreeNode");
            XmlAttribute attribute;
            if (index >= 0)
            {
                attribute = document.CreateAttribute("Index");
                // d3 pads the index to three digits, so 7 becomes "007".
                attribute.InnerText = index.ToString("d3");
                element.Attributes.Append(attribute);
            }
            attribute = document.CreateAttribute("Test");
            attribute.InnerText = Enum.GetName(typeof(ClassTreeNodeType), this.NodeType);
            element.Attributes.Append(attribute);
            this._nodeData.AppendAttributes(element);
            attribute = document.CreateAttribute("Pass");
            attribute.InnerText = (this.Pass != 0xffff) ? this.Pass.ToString(CultureInfo.InvariantCulture) : "Exit";
            element.Attributes.Append(attribute);
            attribute = document.CreateAttribute("Fail");
            attribute.InnerText = (this.Fail != 0xffff) ? this.Fail.ToString(CultureInfo.InvariantCulture) : "Exit";
            element.Attributes.Append(attribute);
            return (element);
        }
        #endregion

        public void Reset()
        {
            for (int i = 0; i < this._data.Length; i++)
            {
                this._data[i] = 0xff;
            }
            this._nodeData = GetNodeSettings(ClassTreeNodeType.NotUsed);

        }
    }
}
