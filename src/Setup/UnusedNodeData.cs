using System.Xml;
using System.Xml.Serialization;

namespace Tormera.Devices.DataCollection.ADR.Setup
{
	/// <summary>
	/// The node data for unused nodes.
	/// </summary>
	public class UnusedNodeData : ClassTreeGenericNodeData
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="UnusedNodeData"/> class.
        /// </summary>
		/// <remarks>
		/// By default all the bytes are set to 255
		/// </remarks>
        public UnusedNodeData()
		{
            // Every byte starts at 255. ParseAttributes reads nothing, so an unused node always
            // keeps this all-255 content.
            for (int index = 0; index < data.Length; index++)
            {
                data[index] = 255;
            }
        }

        /// <summary>
        /// Appends the attributes.
        /// </summary>
        /// <param name="element">The element.</param>
        public override void AppendAttributes(XmlElement element)
        {
			// All four bytes are written, each with 255 as the second argument.
			GenerateByteAttribute(element, 0, 255);
			GenerateByteAttribute(element, 1, 255);
			GenerateByteAttribute(element, 2, 255);
			GenerateByteAttribute(element, 3, 255);
		}

		/// <summary>
		/// Parses the attributes.
		/// </summary>
		/// <param name="element">The element.</param>
		public override void ParseAttributes(XmlElement element)
		{
			// There's no data to handle
		} //ParseAttributes
	}
}
