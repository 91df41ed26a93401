using System;
using System.IO;

namespace Tormera.Data.Binary
{
    /// <summary>
    /// A date and time from the recorder's real-time clock.
    /// Layout, 7 bytes: year (16-bit little-endian), month, day, hour, minute, second.
    /// All zero bytes mean "no time", which reads as <see cref="DateTime.MaxValue"/>.
    /// </summary>
    public class AdrRtc : IBinaryData
    {
        private const int Size = 7;

        public AdrRtc()
        {
            Date = DateTime.MaxValue;
        }

        public AdrRtc(Stream input)
        {
            Read(input);
        }

        public DateTime Date { get; set; }

        public void Read(Stream input)
        {
            var b = BinaryFieldIO.ReadBytes(input, Size);
            int year = b[0] | (b[1] << 8);
            try
            {
                Date = year == 0 ? DateTime.MaxValue : new DateTime(year, b[2], b[3], b[4], b[5], b[6]);
            }
            catch (ArgumentOutOfRangeException e)
            {
                throw new InvalidDataException("The clock bytes do not form a valid date.", e);
            }
        }

        public bool Write(Stream output)
        {
            var d = Date;
            var b = Date == DateTime.MaxValue
                ? new byte[Size]
                : new[] { (byte)d.Year, (byte)(d.Year >> 8), (byte)d.Month, (byte)d.Day, (byte)d.Hour, (byte)d.Minute, (byte)d.Second };
            output.Write(b, 0, Size);
            return true;
        }
    }
}
