#region Using Directives

using System.IO;
using Tormera.Data.Binary;

#endregion

namespace Tormera.Devices.DataCollection.ADR.PVR
{
    /// <summary>
    /// Contains an autocalibration factor.  In an ADR file, there may be multiple 
    /// calibration factors for one calibration ID.  The ADR stores them as a block
    /// of autocalibration data for a single calibration ID.
    /// </summary>
    public class PvrAutomaticCalibrationFactor : PvrCalibrationFactor
    {
        public PvrAutomaticCalibrationFactor(System.IO.Stream input) : base(input) { }

        /// <summary>
        /// Prints the ratio of the multiplier to the divisor, then a description holding the ratio
        /// again and the ID shown one-based. Example: 3 over 2 with ID 0 prints 1.5, 1.5 and 1.
        /// </summary>
        public override string ToString()
        {
            StringWriter output = new StringWriter();
            output.Write(PvrAutomaticCalibrationFactorText.FactorFieldFormat, (float)wMul.Value / (float)wDiv.Value);
            output.Write(PvrAutomaticCalibrationFactorText.DescriptionFieldFormat, (float)wMul.Value / (float)wDiv.Value, (ID.Val + 1));

            return output.ToString();
        }
    }
}
