using System.IO;

namespace Tormera.Data.Binary
{
    /// <summary>
    /// An item that reads itself from, and writes itself to, a binary stream.
    /// </summary>
    public interface IBinaryData
    {
        /// <summary>
        /// Reads the item from the stream.
        /// </summary>
        void Read(Stream input);

        /// <summary>
        /// Writes the item to the stream.
        /// </summary>
        bool Write(Stream output);
    }
}
