/*
 * Decodes the first information block of an enhanced array entry, whose payload holds optional
 * sub-fields selected by the entry's flag field. The stream constructor first runs the
 * parameterless one, so every sub-field starts with a default object, then stores the caller's
 * flags and reads. Read lets the base class load the length block and then parses the payload in a
 * fixed order, reading each sub-field only when its flag is set.
 */
using System.IO;
using Tormera.Data.Binary;

namespace Tormera.Devices.DataCollection.ADR.CommonHeader
{
    public class AdrEnhancedArrayInfo1 : AdrLengthBlock
    {
        private ArraySensorIDBlock _sensorIDs;
        private ArraySensorSpaceBlock _sensorSpaces;
        private WORDField _maxInterAxleSpace;
        private WORDField _maxVehicleLength;
        private ADRAxleCountBlock _axleCount;
        private ADRAxleGroupBlock _axleGroup;
        private AdrAutocalBlock _autocal;
        private ExtensibleFlagField _infoFlags;

        public AdrEnhancedArrayInfo1()
        {
            _infoFlags = new ExtensibleFlagField();
            _sensorIDs = new ArraySensorIDBlock();
            _sensorSpaces = new ArraySensorSpaceBlock();
            _maxInterAxleSpace = new WORDField();
            _maxVehicleLength = new WORDField();
            _axleCount = new ADRAxleCountBlock();
            _axleGroup = new ADRAxleGroupBlock();
            _autocal = new AdrAutocalBlock();
        }

        public AdrEnhancedArrayInfo1(Stream iStream, ExtensibleFlagField arrayInfoFlags)
            : this()
        {
            // The flags must be in place before Read, because Read checks them to decide which
            // sub-fields the payload contains.
            _infoFlags = arrayInfoFlags;
            Read(iStream);
        }

        public override void Read(Stream input)
        {
            base.Read(input);
            // Sub-fields are parsed from the in-memory Data, so the number of sub-fields read does
            // not change how far the input stream advances.
            var memoryStream = new MemoryStream(Data);

            // These checks follow the byte order of the payload: sensor IDs, spacings, inter-axle
            // space, vehicle length, axle count, axle group, then autocal. Reordering them would
            // misalign every later field.
            if (_infoFlags[(int) ExtendedArrayInfoFlags.SensorIDs])
            {
                _sensorIDs = new ArraySensorIDBlock(memoryStream);
            }

            if (_infoFlags[(int) ExtendedArrayInfoFlags.ArraySpacings])
            {
                _sensorSpaces = new ArraySensorSpaceBlock(memoryStream);
            }

            if (_infoFlags[(int) ExtendedArrayInfoFlags.MaxInterAxleSpace])
            {
                // A fresh WORDField is created before each read; when the flag is clear, the
                // default from the constructor stays in place.
                _maxInterAxleSpace = new WORDField();
                _maxInterAxleSpace.Read(memoryStream);
            }

            if (_infoFlags[(int) ExtendedArrayInfoFlags.MaxVehicleLength])
            {
                _maxVehicleLength = new WORDField();
                _maxVehicleLength.Read(memoryStream);
            }

            if (_infoFlags[(int) ExtendedArrayInfoFlags.AxleCountInfo])
            {
                _axleCount = new ADRAxleCountBlock(memoryStream);
            }

            if (_infoFlags[(int) ExtendedArrayInfoFlags.AxleGroupInfo])
            {
                _axleGroup = new ADRAxleGroupBlock(memoryStream);
            }

            if (_infoFlags[(int) ExtendedArrayInfoFlags.AutocalInfo])
            {
                _autocal = new AdrAutocalBlock(memoryStream);
            }
        }

        #region accessor functions

        public ArraySensorIDBlock SensorIDInfo
        {
            get { return _sensorIDs; }
            set { _sensorIDs = value; }
        }

        public ArraySensorSpaceBlock SensorSpaceInfo
        {
            get { return _sensorSpaces; }
            set { _sensorSpaces = value; }
        }

        public int MaxInterAxleSpace
        {
            get { return _maxInterAxleSpace.Value; }
            set { _maxInterAxleSpace.Value = value; }
        }

        public int MaxVehicleLength
        {
            get { return _maxVehicleLength.Value; }
            set { _maxVehicleLength.Value = value; }
        }

        public ADRAxleCountBlock AxleCountInfo
        {
            get { return _axleCount; }
            set { _axleCount = value; }
        }

        public ADRAxleGroupBlock AxleGroupInfo
        {
            get { return _axleGroup; }
            set { _axleGroup = value; }
        }

        public AdrAutocalBlock AutocalInfo
        {
            get { return _autocal; }
            set { _autocal = value; }
        }

        #endregion
    }
}
