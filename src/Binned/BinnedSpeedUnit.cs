using Tormera.Data.Binary;
using System.IO;

namespace Tormera.Devices.DataCollection.ADR.Binned
{
    /// <summary>
    /// Describes units in use when displaying speed information.
    /// This is a single-byte value stored in ADR file.
    /// </summary>
    public class BinnedSpeedUnit : IBinaryData
    {

        /// <summary>
        /// Stores the actual unit of the measurement
        /// </summary>
        protected FileSpeedUnit _unitValue;

        /// <summary>
        /// Create a new, empty instance of BinnedSpeedUnit
        /// </summary>
        public BinnedSpeedUnit() { }

        /// <summary>
        /// Create an instance of BinnedSpeedUnit and read in its data from a Stream
        /// </summary>
        /// <param name="input">The Stream being read from</param>
        public BinnedSpeedUnit(Stream input)
        {
            Read(input);
        }

        /// <summary>
        /// Gets the value of units recorded in the ADR header
        /// </summary>
        public FileSpeedUnit Value { get { return _unitValue; } }

        /// <summary>
        /// Indexed by the FileSpeedUnit value, so the order must match that enum: value 0 gives
        /// "MPH", 1 gives "KPH". Any other value makes ToString throw IndexOutOfRangeException.
        /// </summary>
        private static string[] _unitDescriptions = { "MPH", "KPH" };

        /// <summary>
        /// Generate a string of text to represent the contents of this item
        /// </summary>
        /// <returns>String of text containing a fully formatted version of this object's data; delineated by
        /// tabs and linefeeds</returns>
        public override string ToString()
        {
            StringWriter retval = new StringWriter();

            retval.Write(BinnedSpeedUnitText.FieldFormat, _unitDescriptions[(int)_unitValue]);

            return retval.ToString();
        }

        /// <summary>
        /// Read the content of one of these pulled from an input stream
        /// </summary>
        /// <param name="input">The input stream to read content from</param>
        public void Read(Stream input)
        {
            // A stream already at its end throws EndOfStreamException.
            _unitValue = (FileSpeedUnit)BinaryFieldIO.ReadBytes(input, 1)[0];
        }

        /// <summary>
        /// Write the content of this from our internal structure into the output stream
        /// </summary>
        /// <param name="output">The stream we are writing to</param>
        /// <returns>Whether we completed the operation successfully</returns>
        public bool Write(Stream output)
        {
            // One byte on disk, which mirrors Read; the enum value must stay in byte range.
            output.WriteByte((byte)_unitValue);
            return true;
        }
    }
}
