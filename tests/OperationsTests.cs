/*
 * Tests VehicleBinner, which turns the vehicle records of a PvrDataFile into time intervals of an
 * AdrBinnedDataFile under a study. They also test Vehicle's heading lookup used for binning and
 * its status-flag helpers. Pvr builds a two-array file, and At makes vehicles at a time of day on
 * a fixed date. The binner tests check interval bounds, channel mapping, the copied header values
 * and the order of the progress callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tormera.Data.Binary;
using Tormera.Devices.DataCollection.ADR.Binned;
using Tormera.Devices.DataCollection.ADR.CommonHeader;
using Tormera.Devices.DataCollection.ADR.Operations;
using Tormera.Devices.DataCollection.ADR.PVR;
using Xunit;

namespace Tormera.Devices.DataCollection.ADR.Tests
{
    public class OperationsTests
    {
        private static readonly DateTime Day = new DateTime(2021, 3, 4);

        /// <summary>
        /// Speed is optional so that tests can include vehicles with no speed.
        /// </summary>
        private static Vehicle At(int hour, int minute, int flow, int? speed = null)
        {
            return new Vehicle { TimeStamp = Day.AddHours(hour).AddMinutes(minute), FlowNumber = flow, Speed = speed };
        }

        /// <summary>Two two-flow arrays (flows 0,1 and 2,3), recorded from 08:00 to the given end.</summary>
        private static PvrDataFile Pvr(DateTime finished, params Vehicle[] vehicles)
        {
            // Flows 0 and 1 fall on the first Pair and flows 2 and 3 on the second.
            var pvr = new PvrDataFile { Started = Day.AddHours(8), Finished = finished, SiteID = "SITE1", FirmwareVersion = "2.01", NumberOfArrays = 2 };
            pvr.BasicArrayInfo = new ADRSensorArrayBlock { Entries = new[] { ADRSensorArrayType.Pair, ADRSensorArrayType.Pair } };
            pvr.AddRange(vehicles);
            return pvr;
        }

        /// <summary>
        /// One row of counts per interval, in interval order.
        /// </summary>
        private static int[][] ValuesOf(AdrBinnedDataFile binned) => binned.Data.Select(i => i.Values).ToArray();

        [Fact]
        public void VolumeStudyCountsEachArrayAndChannelPerIntervalUpToFinished()
        {
            // Even flows go to channel 0, odd ones to channel 1; 09:00 is empty and 11:00 holds Finished.
            var pvr = Pvr(Day.AddHours(11).AddMinutes(30),
                At(8, 10, 0), At(8, 20, 0), At(8, 30, 1), At(8, 40, 3), At(10, 15, 2));

            // The default binner uses 60-minute intervals and a volume study.
            var binned = new VehicleBinner().Process(pvr);

            // Intervals at 08:00 through 11:00 appear even when empty (09:00 and 11:00 are all
            // zero), since binning runs to the interval holding Finished.
            Assert.Equal(new[] { new[] { 3, 1, 2, 2 }, new int[4], new[] { 0, 1, 1, 0 }, new int[4] }, ValuesOf(binned));
            Assert.Equal(Enumerable.Range(8, 4).Select(h => Day.AddHours(h)), binned.Data.Select(i => i.FullStartTime));
            // Finished at 11:30 lies in 11:00 to 12:00, so the last interval ends at 12:00.
            Assert.Equal(Day.AddHours(12), binned.Data.Last().FullEndTime);
            // Process writes each vehicle's Channel back onto the PVR records: flows 0, 0, 1, 3, 2
            // give channels 0, 0, 1, 1, 0.
            Assert.Equal(new[] { 0, 0, 1, 1, 0 }, pvr.Vehicles.Select(v => v.Channel.Value));
            Assert.Equal(4, binned.NumberOfFlows);
            Assert.Equal(60, binned.MainInterval);
            Assert.Equal(pvr.Started, binned.Started);
            Assert.Equal("SITE1", binned.SiteID);
            // The default study's first heading has limits 0 and 65534.
            Assert.Equal(new[] { 0, 65534 }, binned.Studies[0].Headings[0].Limits);
        }

        [Fact]
        public void SpeedStudyBinsBySpeedAndChannelLeavingVehiclesWithoutSpeedOutOfTheBins()
        {
            // Only flow 0 maps to channel 0. Bins: speed (<=30, <=60, above) varies fastest, then channel.
            var study = new BinnedStudy();
            // The passed study replaces the default, along with a 30-minute interval and a flow
            // mapping in which only flow 0 goes to channel 0.
            study.Headings[0].Type = BinnedStudyHeadingType.Speed;
            study.Headings[0].Limits = new[] { 30, 60, 65534 };
            study.Headings[1].Type = BinnedStudyHeadingType.Channel;
            study.Headings[1].Limits = new[] { 65534 };
            var binner = new VehicleBinner { Study = study, MainInterval = 30, FlowToChannelMapping = FlowToChannelMapping.Lane2Lane3Lane4ToChannel2 };
            var pvr = Pvr(Day.AddHours(9), At(8, 5, 0, 30), At(8, 10, 0, 31), At(8, 20, 2, 90), At(8, 25, 1), At(8, 45, 3, 10));

            var binned = binner.Process(pvr);

            Assert.Equal(new[] { new[] { 3, 1, 1, 1, 0, 0, 0, 1 }, new[] { 0, 1, 0, 0, 0, 1, 0, 0 } }, ValuesOf(binned));
            Assert.Equal(BinnedStudyHeadingType.Speed, binned.Studies[0].Headings[0].Type);
            // After processing, the study handed in still has its own channel limits and holds a
            // single flow mapping.
            Assert.Equal(new[] { 65534 }, study.Headings[1].Limits);
            Assert.Single(study.FlowMapping);
        }

        [Fact]
        public void AFileWithNoEndTimeEndsWithTheIntervalOfItsLastVehicle()
        {
            // Finished is DateTime.MaxValue, so the last vehicle at 09:20 decides the end: its
            // interval, 09:00 to 10:00.
            var binned = new VehicleBinner().Process(Pvr(DateTime.MaxValue, At(8, 10, 0), At(9, 20, 1)));

            Assert.Equal(Day.AddHours(10), binned.Data.Last().FullEndTime);
        }

        [Fact]
        public void ProcessRaisesItsEventsInOrder()
        {
            var events = new List<string>();
            var binner = new VehicleBinner
            {
                MainInterval = 15,
                ProcessStarted = s => events.Add("started"),
                IntervalStarted = i => events.Add("interval " + i.FullStartTime.ToString("HH:mm")),
                VehicleBinned = v => events.Add("vehicle " + v.FlowNumber),
                IntervalComplete = i => events.Add("complete " + i.FullEndTime.ToString("HH:mm")),
                ProcessCompleted = () => events.Add("completed")
            };

            // A vehicle exactly on an interval's end stays in it; intervals are aligned to midnight, not to Started.
            var pvr = Pvr(Day.AddHours(8).AddMinutes(45), At(8, 40, 2), At(8, 45, 1));
            // Started is 08:37, yet the first interval starts at 08:30, on the 15-minute grid.
            pvr.Started = Day.AddHours(8).AddMinutes(37);
            binner.Process(pvr);
            // Only one interval is produced because Finished is 08:45, and the vehicle at exactly
            // 08:45 is counted in 08:30 to 08:45.
            Assert.Equal(new[] { "started", "interval 08:30", "vehicle 2", "vehicle 1", "complete 08:45", "completed" }, events);

            events.Clear();
            // With no vehicles, only the start and completion events fire and no intervals are
            // made.
            var empty = binner.Process(Pvr(Day.AddHours(9)));
            Assert.Equal(new[] { "started", "completed" }, events);
            Assert.Empty(empty.Data);
        }

        [Theory]
        [InlineData(BinnedStudyHeadingType.Speed, 10, 0)]
        [InlineData(BinnedStudyHeadingType.Speed, 25, 2)]
        [InlineData(BinnedStudyHeadingType.Speed, 35, 2)]
        [InlineData(BinnedStudyHeadingType.Speed, null, null)]
        [InlineData(BinnedStudyHeadingType.Class, 11, 0)]
        [InlineData(BinnedStudyHeadingType.Gross, 100, 1)]
        [InlineData(BinnedStudyHeadingType.Length, 25, 2)]
        [InlineData(BinnedStudyHeadingType.Single, null, 0)]
        public void GetHeadingIndexForCountsTheLimitsBelowTheVehiclesValue(BinnedStudyHeadingType type, int? value, int? expected)
        {
            // Class is compared one lower, gross weight in eighths, length from the wheelbase when there is no magnetic length.
            var vehicle = new Vehicle { Speed = value, Class = value, GrossWeight = value, WheelbaseLength = value };

            // With limits 10, 20 and 30: speed 10 gives 0, since no limit lies below it. 25 gives
            // 2. 35 also gives 2, the last index. Class 11 compares as 10, giving 0. Gross 100
            // eighths is 12.5, giving 1. A missing speed gives null, while a Single heading gives
            // 0 even without a value.
            Assert.Equal(expected, vehicle.GetHeadingIndexFor(new BinHeadingInfo { Type = type, Limits = new[] { 10, 20, 30 } }));
        }

        [Fact]
        public void StatusFlagsAreAddedRemovedAndLocalized()
        {
            var vehicle = new Vehicle { FlowNumber = 3 };
            // With no Status set, the text is "No Problems" rather than empty.
            Assert.Equal("No Problems", vehicle.LocalizedStatusFlags());

            vehicle.AddFlag(VehicleStatusFlag.VehicleOffScale);
            vehicle.AddFlag(VehicleStatusFlag.UnbalancedAxles);
            Assert.Equal("Unbalanced Axles, Vehicle Off Scale", vehicle.LocalizedStatusFlags());

            vehicle.RemoveFlag(VehicleStatusFlag.UnbalancedAxles);
            Assert.Equal(VehicleStatusFlag.VehicleOffScale, vehicle.Status);
            vehicle.RemoveFlag(VehicleStatusFlag.VehicleOffScale);
            // Removing the last flag sets Status to null rather than to an empty flag value.
            Assert.Null(vehicle.Status);

            // Flow 3 shows as "2-" and flow 0 as "1+"; together with the PVR output ("1-" for flow
            // 1, "2+" for flow 2), the lane is flow / 2 + 1, and odd flows are marked "-".
            Assert.Equal("2-", vehicle.LaneAndFlow());
            Assert.Equal("1+", new Vehicle().LaneAndFlow());
        }
    }
}
