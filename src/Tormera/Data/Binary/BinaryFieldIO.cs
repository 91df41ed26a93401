using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Tormera.Data.Binary
{
    /// <summary>
    /// Reading and writing of the unsigned little- or big-endian numbers that the fields hold.
    /// </summary>
    internal static class BinaryFieldIO
    {
        /// <summary>
        /// Reads exactly <paramref name="count"/> bytes, throwing EndOfStreamException when the stream ends first.
        /// </summary>
        public static byte[] ReadBytes(Stream input, int count)
        {
            var buffer = ReadUpTo(input, count);
            if (buffer.Length < count) throw new EndOfStreamException();
            return buffer;
        }

        /// <summary>
        /// Reads up to <paramref name="maximumLength"/> bytes, fewer only when the stream ends first.
        /// </summary>
        public static byte[] ReadUpTo(Stream input, int maximumLength)
        {
            var buffer = new byte[maximumLength];
            int read = 0, n;
            while (read < maximumLength && (n = input.Read(buffer, read, maximumLength - read)) > 0)
                read += n;
            Array.Resize(ref buffer, read);
            return buffer;
        }

        /// <summary>
        /// Takes exactly <paramref name="count"/> bytes from the start of the data, within its first maximumLength bytes.
        /// </summary>
        public static byte[] TakeBytes(IEnumerable<byte> data, int count, int maximumLength)
        {
            var bytes = data.Take(count).ToArray();
            if (bytes.Length < count || maximumLength < count) throw new EndOfStreamException();
            return bytes;
        }

        public static long ToNumber(byte[] bytes, bool bigEndian)
        {
            long value = 0;
            for (int i = 0; i < bytes.Length; i++)
            {
                value |= (long)bytes[bigEndian ? bytes.Length - 1 - i : i] << (8 * i);
            }
            return value;
        }

        public static byte[] ToBytes(long value, int count, bool bigEndian)
        {
            var bytes = new byte[count];
            for (int i = 0; i < count; i++)
            {
                bytes[bigEndian ? count - 1 - i : i] = (byte)(value >> (8 * i));
            }
            return bytes;
        }
    }
}
