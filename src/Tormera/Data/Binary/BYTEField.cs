/*
 * Holds one byte that is read from and written to a stream unchanged, and shows it as its decimal
 * value.
 */
using System.IO;

namespace Tormera.Data.Binary
{
    /// <summary>
    /// A single byte.
    /// </summary>
    public class BYTEField : IBinaryData
    {
        public byte Val { get; set; }

        public void Read(Stream input)
        {
            // Throws EndOfStreamException when the stream has already ended.
            Val = BinaryFieldIO.ReadBytes(input, 1)[0];
        }

        public bool Write(Stream output)
        {
            output.WriteByte(Val);
            return true;
        }

        public override string ToString()
        {
            return Val.ToString();
        }
    }
}
