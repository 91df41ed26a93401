using System;
using System.Globalization;
using System.Xml;
using System.Xml.Serialization;

namespace Tormera.Devices.DataCollection.ADR.Setup
{
	/// <summary>
	/// The specific node data for the vehicle spacing tests.
	/// </summary>
	public class SpacingTestNodeData : ClassTreeGenericNodeData
	{
        /// <summary>
        /// Appends the attributes.
        /// </summary>
        /// <param name="element">The element.</param>
		public override void AppendAttributes(XmlElement element)
		{
			var document = element.OwnerDocument;

            var attribute = document.CreateAttribute("SpacingNumber");
            // Invariant culture makes the attribute text the same on every locale, so it parses
            // back to the same number.
            attribute.InnerText = SpacingNumber.ToString(CultureInfo.InvariantCulture);
			element.Attributes.Append(attribute);

			attribute = document.CreateAttribute("Length");
            attribute.InnerText = Length.ToString(CultureInfo.InvariantCulture);
            element.Attributes.Append(attribute);

            GenerateByteAttribute(element, 2, 0);
        }

        /// <summary>
        /// Parses the attributes.
        /// </summary>
        /// <param name="element">The element.</param>
        public override void ParseAttributes(XmlElement element)
        {
            base.ParseAttributes(element);

            // The base attributes are parsed first so these two values override them. A missing
            // attribute falls back to 255.
            SpacingNumber = GetAttributeValue(element, "SpacingNumber", 255);
        	Length = GetAttributeValue(element, "Length", 255);
        }

        /// <summary>
        /// Gets or sets the length.
        /// </summary>
        /// <value>The length.</value>
        public int Length
        {
            get => GetWordAtIndex(0);
            set => SetWordAtIndex(0, value);
        }

        /// <summary>
        /// Gets or sets the spacing number.
        /// </summary>
        /// <value>The spacing number.</value>
        public int SpacingNumber
        {
            get => Byte3;
            // Convert.ToByte throws OverflowException for values outside 0–255, so no out-of-range
            // spacing number is stored silently.
            set => Byte3 = Convert.ToByte(value);
        }
	}
}
