/*
 * Checks the binary field types by writing WORDField, AdrRtc and AdrLengthBlock values to one
 * stream and reading them back in the same order, then checks WORDField range limits and the name
 * its Changed event reports.
 */
using System;
using System.IO;
using Tormera.Data.Binary;
using Xunit;

namespace Tormera.Devices.DataCollection.ADR.Tests
{
    public class BinaryFieldTests
    {
        [Fact]
        public void FieldsWrittenAreReadBackInTheirByteOrder()
        {
            // All fields share one stream, so each read continues where the previous one stopped
            // and must follow the write order.
            var output = new MemoryStream();
            new WORDField { Value = 0x1234 }.Write(output);
            new WORDField(true, "Big") { Value = 0x1234 }.Write(output);
            new AdrRtc { Date = new DateTime(2026, 12, 14, 10, 20, 30) }.Write(output);
            new AdrRtc().Write(output);
            new AdrLengthBlock { Data = new byte[] { 1, 2, 3 } }.Write(output);

            var bytes = output.ToArray();
            // The default WORDField writes 0x1234 low byte first; the (true, name) form writes it
            // high byte first.
            Assert.Equal(new byte[] { 0x34, 0x12, 0x12, 0x34 }, new[] { bytes[0], bytes[1], bytes[2], bytes[3] });

            var input = new MemoryStream(bytes);
            var little = new WORDField();
            little.Read(input);
            var big = new WORDField(true, "Big");
            big.Read(input);
            Assert.Equal(0x1234, little.Value);
            Assert.Equal(0x1234, big.Value);
            Assert.Equal(new DateTime(2026, 12, 14, 10, 20, 30), new AdrRtc(input).Date);
            // An AdrRtc written without a date reads back as DateTime.MaxValue.
            Assert.Equal(DateTime.MaxValue, new AdrRtc(input).Date);
            var block = new AdrLengthBlock(input);
            Assert.Equal(new byte[] { 1, 2, 3 }, block.Data);
            Assert.Contains("1, 2, 3", block.ToString());
        }

        [Fact]
        public void ATruncatedBlockThrowsAnIOException()
        {
            // A block cut short must fail with an IOException instead of returning partial data.
            Assert.ThrowsAny<IOException>(() => new AdrLengthBlock(new MemoryStream(new byte[] { 5, 0, 1, 2 })));
        }

        [Fact]
        public void AWordOutsideItsRangeIsRefusedAndAChangeIsAnnounced()
        {
            // The field accepts 0 to 100, so assigning 101 throws.
            var field = new WORDField(0, 100, false);
            Assert.Throws<ArgumentOutOfRangeException>(() => field.Value = 101);

            var named = new WORDField(true, "Entry 1");
            string changed = null;
            // PrependName puts the prefix and a dot before the field's own name.
            named.Changed += (s, e) => changed = e.PrependName("Limits[1]").Name;
            named.Value = 7;
            Assert.Equal("Limits[1].Entry 1", changed);
        }
    }
}
