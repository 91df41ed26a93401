using System.Xml;

namespace Tormera.Devices.DataCollection
{
    /// <summary>
    /// An object that can be written to, and read back from, an XML element.
    /// </summary>
    public interface IXmlConvertible
    {
        /// <summary>
        /// Reads this instance from an element made by <see cref="ToXmlElement"/>.
        /// </summary>
        /// <param name="element">The element to read.</param>
        /// <returns>This instance.</returns>
        object FromXmlElement(XmlElement element);

        /// <summary>
        /// Creates an element holding this instance.
        /// </summary>
        /// <param name="document">The document that creates the element.</param>
        /// <returns>An element that is not yet attached to the document.</returns>
        XmlElement ToXmlElement(XmlDocument document);
    }
}
