using System.IO;
using Tormera.Data.Binary;

namespace Tormera.Devices.DataCollection.ADR.CommonHeader
{
    /// <summary>
    /// The axle count ratio and timeout of an array, a section of <see cref="AdrEnhancedArrayInfo1"/>.
    /// </summary>
    /// <remarks>
    /// Layout: the count ratio as a WORD in hundredths, then the timeout as a WORD.
    /// </remarks>
    public class ADRAxleCountBlock
    {
        private readonly WORDField _countRatio = new WORDField();
        private readonly WORDField _timeout = new WORDField();

        public ADRAxleCountBlock()
        {
        }

        /// <summary>
        /// Reads the section from the stream, consuming only its own bytes.
        /// </summary>
        /// <param name="iStream">The input stream.</param>
        public ADRAxleCountBlock(Stream iStream)
        {
            _countRatio.Read(iStream);
            _timeout.Read(iStream);
        }

        /// <summary>
        /// Gets the count ratio, e.g. a stored 250 gives 2.5.
        /// </summary>
        public float CountRatio
        {
            get { return (float) _countRatio.Value / 100; }
        }

        /// <summary>
        /// Gets the timeout.
        /// </summary>
        public int Timeout
        {
            get { return _timeout.Value; }
        }
    }
}
