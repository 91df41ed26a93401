/*
 * Parses the enhanced-array part of the common header and formats it for display.
 * AdrEnhancedArrayBlock reads a length-prefixed block, takes its first payload byte as an array
 * count and parses that many AdrEnhancedArrayEntry records from the in-memory payload. Each entry
 * reads its number, its type and an extensible flag field. It hands its first information block,
 * together with those flags, to AdrEnhancedArrayInfo1 and exposes that block's fields through
 * pass-through properties. AdrEnhancedArrayEntryOutputTextBuilder then turns one entry into a
 * single text line, printing only the fields whose flags are set.
 */
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using Tormera.Common.Converters;
using Tormera.Data.Binary;

namespace Tormera.Devices.DataCollection.ADR.CommonHeader
{
    [TypeConverter(typeof (ExpandableObjectConverter))]
    public class AdrEnhancedArrayBlock : AdrLengthBlock
    {
        private AdrEnhancedArrayEntry[] _arrays;

        public AdrEnhancedArrayBlock()
        {
            _arrays = new AdrEnhancedArrayEntry[0];
        }

        public AdrEnhancedArrayBlock(Stream iStream)
            : base(iStream)
        {
            var memoryStream = new MemoryStream(Data);
            // ReadByte returns -1 when the payload is empty, so the check below turns both -1 and
            // 0 into an empty array instead of a negative-size allocation.
            int numArrays = memoryStream.ReadByte();

            if (numArrays < 1)
                _arrays = new AdrEnhancedArrayEntry[0];
            else
            {
                _arrays = new AdrEnhancedArrayEntry[numArrays];
                // Entries are read back to back from the same memory stream, so each one starts
                // where the previous entry's last read stopped.
                for (int i = _arrays.GetLowerBound(0); i <= _arrays.GetUpperBound(0); i++)
                    _arrays[i] = new AdrEnhancedArrayEntry(memoryStream);
            }
        }

        public AdrEnhancedArrayEntry[] Arrays
        {
            get { return _arrays; }
            set { _arrays = value; }
        }

        /// <summary>
        /// Writes a title line, a count line and then one line per entry; with no arrays, only the
        /// first two lines appear.
        /// </summary>
        public override string ToString()
        {
            var output = new StringWriter();
            output.WriteLine("{0},", ADREnhancedArrayBlockText.HeaderTitle);
            output.WriteLine("{0}: {1}", ADREnhancedArrayBlockText.NumArraysAttribute, _arrays.Length);

            for (int i = 0; i < _arrays.Length; ++i)
            {
                output.WriteLine(new AdrEnhancedArrayEntryOutputTextBuilder(_arrays[i]).OutputText);
            }

            return output.ToString();
        }
    }

    /// <summary>
    /// One array record is laid out as a number byte, a type byte and an extensible flag field,
    /// followed by one length block per flag byte read; the first of those blocks is parsed as
    /// AdrEnhancedArrayInfo1.
    /// </summary>
    [TypeConverter(typeof (AdrEnhancedArrayEntryConverter))]
    public class AdrEnhancedArrayEntry : IBinaryData
    {
        private ExtensibleFlagField _infoFlags;
        private AdrLengthBlock[] _infoBlocks;
        private AdrEnhancedArrayInfo1 _arrayInfo1;

        public AdrEnhancedArrayEntry()
        {
            ArrayNumber = 0;
            ArrayType = ADRSensorArrayType.NotConfigured;
            _infoFlags = new ExtensibleFlagField(7);
            // The default entry holds one info block, and that slot refers to the same object as
            // _arrayInfo1, so values set through the pass-through properties are the ones that
            // block holds.
            _infoBlocks = new AdrLengthBlock[1];
            _arrayInfo1 = new AdrEnhancedArrayInfo1();
            _infoBlocks[0] = _arrayInfo1;
        }

        public AdrEnhancedArrayEntry(Stream iStream)
        {
            Read(iStream);
        }

        public ADRSensorArrayType ArrayType { get; set; }
        public int ArrayNumber { get; set; }

        public bool ContainsDataFor(ExtendedArrayInfoFlags thisFlag)
        {
            // The bound check runs first, so a flag beyond the field's upper bound returns false
            // without indexing the field; for example, with UpperBound 7, a flag value of 8 gives
            // false.
            return (int) thisFlag <= _infoFlags.UpperBound && _infoFlags[(int) thisFlag];
        }

        [TypeConverter(typeof (ExpandableObjectConverter))]
        public ArraySensorIDBlock SensorIDInfo
        {
            // These properties only forward to _arrayInfo1, so they show whatever the last Read or
            // assignment stored there; after Read, a field whose flag was clear keeps the default
            // from AdrEnhancedArrayInfo1's parameterless constructor.
            get { return _arrayInfo1.SensorIDInfo; }
            set { _arrayInfo1.SensorIDInfo = value; }
        }

        [TypeConverter(typeof (ExpandableObjectConverter))]
        public ArraySensorSpaceBlock SensorSpaceInfo
        {
            get { return _arrayInfo1.SensorSpaceInfo; }
            set { _arrayInfo1.SensorSpaceInfo = value; }
        }

        public int MaxInterAxleSpace
        {
            get { return _arrayInfo1.MaxInterAxleSpace; }
            set { _arrayInfo1.MaxInterAxleSpace = value; }
        }

        public int MaxVehicleLength
        {
            get { return _arrayInfo1.MaxVehicleLength; }
            set { _arrayInfo1.MaxVehicleLength = value; }
        }

        [TypeConverter(typeof (ExpandableObjectConverter))]
        public ADRAxleCountBlock AxleCountInfo
        {
            get { return _arrayInfo1.AxleCountInfo; }
            set { _arrayInfo1.AxleCountInfo = value; }
        }

        [TypeConverter(typeof (ExpandableObjectConverter))]
        public ADRAxleGroupBlock AxleGroupInfo
        {
            get { return _arrayInfo1.AxleGroupInfo; }
            set { _arrayInfo1.AxleGroupInfo = value; }
        }

        [TypeConverter(typeof (ExpandableObjectConverter))]
        public AdrAutocalBlock AutocalInfo
        {
            get { return _arrayInfo1.AutocalInfo; }
            set { _arrayInfo1.AutocalInfo = value; }
        }

        /// <summary>
        /// The combined value of the flag field; the text builder prints it as two hex digits.
        /// </summary>
        public int AIMask
        {
            get { return _infoFlags.ORedFlags; }
        }

        /// <summary>
        /// The payload length of the first info block, as read by its base length block.
        /// </summary>
        public int LenAIM
        {
            get { return _arrayInfo1.DataLength; }
        }


        #region IBinaryData Members

        public void Read(Stream iStream)
        {
            // ArrayNumber takes the raw ReadByte result, so at the end of the stream it is -1
            // rather than a byte value.
            ArrayNumber = iStream.ReadByte();
            ArrayType = (ADRSensorArrayType) iStream.ReadByte();
            // The number of bytes this flag field consumes decides how many length blocks the loop
            // below reads.
            _infoFlags = new ExtensibleFlagField(iStream);
            _infoBlocks = new AdrLengthBlock[_infoFlags.UpperBound];

            // Only index 0 gets a typed parse, and it receives the same flag field so that
            // AdrEnhancedArrayInfo1 knows which sub-fields its payload holds; every later block is
            // kept as a raw length block.
            for (int i = 0; i < _infoFlags.NumBytesRead; ++i)
            {
                // An IOException while reading one block is caught and the loop moves on to the
                // next index, leaving that slot unset.
                try
                {
                    switch (i)
                    {
                        case 0:
                            _arrayInfo1 = new AdrEnhancedArrayInfo1(iStream, _infoFlags);
                            _infoBlocks[i] = _arrayInfo1;
                            break;
                        default:
                            _infoBlocks[i] = new AdrLengthBlock(iStream);
                            break;
                    }
                }
                catch (IOException)
                {
                }
            }
        }

        public bool Write(Stream oStream)
        {
            return true;
        }

        #endregion
    }

    /// <summary>
    /// Builds a one-line text description of an entry in its constructor; OutputText just returns
    /// that stored string.
    /// </summary>
    public class AdrEnhancedArrayEntryOutputTextBuilder
    {
        protected string _outputText;

        public AdrEnhancedArrayEntryOutputTextBuilder(AdrEnhancedArrayEntry entry)
        {
            ProcessOutputText(entry);
        }

        protected void ProcessOutputText(AdrEnhancedArrayEntry entry)
        {
            var sw = new StringWriter();
            // The LengthConverter turns raw length values into strings for the current culture.
            var lc = new LengthConverter();

            // A value of 0xff prints as ALL; for example, an ArrayNumber of 255 shows "ALL", while
            // 3 shows "3".
            sw.Write("{0}: {1} ", AdrEnhancedArrayEntryOutputTextBuilderText.ArrNumAttribute,
                     (entry.ArrayNumber == 0xff) ? "ALL" : entry.ArrayNumber.ToString());
            sw.Write("{0}: {1} ", AdrEnhancedArrayEntryOutputTextBuilderText.ArrTypeAttribute,
                     (entry.ArrayType == (ADRSensorArrayType) 0xff) ? "ALL" : ((int) entry.ArrayType).ToString("D"));
            // The x2 format pads to two lowercase hex digits, so a mask of 10 prints as "0a".
            sw.Write("{0}: {1:x2} ", AdrEnhancedArrayEntryOutputTextBuilderText.AIMaskAttribute, entry.AIMask);
            sw.Write("{0}: {1} ", AdrEnhancedArrayEntryOutputTextBuilderText.LenAIMAttribute, entry.LenAIM);

            // Each optional section is printed only when its flag is within range and set, which
            // matches the sub-fields that AdrEnhancedArrayInfo1.Read parsed.
            if (entry.ContainsDataFor(ExtendedArrayInfoFlags.MaxInterAxleSpace))
            {
                var maxInterAxleSpace = (string) lc.Convert(entry.MaxInterAxleSpace, typeof (string), null, CultureInfo.CurrentCulture);
                sw.Write("{0}: {1} ", AdrEnhancedArrayEntryOutputTextBuilderText.MaxInterAxAttribute, maxInterAxleSpace);
            }

            if (entry.ContainsDataFor(ExtendedArrayInfoFlags.MaxVehicleLength))
            {
                var maxVehicleLength = (string) lc.Convert(entry.MaxVehicleLength, typeof (string), null, CultureInfo.CurrentCulture);
                sw.Write("{0}: {1} ", AdrEnhancedArrayEntryOutputTextBuilderText.MaxVehLenAttribute, maxVehicleLength);
            }

            if (entry.ContainsDataFor(ExtendedArrayInfoFlags.SensorIDs))
            {
                // After the count, the IDs are shown as two-digit uppercase hex values joined by
                // commas; for IDs 1 and 26 the text is "( 2,01,1A )".
                var ids = string.Join(",", entry.SensorIDInfo.SensorID.Select(b => b.ToString("X2")).ToArray());
                sw.Write("{0}( {1},{2} ) ", AdrEnhancedArrayEntryOutputTextBuilderText.SenIDAttribute, entry.SensorIDInfo.SensorID.Length, ids);
            }

            if (entry.ContainsDataFor(ExtendedArrayInfoFlags.ArraySpacings))
            {
                var lens = new string[entry.SensorSpaceInfo.SensorSpacing.Length];
                for (int i = 0; i < entry.SensorSpaceInfo.SensorSpacing.Length; i++)
                    lens[i] = (string) lc.Convert((int) entry.SensorSpaceInfo.SensorSpacing[i], typeof (string), null, CultureInfo.CurrentCulture);

                sw.Write("{0}( {1},{2} ) ", AdrEnhancedArrayEntryOutputTextBuilderText.SpcAttribute, entry.SensorSpaceInfo.SensorSpacing.Length, string.Join(",", lens));
            }

            if (entry.ContainsDataFor(ExtendedArrayInfoFlags.AxleCountInfo))
            {
                // The 0#.00 format gives at least two integer digits and exactly two decimals, so
                // a ratio of 1.5 prints as "01.50".
                sw.Write("{0}: {1:0#.00} ", AdrEnhancedArrayEntryOutputTextBuilderText.RatioAttribute, entry.AxleCountInfo.CountRatio);
                sw.Write("{0}: {1} ", AdrEnhancedArrayEntryOutputTextBuilderText.TimeOutAttribute, entry.AxleCountInfo.Timeout);
            }

            if (entry.ContainsDataFor(ExtendedArrayInfoFlags.AxleGroupInfo))
            {
                sw.Write("{0}: {1} ", AdrEnhancedArrayEntryOutputTextBuilderText.TanLenAttribute, entry.AxleGroupInfo.TandemLength);
                sw.Write("{0}: {1} ", AdrEnhancedArrayEntryOutputTextBuilderText.TriLenAttribute, entry.AxleGroupInfo.TripleLength);
            }

            if (entry.ContainsDataFor(ExtendedArrayInfoFlags.AutocalInfo))
            {
                sw.Write("{0}: {1} ", AdrEnhancedArrayEntryOutputTextBuilderText.AxlNbrAttribute, entry.AutocalInfo.AxleNumber);
                sw.Write("{0}: {1} ", AdrEnhancedArrayEntryOutputTextBuilderText.ClsAttribute, entry.AutocalInfo.Class);
                sw.Write("{0}: {1} ", AdrEnhancedArrayEntryOutputTextBuilderText.MaxDiffAttribute, entry.AutocalInfo.MaxDifference);
                sw.Write("{0}: {1} ", AdrEnhancedArrayEntryOutputTextBuilderText.TgtValAttribute, entry.AutocalInfo.TargetValue);
                sw.Write("{0}: {1} ", AdrEnhancedArrayEntryOutputTextBuilderText.VehicleNbrAttribute, entry.AutocalInfo.VehicleNumber);
            }

            // Every field is followed by a space, so the finished line ends with one.
            _outputText = sw.ToString();
        }

        public string OutputText
        {
            get { return _outputText; }
        }
    }
}
