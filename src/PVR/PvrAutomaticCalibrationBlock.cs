#region Using Directives

using System.IO;
using Tormera.Data.Binary;

#endregion

namespace Tormera.Devices.DataCollection.ADR.PVR
{
    /// <summary>
    /// Contains the Adr autocalibration factors from the ADR for a single calibration ID
    /// </summary>
    public class PvrAutomaticCalibrationBlock : PvrCalibrationBlock<PvrAutomaticCalibrationFactor>
    {
        /// <summary>
        /// Read the ADR autocalibration factors from the given Stream
        /// </summary>
        /// <param name="input">Stream streams from the ADR file</param>
        public PvrAutomaticCalibrationBlock(Stream input)
            : base(input)
        {
            // Sets the title printed above the factors. This runs after the base constructor has
            // already read the block.
            this.HeaderTitle = PvrAutomaticCalibrationBlockText.HeaderTitle;        
        }

        /// <summary>
        /// Called by the base class once for each factor while the block is being read.
        /// </summary>
        protected override PvrAutomaticCalibrationFactor CreateCalibrationFactor(System.IO.Stream input)
        {
            return new PvrAutomaticCalibrationFactor(input);
        }
    }
}
