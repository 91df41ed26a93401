/*
 * Loads and saves a binned data file. The inherited header is read first, then fixed-size data
 * intervals follow until the stream ends, each interval starting where the previous one ended.
 * GetDataValue finds a study's values inside an interval and sums over any heading index passed as
 * -1. ActualStarted and ActualFinished are computed on first use and cached, with
 * DateTime.MinValue meaning not yet computed. Read closes the stream it is given.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using log4net;
using Tormera.Common;
using Tormera.Data.Binary;

namespace Tormera.Devices.DataCollection.ADR.Binned
{
    public class AdrBinnedDataFile : BinnedFileHeader, IDataFile
    {
        #region Backing Fields

        private readonly ILog _logger;
        /// <summary>
        /// DateTime.MinValue marks the cache as empty, so a computed result that is itself MinValue
        /// is computed again on each access.
        /// </summary>
        private DateTime _actualFinished = DateTime.MinValue;
        private DateTime _actualStarted = DateTime.MinValue;

        #endregion

        public AdrBinnedDataFile()
        {
            this._logger = LogManager.GetLogger(typeof(AdrBinnedDataFile));
            // Data must exist before Read runs, since Read appends each interval to it.
            this.Data = new BinnedDataIntervalCollection();
        }

        public AdrBinnedDataFile(Stream input)
            : this()
        {
            // Read closes the stream when it finishes, on failure as well as on success.
            this.Read(input);
        }

        [LocalizedCategory(typeof(AdrBinnedDataFile), "DataCategory")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public BinnedDataIntervalCollection Data { get; private set; }

        public override string ToString()
        {
            var txtWriter = new StringWriter(CultureInfo.CurrentUICulture);
            txtWriter.Write(base.ToString());
            foreach (var interval in this.Data)
            {
                txtWriter.WriteLine(interval);
            }

            return txtWriter.ToString();
        }

        /// <summary>
        /// Returns one value, or the sum of a block of values, from an interval. Each heading index
        /// picks one bin, and a negative index spans every bin in that heading's Limits array.
        /// </summary>
        public int GetDataValue(BinnedDataInterval interval, int studyIndex,
            int heading1Index = -1, int heading2Index = -1, int heading3Index = -1)
        {
            ValidateParameter.IsNotNull(() => interval, AdrBinnedDataFileText.intervalNullNotAllowed);

            //Variables to hold the value of the data that we are returning.
            var runningTotal = 0;

            //Need to compute where a study begins as it may not be the first
            int dataBegin = this.NumberOfArrays;
            for (int preStudyIndex = 0; preStudyIndex < studyIndex; preStudyIndex++)
            {
                dataBegin += this.Studies[preStudyIndex].ValuesThisStudy();
            }

            //If the heading indexes are specific (they are all >= 0)
            if (heading1Index >= 0 && heading2Index >= 0 && heading3Index >= 0)
            {
                // When all three indexes are given, a single value is read at the study's offset
                // for that bin.
                runningTotal = interval.Values[
                    dataBegin +
                    this.Studies[studyIndex].GetDataOffset(heading1Index, heading2Index, heading3Index)];
            }
            else
            {
                //Get defaults in case one or heading is not specified, i.e. -1.
                var studyHeading3Min = (heading3Index < 0) ? this.Studies[studyIndex].Headings[2].Limits.GetLowerBound(0) : heading3Index;
                var studyHeading3Max = (heading3Index < 0) ? this.Studies[studyIndex].Headings[2].Limits.GetUpperBound(0) : heading3Index;
                var studyHeading2Min = (heading2Index < 0) ? this.Studies[studyIndex].Headings[1].Limits.GetLowerBound(0) : heading2Index;
                var studyHeading2Max = (heading2Index < 0) ? this.Studies[studyIndex].Headings[1].Limits.GetUpperBound(0) : heading2Index;
                var studyHeading1Min = (heading1Index < 0) ? this.Studies[studyIndex].Headings[0].Limits.GetLowerBound(0) : heading1Index;
                var studyHeading1Max = (heading1Index < 0) ? this.Studies[studyIndex].Headings[0].Limits.GetUpperBound(0) : heading1Index;

                //Validate the index bounds.
                if (studyHeading3Max < studyHeading3Min) studyHeading3Max = studyHeading3Min;
                // An empty Limits array gives a lower bound of 0 and an upper bound of -1. These
                // clamps raise the max to the min, so the loop still visits index 0 once instead
                // of not at all.
                if (studyHeading2Max < studyHeading2Min) studyHeading2Max = studyHeading2Min;
                if (studyHeading1Max < studyHeading1Min) studyHeading1Max = studyHeading1Min;

                //Make 3 one-dimensional loops for each dimension.
                for (var heading3index = studyHeading3Min; heading3index <= studyHeading3Max; heading3index++)
                {
                    for (var heading2index = studyHeading2Min; heading2index <= studyHeading2Max; heading2index++)
                    {
                        for (var heading1index = studyHeading1Min; heading1index <= studyHeading1Max; heading1index++)
                        {
                            // With headings 1 and 2 passed as -1, Limits of 4 and 3 entries, and
                            // heading 3 fixed, 12 values are summed.
                            runningTotal += interval.Values[
                                dataBegin +
                                this.Studies[studyIndex].GetDataOffset(heading1index, heading2index, heading3index)];
                        }
                    }
                }
            }

            return runningTotal;
        }

        /// <summary>
        /// This is the last interval's FullEndTime less one millisecond, so an end of 10:15 gives
        /// 10:14:59.999, which falls inside that interval. With no intervals the value stays
        /// DateTime.MinValue.
        /// </summary>
        public DateTime ActualFinished
        {
            get
            {
                if (this._actualFinished == DateTime.MinValue)
                {
                    var lastInterval = this.Data.LastOrDefault() ?? new BinnedDataInterval {FullEndTime = DateTime.MinValue};
                    var outTime = lastInterval.FullEndTime;
                    if (lastInterval.FullEndTime != DateTime.MinValue) 
                        outTime = outTime.AddMilliseconds(-1);

                    this._actualFinished = outTime;
                }

                return this._actualFinished;
            }
        }

        /// <summary>
        /// For firmware numbers below 4096, a header start that is not on a MainInterval boundary
        /// is rounded down. With MainInterval 15, a start of 10:07:30 becomes 10:00:00. A
        /// MainInterval of 0 or less skips the check, and the header start is used as is.
        /// </summary>
        public DateTime ActualStarted
        {
            get
            {
                if (this._actualStarted == DateTime.MinValue)
                {
                    if (this.MainInterval > 0 && 
                        (this.Started.Minute % this.MainInterval != 0 || this.Started.Second != 0) &&
                        this.FirmwareVersionNumeric < 4096)
                    {
                        this._logger.WarnFormat("File header start time ({0}) is not a valid interval boundary. Adjusting to match start time for previous interval.", this.Started);
                        this._actualStarted = GetStartTimeForIntervalContaining(this.Started);
                    }
                    else
                    {
                        this._actualStarted = this.Started;
                    }
                }

                return this._actualStarted;
            }
        }

        /// <summary>
        /// True when ActualStarted had to round the header start down, so that the two differ.
        /// </summary>
        public bool CloseAndCollectUsed => !(this.Started == this.ActualStarted);

        /// <summary>
        /// Rounds a time down by removing the minutes modulo the interval length and the seconds;
        /// milliseconds are left in place. An hour inside a peak interval's HourBegin to HourEnd
        /// range, both inclusive, uses that peak's length instead, and when several peaks match,
        /// the last one wins. For example, 14:37:20 under a 10-minute peak gives 14:30:00.
        /// </summary>
        public DateTime GetStartTimeForIntervalContaining(DateTime timeStamp)
        {
            //Get the default in case there are no times that match the PeakIntervals.
            var difference = new TimeSpan(0, timeStamp.TimeOfDay.Minutes % this.MainInterval, timeStamp.Second);

            //Compare against each PeakInterval.
            foreach (var peakInterval in this.PeakIntervals)
            {
                if (timeStamp.Hour >= peakInterval.HourBegin && timeStamp.Hour <= peakInterval.HourEnd)
                {
                    difference = new TimeSpan(0, timeStamp.TimeOfDay.Minutes % peakInterval.Interval, timeStamp.Second);
                }
            }

            return timeStamp.Subtract(difference);
        }

        /// <summary>
        /// Builds text from each sensor array type as two digits, then an underscore, then each
        /// study heading followed by an underscore, then an underscore and ClassTreeName, and
        /// returns it hashed as hex. Arrays 3 and 12 start the text with "0312_". Files with equal
        /// arrays, headings and class tree get equal keys.
        /// </summary>
        public string StudyCompatibilityKey
        {
            get
            {
                var compatibilityKey = new StringBuilder();

                foreach (ADRSensorArrayType sensorArray in this.BasicArrayInfo.Entries)
                    compatibilityKey.AppendFormat("{0:D2}", (int) sensorArray);

                compatibilityKey.Append("_");

                foreach (var study in this.Studies)
                {
                    foreach (var headingEntry in study.Headings)
                        compatibilityKey.AppendFormat("{0}_", headingEntry);
                }

                compatibilityKey.AppendFormat("_{0}", this.ClassTreeName);
                return compatibilityKey.ToString().GetHashEncodedAsHex();
            }
        }

        /// <summary>
        /// A false result from the header skips the intervals. The first interval that returns
        /// false stops the loop and becomes the result.
        /// </summary>
        public bool Write(Stream output)
        {
            var oCompleted = base.Write(output);

            if (oCompleted)
            {
                foreach (var interval in this.Data)
                {
                    oCompleted = interval.Write(output);
                    if (!oCompleted)
                    {
                        break;
                    }
                }
            }
            return oCompleted;
        }

        public void Read(Stream input)
        {
            ValidateParameter.IsNotNull(() => input, AdrBinnedDataFileText.inputNullNotAllowed);
            try
            {
                base.Read(input);

                // Each interval's start is chained from the previous FullEndTime, beginning at the
                // possibly rounded-down ActualStarted.
                DateTime currentIntervalStart = this.ActualStarted;
                // Every interval holds the same count of values: NumberOfArrays plus all the
                // studies' values.
                var dataValuesSize = this.NumberOfArrays + this.Studies.Sum(study => study.ValuesThisStudy());

                var completed = false;
                while (!completed)
                {
                    try
                    {
                        var newInterval = new BinnedDataInterval(dataValuesSize, input, currentIntervalStart);
                        var thisInterval = newInterval.FullEndTime.Subtract(currentIntervalStart);

                        // An interval whose length in minutes differs from MainInterval is flagged
                        // incomplete. With MainInterval 15, an interval from 10:15 to 10:22 gives
                        // 7 and is marked. Convert.ToInt16 rounds the minute count before the
                        // comparison.
                        if (Convert.ToInt16(thisInterval.TotalMinutes) != this.MainInterval)
                        {
                            newInterval.MarkAsIncomplete();
                        }
                        currentIntervalStart = newInterval.FullEndTime;
                        this.Data.Add(newInterval);
                    }
                    catch (EndOfStreamException)
                    {
                        // End of stream is the normal way out of the loop, not an error.
                        completed = true;
                    }
                }
            }
            catch (FileReaderException)
            {
                // Reader exceptions pass through unchanged, and any other failure is wrapped as a
                // FatalFileReaderException.
                throw;
            }
            catch (Exception ex)
            {
                throw new FatalFileReaderException(AdrBinnedDataFileText.ExceptionReadingFile, ex);
            }
            finally
            {
                // The stream is closed on success too, so callers cannot reuse it after Read.
                input.Close();
            }
        }

        /// <summary>
        /// Adds up interval lengths as time-of-day differences, starting from Started rather than
        /// ActualStarted. When an end time is earlier than the previous one, a day is added to
        /// cross midnight: 23:50 to 00:05 gives -23:45 plus 24 hours, which is 15 minutes. Partial
        /// minutes of each interval are dropped.
        /// </summary>
        public int TotalMinutes
        {
            get
            {
                var intervalStart = this.Started.TimeOfDay;

                var result = 0;
                foreach (var interval in this.Data)
                {
                    var intervalDuration = interval.EndTime.Subtract(intervalStart);
                    if (intervalStart > interval.EndTime)
                    {
                        intervalDuration = intervalDuration.Add(new TimeSpan(1, 0, 0, 0));
                    }

                    result += Convert.ToInt32(Math.Truncate(intervalDuration.TotalMinutes));
                    intervalStart = interval.EndTime;
                }

                return result;
            }
        }


        protected override DataFileType GetFileType()
        {
            return DataFileType.Binned;
        }

        public BinnedStudyHeadingFlags HeadingFlags
        {
            // This is the OR of every study's heading flags, and None when there are no studies.
            get { return Studies.Aggregate(BinnedStudyHeadingFlags.None, (current, heading) => current | heading.HeadingFlags); }
        }

        public static AdrBinnedDataFile FromByteArray(byte[] buffer)
        {
            // Read closes this buffer-backed stream once parsing ends.
            return new AdrBinnedDataFile(new MemoryStream(buffer));
        }
    }
}
