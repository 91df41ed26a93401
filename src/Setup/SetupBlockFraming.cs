using System;
using System.Collections.Generic;
using System.IO;

namespace Tormera.Devices.DataCollection.ADR.Setup
{
    /// <summary>
    /// The binary layout of setup collections and tables: each block is one tag byte (the block's
    /// <see cref="ADRSetupId"/> in a collection, the entry's index in a table), then the length of its
    /// value as a 16-bit big-endian word, then the value as the block writes it.
    /// </summary>
    internal static class SetupBlockFraming
    {
        /// <summary>
        /// Gets the bytes a block writes.
        /// </summary>
        internal static byte[] Bytes(IAdrObjectBlock block)
        {
            using (var stream = new MemoryStream())
            {
                block.Write(stream);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Reads a block from the next <paramref name="maximumLength"/> bytes of a stream through its data overload.
        /// </summary>
        /// <returns>The number of bytes taken from the stream.</returns>
        internal static long ReadFromStream(IAdrObjectBlock block, Stream input, long maximumLength)
        {
            var data = new byte[maximumLength];
            int count = input.Read(data, 0, data.Length);
            block.Read(new ArraySegment<byte>(data, 0, count), count);
            return count;
        }

        /// <summary>
        /// Writes a block's length and value after its tag.
        /// </summary>
        /// <exception cref="InvalidDataException">The value is too long for its length word.</exception>
        internal static void WriteValue(Stream output, IAdrObjectBlock block)
        {
            var value = Bytes(block);
            if (value.Length > ushort.MaxValue)
            {
                throw new InvalidDataException(SetupResource.MaximumSetupObjectLength);
            }
            output.WriteByte((byte)(value.Length >> 8));
            output.WriteByte((byte)value.Length);
            output.Write(value, 0, value.Length);
        }

        /// <summary>
        /// Splits data into its tags and values.
        /// </summary>
        /// <exception cref="FatalFileReaderException">The data ends inside a block.</exception>
        internal static IEnumerable<KeyValuePair<byte, ArraySegment<byte>>> ReadFrames(byte[] data)
        {
            var frames = new List<KeyValuePair<byte, ArraySegment<byte>>>();
            int offset = 0;
            while (offset < data.Length)
            {
                int length = offset + 3 <= data.Length ? (data[offset + 1] << 8) | data[offset + 2] : -1;
                if (length < 0 || offset + 3 + length > data.Length)
                {
                    throw new FatalFileReaderException("The setup data ends inside a block.");
                }
                frames.Add(new KeyValuePair<byte, ArraySegment<byte>>(data[offset], new ArraySegment<byte>(data, offset + 3, length)));
                offset += 3 + length;
            }
            return frames;
        }
    }
}
