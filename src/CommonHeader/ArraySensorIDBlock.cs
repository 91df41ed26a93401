using System.IO;
using Tormera.Data.Binary;

namespace Tormera.Devices.DataCollection.ADR.CommonHeader
{
    /// <summary>
    /// The IDs of the sensors in an array, a section of <see cref="AdrEnhancedArrayInfo1"/>.
    /// </summary>
    /// <remarks>
    /// Layout: a count byte, then one ID byte per sensor.
    /// </remarks>
    public class ArraySensorIDBlock
    {
        public ArraySensorIDBlock()
        {
            SensorID = new byte[0];
        }

        /// <summary>
        /// Reads the section from the stream, consuming only its own bytes.
        /// </summary>
        /// <param name="iStream">The input stream.</param>
        /// <exception cref="EndOfStreamException">The stream ends within the section.</exception>
        public ArraySensorIDBlock(Stream iStream)
        {
            var count = new BYTEField();
            count.Read(iStream);
            SensorID = BinaryFieldIO.ReadBytes(iStream, count.Val);
        }

        /// <summary>
        /// Gets the sensor IDs.
        /// </summary>
        public byte[] SensorID { get; private set; }
    }
}
