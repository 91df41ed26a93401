/*
 * Parses a length-prefixed block whose payload starts with a one-byte sensor count, followed by
 * that many enhanced sensor entries, and renders the result as text. The stream constructor lets
 * the base class load the block. It then reads the block's Data through a MemoryStream, so the
 * entries are parsed one after another from that in-memory copy. ToString writes a title line, a
 * count line and one line per entry from the sensor text builder.
 */
using System.IO;
using Tormera.Data.Binary;

namespace Tormera.Devices.DataCollection.ADR.CommonHeader
{
    public class ADREnhancedSensorBlock : AdrLengthBlock
    {
        private ADREnhancedSensorEntry[] _sensors;

        public ADREnhancedSensorBlock()
        {
            _sensors = new ADREnhancedSensorEntry[0];
        }

        public ADREnhancedSensorBlock(Stream iStream)
            : base(iStream)
        {
            var memoryStream = new MemoryStream(Data);
            // The first byte is the count; ReadByte gives -1 on an empty payload, read as no sensors.
            var numSensors = System.Math.Max(0, memoryStream.ReadByte());
            _sensors = new ADREnhancedSensorEntry[numSensors];

            for (int i = 0; i < numSensors; ++i)
            {
                _sensors[i] = new ADREnhancedSensorEntry(memoryStream);
            }
        }

        public ADREnhancedSensorEntry[] Sensors
        {
            get { return _sensors; }
            set { _sensors = value; }
        }

        public override string ToString()
        {
            var output = new StringWriter();
            output.WriteLine("{0},", ADREnhancedSensorBlockText.HeaderTitle);
            output.WriteLine("{0}: {1}", ADREnhancedSensorBlockText.NumSensorsAttribute, _sensors.Length);

            for (int i = 0; i < _sensors.Length; ++i)
            {
                output.WriteLine(new AdrEnhancedSensorEntryOutputTextBuilder(_sensors[i]).OutputText);
            }

            return output.ToString();
        }
    }
}
