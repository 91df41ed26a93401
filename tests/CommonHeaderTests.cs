/*
 * Tests for the ADR common file header. HeaderBytes builds a header byte by byte: a marker, a
 * version, two AdrRtc dates, the identity fields, then a flag field and one length block per set
 * flag. BaseFileHeader's constructor parses that image. The tests check the parsed fields, that
 * Write reproduces the same bytes, the text report, validation, context population, refusal of bad
 * input and a header built in code. The last two tests cover ExtensibleFlagField and
 * ADREnhancedSensorEntry on their own.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Tormera.Common;
using Tormera.Data.Binary;
using Tormera.Devices.DataCollection.ADR.CommonHeader;
using Xunit;

namespace Tormera.Devices.DataCollection.ADR.Tests
{
    public class CommonHeaderTests
    {
        /// <summary>
        /// Started reads back as Start, and Finished as one day later, so the two dates in the
        /// image can be told apart.
        /// </summary>
        private static readonly DateTime Start = new DateTime(2020, 1, 2, 3, 4, 5);

        /// <summary>
        /// Prefixes the payload with its length as a 16-bit little-endian count, so Block(0x13)
        /// gives 01 00 13; only the low 16 bits of the length are kept.
        /// </summary>
        private static byte[] Block(params byte[] payload) =>
            new[] { (byte)payload.Length, (byte)(payload.Length >> 8) }.Concat(payload).ToArray();

        // A version 2 header with a sensor-array block (flag 3), a GPS block (5), a file-info block (6)
        // and an enhanced array block (8); extended, the GPS entry has an extension group and a block
        // with the top flag (20) follows.
        private static byte[] HeaderBytes(int marker = 0xFF, int version = 2, bool extended = false)
        {
            // The bytes are appended in the order the reader consumes them, so reordering any step
            // shifts every later field.
            var ms = new MemoryStream();
            ms.WriteByte((byte)marker);
            ms.WriteByte((byte)version);
            new AdrRtc { Date = Start }.Write(ms);
            new AdrRtc { Date = Start.AddDays(1) }.Write(ms);
            // The test expects the first eight bytes as the ESN "0011223344556677", 0x10 0x02 as
            // firmware "2.10", and 0x34 0x12 as the little-endian CommID 0x1234 (4660).
            var rest = new List<byte> { 0x00, 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x10, 0x02, 0x34, 0x12 };
            // Two 12-digit ASCII fields that the test reads back as StationID "42" and SiteID "7".
            // The leading zeros are dropped on read, and the round-trip test shows Write pads them
            // back to the same 24 bytes.
            rest.AddRange(Encoding.ASCII.GetBytes("000000000042000000000007"));
            // Array count 2, then a flag field holding 7 flag bits per byte, with bit 7 meaning
            // "another byte follows". 0xE8 sets flags 3, 5 and 6 and continues, and 0x02 sets flag
            // 8. In the extended image, 0x82 sets 8 and continues, and 0x40 sets bit 6 of the
            // third group: 14 + 6 = 20.
            rest.AddRange(extended ? new byte[] { 2, 0xE8, 0x82, 0x40 } : new byte[] { 2, 0xE8, 0x02 });
            rest.AddRange(Block((byte)ADRSensorArrayType.Pair, (byte)ADRSensorArrayType.Single));
            // One GPS entry: southern hemisphere and type flags, type, 51deg 30.5', 1deg 12.3456'.
            var gps = new byte[] { 1, 0x11, 0, 51, 0x68, 0xA7, 0x04, 0x00, 1, 0x40, 0xE2, 0x01, 0x00 };
            // Extended: the GPS flags byte 0x11 becomes 0x91 0x01, gaining a continuation bit and
            // a second flag byte, and a one-byte nested block is appended. The round-trip test
            // needs both to be written back unchanged. The minutes are little-endian
            // ten-thousandths: 0x0004A768 = 305000 gives 30.5, and 0x01E240 = 123456 gives
            // 12.3456.
            rest.AddRange(Block(extended ? gps.Take(1).Concat(new byte[] { 0x91, 0x01 }).Concat(gps.Skip(2)).Concat(Block(0xAB)).ToArray() : gps));
            // The single file-info byte that the test expects to read as a Binned file with header
            // level 3.
            rest.AddRange(Block(0x13));
            // One array: number 1, Pair, sensor-ID and axle-count sections in a 7-byte info block.
            rest.AddRange(Block(new byte[] { 1, 1, (byte)ADRSensorArrayType.Pair, 0x11 }
                .Concat(Block(2, 0x01, 0x1A, 250, 0, 30, 0)).ToArray()));
            // The payload for flag 20, which has no typed block here; the round trip shows it is
            // kept and rewritten as it was.
            if (extended) rest.AddRange(Block(9));
            ms.Write(rest.ToArray(), 0, rest.Count);
            return ms.ToArray();
        }

        /// <summary>
        /// Parses the plain, non-extended image with the default marker and version.
        /// </summary>
        private static BaseFileHeader ReadHeader() => new BaseFileHeader(new MemoryStream(HeaderBytes()));

        [Fact]
        public void AHeaderIsReadWithItsOptionalBlocks()
        {
            var header = ReadHeader();

            Assert.Equal(Start, header.Started);
            Assert.Equal(Start.AddDays(1), header.Finished);
            Assert.Equal("0011223344556677", header.ESN);
            Assert.Equal("2.10", header.FirmwareVersion);
            Assert.Equal(0x1234, header.CommID);
            Assert.Equal("42", header.StationID);
            Assert.Equal("7", header.SiteID);
            // Taken from the array-count byte written before the flag field, not from the number
            // of entries in the sensor-array block.
            Assert.Equal(2, header.NumberOfArrays);
            Assert.Equal(new[] { ADRSensorArrayType.Pair, ADRSensorArrayType.Single }, header.BasicArrayInfo.Entries);
            var gps = header.LocationInfo.Entries.Single();
            Assert.Equal(new object[] { 51, 30.5m, GPSHemisphere.South, 1, 12.3456m, GPSHemisphere.East },
                new object[] { gps.DegreesLatitude, gps.MinutesLatitude, gps.LatitudeHemisphere, gps.DegreesLongitude, gps.MinutesLongitude, gps.LongitudeHemisphere });
            Assert.Equal(DataFileType.Binned, header.FileInformation.FileType);
            Assert.Equal(3, header.FileInformation.HeaderLevel);
            var array = header.ArrayInfo.Arrays.Single();
            Assert.Equal(new byte[] { 0x01, 0x1A }, array.SensorIDInfo.SensorID);
            Assert.Equal(2.5f, array.AxleCountInfo.CountRatio);
            Assert.Equal(30, array.AxleCountInfo.Timeout);
            // The array's info mask 0x11 does not include the axle-group section.
            Assert.False(array.ContainsDataFor(ExtendedArrayInfoFlags.AxleGroupInfo));
            // No sensor-info flag is set in the image, so that block stays null instead of being
            // empty.
            Assert.Null(header.SensorInfo);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AWrittenHeaderIsTheOneRead(bool extended)
        {
            var output = new MemoryStream();
            // Both the plain image and the one with extension groups and the unknown flag-20 block
            // must be written back byte for byte.
            new BaseFileHeader(new MemoryStream(HeaderBytes(extended: extended))).Write(output);

            Assert.Equal(HeaderBytes(extended: extended), output.ToArray());
        }

        [Fact]
        public void TheReportShowsTheHeaderValues()
        {
            var report = ReadHeader().ToString();

            // 4660 is the CommID 0x1234 in decimal. The array line lists the mask 0x11 in hex, the
            // info block length 7, and the sensor-ID section as length 2 and bytes 01 1A.
            foreach (var expected in new[] {
                "Version number of file header = 2", "Start at 2020-01-02 03:04:05", "End at 2020-01-03 03:04:05",
                "Serial number: 0011223344556677", "Firmware version: 2.10", "CommsID: 4660", "SiteID: 7",
                "StationID: 42", "Number of arrays: 2", "Records: 1", "South", "Type: BIN Header Levels: 3",
                "ArrNum: 1 ArrType: 5 AIMask: 11 LenAIM: 7 SenID( 2,01,1A ) ", "TIMEOUT: 30" })
            {
                Assert.Contains(expected, report);
            }
        }

        /// <summary>
        /// Cases: 2 arrays passes without calling the handler. With 0 the handler is asked, and its
        /// answer true lets validation pass. With 65 the handler is asked, and its answer false
        /// makes validation fail.
        /// </summary>
        [Theory]
        [InlineData(2, false, true, false)]
        [InlineData(0, true, true, true)]
        [InlineData(65, false, false, true)]
        public void ValidationChecksTheArrayCountAndTakesTheHandlersAnswer(int arrays, bool answer, bool expected, bool asked)
        {
            var header = ReadHeader();
            header.NumberOfArrays = arrays;
            var failures = new List<ValidationFailure>();

            // The handler records each failure and its return value decides whether that failure
            // is tolerated.
            Assert.Equal(expected, header.PerformValidation((s, f) => { failures.Add(f); return answer; }, null));
            Assert.Equal(asked, failures.Any(f => f.Id == "BadArrayCount"));
            // A header constructed with no data fails validation even when the handler tolerates
            // every failure.
            Assert.False(new BaseFileHeader().PerformValidation((s, f) => true, null));
        }

        /// <summary>
        /// The smallest IContext backed by a dictionary, so the test can read back each key that
        /// was set.
        /// </summary>
        private class Context : Dictionary<string, object>, IContext
        {
            public void SetValue(string name, object value) => this[name] = value;
        }

        [Fact]
        public void TheContextIsFilledFromTheHeader()
        {
            var context = new Context();
            ReadHeader().PopulateContextFromFile(context);
            var plain = new Context();
            new BaseFileHeader().PopulateContextFromFile(plain);

            // The mapping shown: DeviceId1 comes from SiteID, DeviceId2 from StationID,
            // DateStarted from Started, then ESN and the file type.
            Assert.Equal(new object[] { "7", "42", Start, "0011223344556677", DataFileType.Binned },
                new[] { "DeviceId1", "DeviceId2", "DateStarted", "ESN", "FileType" }.Select(k => context[k]));
            // With no file-info block the file type falls back to Other.
            Assert.Equal(DataFileType.Other, plain["FileType"]);
        }

        [Fact]
        public void ACorruptOrUnsupportedHeaderIsRefused()
        {
            // A wrong marker is fatal, while an unsupported version surfaces as an IOException.
            Assert.Throws<FatalFileReaderException>(() => new BaseFileHeader(new MemoryStream(HeaderBytes(marker: 0xFE))));
            Assert.Throws<IOException>(() => new BaseFileHeader(new MemoryStream(HeaderBytes(version: 3))));

            // Dropping the last 3 bytes cuts into the enhanced array block. Construction does not
            // throw; instead validation fails, ArrayInfo stays null, and Write still completes.
            var truncated = new BaseFileHeader(new MemoryStream(HeaderBytes().Take(HeaderBytes().Length - 3).ToArray()));
            Assert.False(truncated.PerformValidation((s, f) => true, null));
            Assert.Null(truncated.ArrayInfo);
            truncated.Write(new MemoryStream());
        }

        [Fact]
        public void AHeaderBuiltInCodeIsReadBack()
        {
            // A firmware string "2.1A", which is not made of digits, still survives the write and
            // read.
            var header = new BaseFileHeader { FirmwareVersion = "2.1A", NumberOfArrays = 1 };
            header.BasicArrayInfo = new ADRSensorArrayBlock { Entries = new[] { ADRSensorArrayType.Quad } };
            header.AddOptionalDataBlock(OptionalBaseFileData.LocationInfo);
            // The fix-time TimeSpan of 12:30:15.250 is checked after reading back, both as a value
            // and in the report.
            header.LocationInfo.AddEntry(new GPSEntry(GPSCreatorID.ADR, 1, 2, 3, 4, GPSType.DataFileCollected,
                new TimeSpan(0, 12, 30, 15, 250), 10, 1.5m, 20, 2.5m));
            ((AdrFileInfoBlock)header.AddOptionalDataBlock(OptionalBaseFileData.AdditionalFileInfo)).FileType = DataFileType.PVR;
            // ViolationLimits is kept as raw bytes, so setting Data on the returned block is
            // enough for it to round-trip.
            header.AddOptionalDataBlock(OptionalBaseFileData.ViolationLimits).Data = new byte[] { 9 };
            // An empty enhanced-sensor block reads back as an empty Sensors list rather than as
            // null.
            header.AddOptionalDataBlock(OptionalBaseFileData.EnhancedSensorInfo);
            var output = new MemoryStream();
            header.Write(output);

            var back = new BaseFileHeader(new MemoryStream(output.ToArray()));
            Assert.Equal("2.1A", back.FirmwareVersion);
            Assert.Equal(new[] { ADRSensorArrayType.Quad }, back.BasicArrayInfo.Entries);
            Assert.Equal(new TimeSpan(0, 12, 30, 15, 250), back.LocationInfo.Entries.Single().ReadingTaken);
            Assert.Equal(DataFileType.PVR, back.FileInformation.FileType);
            Assert.Equal(new byte[] { 9 }, back.ViolationLimits.Data);
            Assert.Empty(back.SensorInfo.Sensors);
            Assert.Contains("Fix Time: 12:30:15.250", back.ToString());
        }

        [Fact]
        public void AWrittenFlagFieldEndsWithoutAContinuationBit()
        {
            // 0x81 carries flag 0 and a continuation into a second byte with no flags set.
            var flags = new ExtensibleFlagField(new MemoryStream(new byte[] { 0x81, 0x00 }));
            var output = new MemoryStream();
            flags.Write(output);

            // On write the empty trailing group is dropped and the continuation bit is cleared,
            // leaving 0x01.
            Assert.Equal(new byte[] { 0x01 }, output.ToArray());
        }

        [Fact]
        public void AnEnhancedSensorEntryIsWrittenAsRead()
        {
            // The test reads Offset 5 and Sensitivity 7 from these bytes, and Debounce 300 from
            // the little-endian 0x2C 0x01 (44 + 256).
            var bytes = new byte[] { 5, (byte)ADRSensorType.Axle, 0x0F }.Concat(Block(0x2C, 0x01, 7, 2, 0x85)).ToArray();
            var entry = new ADREnhancedSensorEntry(new MemoryStream(bytes));
            var output = new MemoryStream();
            entry.Write(output);

            Assert.Equal(new object[] { 300, (byte)7, (byte)5, WIMAlgorithmSetting.Negetive }, new object[] { entry.Debounce, entry.Sensitivity, entry.Offset, entry.WimAlgorithm });
            Assert.Equal(bytes, output.ToArray());
            // Changing Offset leaves WimAlgorithm as read, so the two values are stored apart.
            entry.Offset = 6;
            Assert.Equal(WIMAlgorithmSetting.Negetive, entry.WimAlgorithm);
        }
    }
}
