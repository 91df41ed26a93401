/*
 * Builds the initial calibration block through the generic calibration base, which calls
 * CreateCalibrationFactor to read each factor from the stream. Each factor prints its
 * multiplier-to-divisor ratio and its ID.
 */
using System.IO;

namespace Tormera.Devices.DataCollection.ADR.PVR
{
    public class PvrInitialCalibrationBlock : PvrCalibrationBlock<PvrInitialCalibrationFactor>
    {
        public PvrInitialCalibrationBlock(Stream input)
            : base(input)
        {
            HeaderTitle = PvrInitialCalibrationBlockText.HeaderTitle;
        }

        protected override PvrInitialCalibrationFactor CreateCalibrationFactor(Stream input)
        {
            return new PvrInitialCalibrationFactor(input);
        }
    }

    public class PvrInitialCalibrationFactor : PvrCalibrationFactor
    {
        public PvrInitialCalibrationFactor(Stream input) : base(input)
        {
        }

        public override string ToString()
        {
            var writer = new StringWriter();
            // The float cast makes this a true division: wMul 3 and wDiv 2 give 1.5, not 1. A zero
            // wDiv gives infinity or NaN instead of throwing.
            writer.Write(PvrInitialCalibrationFactorText.FactorFieldFormat, (float)wMul.Value / wDiv.Value);
            writer.Write(PvrInitialCalibrationFactorText.IDFieldFormat, ID.Val);
            writer.Write(PvrInitialCalibrationFactorText.DescriptionFieldFormat);
            return writer.ToString();
        }
    }
}
