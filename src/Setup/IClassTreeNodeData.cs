using System.IO;
using System.Xml;

namespace Tormera.Devices.DataCollection.ADR.Setup
{
    /// <summary>
    /// The parameter bytes of a classification tree node.
    /// </summary>
    public interface IClassTreeNodeData
    {
        int DataLength { get; }

        bool Write(Stream output);

        /// <summary>
        /// Reads the parameters from the attributes of a node's element.
        /// </summary>
        void ParseAttributes(XmlElement element);

        /// <summary>
        /// Adds the parameters to a node's element as attributes.
        /// </summary>
        void AppendAttributes(XmlElement element);
    }
}
