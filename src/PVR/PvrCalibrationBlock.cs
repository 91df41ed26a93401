#region Using Directives

using System;
using System.IO;
using System.Linq;
using Tormera.Data.Binary;

#endregion

namespace Tormera.Devices.DataCollection.ADR.PVR
{
    /// <summary>
    /// Contains a collection of calibration factors
    /// </summary>
    public abstract class PvrCalibrationBlock<TFactorType> : AdrLengthBlock where TFactorType : PvrCalibrationFactor
    {        
        /// <summary>
        /// Reads one factor from the stream; the position must be at the start of that factor.
        /// </summary>
        protected abstract TFactorType CreateCalibrationFactor(Stream input);

        #region Public Properties

        public TFactorType[] Factors { get; private set; }

        #endregion Public Properties
     
        /// <summary>
        /// Read the ADR autocalibration factors from the given Stream
        /// </summary>
        /// <param name="input">Stream streams from the ADR file</param>
        protected PvrCalibrationBlock(System.IO.Stream input)
        {
            Read(input);
        }

        //Header Title is used in ToString to print the first line of the report for each calibration block
        public String HeaderTitle { get; protected set; }

        /// <summary>
        /// Gets the value indicating the number of calibration factors for a Calibration ID
        /// </summary>
        public int NumberOfFactors
        {
            get { return Factors.Length; }
        }

        /// <summary>
        /// Populates this object with data from a Stream whose position indicates the
        /// beginning of an automatic calibration ID
        /// </summary>
        /// <param name="input">The Stream from which the data can be read</param>
        public override void Read(Stream input)
        {
            base.Read(input);
            MemoryStream memStream = new MemoryStream(this.Data);
            // The first data byte is the factor count, from 0 to 255. If the data is empty,
            // ReadByte returns -1, which becomes 255 after the cast.
            byte count = (byte)memStream.ReadByte();
            this.Factors = new TFactorType[count];
            for (byte idx = 0; idx < count; idx++)
            {
                this.Factors[idx] = CreateCalibrationFactor(memStream);
            }
        }

        /// <summary>
        /// Provides the data in this object in the form of a readable report
        /// </summary>
        public override string ToString()
        {
            StringWriter output = new StringWriter();
            output.WriteLine(HeaderTitle);
            // Factors are joined by newlines with no newline after the last one. An empty block
            // prints only the title.
            output.Write(String.Join(Environment.NewLine, this.Factors.Select(s => s.ToString())));

            return output.ToString();
        }
    }
}
