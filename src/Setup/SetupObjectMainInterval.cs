/*
 * Holds a long setting, in binary as the fewest signed big-endian bytes from IntegerBytes and in
 * XML as invariant digits.
 */
using System.Globalization;

namespace Tormera.Devices.DataCollection.ADR.Setup
{
    /// <summary>
    /// The main binning interval, in seconds.
    /// </summary>
    public class SetupObjectMainInterval : SetupObjectValue<long>
    {
        /// <summary>
        /// For example, 300 is written as 01 2C.
        /// </summary>
        protected override byte[] GetBytes() => IntegerBytes(value);

        protected override void SetBytes(byte[] data) => value = IntegerValue(data);

        protected override string GetText() => value.ToString(CultureInfo.InvariantCulture);

        protected override void SetText(string text) => value = long.Parse(text, CultureInfo.InvariantCulture);
    }
}
