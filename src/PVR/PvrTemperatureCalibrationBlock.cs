/*
 * Builds a PVR calibration block whose table entries are temperature calibration factors, each
 * read from the stream by the factory override below.
 */
using System.IO;

namespace Tormera.Devices.DataCollection.ADR.PVR
{
    public class PvrTemperatureCalibrationBlock : PvrCalibrationBlock<PvrTemperatureCalibrationFactor>
    {
        public PvrTemperatureCalibrationBlock(Stream input)
            : base(input)
        {
            // Assigned after the base constructor returns, so it replaces any title the base set.
            HeaderTitle = PvrTemperatureCalibrationBlockText.HeaderTitle;
        }
        #region Table Reading
        protected override PvrTemperatureCalibrationFactor CreateCalibrationFactor(Stream input)
        {
            return new PvrTemperatureCalibrationFactor(input);
        }
        #endregion
    }
}
