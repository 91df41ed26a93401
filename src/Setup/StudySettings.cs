using System;
using System.ComponentModel;
using System.Drawing.Design;
using log4net;
using Tormera.Common;

namespace Tormera.Devices.DataCollection.ADR.Setup
{
    /// <summary>
    ///     The study settings
    /// </summary>
    /// <seealso cref="SetupObjectCollection{StudySettingDetail}" />
    /// <seealso cref="IXmlConvertible" />
    [TypeConverter(typeof(GenericExpandableObjectConverter<StudySettings>))]
    public class StudySettings : SetupObjectCollection<StudySettingDetail>, IXmlConvertible
    {
        /// <summary>
        ///     Gets the new setup object based on the index and optional source.
        /// </summary>
        /// <param name="blockId">The block ID.</param>
        /// <returns></returns>
        protected internal override IAdrObjectBlock GetSetupObject(StudySettingDetail blockId)
        {
            switch (blockId)
            {
                case StudySettingDetail.Headings:
                    // A new heading table always has entries 1, 2 and 3. ToString indexes exactly
                    // these three and depends on them being present.
                    var headings = new HeadingTable();
                    headings.CreateIfNotPresent(1);
                    headings.CreateIfNotPresent(2);
                    headings.CreateIfNotPresent(3);
                    return headings;

                case StudySettingDetail.FlowToChannelMapping:
                    return new FlowMappingDetails();
            }

            return base.GetSetupObject(blockId);
        }

        /// <summary>
        ///     Gets or sets the headings for the study.
        /// </summary>
        /// <value>The headings.</value>
        [TypeConverter(typeof(GenericExpandableObjectConverter<HeadingTable>))]
        [Editor(typeof(NullableTypeEditor), typeof(UITypeEditor))]
        public HeadingTable Headings
        {
            // The "as" cast yields null when the stored block is not a HeadingTable.
            get => this[StudySettingDetail.Headings] as HeadingTable;

            set => this[StudySettingDetail.Headings] = value;
        }

        public FlowMappingDetails FlowMapping
        {
            // The "as" cast yields null when the stored block is not a FlowMappingDetails.
            get => this[StudySettingDetail.FlowToChannelMapping] as FlowMappingDetails;

            set => this[StudySettingDetail.FlowToChannelMapping] = value;
        }

        /// <summary>
        ///     Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        ///     A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return string.Format("[StudySettings {0} x {1} x {2}]", Headings[1], Headings[2], Headings[3]);
        }
    }
}
