using System.IO;
using Tormera.Data.Binary;

namespace Tormera.Devices.DataCollection.ADR.CommonHeader
{
    /// <summary>
    /// The axle grouping lengths of an array, a section of <see cref="AdrEnhancedArrayInfo1"/>.
    /// </summary>
    /// <remarks>
    /// Layout: the tandem length as a WORD, then the triple length as a WORD.
    /// </remarks>
    public class ADRAxleGroupBlock
    {
        private readonly WORDField _tandemLength = new WORDField();
        private readonly WORDField _tripleLength = new WORDField();

        public ADRAxleGroupBlock()
        {
        }

        /// <summary>
        /// Reads the section from the stream, consuming only its own bytes.
        /// </summary>
        /// <param name="iStream">The input stream.</param>
        public ADRAxleGroupBlock(Stream iStream)
        {
            _tandemLength.Read(iStream);
            _tripleLength.Read(iStream);
        }

        /// <summary>
        /// Gets the tandem axle group length.
        /// </summary>
        public int TandemLength
        {
            get { return _tandemLength.Value; }
        }

        /// <summary>
        /// Gets the triple axle group length.
        /// </summary>
        public int TripleLength
        {
            get { return _tripleLength.Value; }
        }
    }
}
