using Tormera.Data.Binary;
using System.IO;

namespace Tormera.Devices.DataCollection.ADR.Binned
{
    /// <summary>
    /// Describes units in use when displaying weight information.
    /// This is a single-byte value stored in ADR file.
    /// </summary>
    public class BinnedWeightUnit : IBinaryData
    {

        /// <summary>
        /// Stores the actual unit of the measurement
        /// </summary>
        protected FileWeightUnit _unitValue;

        /// <summary>
        /// Create a new, empty instance of BinnedWeightUnit
        /// </summary>
        public BinnedWeightUnit() { }

        /// <summary>
        /// Create an instance of BinnedWeightUnit and read in its data from a Stream
        /// </summary>
        /// <param name="input">The Stream being read from</param>
        public BinnedWeightUnit(Stream input)
        {
            Read(input);
        }

        /// <summary>
        /// Gets the value of units recorded in the ADR header
        /// </summary>
        public FileWeightUnit Value { get { return _unitValue; } }

        private static string[] _unitDescriptions = { "  KIPS  ", "TONNES" };

        /// <summary>
        /// Generate a string of text to represent the contents of this item
        /// </summary>
        /// <returns>String of text containing a fully formatted version of this object's data; delineated by
        /// tabs and linefeeds</returns>
        public override string ToString()
        {
            StringWriter retval = new StringWriter();
            retval.Write(BinnedWeightUnitText.FieldFormat, _unitDescriptions[(int)_unitValue]);
            return retval.ToString();
        }

        /// <summary>
        /// Read the content of one of these pulled from an input stream
        /// </summary>
        /// <param name="input">The input stream to read content from</param>
        public void Read(Stream input)
        {
            _unitValue = (FileWeightUnit)BinaryFieldIO.ReadBytes(input, 1)[0];
        }

        /// <summary>
        /// Write the content of this from our internal structure into the output stream
        /// </summary>
        /// <param name="output">The stream we are writing to</param>
        /// <returns>Whether we completed the operation successfully</returns>
        public bool Write(Stream output)
        {
            output.WriteByte((byte)_unitValue);
            return true;
        }
    }
}
