using Tormera.Data.Binary;
using System.IO;

namespace Tormera.Devices.DataCollection.ADR.Binned
{
    /// <summary>
    /// Describes units in use when displaying metric information.
    /// This is a single-byte value stored in ADR file.
    /// </summary>
    public class BinnedLengthUnit : IBinaryData
    {

        /// <summary>
        /// Stores the actual unit of the measurement
        /// </summary>
        protected FileLengthUnit _unitValue;

        /// <summary>
        /// Create a new, empty instance of BinnedLengthUnit
        /// </summary>
        public BinnedLengthUnit() { }

        /// <summary>
        /// Create an instance of BinnedLengthUnit and read in its data from a Stream
        /// </summary>
        /// <param name="input">The Stream being read from</param>
        public BinnedLengthUnit(Stream input)
        {
            Read(input);
        }

        /// <summary>
        /// Gets the value of units recorded in the ADR header
        /// </summary>
        public FileLengthUnit Value { get { return _unitValue; } }

        /// <summary>
        /// Indexed by the FileLengthUnit value, so the order must match that enum: value 0 gives
        /// "FEET", 1 gives "METERS". Any value past the end of this array makes ToString throw
        /// IndexOutOfRangeException.
        /// </summary>
        private static string[] _unitDescriptions = { "FEET", "METERS" };

        /// <summary>
        /// Generate a string of text to represent the contents of this item
        /// </summary>
        /// <returns>String of text containing a fully formatted version of this object's data; delineated by
        /// tabs and linefeeds</returns>
        public override string ToString()
        {
            StringWriter retval = new StringWriter();
            retval.Write(BinnedLengthUnitText.FieldFormat, _unitDescriptions[(int)_unitValue]);
            return retval.ToString();
        }

        /// <summary>
        /// Read the content of one of these pulled from an input stream
        /// </summary>
        /// <param name="input">The input stream to read content from</param>
        public void Read(Stream input)
        {
            // A stream already at its end throws EndOfStreamException; the byte is not range-checked.
            _unitValue = (FileLengthUnit)BinaryFieldIO.ReadBytes(input, 1)[0];
        }

        /// <summary>
        /// Write the content of this from our internal structure into the output stream
        /// </summary>
        /// <param name="output">The stream we are writing to</param>
        /// <returns>Whether we completed the operation successfully</returns>
        public bool Write(Stream output)
        {
            // A single byte is written, so the enum value must fit in 0 to 255 to round-trip with
            // Read.
            output.WriteByte((byte)_unitValue);
            return true;
        }
    }
}
