/*
 * Node data for an axle-count test. Byte0 holds the count and is written to XML as a Count
 * attribute instead of Byte0, while Byte1 to Byte3 appear only when nonzero.
 */
using System;
using System.Linq;
using System.Xml;

namespace Tormera.Devices.DataCollection.ADR.Setup
{
    public class AxleTestNodeData : ClassTreeGenericNodeData
    {
        #region IClassTreeNodeData Members

        public override void AppendAttributes(XmlElement element)
        {
            XmlDocument document = element.OwnerDocument;
            XmlAttribute countAttribute = document.CreateAttribute("Count");
            countAttribute.InnerText = Count.ToString();
            element.Attributes.Append(countAttribute);
            GenerateByteAttribute(element, 1, 0);
            GenerateByteAttribute(element, 2, 0);
            GenerateByteAttribute(element, 3, 0);
        }

        public override void ParseAttributes(XmlElement element)
        {
            base.ParseAttributes(element);
            // Count replaces the Byte0 value parsed by the base and defaults to 255 when absent;
            // Convert.ToByte throws for values outside 0 to 255.
            Count = GetAttributeValue(element, "Count", 255);
        }

        public int Count
        {
            get { return Byte0; }
            set { Byte0 = Convert.ToByte(value); }
        }

        #endregion
    }
}
