/*
 * Builds AdrBinnedDataFile objects in code, writes them with Write, reads them with FromByteArray,
 * and checks the header, studies, interval values, report text and value lookup. MakeFile is the
 * shared fixture: two arrays of two flows, a 3-class by 2-channel study and a 2-speed study, and
 * ten values per interval numbered by interval so each value shows its origin. Other tests vary
 * one part of that fixture to check the compatibility key, flow mapping, channel summation,
 * incomplete intervals, optional header blocks, standard studies and BinnedDataFileLoader.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Tormera.Data.Binary;
using Tormera.Devices.DataCollection.ADR.Binned;
using Tormera.Devices.DataCollection.ADR.CommonHeader;
using Tormera.Devices.DataCollection.ADR.Loaders;
using Xunit;

namespace Tormera.Devices.DataCollection.ADR.Tests
{
    public class BinnedTests
    {
        private static readonly ADRSensorArrayType[] TwoPairs = { ADRSensorArrayType.Pair, ADRSensorArrayType.Pair };

        /// <summary>
        /// Array information for two pair arrays is applied first; each tuple then sets the type
        /// and limits of the heading at the same index.
        /// </summary>
        private static BinnedStudy Study(params (BinnedStudyHeadingType type, int[] limits)[] headings)
        {
            var study = new BinnedStudy(4);
            study.AdjustArrayInformationForStudy(TwoPairs, FlowToChannelMapping.FlowsMapTo2Channels);
            for (var i = 0; i < headings.Length; i++)
            {
                study.Headings[i].Type = headings[i].type;
                study.Headings[i].Limits = headings[i].limits;
            }
            return study;
        }

        // Two arrays of two flows; study 1 is 3 classes by 2 channels, study 2 is 2 speeds: 2 + 6 + 2 values an interval.
        internal static AdrBinnedDataFile MakeFile(DateTime started, params int[] intervalMinutes)
        {
            var file = new AdrBinnedDataFile { Started = started, MainInterval = 15, NumberOfFlows = 4, NumberOfArrays = 2, ClassTreeName = "EUR6", SiteID = "17" };
            file.BasicArrayInfo = new ADRSensorArrayBlock { Entries = TwoPairs };
            file.Studies.Add(Study((BinnedStudyHeadingType.Class, new[] { 1, 2, 65534 }), (BinnedStudyHeadingType.Channel, new[] { 0, 65534 })));
            file.Studies.Add(Study((BinnedStudyHeadingType.Speed, new[] { 13411, 65534 })));
            var start = started;
            foreach (var minutes in intervalMinutes)
            {
                // Each interval starts where the previous one ended, so intervalMinutes gives
                // lengths, not times; values are interval index times 100 plus position, so the
                // second interval holds 100 to 109.
                var interval = new BinnedDataInterval(10) { FullStartTime = start, FullEndTime = start.AddMinutes(minutes) };
                for (var v = 0; v < 10; v++) interval.Values[v] = (file.Data.Count * 100) + v;
                file.Data.Add(interval);
                start = interval.FullEndTime;
            }
            return file;
        }

        /// <summary>
        /// Write must report success; these bytes are what FromByteArray and the loader read.
        /// </summary>
        internal static byte[] Bytes(AdrBinnedDataFile file)
        {
            var output = new MemoryStream();
            Assert.True(file.Write(output));
            return output.ToArray();
        }

        [Fact]
        public void AFileBuiltInCodeIsReadBackWithTheSameValues()
        {
            var written = MakeFile(new DateTime(2026, 3, 2, 10, 0, 0), 15, 15, 15);
            var read = AdrBinnedDataFile.FromByteArray(Bytes(written));

            Assert.Equal((15, 4, 2, "EUR6", "17"), (read.MainInterval, read.NumberOfFlows, read.NumberOfArrays, read.ClassTreeName, read.SiteID));
            Assert.Equal(written.Studies.Select(s => s.StudyHash()), read.Studies.Select(s => s.StudyHash()));
            // FlowsMapTo2Channels maps the four flows to channels 0, 1, 0, 1, giving two channels.
            Assert.Equal(new[] { 0, 1, 0, 1 }, read.Studies[1].FlowMapping);
            Assert.Equal(2, read.Studies[1].Channels);
            Assert.Equal(written.Data.Select(i => i.FullEndTime), read.Data.Select(i => i.FullEndTime));
            Assert.Equal(written.Data.SelectMany(i => i.Values), read.Data.SelectMany(i => i.Values));
            // Three 15-minute intervals add up to 45.
            Assert.Equal(45, read.TotalMinutes);
        }

        [Fact]
        public void TheReportShowsTheHeaderTheStudiesAndOneBlockPerInterval()
        {
            var text = MakeFile(new DateTime(2026, 3, 2, 10, 0, 0), 15, 15).ToString();

            Assert.Contains("Main Interval: 15 minutes", text);
            Assert.Contains("Class Tree: EUR6", text);
            // The report prints the flow map counted from 1, so 0, 1, 0, 1 appears as 1, 2, 1, 2.
            Assert.Contains("Study 2" + Environment.NewLine + "Flow Mapping: 1, 2, 1, 2", text);
            Assert.Contains("3 Class (Heading 1)", text);
            // Two intervals give two blocks; "Values: 100, 101, 102" can only come from the second
            // one.
            Assert.Equal(2, Regex.Matches(text, "Interval .* to .*" + Environment.NewLine + "Values: ").Count);
            Assert.Contains("Values: 100, 101, 102", text);
            Assert.DoesNotContain("incomplete", text);
        }

        [Fact]
        public void AStudysValuesAreFoundAfterTheArrayTotalsAndTheStudiesBeforeIt()
        {
            var file = MakeFile(new DateTime(2026, 3, 2, 10, 0, 0), 15);
            var values = file.Data[0].Values;

            // Heading 1 varies fastest: class 1, channel 1 of study 1 is value 2 + 1 + 1*3.
            Assert.Equal(values[6], file.GetDataValue(file.Data[0], 0, 1, 1, 0));
            // Study index 1 on its own sums its two speed values, which come after the 2 totals
            // and study 1's 6 values, at positions 8 and 9.
            Assert.Equal(values[8] + values[9], file.GetDataValue(file.Data[0], 1));
            // Fixing heading 2 at index 1 sums the three classes of channel 1: positions 2 + 0 +
            // 1*3 = 5 through 7.
            Assert.Equal(values[5] + values[6] + values[7], file.GetDataValue(file.Data[0], 0, heading2Index: 1));
        }

        [Fact]
        public void FilesWithTheSameLayoutShareAStudyCompatibilityKey()
        {
            var started = new DateTime(2026, 3, 2, 10, 0, 0);
            var key = MakeFile(started, 15).StudyCompatibilityKey;
            var otherLimits = MakeFile(started.AddDays(1));
            otherLimits.Studies[1].Headings[0].Limits = new[] { 8000, 65534 };
            var otherTree = MakeFile(started);
            otherTree.ClassTreeName = "FHWA13";
            var otherCount = MakeFile(started);
            otherCount.Studies[1].Headings[0].Limits = new[] { 65534 };

            // The key is 32 uppercase hex digits; it stays the same for other speed limit values
            // and another start day with no intervals, but changes with the class tree or the
            // number of limits, while StudyHash also changes with the limit values.
            Assert.Matches("^[0-9A-F]{32}$", key);
            Assert.Equal(key, otherLimits.StudyCompatibilityKey);
            Assert.NotEqual(key, otherTree.StudyCompatibilityKey);
            Assert.NotEqual(key, otherCount.StudyCompatibilityKey);
            Assert.NotEqual(MakeFile(started).Studies[1].StudyHash(), otherLimits.Studies[1].StudyHash());
        }

        /// <summary>
        /// Each case gives the mapping, the expected flow map, the channel heading limits and
        /// whether that heading counts as summated: the mapping giving 0, 1, 1, 1, or a channel
        /// heading with one limit, makes it summated.
        /// </summary>
        [Theory]
        [InlineData(FlowToChannelMapping.FlowsMapTo2Channels, new[] { 0, 1, 0, 1 }, new[] { 0, 65534 }, false)]
        [InlineData(FlowToChannelMapping.Lane2Lane3Lane4ToChannel2, new[] { 0, 1, 1, 1 }, new[] { 0, 65534 }, true)]
        [InlineData(FlowToChannelMapping.FlowsMapTo2Channels, new[] { 0, 1, 0, 1 }, new[] { 65534 }, true)]
        public void ArrayInformationSetsTheFlowMapAndWhetherChannelsAreSummated(FlowToChannelMapping mapping, int[] flowMap, int[] channelLimits, bool summated)
        {
            var study = new BinnedStudy(4);
            study.Headings[0].Type = BinnedStudyHeadingType.Channel;
            study.Headings[0].Limits = channelLimits;

            // The heading is set before this call, so summation is judged from the limits already
            // in place.
            study.AdjustArrayInformationForStudy(TwoPairs, mapping);

            Assert.Equal(flowMap, study.FlowMapping);
            Assert.Equal(2, study.Channels);
            Assert.Equal(summated, study.ChannelHeadingIsSummated());
        }

        [Fact]
        public void AnIntervalOfTheWrongLengthIsIncompleteAndAShortLastOneIsDropped()
        {
            // Old firmware starting off a boundary: reading starts at 23:45, and the end times wrap past midnight.
            var written = MakeFile(new DateTime(2026, 3, 2, 23, 45, 0), 15, 5);
            // Started is moved 7.5 minutes into the first interval, yet ActualStarted still gives
            // 23:45.
            written.Started = new DateTime(2026, 3, 2, 23, 52, 30);
            var bytes = Bytes(written);
            // The 41 appended bytes, copied from the file's tail, are not read as a third
            // interval, so Data keeps two.
            var file = AdrBinnedDataFile.FromByteArray(bytes.Concat(bytes.Skip(bytes.Length - 42).Take(41)).ToArray());

            Assert.Equal(new DateTime(2026, 3, 2, 23, 45, 0), file.ActualStarted);
            // End times run past midnight into the next day: 00:00 and 00:05.
            Assert.Equal(new[] { new DateTime(2026, 3, 3, 0, 0, 0), new DateTime(2026, 3, 3, 0, 5, 0) }, file.Data.Select(i => i.FullEndTime));
            Assert.DoesNotContain("incomplete", file.Data[0].ToString());
            // Only the 5-minute interval, shorter than the 15-minute MainInterval, is marked
            // incomplete.
            Assert.Contains("(incomplete)", file.Data[1].ToString());
        }

        [Fact]
        public void TheHeaderBlocksAreReadAndWrittenBackUnchanged()
        {
            // A file with no intervals, so its last byte is the flag byte that gets replaced.
            var plain = Bytes(MakeFile(new DateTime(2026, 3, 2, 10, 0, 0)));
            // The flag byte ends the header; set all three blocks and append them.
            var withBlocks = plain.Take(plain.Length - 1)
                .Concat(new byte[] { 0x07, 4, 0, 0x8A, 2, 0x78, 0, 6, 0, 250, 0, 30, 0, 45, 0, 6, 0, 0x16, 0x01, 0x00, 0x02, 0x08, 0x04 })
                .ToArray();

            // Reading then writing must reproduce every byte, and the report must name each block
            // and its per-study settings.
            var file = AdrBinnedDataFile.FromByteArray(withBlocks);
            var text = file.ToString();

            Assert.Equal(withBlocks, Bytes(file));
            Assert.Contains("Maximum Lengths (Binned Header)" + Environment.NewLine + "Maximum Vehicle Length: 650", text);
            Assert.Contains("Count Ratio and Timeouts (Binned Header)", text);
            Assert.Contains("Study 1: Unbalanced=EITHER No Speed=FALSE No Loop=FALSE", text);
            Assert.Contains("Study 2: Unbalanced=EITHER No Speed=TRUE", text);
            Assert.Contains("Off Scale=TRUE Other=FALSE" + Environment.NewLine, text);
        }

        [Fact]
        public void HeadingTextAndFlagsNameEachHeading()
        {
            // Indexes are set directly; the details count each heading's limits, so three limits
            // give "3 Class".
            var study = new BinnedStudy();
            study.Headings[0] = new BinHeadingInfo { Type = BinnedStudyHeadingType.Class, Limits = new[] { 1, 2, 65534 } };
            study.Headings[1] = new BinHeadingInfo { Type = BinnedStudyHeadingType.Tandem, Limits = new[] { 65534 } };
            study.Headings[2] = new BinHeadingInfo { Type = BinnedStudyHeadingType.Triple, Limits = new[] { 9, 65534 } };

            Assert.Equal("First Heading: 3 Class; Subsequent-1 Heading: 1 Tandem; Subsequent-2 Heading: 2 Triple", study.MediumHeadingDetails());
            // HeadingFlags holds one flag for each heading type in use.
            Assert.Equal(BinnedStudyHeadingFlags.Class | BinnedStudyHeadingFlags.Tandem | BinnedStudyHeadingFlags.Triple, study.HeadingFlags);
        }

        [Fact]
        public void AStandardStudyTakesTheDefaultLimitsOfItsHeadings()
        {
            var study = CommonBinnedStudyHelper.GetStandardStudy(StandardBinnedStudy.ClassBySpeedByLane);

            Assert.Equal("First Heading: 15 Class; Subsequent-1 Heading: 15 Speed; Subsequent-2 Heading: 4 Channel", study.MediumHeadingDetails());
            // 15 classes by 15 speeds by 4 channels gives 900 values.
            Assert.Equal(900, study.ValuesThisStudy());
            Assert.Equal(new[] { 0, 1, 2, 65534 }, study.Headings[2].Limits);
        }

        [Fact]
        public void TheLoaderLoadsABinnedFileAndRefusesAnotherFormat()
        {
            // This class has no shared folder, so the test makes and deletes its own.
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));
            var binned = Path.Combine(folder.FullName, "site.prn");
            var other = Path.Combine(folder.FullName, "site.pvr");
            File.WriteAllBytes(binned, Bytes(MakeFile(new DateTime(2026, 3, 2, 10, 0, 0), 15, 15)));
            File.WriteAllText(other, "This is not a binned data file.");
            var loader = new BinnedDataFileLoader();
            object loaded = null;

            Assert.True(loader.Load(binned, f => { loaded = f; return true; }));
            Assert.Equal(2, ((AdrBinnedDataFile)loaded).Data.Count);
            // The callback throws, so a false result shows the other file was refused before the
            // callback could run.
            Assert.False(loader.Load(other, f => throw new InvalidOperationException()));
            Assert.Equal("Binned ADR Files  (*.prn)|*.prn", loader.FilterString);
            folder.Delete(true);
        }
    }
}
