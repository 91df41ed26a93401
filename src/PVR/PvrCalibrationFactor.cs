#region Using Directives

using System.IO;
using Tormera.Data.Binary;

#endregion

namespace Tormera.Devices.DataCollection.ADR.PVR
{
    /// <summary>
    /// A calibration entry made of an ID byte followed by multiplier and divisor words. It reads
    /// and writes 5 bytes, in that order.
    /// </summary>
    public class PvrCalibrationFactor : IBinaryData
    {
        #region Construction

        /// <summary>
        /// Creates the three fields that both public constructors rely on.
        /// </summary>
        private PvrCalibrationFactor() 
        {
            ID = new BYTEField();
            wMul = new WORDField();
            wDiv = new WORDField();
        }

        /// <summary>
        /// Uses id, mul, and div to create an ADR automatic calibration factor
        /// </summary>
        /// <param name="id"></param>
        /// <param name="mul"></param>
        /// <param name="div"></param>
        public PvrCalibrationFactor(byte id, ushort mul, ushort div)
            : this()
        {
            ID.Val = id;
            wMul.Value = mul;
            wDiv.Value = div;
        }

        /// <summary>
        /// Reads from the given Stream to initialize an automatic calibration factor
        /// </summary>
        /// <param name="input">The Stream streams to read</param>
        public PvrCalibrationFactor(System.IO.Stream input)
            : this()
        {
            Read(input);
        }

        #endregion

        #region Public Properties

        public BYTEField ID { get; private set; }

        public WORDField wMul{get;private set;}
        
        public WORDField wDiv{get;private set;}

        #endregion

        #region Public Methods

        /// <summary>
        /// Read an ADR automatic calibration factor from a Stream
        /// </summary>
        public void Read(System.IO.Stream input)
        {
            ID.Read(input);
            wMul.Read(input);
            wDiv.Read(input);
        }

        public bool Write(Stream output)
        {
            ID.Write(output);
            wMul.Write(output);
            wDiv.Write(output);

            return true;
        }

        /// <summary>
        /// Compares the three values, not references. Passing null on either side throws, because
        /// the fields are read without a check.
        /// </summary>
        public static bool operator ==(PvrCalibrationFactor left, PvrCalibrationFactor right)
        {
            if ((left.ID.Val == right.ID.Val) && (left.wMul.Value == right.wMul.Value) && (left.wDiv.Value == right.wDiv.Value))
        {
                return true;
        }

        return false;
        }

        /// <summary>
        /// This is the exact negation of the == operator.
        /// </summary>
        public static bool operator !=(PvrCalibrationFactor left, PvrCalibrationFactor right)
        {
            if ((left.ID.Val != right.ID.Val) || (left.wMul.Value != right.wMul.Value) || (left.wDiv.Value != right.wDiv.Value))
            {
                return true;
            }

            return false;
        }

        #endregion
    }
}
