using System;
using System.IO;
using log4net;
using Tormera.Data.Binary;

namespace Tormera.Devices.DataCollection.ADR.CommonHeader
{
    /// <summary>
    /// Represents auto-calibration block in common DataView and UC5 headers.
    /// </summary>
    public class AdrAutocalBlock : IBinaryData
    {
        /// <summary>
        /// Represents the vehicle class value.
        /// </summary>
        private byte _class;
        /// <summary>
        /// Represents the axle number value.
        /// </summary>
        private byte _axleNumber;
        /// <summary>
        /// Represents the target value.
        /// </summary>
        private WORDField _targetValue;
        /// <summary>
        /// Represents the maximum difference.
        /// </summary>
        private byte _maxDiff;
        /// <summary>
        /// Represents the vehicle number.
        /// </summary>
        private WORDField _vehicleNumber;

        /// <summary>
        /// Initializes a new instance of the <see cref="AdrAutocalBlock"/> class.
        /// </summary>
        public AdrAutocalBlock()
        {
            // The word fields must exist before any property or Read touches them.
            InitializeMembers();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AdrAutocalBlock"/> class.
        /// </summary>
        /// <param name="stream">The stream to parse to populate this object.</param>
        public AdrAutocalBlock(Stream stream)
        {
            InitializeMembers();
            // Fields are created first, because Read fills the existing word fields.
            Read(stream);
        }

        /// <summary>
        /// Initializes the field members.
        /// </summary>
        private void InitializeMembers()
        {
            _targetValue = new WORDField();
            _vehicleNumber = new WORDField();
        }

        /// <summary>
        /// Gets or sets the vehicle class.
        /// </summary>
        public byte Class
        {
            get { return _class; }
            set { _class = value; }
        }

        /// <summary>
        /// Gets or sets the axle number value.
        /// </summary>
        public byte AxleNumber
        {
            get { return _axleNumber; }
            set { _axleNumber = value; }
        }

        /// <summary>
        /// Gets or sets the target value.
        /// </summary>
        public int TargetValue
        {
            // Backed by a word field, so the value is limited to what that field can hold.
            get { return _targetValue.Value; }
            set { _targetValue.Value = value; }
        }

        /// <summary>
        /// Gets or sets the maximum difference.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">Is thrown if <see cref="MaxDifference"/> is set to anything greater than 99 (percent).</exception>
        public byte MaxDifference
        {
            get { return _maxDiff; }
            set
            {
                // The 0 to 99 limit is enforced only through this setter. Read assigns the backing
                // byte directly, so a larger value from a file is kept.
                if (value > 99)
                {
                    throw new ArgumentOutOfRangeException("value", Properties.Resources.MaxDifferenceTooLarge);
                }
                _maxDiff = value;
            }
        }

        /// <summary>
        /// Gets or sets the vehicle number
        /// </summary>
        public int VehicleNumber
        {
            get { return _vehicleNumber.Value; }
            set { _vehicleNumber.Value = value; }
        }

        #region IDBinaryData Members

        /// <summary>
        /// Create a new instance of AdrAutoCalibrationInfo from its binary form.
        /// </summary>
        /// <param name="input">The data stream containing the binary form of the class.</param>
        public void Read(Stream input)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input", Properties.Resources.inputNullNotAllowed);
            }

            // Byte layout: class, axle number, target word, max difference, vehicle number word.
            // Write uses the same order, and the two must stay in step. At end of stream ReadByte
            // returns -1, which this cast turns into 255.
            _class = (byte)input.ReadByte();
            _axleNumber = (byte)input.ReadByte();
            _targetValue.Read(input);
            _maxDiff = (byte)input.ReadByte();
            _vehicleNumber.Read(input);
        }

        /// <summary>
        /// Write out the binary form of the class.
        /// </summary>
        /// <param name="output">The stream where to output the binary form of the class.</param>
        /// <returns><see langword="true"/> if the write is successful, otherwise <see langword="false"/>.</returns>
        public bool Write(Stream output)
        {
            if (output == null)
            {
                throw new ArgumentNullException("output", Properties.Resources.OutputNullNotAllowed);
            }

            // Same field order as Read, so a written block reads back the same.
            output.WriteByte(_class);
            output.WriteByte(_axleNumber);
            _targetValue.Write(output);
            output.WriteByte(_maxDiff);
            _vehicleNumber.Write(output);

            // Always true; failures surface only as exceptions from the stream.
            return true;
        }

        #endregion
    }
}
