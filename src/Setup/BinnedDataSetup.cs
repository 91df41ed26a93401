/*
 * Keeps binned-data recording setup blocks keyed by BinnedSetupDetail and exposes them as typed,
 * nullable properties. GetSetupObject decides which block type backs each identifier, and each
 * property reads or writes through the base collection's typed helpers. ActiveStudies is internal.
 * PrepareWriteCollection copies the study table's entry count into it, so the stored count follows
 * StudyDetails.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;

namespace Tormera.Devices.DataCollection.ADR.Setup
{
    [TypeConverter(typeof(GenericExpandableObjectConverter<BinnedDataSetup>))]
    public class BinnedDataSetup : SetupObjectCollection<BinnedSetupDetail>
    {
        /// <summary>
        /// Passed to SetupObjectNumericValue for the peak-interval and study-count blocks.
        /// </summary>
        internal const int MaximumPeakIntervals = 4;
        internal const int MaximumStudies = 8;
        /// <summary>
        /// Reads and writes the MainInterval block as a long through SetupObjectMainInterval;
        /// Interval converts between that and int?.
        /// </summary>
        private readonly SetupObjectValueReaderWriter<BinnedSetupDetail, long, SetupObjectMainInterval> _intervalReader = new SetupObjectValueReaderWriter<BinnedSetupDetail, long, SetupObjectMainInterval>();

        protected internal override IAdrObjectBlock GetSetupObject(BinnedSetupDetail blockId)
        {
            switch (blockId)
            {
                case BinnedSetupDetail.RecordBinnedData:
                    return (new SetupObjectBooleanValue());
                case BinnedSetupDetail.RecordingStartTime:
                // The start time and the end time share one block type.
                case BinnedSetupDetail.RecordingEndTime:
                    return (new SetupObjectDateTimeValue());
                case BinnedSetupDetail.MainInterval:
                    return (new SetupObjectMainInterval());
                case BinnedSetupDetail.NumberOfPeakIntervals:
                    return (new SetupObjectNumericValue(MaximumPeakIntervals));
                case BinnedSetupDetail.ActiveStudies:
                    return (new SetupObjectNumericValue(MaximumStudies));
                case BinnedSetupDetail.StudyDetails:
                    return (new StudyTable());
                default:
                    return (base.GetSetupObject(blockId));
            }
        }

        public bool? RecordBinnedData
        {
            get { return RetrieveAsBool(BinnedSetupDetail.RecordBinnedData); }
            set { SetFromBool(BinnedSetupDetail.RecordBinnedData, value); }
        }

        public DateTime? RecordingStartTime
        {
            get { return RetrieveAsDateTime(BinnedSetupDetail.RecordingStartTime); }
            set { SetFromDateTime(BinnedSetupDetail.RecordingStartTime, value); }
        }

        public DateTime? RecordingEndTime
        {
            get { return RetrieveAsDateTime(BinnedSetupDetail.RecordingEndTime); }
            set { SetFromDateTime(BinnedSetupDetail.RecordingEndTime, value); }
        }

        public int? Interval
        {
            get
            {
                return (int?)_intervalReader.GetValue(this, BinnedSetupDetail.MainInterval);
            }

            set
            {
                _intervalReader.SetValue(this, BinnedSetupDetail.MainInterval, value);
            }
        }

        internal int? ActiveStudies
        {
            get { return RetrieveAsInteger(BinnedSetupDetail.ActiveStudies); }
            set { SetFromInteger(BinnedSetupDetail.ActiveStudies, value); }
        }

        [Editor(typeof(NullableTypeEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(GenericExpandableObjectConverter<StudyTable>))]
        public StudyTable StudyDetails
        {
            get
            {
                return (this[BinnedSetupDetail.StudyDetails] as StudyTable);
            }
            // Setting replaces the whole study table block stored for this identifier.
            set { this[BinnedSetupDetail.StudyDetails] = value; }
        }

        protected override void PrepareWriteCollection()
        {
            // Overwrites any ActiveStudies value set earlier with the current table size, so three
            // studies give ActiveStudies = 3.
            ActiveStudies = StudyDetails.Count;
        }
    }
}
