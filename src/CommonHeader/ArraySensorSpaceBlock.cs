using System.IO;
using Tormera.Data.Binary;

namespace Tormera.Devices.DataCollection.ADR.CommonHeader
{
    /// <summary>
    /// The spacings [ cm ] between the sensors of an array, a section of <see cref="AdrEnhancedArrayInfo1"/>.
    /// </summary>
    /// <remarks>
    /// Layout: a count byte, then one WORD per spacing.
    /// </remarks>
    public class ArraySensorSpaceBlock
    {
        public ArraySensorSpaceBlock()
        {
            SensorSpacing = new ushort[0];
        }

        /// <summary>
        /// Reads the section from the stream, consuming only its own bytes.
        /// </summary>
        /// <param name="iStream">The input stream.</param>
        /// <exception cref="EndOfStreamException">The stream ends within the section.</exception>
        public ArraySensorSpaceBlock(Stream iStream)
        {
            var count = new BYTEField();
            count.Read(iStream);
            SensorSpacing = new ushort[count.Val];
            var spacing = new WORDField();
            for (int i = 0; i < SensorSpacing.Length; i++)
            {
                spacing.Read(iStream);
                SensorSpacing[i] = (ushort) spacing.Value;
            }
        }

        /// <summary>
        /// Gets the sensor spacings in cm.
        /// </summary>
        public ushort[] SensorSpacing { get; private set; }
    }
}
