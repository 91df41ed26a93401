using System.IO;
using System.Text;

namespace Tormera.Data.Binary
{
    /// <summary>
    /// A length-prefixed block of bytes.
    /// Layout: the payload length (16-bit little-endian, not counting itself), then the payload.
    /// </summary>
    public class AdrLengthBlock : IBinaryData
    {
        public AdrLengthBlock()
        {
            Data = new byte[0];
        }

        /// <summary>
        /// Reads the length and payload into <see cref="Data"/> without calling the virtual Read,
        /// so a derived class can create its fields before parsing the payload.
        /// </summary>
        public AdrLengthBlock(Stream input)
        {
            ReadBlock(input);
        }

        /// <summary>
        /// Gets or sets the payload.
        /// </summary>
        public byte[] Data { get; set; }

        public int DataLength => Data.Length;

        public virtual void Read(Stream input)
        {
            ReadBlock(input);
        }

        public virtual bool Write(Stream output)
        {
            output.Write(BinaryFieldIO.ToBytes(Data.Length, 2, false), 0, 2);
            output.Write(Data, 0, Data.Length);
            return true;
        }

        private void ReadBlock(Stream input)
        {
            int length = (int)BinaryFieldIO.ToNumber(BinaryFieldIO.ReadBytes(input, 2), false);
            Data = BinaryFieldIO.ReadBytes(input, length);
        }

        public override string ToString()
        {
            var output = new StringWriter();
            output.WriteLine(AdrLengthBlockText.DataLength, Data.Length);
            var builder = new StringBuilder(AdrLengthBlockText.DataString);
            builder.Append(string.Join(", ", System.Array.ConvertAll(Data, b => b.ToString("X"))));
            output.WriteLine(builder.ToString());
            return output.ToString();
        }
    }
}
