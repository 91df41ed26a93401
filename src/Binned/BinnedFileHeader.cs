using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Tormera.Data.Binary;
using Tormera.Devices.DataCollection.ADR.CommonHeader;

namespace Tormera.Devices.DataCollection.ADR.Binned
{
    /// <summary>
    /// The header of a binned data file: the common header, then the binned part, whose layout is: main interval
    /// in minutes (WORD), flow count (byte), length, speed and weight units (a byte each), class tree name
    /// (8 characters), peak interval count (byte) and the entries, study count (byte) and the studies (each flow
    /// map holding one byte per flow), then a flag field telling which of the maximum lengths, ratio and timeout,
    /// and study filter blocks follow, in that order.
    /// </summary>
    public class BinnedFileHeader : BaseFileHeader
    {
        private const int MaximumLengthsBlock = 0;
        private const int RatioTimeoutBlock = 1;
        private const int StudyFilterBlock = 2;

        private readonly WORDField _mainInterval = new WORDField();
        private readonly BYTEField _numberOfFlows = new BYTEField();
        private readonly StringField _classTreeName = new StringField(8, false, true);
        private BinnedLengthUnit _lengthUnit = new BinnedLengthUnit();
        private BinnedSpeedUnit _speedUnit = new BinnedSpeedUnit();
        private BinnedWeightUnit _weightUnit = new BinnedWeightUnit();
        private ExtensibleFlagField _blockFlags = new ExtensibleFlagField(StudyFilterBlock);
        private readonly AdrLengthBlock[] _blocks = new AdrLengthBlock[StudyFilterBlock + 1];

        /// <summary>
        /// Gets or sets the length of an interval, in minutes.
        /// </summary>
        public int MainInterval
        {
            get => _mainInterval.Value;
            set => _mainInterval.Value = value;
        }

        /// <summary>
        /// Gets or sets the number of flows in the system, which is the length of each study's flow map.
        /// </summary>
        public int NumberOfFlows
        {
            get => _numberOfFlows.Val;
            set => _numberOfFlows.Val = (byte)value;
        }

        public string ClassTreeName
        {
            get => _classTreeName.Value;
            set => _classTreeName.Value = value;
        }

        /// <summary>
        /// Gets the hours in which intervals of another length are recorded.
        /// </summary>
        public List<PeakIntervalEntry> PeakIntervals { get; } = new List<PeakIntervalEntry>();

        public BinnedStudyCollection Studies { get; } = new BinnedStudyCollection();

        /// <summary>
        /// Reads the common header and the binned part, leaving the stream at the first interval.
        /// </summary>
        /// <param name="input">The input stream.</param>
        public new void Read(Stream input)
        {
            base.Read(input);
            _mainInterval.Read(input);
            _numberOfFlows.Read(input);
            _lengthUnit = new BinnedLengthUnit(input);
            _speedUnit = new BinnedSpeedUnit(input);
            _weightUnit = new BinnedWeightUnit(input);
            _classTreeName.Read(input);

            var count = new BYTEField();
            count.Read(input);
            PeakIntervals.Clear();
            for (var i = 0; i < count.Val; i++)
            {
                PeakIntervals.Add(new PeakIntervalEntry(input));
            }

            count.Read(input);
            Studies.Clear();
            for (var i = 0; i < count.Val; i++)
            {
                // A study's flow map has no length of its own, so the study is sized before it is read.
                var study = new BinnedStudy(NumberOfFlows);
                study.Read(input);
                Studies.Add(study);
            }

            _blockFlags = new ExtensibleFlagField(StudyFilterBlock);
            _blockFlags.Read(input);
            _blocks[MaximumLengthsBlock] = _blockFlags[MaximumLengthsBlock] ? new AdrBinnedHeaderMaximumLengths(input) : null;
            _blocks[RatioTimeoutBlock] = _blockFlags[RatioTimeoutBlock] ? new AdrBinnedRatioTimeoutBlock(input) : null;
            _blocks[StudyFilterBlock] = _blockFlags[StudyFilterBlock] ? new BinStudyFilterBlock(input, Studies.Count) : null;
        }

        /// <summary>
        /// Writes the common header and the binned part, mirroring <see cref="Read"/>.
        /// </summary>
        /// <param name="output">The output stream.</param>
        /// <returns>Success</returns>
        public new bool Write(Stream output)
        {
            base.Write(output);
            _mainInterval.Write(output);
            _numberOfFlows.Write(output);
            _lengthUnit.Write(output);
            _speedUnit.Write(output);
            _weightUnit.Write(output);
            _classTreeName.Write(output);

            new BYTEField { Val = (byte)PeakIntervals.Count }.Write(output);
            foreach (var entry in PeakIntervals)
            {
                entry.Write(output);
            }

            new BYTEField { Val = (byte)Studies.Count }.Write(output);
            foreach (var study in Studies)
            {
                study.Write(output);
            }

            _blockFlags.Write(output);
            foreach (var block in _blocks)
            {
                block?.Write(output);
            }
            return true;
        }

        public override string ToString()
        {
            var writer = new StringWriter(CultureInfo.CurrentUICulture);
            writer.Write(base.ToString());
            writer.WriteLine(AdrBinnedDataFileText.BinnedFileHeader);
            writer.WriteLine(AdrBinnedDataFileText.MainIntervalFieldFormat, MainInterval);
            writer.WriteLine(AdrBinnedDataFileText.FlowsFieldFormat, NumberOfFlows);
            writer.WriteLine(_lengthUnit);
            writer.WriteLine(_speedUnit);
            writer.WriteLine(_weightUnit);
            writer.WriteLine(AdrBinnedDataFileText.ClassTreeFieldFormat, ClassTreeName);
            foreach (var entry in PeakIntervals)
            {
                writer.WriteLine(AdrBinnedDataFileText.PeakIntervalFieldFormat, entry);
            }

            foreach (var block in _blocks)
            {
                if (block != null) writer.WriteLine(block);
            }

            for (var i = 0; i < Studies.Count; i++)
            {
                writer.WriteLine(AdrBinnedDataFileText.StudyTitle, i + 1);
                writer.Write(Studies[i]);
            }
            return writer.ToString();
        }
    }
}
