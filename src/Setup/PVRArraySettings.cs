/*
 * Holds the settings for one array, keyed by PVRArraySettingDetail, with the classes-to-record
 * flags as its only typed block.
 */
using Tormera.Data.Binary;

namespace Tormera.Devices.DataCollection.ADR.Setup
{
    public class PVRArraySettings : SetupObjectCollection<PVRArraySettingDetail>
    {
        /// <summary>
        /// Builds a PVRClassesToRecord block for that detail id; every other id gets the base
        /// default block.
        /// </summary>
        protected internal override IAdrObjectBlock GetSetupObject(PVRArraySettingDetail blockId)
        {
            switch (blockId)
            {
                case PVRArraySettingDetail.ClassesToRecord:
                    return new PVRClassesToRecord();
                default:
                    return base.GetSetupObject(blockId);
            }
        }

        public PVRClassesToRecord ClassesToRecord
        {
            get => this[PVRArraySettingDetail.ClassesToRecord] as PVRClassesToRecord;
            set => this[PVRArraySettingDetail.ClassesToRecord] = value;
        }
    }
}
