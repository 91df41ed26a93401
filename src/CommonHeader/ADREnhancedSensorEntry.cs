using System.IO;
using Tormera.Data.Binary;

namespace Tormera.Devices.DataCollection.ADR.CommonHeader
{
    /// <summary>
    /// Instances of this class contain data about an enhanced sensor that
    /// is read from an ADR file
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(ADREnhancedSensorEntryConverter))]
    public class ADREnhancedSensorEntry : IBinaryData
    {

        /// <summary>
        /// Initializes an instance of ADREnhancedSensorEntry
        /// </summary>
        public ADREnhancedSensorEntry()
        {
            // Seven-flag default with no info blocks; LenSIM would fail on an instance built this
            // way because there is no block 0.
            _infoFlags = new ExtensibleFlagField(7);
            _infoBlocks = new AdrLengthBlock[0];
            _debounce = new WORDField();
        }

        /// <summary>
        /// Initializes an instance of ADREnhancedSensorEntry and populates its
        /// properties from the stream instance pointed to by iStream
        /// </summary>
        /// <param name="iStream">The stream from which instance data is
        /// read</param>
        public ADREnhancedSensorEntry(Stream iStream)
        {
            Read(iStream);
        }


        #region IBinaryData Members

        /// <summary>
        /// Populates properties of an ADREnhancedSensorEntry instance from data
        /// read from the stream pointed to by iStream
        /// </summary>
        /// <param name="iStream">The source of the binary data</param>
        public void Read(Stream iStream)
        {
            // Byte order is fixed: sensor ID, sensor type, flag field, then one length block per
            // flag byte.
            _sensorID = (byte) iStream.ReadByte();
            _sensorType = (ADRSensorType) iStream.ReadByte();
            _infoFlags = new ExtensibleFlagField(iStream);
            _infoBlocks = new AdrLengthBlock[_infoFlags.NumBytesRead];

            for(int i = 0; i < _infoFlags.NumBytesRead; ++i)
            {
                switch(i)
                {
                    // Only block 0 is decoded. It is read from its own payload copy, so a short or
                    // long block cannot shift the outer stream.
                    case 0:
                        _infoBlocks[i] = new AdrLengthBlock(iStream);
                        MemoryStream infoStream = new MemoryStream(_infoBlocks[i].Data);
                        ReadInfo1(infoStream);
                        break;
                    default:
                        _infoBlocks[i] = new AdrLengthBlock(iStream);
                        break;
                }
            }
        }

        /// <summary>
        /// Writes ADREnhancedSensorEntry data to a binary stream
        /// </summary>
        /// <param name="oStream">The stream on which to write binary data</param>
        /// <returns>True on success, false otherwise</returns>
        public bool Write(Stream oStream)
        {
            // Same order as Read: ID, type, flag field, then the blocks.
            oStream.WriteByte(_sensorID);
            oStream.WriteByte((byte)_sensorType);
            _infoFlags.Write(oStream);

            for(int i = _infoBlocks.GetLowerBound(0); i <= _infoBlocks.GetUpperBound(0); ++i)
            {
                _infoBlocks[i].Write(oStream);
            }
            return(true);
        }

        #endregion

        /// <summary>
        /// Reads information block 1 from the binary stream pointed to by iStream
        /// </summary>
        /// <param name="iStream"></param>
        private void ReadInfo1(Stream iStream)
        {
            // Debounce is reset to a fresh field before the flags are checked, so its value is
            // left at the default when the Debounce flag is clear.
            _debounce = new WORDField();

            // Fields appear in flag order, with debounce a WORD and the rest single bytes.
            if(_infoFlags[(int)ADRSensorFlag.Debounce])
            {
                _debounce.Read(iStream);
            }

            if(_infoFlags[(int)ADRSensorFlag.Sensitivity])
            {
                _sensitivity = (byte) iStream.ReadByte();
            }

            if(_infoFlags[(int)ADRSensorFlag.Hysteresis])
            {
                _hysteresis = (byte) iStream.ReadByte();
            }
            if(_infoFlags[(int)ADRSensorFlag.Offset])
            {
                _offset = (byte) iStream.ReadByte();
            }
        }

        /// <summary>
        /// tests if an SIM flag entry is present for a given sensor information block flag
        /// </summary>
        /// <param name="thisFlag">The information flag to test for</param>
        /// <returns>True if a valid flag exists for thisFlag, false otherwise</returns>
        public bool ContainsDataFor(ADRSensorFlag thisFlag)
        {
            bool retval = false;
            // Flags past the upper bound count as absent instead of being indexed.
            if((int) thisFlag <= _infoFlags.UpperBound)
            {
                retval = _infoFlags[(int)thisFlag];
            }
            return retval;
        }

        #region Data accesors

        /// <summary>
        /// Returns or sets the sensor's ID
        /// </summary>
        public byte SensorID
        {
            get { return _sensorID; }
            set { _sensorID = value; }
        }

        /// <summary>
        /// Returns or sets the sensor's type
        /// </summary>
        public ADRSensorType SensorType
        {
            get { return _sensorType; }
            set { _sensorType = value; }
        }

        /// <summary>
        /// Returns or sets the sensor's debounce value
        /// </summary>
        public int Debounce
        {
            get { return _debounce.Value; }
            set { _debounce.Value = value; }
        }

        /// <summary>
        /// Returns or sets the sensor's sensitivity
        /// </summary>
        public byte Sensitivity
        {
            get { return _sensitivity; }
            set { _sensitivity = value; }
        }

        /// <summary>
        /// Returns or sets the sensor's hysteresis value
        /// </summary>
        public byte Hysteresis
        {
            get { return _hysteresis; }
            set { _hysteresis = value; }
        }

        /// <summary>
        /// Returns or sets the sensor's offset value
        /// </summary>
        public byte Offset
        {
            // Bit 7 of the offset byte stores the WIM algorithm, so only the low seven bits count
            // as the offset; for example 0x85 gives an offset of 5.
            get { return (byte) (_offset & 0x7f); }
            // Setting the offset keeps bit 7, so WimAlgorithm is unchanged.
            set { _offset = (byte) ((_offset & 0x80) | (value & 0x7f)); }
        }

        /// <summary>
        /// Returns or sets which of a portable sensor's WIM algorithms to use
        /// </summary>
        public WIMAlgorithmSetting WimAlgorithm
        {
            get
            {
                // A set bit 7 means Negetive and a clear bit 7 means Positive.
                switch((_offset & 0x80) > 0)
                {
                    case true:
                        return WIMAlgorithmSetting.Negetive;
                    default:
                    case false:
                        return WIMAlgorithmSetting.Positive;
                }
            }
            set
            {
                switch(value)
                {
                    case WIMAlgorithmSetting.Positive:
                        _offset &= 0x7f;
                        break;
                    // Any value other than Positive sets bit 7.
                    default:
                    case WIMAlgorithmSetting.Negetive:
                        _offset |= 0x80;
                        break;
                }
            }
        }

        /// <summary>
        /// Returns the sensor's sensor information mask, which indicates
        /// which SIM sub-blocks are present in the data block
        /// </summary>
        public int SIMask
        {
            get { return _infoFlags.ORedFlags; }
        }

        /// <summary>
        /// Returns the length of the SIM block entry
        /// </summary>
        public int LenSIM
        {
            get { return _infoBlocks[0].DataLength; }
        }
        #endregion

        private byte _sensorID;
        private ADRSensorType _sensorType;
        private WORDField _debounce;
        private byte _sensitivity;
        private byte _hysteresis;
        private byte _offset;
        private ExtensibleFlagField _infoFlags;
        private AdrLengthBlock[] _infoBlocks;

    }
}
