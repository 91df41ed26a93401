using System.Collections.Generic;
using System.IO;

namespace Tormera.Devices.DataCollection.ADR.Setup
{
    /// <summary>
    /// A block of a setup file. A block reads and writes its value only; its container frames it.
    /// </summary>
    public interface IAdrObjectBlock
    {
        /// <summary>
        /// The number of bytes <see cref="Write"/> produces.
        /// </summary>
        int DataLength { get; }

        /// <summary>
        /// Writes the block's value.
        /// </summary>
        /// <returns><c>true</c> if successful.</returns>
        bool Write(Stream output);

        /// <summary>
        /// Reads the block's value from at most <paramref name="maximumLength"/> bytes of the stream.
        /// </summary>
        /// <returns>The number of bytes read.</returns>
        long Read(Stream input, long maximumLength);

        /// <summary>
        /// Reads the block's value from the start of at most <paramref name="maximumLength"/> bytes of data.
        /// </summary>
        /// <returns>The data that follows the block.</returns>
        IEnumerable<byte> Read(IEnumerable<byte> inputData, int maximumLength);
    }
}
