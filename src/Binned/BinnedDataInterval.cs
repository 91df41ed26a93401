using System;
using System.Globalization;
using System.IO;
using Tormera.Data.Binary;

namespace Tormera.Devices.DataCollection.ADR.Binned
{
    /// <summary>
    /// One interval record of a binned file: the per-array totals followed by the values of each study.
    /// Layout: the end time as minutes after midnight (a <see cref="WORDField"/>), then each value as an <see cref="ADRData"/>.
    /// </summary>
    public class BinnedDataInterval
    {
        private bool _incomplete;

        /// <summary>
        /// Creates an interval with no values.
        /// </summary>
        public BinnedDataInterval()
            : this(0)
        {
        }

        /// <summary>
        /// Creates an interval holding the given number of values, all zero.
        /// </summary>
        /// <param name="valueCount">Number of values per interval</param>
        public BinnedDataInterval(int valueCount)
        {
            Values = new int[valueCount];
        }

        /// <summary>
        /// Reads an interval record that starts at the given time. The end falls on the first matching
        /// time of day after the start.
        /// </summary>
        /// <param name="valueCount">Number of values per interval</param>
        /// <param name="input">The stream to read from</param>
        /// <param name="intervalStart">When the interval began, which is the end of the one before</param>
        /// <exception cref="EndOfStreamException">The stream ends before a whole record.</exception>
        public BinnedDataInterval(int valueCount, Stream input, DateTime intervalStart)
            : this(valueCount)
        {
            var endTime = new WORDField();
            endTime.Read(input);
            FullStartTime = intervalStart;
            FullEndTime = intervalStart.Date.AddMinutes(endTime.Value);
            if (FullEndTime <= intervalStart)
            {
                FullEndTime = FullEndTime.AddDays(1);
            }

            for (var i = 0; i < valueCount; i++)
            {
                Values[i] = new ADRData(input).Value;
            }
        }

        public DateTime FullStartTime { get; set; }

        public DateTime FullEndTime { get; set; }

        /// <summary>
        /// Gets the time of day at which the interval ends.
        /// </summary>
        public TimeSpan EndTime => FullEndTime.TimeOfDay;

        public int[] Values { get; private set; }

        /// <summary>
        /// Marks an interval whose length differs from the file's main interval.
        /// </summary>
        public void MarkAsIncomplete()
        {
            _incomplete = true;
        }

        /// <summary>
        /// Writes the record, mirroring the reading constructor.
        /// </summary>
        /// <param name="output">The stream to write to</param>
        /// <returns>Success</returns>
        public bool Write(Stream output)
        {
            new WORDField((int)EndTime.TotalMinutes).Write(output);
            foreach (var value in Values)
            {
                new ADRData { Value = value }.Write(output);
            }
            return true;
        }

        /// <summary>
        /// The interval's times, a note when it is incomplete, and its values.
        /// </summary>
        public override string ToString()
        {
            var retval = new StringWriter(CultureInfo.CurrentUICulture);
            retval.Write(AdrBinnedDataFileText.IntervalFieldFormat, FullStartTime, FullEndTime);
            retval.WriteLine(_incomplete ? AdrBinnedDataFileText.IntervalIncomplete : string.Empty);
            retval.Write(AdrBinnedDataFileText.ValuesFieldFormat, string.Join(", ", Values));
            return retval.ToString();
        }
    }
}
