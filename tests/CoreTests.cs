/*
 * Unit tests for small shared pieces: header blocks that read little-endian words from a length
 * block, the retrying file opener, value converters to the default unit, and PeakIntervalEntry
 * serialization and equality.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Tormera.Common.Converters;
using Tormera.Devices.DataCollection.ADR.GenericHeaders;
using Xunit;

namespace Tormera.Devices.DataCollection.ADR.Tests
{
    public class CoreTests
    {
        // A length block: a 16-bit little-endian count of payload bytes, then little-endian WORDs;
        // one byte of the next block follows it.
        private static MemoryStream LengthBlock(params ushort[] words) =>
            new MemoryStream(new[] { (byte)(words.Length * 2), (byte)0 }
                .Concat(words.SelectMany(w => new[] { (byte)w, (byte)(w >> 8) }))
                .Concat(new byte[] { 0xEE }).ToArray());

        /// <summary>
        /// Joins with Environment.NewLine so the expected text matches ToString on any platform.
        /// </summary>
        private static string Lines(params string[] lines) => string.Join(Environment.NewLine, lines);

        [Fact]
        public void MaximumLengthBlockIsReadFromBytes()
        {
            // Two words: the 2-byte count plus 4 payload bytes puts the reader at 6. The trailing
            // 0xEE shows the reader stops at the block end.
            var input = LengthBlock(650, 120);
            var block = new MaximumLengthBlock(input);

            Assert.Equal(6, input.Position);
            Assert.Equal(Lines("Maximum Lengths ", "Maximum Vehicle Length: 650", "Maximum Interaxle Distance: 120"), block.ToString());
        }

        [Fact]
        public void RatioAndTimeoutBlockIsReadFromBytes()
        {
            var input = LengthBlock(250, 30, 45);
            var block = new RatioAndTimeoutBlock(input);

            Assert.Equal(8, input.Position);
            // The stored ratio 250 is shown as 2.5, in hundredths. It is concatenated as a float
            // so the expected text uses the same current-culture formatting as the block.
            Assert.Equal(Lines("Count Ratio and Timeouts ", "Count Ratio: " + 2.5f, "Interscan Timeout: 30", "Inter-sensor Timeout: 45"), block.ToString());
        }

        [Fact]
        public void OpenRetryingGivesUpAtOnceOnAMissingFile()
        {
            var calls = 0;
            // A random name in the temp folder, so the file does not exist.
            var missing = new FileInfo(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".pvr"));

            // Up to 3 attempts with no delay are allowed, yet a missing file gives null after a
            // single call.
            Assert.Null(missing.OpenRetryingIfNecessary(f => { calls++; return f.OpenRead(); }, 3, 0));
            Assert.Equal(1, calls);
        }

        [Fact]
        public void OpenRetryingRetriesALockedFileAndReturnsTheReadersResult()
        {
            var calls = 0;
            var loaded = new object();
            var file = new FileInfo(Path.GetTempFileName());

            // The reader throws IOException on calls 1 and 2 and returns the object on call 3; the
            // opener hands back that same instance.
            Assert.Same(loaded, file.OpenRetryingIfNecessary(f => ++calls < 3 ? throw new IOException("locked") : loaded, 5, 0));
            Assert.Equal(3, calls);
        }

        [Theory]
        [InlineData(typeof(IOException), 3)]          // locked every time: all attempts used
        [InlineData(typeof(FileReaderException), 1)]  // not a file of this kind: no retry
        public void OpenRetryingReturnsNullWhenTheReaderFails(Type error, int expectedCalls)
        {
            var calls = 0;
            var file = new FileInfo(Path.GetTempFileName());

            // An IOException is retried until all 3 attempts are used. A FileReaderException stops
            // at once. Both end in null instead of an exception.
            Assert.Null(file.OpenRetryingIfNecessary<object>(f => { calls++; throw (Exception)Activator.CreateInstance(error, "failed"); }, 3, 0));
            Assert.Equal(expectedCalls, calls);
        }

        [Fact]
        public void OpenRetryingRethrowsAnyOtherException()
        {
            var file = new FileInfo(Path.GetTempFileName());

            // Exceptions other than these two kinds reach the caller unchanged.
            Assert.Throws<InvalidOperationException>(() => file.OpenRetryingIfNecessary<object>(f => throw new InvalidOperationException(), 3, 0));
        }

        [Fact]
        public void ConvertersTurnAStoredValueIntoTheDefaultUnit()
        {
            // 123 tenths of kips becomes 12.3 in the default unit.
            Assert.Equal(12.3m, new WeightConverter().Convert(123, typeof(decimal), WeightConverterParameter.TenthsOfKIPS, CultureInfo.InvariantCulture));
            // The string result follows the culture passed in, so de-DE gives a decimal comma.
            Assert.Equal("12,5", new LengthConverter().Convert(125, typeof(string), LengthConverterParameter.TenthsOfFeet, new CultureInfo("de-DE")));
            // No parameter: the value is already in the default unit.
            Assert.Equal("55", new SpeedConverter().Convert(55, typeof(string), null, CultureInfo.InvariantCulture));
        }

        [Fact]
        public void PeakIntervalEntryIsWrittenAndReadBack()
        {
            var stream = new MemoryStream();
            // Written and then reread from position 0; three values take exactly 3 bytes, one byte
            // each.
            new PeakIntervalEntry(7, 9, 15).Write(stream);
            stream.Position = 0;

            var entry = new PeakIntervalEntry(stream);
            Assert.Equal("7,9,15,", entry.ToString());
            Assert.Equal(3, stream.Position);
            // The operators compare by value, and either side may be null without throwing.
            Assert.True(entry == new PeakIntervalEntry(7, 9, 15));
            Assert.False(entry == null);
            Assert.True(entry != null);
            Assert.True((PeakIntervalEntry)null == null);
            // Two bytes are one short of an entry, so reading hits the end of the stream.
            Assert.Throws<EndOfStreamException>(() => new PeakIntervalEntry(new MemoryStream(new byte[] { 7, 9 })));
            var error = Assert.Throws<ArgumentNullException>(() => new PeakIntervalEntry().Read(null));
            Assert.StartsWith("Input may not be NULL", error.Message);
        }
    }
}
