/*
 * Tests the PVR data file format by building files byte by byte. PvrFile writes a common header,
 * the PVR version, a flag field of vehicle details, the classification scheme, a flag field of
 * header blocks with one length block each, one class mask per array, and then raw vehicle
 * records. The tests read these through PvrDataFile and check the parsed vehicles, the PVROUT
 * text, header queries, and how bad records, leap seconds, firmware-dependent status width and
 * oversized axle arrays are handled, and the loader.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Tormera.Data.Binary;
using Tormera.Devices.DataCollection.ADR.CommonHeader;
using Tormera.Devices.DataCollection.ADR.Loaders;
using Tormera.Devices.DataCollection.ADR.PVR;
using Xunit;

namespace Tormera.Devices.DataCollection.ADR.Tests
{
    public class PvrTests
    {
        private static readonly DateTime Start = new DateTime(2021, 3, 4);

        /// <summary>
        /// Serializes any binary element to the bytes that its Write produces.
        /// </summary>
        private static byte[] Bytes(IBinaryData data)
        {
            var ms = new MemoryStream();
            data.Write(ms);
            return ms.ToArray();
        }

        /// <summary>
        /// BitConverter follows the machine's byte order, which the expected little-endian words
        /// assume.
        /// </summary>
        private static byte[] Word(int value) => BitConverter.GetBytes((ushort)value);

        // Packed arrival time: tenths of seconds in bits 0-9, then minute, hour, day and month.
        private static uint At(int hour, int minute, int tenths, int day = 4, int month = 3) =>
            (uint)(tenths | minute << 10 | hour << 16 | day << 21 | month << 26);

        // A vehicle record: flag byte, arrival time, flow number, then the elements in flag order.
        private static byte[] Record(byte flags, uint time, int flow, params byte[][] elements) =>
            new[] { flags }.Concat(BitConverter.GetBytes(time)).Concat(new[] { (byte)flow })
                .Concat(elements.SelectMany(e => e)).ToArray();

        // 3 axles, 55 mph, class 9, 42.3 ft; then a one-byte status 0x0001, gross 80.5 kips,
        // spacings 14.2 and 4.3 ft, axle weights 10.2, 12.5 and 57.8 kips; then an automatic factor
        // 3/2 and a temperature factor 1/4.
        internal static readonly byte[] Truck = Record(0xA7, At(10, 15, 305), 1, new byte[] { 3 }, Word(55), new byte[] { 8 }, Word(423),
            new byte[] { 0xB9, 17, 0xFE }, Bytes(new ADRData { Value = 805 }), Word(142), Word(43), Word(102), Word(125), Word(578),
            new byte[] { 0x04, 13, 2, 0xFF }, Word(3), Word(2), new byte[] { 0xFE }, Word(1), Word(4));

        // 62 mph, class 2; a one-byte status 0x7A in a block one byte longer than its elements.
        private static readonly byte[] Car = Record(0x86, At(10, 16, 20), 2, Word(62), new byte[] { 1, 0x01, 4, 0x85, 0xEE });

        /// <summary>
        /// Writes each value through WORDField so the encoding matches what the reader's WORDField
        /// expects.
        /// </summary>
        private static byte[] Words(params int[] values) => values.SelectMany(v => Bytes(new WORDField { Value = v })).ToArray();

        /// <summary>
        /// A count byte followed by the serialized factors.
        /// </summary>
        private static byte[] Factors(params PvrCalibrationFactor[] factors) =>
            new[] { (byte)factors.Length }.Concat(factors.SelectMany(Bytes)).ToArray();

        private static BYTEFieldArray Mask(params byte[] bytes)
        {
            // Four mask bytes per array; with bytes 0, 0, 0x1F, 0xFF the report shows 0x00001FFF
            // classes.
            var mask = new BYTEFieldArray(4, "mask");
            for (int i = 0; i < 4; i++) mask[i].Val = bytes[i];
            return mask;
        }

        // A common header with a Pair and a Single array, PVR version 5, the vehicle details the
        // records carry, scheme FHWA13, every header block but the maximum lengths, and one class
        // mask per array; then the records.
        internal static byte[] PvrFile(DateTime finished, string firmware, params byte[][] records)
        {
            var ms = new MemoryStream();
            new BaseFileHeader
            {
                // Finished is a parameter so tests can leave it unset (DateTime.MaxValue) or give
                // a real end.
                Started = Start, Finished = finished, FirmwareVersion = firmware, NumberOfArrays = 2,
                BasicArrayInfo = new ADRSensorArrayBlock { Entries = new[] { ADRSensorArrayType.Pair, ADRSensorArrayType.Single } }
            }.Write(ms);
            ms.WriteByte(5);
            // Only the details that Truck and Car can carry are enabled; Headway stays off, as one
            // test expects.
            var details = new ExtensibleFlagField(19);
            foreach (var d in new[] { PvrVehicleDetail.NumberOfAxles, PvrVehicleDetail.Speed, PvrVehicleDetail.Class, PvrVehicleDetail.MagneticLength,
                         PvrVehicleDetail.Status, PvrVehicleDetail.GrossWeight, PvrVehicleDetail.InterAxleSpacing, PvrVehicleDetail.AxleWeights, PvrVehicleDetail.Autocalibration })
                details[(int)d] = true;
            details.Write(ms);
            new StringField(8, true, true) { Value = "FHWA13" }.Write(ms);
            // Every header block is present except the maximum lengths, which the queries test
            // expects to be absent.
            var blocks = new ExtensibleFlagField(6);
            foreach (PvrHeaderDetail d in Enum.GetValues(typeof(PvrHeaderDetail)))
                blocks[(int)d] = d != PvrHeaderDetail.MaximumLengths;
            blocks.Write(ms);
            // Payloads: ratio 150 with timeouts 3 and 20 (shown as 1.5); alarm thresholds; initial
            // factor 3/4 = 0.75 for ID 0; temperature factor 1/4 for controller index 1, printed
            // as controller 2; automatic factor 3/2 for index 0, printed as controller 1.
            foreach (var payload in new[]
                     {
                         Words(150, 3, 20), Bytes(new AlarmThresholds(2000, 3400, 400, 80, 1000, 80, 10, 3, 4)),
                         Factors(new PvrCalibrationFactor(0, 3, 4)), Factors(new PvrCalibrationFactor(1, 1, 4)), Factors(new PvrCalibrationFactor(0, 3, 2))
                     })
                new AdrLengthBlock { Data = payload }.Write(ms);
            // Array 1 records the classes in mask 0x1FFF and array 2 those in mask 0x03.
            Mask(0, 0, 0x1F, 0xFF).Write(ms);
            Mask(0, 0, 0, 0x03).Write(ms);
            foreach (var record in records)
                ms.Write(record, 0, record.Length);
            return ms.ToArray();
        }

        /// <summary>
        /// With no finish time, ActualFinished falls back to the last vehicle.
        /// </summary>
        private static PvrDataFile Read(params byte[][] records) =>
            PvrDataFile.FromByteArray(PvrFile(DateTime.MaxValue, "2.0", records));

        [Fact]
        public void APvrFileIsReadWithItsVehicles()
        {
            var pvr = Read(Truck, Car);

            Assert.Equal(2, pvr.Vehicles.Count);
            var truck = pvr.Vehicles[0];
            // The packed time holds 305 tenths of a second, so 10:15 becomes 10:15:30.500 on 4
            // March.
            Assert.Equal(new DateTime(2021, 3, 4, 10, 15, 30, 500), truck.TimeStamp);
            Assert.Equal(new int?[] { 1, 3, 55, 9, 423, 805 }, new int?[] { truck.FlowNumber, truck.NumberOfAxles, truck.Speed, truck.Class, truck.MagneticLength, truck.GrossWeight });
            Assert.Equal(VehicleStatusFlag.UnbalancedAxles, truck.Status);
            // Only two spacings were written, so the third slot is null; the array is longer than
            // the data.
            Assert.Equal(new int?[] { 142, 43, null }, truck.Wheelbase.Take(3));
            Assert.Equal(new int?[] { 102, 125, 578, null }, truck.AxleWeight.Take(4));
            // Automatic factor 3 / 2 gives 1.5 and temperature factor 1 / 4 gives 0.25, each shown
            // to six places.
            Assert.Equal("1.500000", truck.AutomaticCalibrationFactors.Single().DisplayValue);
            Assert.Equal("0.250000", truck.TemperatureCalibrationFactors.Single().DisplayValue);
            var car = pvr.Vehicles[1];
            Assert.Equal((VehicleStatusFlag)0x7A, car.Status);
            Assert.Equal(new int?[] { 2, null, 62, 2 }, new int?[] { car.FlowNumber, car.NumberOfAxles, car.Speed, car.Class });
            // Fields lists only what the record carried, plus the arrival date, time and flow that
            // every record has.
            Assert.Equal(PvrVehicleDetailFlags.Speed | PvrVehicleDetailFlags.Class | PvrVehicleDetailFlags.Status | PvrVehicleDetailFlags.ArrivalDate
                         | PvrVehicleDetailFlags.ArrivalTime | PvrVehicleDetailFlags.Flow, car.Fields);
        }

        [Fact]
        public void ThePvroutTextHasTheHeaderUnitsCalibrationAndOneAlignedLinePerVehicle()
        {
            var lines = Read(Truck, Car).ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.None);

            Assert.Equal("002, \"[PVROUT VERSION]\",", lines[0]);
            Assert.Equal(new[] { "\"MPH\", \"SPEED UNITS\",", "\"Feet\", \"LENGTH UNITS\",", "\"KIPS\", \"WEIGHT UNITS\"," }, lines.Skip(2).Take(3));
            Assert.Contains("Classification scheme = FHWA13", lines);
            // This is the PVR form of the ratio block, using the 150 written in the header.
            Assert.Equal(new[] { "Count Ratio and Timeouts (PVR)", "Count Ratio: 1.5" }, lines.SkipWhile(l => !l.StartsWith("Count Ratio and")).Take(2));
            Assert.Contains("Maximum Speed           ( mph): 80", lines);
            Assert.Equal(new[] { "Initial Calibration", "0.75 for calibration ID 0 (initial calibration factor)", "Temperature Calibration",
                    "0.25 temperature factor for calibration controller 2", "Automatic Calibration", "1.5Factor \"1.5\" for calibration controller 1" },
                lines.SkipWhile(l => l != "Initial Calibration").Take(6));
            Assert.Contains("0x00001FFF classes recorded on array 1 of 2", lines);
            // Data lines follow the START OF DATA marker. The first two are the truck's
            // calibration factors; the vehicle lines come after them.
            var data = lines.SkipWhile(l => l != "501, \"[START OF DATA]\",").Skip(1).ToArray();
            Assert.Equal(new[] { "1.500000,\"AUTO CALIBRATION FOR ARRAY 1\",", "0.250000,\"TEMPERATURE CALIBRATION FOR ARRAY 1\"," }, data.Take(2));
            var heading = lines[Array.IndexOf(lines, "099, \"[PVR HEADER STRING]\",") + 1].Trim('"', ',');
            Assert.StartsWith("DD/MM/YY HH:MM:SS ARR STAT CL SPD LPL  GROSS AX WB1 WB2", heading);
            // Values are formatted per column: magnetic length 423 prints as 42 ft, gross 805 as
            // 80.5 kips, and spacings 142 and 43 as 14 and 4.3.
            Assert.StartsWith("04/03/21 10:15:30  1- 0001  9  55  42   80.5  3  14 4.3     ", data[2]);
            Assert.StartsWith("04/03/21 10:16:02  2+ 007A  2  62", data[3]);
            // Axle weights 102, 125 and 578 print rounded to whole kips: 10, 13, 58.
            Assert.Contains(" 10  13  58 ", data[2]);
            // Each vehicle line is padded to one character longer than the heading row.
            Assert.All(data.Skip(2).Take(2), l => Assert.Equal(heading.Length + 1, l.Length));

            // A culture with other date, time and decimal separators must not change the data
            // lines, so this output ignores the current culture.
            var culture = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            culture.DateTimeFormat.DateSeparator = "-";
            culture.DateTimeFormat.TimeSeparator = ".";
            culture.NumberFormat.NumberDecimalSeparator = ",";
            var previous = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = culture;
            try
            {
                Assert.EndsWith(string.Join(Environment.NewLine, data), Read(Truck, Car).ToString());
            }
            finally
            {
                // Restoring in finally keeps the swapped culture from leaking into other tests on
                // the same thread.
                CultureInfo.CurrentCulture = previous;
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void TheHeaderAnswersQueries(bool finishedSet)
        {
            var finished = new DateTime(2021, 3, 5);
            var pvr = PvrDataFile.FromByteArray(PvrFile(finishedSet ? finished : DateTime.MaxValue, "2.0", Truck, Car));

            Assert.True(pvr.VehiclesMayContain(PvrVehicleDetail.AxleWeights));
            Assert.False(pvr.VehiclesMayContain(PvrVehicleDetail.Headway));
            Assert.True(pvr.Contains(PvrHeaderDetail.AlarmThresholds));
            // The initial factor's multiplier is the 3 written in PvrFile.
            Assert.Equal(3, pvr.InitialAutomaticCalibrationFactors.Factors.Single().wMul.Value);
            Assert.False(pvr.Contains(PvrHeaderDetail.MaximumLengths));
            var flow = pvr.GetDetailsForFlow(2);
            // Flow 2 is the first flow of the second array (the Single); ArrayNumber 1 and
            // FlowWithinArray 0 are both zero-based.
            Assert.Equal(new object[] { ADRSensorArrayType.Single, 1, 0 }, new object[] { flow.ArrayType, flow.ArrayNumber, flow.FlowWithinArray });
            Assert.Equal(1, pvr.GetDetailsForFlow(1).FlowWithinArray);
            // With Finished set, ActualFinished is one millisecond before it; otherwise it is the
            // last vehicle's time stamp.
            Assert.Equal(finishedSet ? finished.AddMilliseconds(-1) : pvr.Vehicles[1].TimeStamp, pvr.ActualFinished);
            Assert.Equal(new byte[] { 0, 0, 0, 3 }, Enumerable.Range(0, 4).Select(i => pvr.RecordedClasses[1][i].Val));
        }

        /// <summary>
        /// Records that reading must reject. They include a truck cut 3 bytes short, a time of 620
        /// tenths (62 s) and 31 April, which does not exist.
        /// </summary>
        public static TheoryData<byte[]> BadRecords => new TheoryData<byte[]>
        {
            Truck.Take(Truck.Length - 3).ToArray(),
            Record(0x80, At(11, 0, 0), 0, new byte[] { 0x00, 1 }),
            Record(0x80, At(11, 0, 0), 0, new byte[] { 0x10, 4 }, Word(142)),
            Record(0x00, At(11, 0, 620), 0),
            Record(0x00, At(11, 0, 0, day: 31, month: 4), 0),
        };

        [Theory]
        [MemberData(nameof(BadRecords))]
        public void ABadRecordGivesAReaderErrorAndKeepsTheVehiclesBeforeIt(byte[] bad)
        {
            var pvr = new PvrDataFile();

            // The bad record comes after Truck and Car, so the two good vehicles are already read
            // when it fails.
            var error = Assert.Throws<FileReaderException>(() => pvr.Read(new MemoryStream(PvrFile(DateTime.MaxValue, "2.0", Truck, Car, bad))));

            // The error is a recoverable reader error, not the fatal kind used for bad headers.
            Assert.IsNotType<FatalFileReaderException>(error);
            Assert.Equal(2, pvr.Vehicles.Count);
        }

        [Fact]
        public void ALeapSecondRollsIntoTheNextMinute()
        {
            // 605 tenths is 60.5 s, so 23:59:60.5 rolls over to 00:00:00.500 the next day.
            var pvr = Read(Record(0x00, At(23, 59, 605), 0));

            Assert.Equal(new DateTime(2021, 3, 5, 0, 0, 0, 500), pvr.Vehicles.Single().TimeStamp);
        }

        [Theory]
        [InlineData("2.0", 0x181)]
        [InlineData("4.0", 0x81)]
        public void FirmwareBetween1000And4898ReadsOneStatusByte(string firmware, int status)
        {
            // The same status block gives 0x181 with firmware "2.0" and 0x81 with "4.0", where
            // only one status byte is taken.
            var record = Record(0x80, At(11, 0, 0), 0, new byte[] { 0x01, 4, 0x7E, 0xFE });

            var pvr = PvrDataFile.FromByteArray(PvrFile(DateTime.MaxValue, firmware, record, Car));

            Assert.Equal((VehicleStatusFlag)status, pvr.Vehicles[0].Status);
            // Car still reads correctly after this record, so the record stayed aligned under both
            // firmware strings.
            Assert.Equal(62, pvr.Vehicles[1].Speed);
        }

        [Fact]
        public void AxleArraysPast15AreDroppedAndTheRecordStaysAligned()
        {
            // 17 axles; the block length is 2 + 16 × 2 + 17 × 2 = 68 bytes, holding spacings 1 to
            // 16 and weights 101 to 117.
            var elements = new[] { new byte[] { 17 }, new byte[] { 0x30, 2 + 16 * 2 + 17 * 2 } }
                .Concat(Enumerable.Range(1, 16).Select(Word)).Concat(Enumerable.Range(101, 17).Select(Word)).ToArray();

            var pvr = Read(Record(0x81, At(11, 0, 0), 0, elements), Car);

            // Only the first 15 entries are kept: index 14 holds spacing 15 and weight 115. The
            // rest are skipped, and Car after it still reads.
            Assert.Equal(15, pvr.Vehicles[0].Wheelbase[14]);
            Assert.Equal(115, pvr.Vehicles[0].AxleWeight[14]);
            Assert.Equal(62, pvr.Vehicles[1].Speed);
        }

        [Fact]
        public void TheLoaderLoadsAPvrFileAndRefusesAnotherFormat()
        {
            var pvrPath = Path.GetTempFileName();
            var otherPath = Path.GetTempFileName();
            var truncatedPath = Path.GetTempFileName();
            try
            {
                File.WriteAllBytes(pvrPath, PvrFile(DateTime.MaxValue, "2.0", Truck, Car));
                File.WriteAllBytes(truncatedPath, PvrFile(DateTime.MaxValue, "2.0", Truck, Car.Take(Car.Length - 2).ToArray()));
                File.WriteAllText(otherPath, "<?xml version=\"1.0\"?><Setup />");
                object loaded = null;
                var loader = new PvrDataFileLoader();

                // The callback returns true for any non-null file, so the load succeeds and the
                // parsed file is captured.
                Assert.True(loader.Load(pvrPath, f => (loaded = f) != null));
                Assert.Equal(2, Assert.IsType<PvrDataFile>(loaded).Vehicles.Count);
                // The callback throws if called, so a refused format is shown to never reach it.
                Assert.False(loader.Load(otherPath, f => throw new InvalidOperationException()));
                // With Car cut 2 bytes short, the load still succeeds and keeps only the truck.
                Assert.True(loader.Load(truncatedPath, f => (loaded = f) != null));
                Assert.Single(Assert.IsType<PvrDataFile>(loaded).Vehicles);
            }
            finally
            {
                File.Delete(pvrPath);
                File.Delete(otherPath);
                File.Delete(truncatedPath);
            }
        }
    }
}
