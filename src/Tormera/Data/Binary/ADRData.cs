using System.IO;

namespace Tormera.Data.Binary
{
    /// <summary>
    /// A value too large for a WORD, such as a weight. Layout: 32-bit little-endian signed integer.
    /// </summary>
    public class ADRData : IBinaryData
    {
        private const int Size = 4;

        public ADRData()
        {
        }

        public ADRData(Stream input)
        {
            Read(input);
        }

        public int Value { get; set; }

        public void Read(Stream input)
        {
            Value = (int)BinaryFieldIO.ToNumber(BinaryFieldIO.ReadBytes(input, Size), false);
        }

        public bool Write(Stream output)
        {
            output.Write(BinaryFieldIO.ToBytes(Value, Size, false), 0, Size);
            return true;
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }
}
