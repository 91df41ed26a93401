using System.IO;
using Tormera.Common;
using Tormera.Data.Binary;

namespace Tormera.Devices.DataCollection.ADR.Binned
{
    /// <summary>
    /// One heading (dimension) of a binned study: what is binned and the upper limit of each bin.
    /// Layout: the heading type byte, a limit count byte, then each limit as a little-endian WORD.
    /// </summary>
    public class BinHeadingInfo : IBinaryData
    {
        /// <summary>
        /// Gets or sets what this heading bins vehicles by.
        /// </summary>
        public BinnedStudyHeadingType Type { get; set; }

        /// <summary>
        /// Gets or sets the inclusive upper limit of each bin; 65534 marks the open last bin. Empty for a None heading.
        /// </summary>
        public int[] Limits { get; set; } = new int[0];

        /// <summary>
        /// Gets or sets the upper value of the last bin. It is not stored in the file.
        /// </summary>
        public int Maximum { get; set; }

        /// <summary>
        /// Writes the heading to the output stream.
        /// </summary>
        /// <param name="output">The stream to write to</param>
        /// <returns>Success</returns>
        public bool Write(Stream output)
        {
            output.WriteByte((byte)Type);
            output.WriteByte((byte)Limits.Length);
            foreach (var limit in Limits)
            {
                new WORDField(limit).Write(output);
            }
            return true;
        }

        /// <summary>
        /// Reads the heading from the input stream.
        /// </summary>
        /// <param name="input">The stream to read from</param>
        public void Read(Stream input)
        {
            var type = new BYTEField();
            var count = new BYTEField();
            type.Read(input);
            count.Read(input);
            Type = (BinnedStudyHeadingType)type.Val;
            Limits = new int[count.Val];
            for (var i = 0; i < Limits.Length; i++)
            {
                var limit = new WORDField();
                limit.Read(input);
                Limits[i] = limit.Value;
            }
        }

        /// <summary>
        /// Hashes the type and every limit, so headings that bin differently give different hashes.
        /// </summary>
        /// <returns>The hash as hex digits</returns>
        public string HeadingHash()
        {
            return $"{(int)Type}:{string.Join(",", Limits)}".GetHashEncodedAsHex();
        }

        /// <summary>
        /// The limit count and type, for example "4 Channel"; only these set the layout of the study's values.
        /// </summary>
        public override string ToString()
        {
            return $"{Limits.Length} {Type}";
        }
    }
}
