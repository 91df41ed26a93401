using System.IO;
using System.Linq;
using Tormera.Data.Binary;

namespace Tormera.Devices.DataCollection.ADR.CommonHeader
{
    /// <summary>
    /// The basic array information: the type of each array in the system.
    /// </summary>
    /// <remarks>
    /// Layout: the payload holds one <see cref="ADRSensorArrayType"/> byte per array, in array order;
    /// the block length gives the number of arrays.
    /// </remarks>
    public class ADRSensorArrayBlock : AdrLengthBlock
    {
        public ADRSensorArrayBlock()
        {
        }

        public ADRSensorArrayBlock(Stream iStream)
            : base(iStream)
        {
        }

        /// <summary>
        /// Gets or sets the type of each array; setting it rebuilds the payload.
        /// </summary>
        public ADRSensorArrayType[] Entries
        {
            get { return Data.Select(b => (ADRSensorArrayType) b).ToArray(); }
            set { Data = value.Select(t => (byte) t).ToArray(); }
        }
    }
}
