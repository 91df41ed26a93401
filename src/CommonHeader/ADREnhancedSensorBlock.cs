using System.IO;
using Tormera.Data.Binary;

namespace Tormera.Devices.DataCollection.ADR.CommonHeader
{
    /// <summary>
    /// Header block listing enhanced sensors; the entries are parsed from a copy of the block's
    /// payload.
    /// </summary>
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
            // The count is cast to byte, so an empty payload's -1 becomes 255 entries and reading
            // would run past the end of the data.
            var numSensors = (byte) memoryStream.ReadByte();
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
