/*
 * Holds the per-array settings, with each entry named "Array".
 */
namespace Tormera.Devices.DataCollection.ADR.Setup
{
    public class PVRArraySettingsTable : SetupObjectTable<PVRArraySettings>
    {
        protected internal override string TableEntryName => "Array";

        /// <summary>
        /// True when every array has the same comma-delimited class list, and also true for an
        /// empty table. The first array's list is taken as the reference, and the loop stops at the
        /// first array whose list differs.
        /// </summary>
        public bool CollectForAllArrays
        {
            get
            {
                var collectForAllArrays = true;
                string classVector = null;
                foreach (var arraySetting in this)
                {
                    if (classVector == null)
                    {
                        classVector = arraySetting.ClassesToRecord.AsCommaDelimited;
                    }
                    else
                    {
                        if (classVector != arraySetting.ClassesToRecord.AsCommaDelimited)
                        {
                            collectForAllArrays = false;
                            break;
                        }
                    }
                }
                return collectForAllArrays;
            }
        }
    }
}
