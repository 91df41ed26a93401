using System.IO;
using Model = Tormera.Devices.DataCollection.ADR.PVR.PvrTemperatureCalibrationFactor;

namespace Tormera.Devices.DataCollection.ADR.PVR
{
    public class PvrTemperatureCalibrationBlock : PvrCalibrationBlock<Model>
    {
        public PvrTemperatureCalibrationBlock(Stream input)
            : base(input)
        {
            // The title is assigned after the base constructor has run on the input.
            HeaderTitle = PvrTemperatureCalibrationBlockText.HeaderTitle;
        }
        #region Table Reading
        /// <summary>
        /// Called by the base block to build each table entry as a temperature factor.
        /// </summary>
        protected override Model CreateCalibrationFactor(Stream input)
        {
            return new Model(input);
        }
        #endregion
    }
}
