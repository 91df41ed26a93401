/*
 * Converts a date and time between the bytes AdrRtc writes and reads over a memory stream, and XML
 * text in the invariant sortable pattern.
 */
using System;
using System.Globalization;
using System.IO;
using Tormera.Data.Binary;

namespace Tormera.Devices.DataCollection.ADR.Setup
{
    /// <summary>
    /// A date and time, stored as the recorder's clock stores it (<see cref="AdrRtc"/>).
    /// </summary>
    public class SetupObjectDateTimeValue : SetupObjectValue<DateTime>
    {
        protected override byte[] GetBytes()
        {
            using (var stream = new MemoryStream())
            {
                new AdrRtc { Date = value }.Write(stream);
                return stream.ToArray();
            }
        }

        protected override void SetBytes(byte[] data) => value = new AdrRtc(new MemoryStream(data)).Date;

        /// <summary>
        /// The "s" pattern keeps whole seconds only, dropping fractions of a second and the
        /// DateTime kind.
        /// </summary>
        protected override string GetText() => value.ToString("s", CultureInfo.InvariantCulture);

        protected override void SetText(string text) => value = DateTime.Parse(text, CultureInfo.InvariantCulture);
    }
}
