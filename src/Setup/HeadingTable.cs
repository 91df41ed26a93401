/*
 * Holds up to three headings, keyed 1 to 3, that together define how a binned study is split.
 * Creating an entry also creates its type and limits blocks, and heading 1 is given a four-channel
 * default. Validation first runs the base checks. It then limits the product of the bin counts of
 * all headings present, and requires that no heading after the first None heading has a type other
 * than None.
 */
using System;
using System.ComponentModel;

using Tormera.Common;
using Tormera.Data.Binary;
using Tormera.Devices.DataCollection.ADR.Binned;

namespace Tormera.Devices.DataCollection.ADR.Setup
{
    [TypeConverter(typeof(GenericExpandableObjectConverter<HeadingTable>))]
    public class HeadingTable : SetupObjectTable<HeadingSettings>
    {
        #region Constants
        private const int DefaultNumberOfChannels = 4;
        private const int MaximumBinsPerStudy = 4096;
        #endregion
        protected internal override string TableEntryName => "Heading";

        public override void CreateIfNotPresent(int id)
        {
            // Only keys 1, 2 and 3 are allowed; any other key throws before anything is created.
            if (id > 3 || id < 1)
            {
                throw new ArgumentOutOfRangeException(nameof(id), "The heading index must be between 1 and 3 inclusive.");
            }
            base.CreateIfNotPresent(id);
            HeadingSettings heading = this[id];
            heading.CreateIfNotPresent(HeadingDetail.HeadingType);
            heading.CreateIfNotPresent(HeadingDetail.HeadingLimits);
            // This default runs on every call with id 1, not only when the entry was just created,
            // and it replaces any type and limits already there.
            if (id == 1)
            {
                heading.HeadingType = BinnedStudyHeadingType.Channel;
                heading.Limits = new WORDField[DefaultNumberOfChannels];
                for (int i = 0; i < heading.Limits.Length - 1; i++)
                {
                    heading.Limits[i] = new WORDField(i);
                }
                // With four channels, the limits become 0, 1, 2 and then 65534 in the last slot.
                heading.Limits[heading.Limits.Length - 1] = new WORDField(65534);
            }
        }

        public override bool PerformValidation(ValidationFailureHandler failureHandler, IContext validationContext)
        {
            // The base validation is given a null context rather than the caller's context.
            var validateParent = base.PerformValidation(failureHandler, null);
            if (validateParent)
            {
                // The number of bins is the product of each present heading's limit count; for
                // example, 16 × 16 × 17 = 4352 exceeds 4096 and fails, while 4 × 15 × 15 = 900
                // passes.
                int bins = 1;
                if (ContainsKey(1))
                {
                    bins *= this[1].Limits.Length;
                }
                if (ContainsKey(2))
                {
                    bins *= this[2].Limits.Length;
                }
                if (ContainsKey(3))
                {
                    bins *= this[3].Limits.Length;
                }
                if (bins > MaximumBinsPerStudy)
                {
                    // The handler's return value decides whether validation goes on, so a handler
                    // that returns true lets the ordering check below still run.
                    validateParent = failureHandler(this, new ValidationFailure("Heading0001",
                        "Configuration exceeds the maximum number of bins for a single study.",
                        ValidationFailureSeverity.Error));
                }
            }
            if (validateParent)
            {
                bool noneTypeFound = false;
                // Missing keys are skipped and do not count as None. For example, Channel, None,
                // Speed fails with Heading0002, while Channel followed by None passes.
                for (int key = 1; key <= 3; key++)
                {
                    if (ContainsKey(key))
                    {
                        if (noneTypeFound)
                        {
                            if (this[key].HeadingType != BinnedStudyHeadingType.None)
                            {
                                validateParent = failureHandler(this, new ValidationFailure("Heading0002",
                                    "There must be no headings of a type other than none after the first heading of type none in a study.",
                                    ValidationFailureSeverity.Error));
                            }
                        }
                        else
                        {
                            if (this[key].HeadingType == BinnedStudyHeadingType.None)
                            {
                                noneTypeFound = true;
                            }
                        }
                    }
                }
            }
            return validateParent;
        }
    }
}
