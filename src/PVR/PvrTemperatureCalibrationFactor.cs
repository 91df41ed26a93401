/*
 * Reads one temperature calibration factor from a stream through the base class. Its text form
 * shows the multiplier/divisor ratio as a decimal and the identifier counted from one.
 */
using System.IO;

namespace Tormera.Devices.DataCollection.ADR.PVR
{
    public class PvrTemperatureCalibrationFactor : PvrCalibrationFactor
    {
        public PvrTemperatureCalibrationFactor(Stream input)
            : base(input)
        {
        }
        #region ToString
        public override string ToString()
        {
            StringWriter sw = new StringWriter();
            // Float division, so 105/100 gives 1.05, and a zero divisor gives infinity or NaN
            // rather than throwing.
            sw.Write(PvrTemperatureCalibrationFactorText.FactorFieldFormat, (float)wMul.Value / (float)wDiv.Value);
            // The identifier is stored zero-based, so ID 0 is described as 1.
            sw.Write(PvrTemperatureCalibrationFactorText.DescriptionFieldFormat, ID.Val + 1);
            return sw.ToString();
        }
        #endregion
    }
}
