/*
 * Holds one GPS record and converts it to and from bytes. A flag field comes first, then optional
 * fields present only when their flag is set, then fixed latitude and longitude fields and an
 * optional fix time. Read and Write walk the same fields in the same order and check the same
 * flags, so an entry that was read is written back in the same layout. The hemispheres are stored
 * only as flags, and the hemisphere properties are derived from them on read.
 */
using System;
using System.ComponentModel;
using System.IO;
using Tormera.Data.Binary;
using Tormera.Devices.DataCollection.ADR;
using Tormera.Devices.DataCollection.ADR.Properties;
using Settings = Tormera.Common.Properties.Settings;

namespace Tormera.Devices.DataCollection.ADR.CommonHeader
{
    [TypeConverter(typeof(GPSEntryConverter))]
    public class GPSEntry : IBinaryData
    {
        private GPSFlagField mFlags;

        private AdrLengthBlock mExtensionBlock;

        /// <summary>
        /// Indexed by the numeric value of EntryType when text is produced.
        /// </summary>
        private static readonly string[] GPSEntryTypeDescription = new string[3]
        {
            "STARTRECORDING",
            "DataFileRecordingFinished",
            "DataFileCollected"
        };

        /// <summary>
        /// Fills every field from the stream by running Read.
        /// </summary>
        public GPSEntry(Stream iStream)
        {
            Read(iStream);
        }

        /// <summary>
        /// Sets the flags for creator ID, creator revision, type and UTC fix. It sets no date-time
        /// or hemisphere flag itself.
        /// </summary>
        public GPSEntry(
          GPSCreatorID creator,
          int major,
          int minor,
          int revision,
          int build,
          GPSType entrytype,
          TimeSpan timestamp,
          int degreesLatitude,
          decimal minutesLatitude,
          int degreesLongitude,
          decimal minutesLongitude)
        {
            mFlags = new GPSFlagField();
            CreatorID = creator;
            mFlags[GPSInfoFlags.GPSInfoCreatorID] = true;
            CreatorMajor = major;
            CreatorMinor = minor;
            CreatorRevision = revision;
            CreatorBuild = build;
            mFlags[GPSInfoFlags.GPSInfoCreatorRev] = true;
            EntryType = entrytype;
            mFlags[GPSInfoFlags.GPSInfoType] = true;
            ReadingTaken = timestamp;
            mFlags[GPSInfoFlags.GPSInfoUTCFix] = true;
            DegreesLatitude = degreesLatitude;
            MinutesLatitude = minutesLatitude;
            DegreesLongitude = degreesLongitude;
            MinutesLongitude = minutesLongitude;
        }

        public GPSCreatorID CreatorID { get; set; }

        public int CreatorMajor { get; set; }

        public int CreatorMinor { get; private set; }

        public int CreatorRevision { get; private set; }

        public int CreatorBuild { get; private set; }

        public GPSType EntryType { get; private set; }

        public DateTime LocalReadingTaken { get; private set; }

        public TimeSpan ReadingTaken { get; private set; }

        public int DegreesLatitude { get; private set; }

        public decimal MinutesLatitude { get; private set; }

        public int DegreesLongitude { get; private set; }

        public decimal MinutesLongitude { get; private set; }

        public GPSHemisphere LongitudeHemisphere { get; private set; }

        public GPSHemisphere LatitudeHemisphere { get; private set; }

        public override string ToString()
        {
            StringWriter stringWriter = new StringWriter();
            // Emits one line per flagged item. Type and date-time share a line when both flags are
            // set; otherwise either one is shown alone. Longitude degrees are padded to three
            // digits, so 7 shows as 007.
            stringWriter.Write(Resources.GPSEntryInfoFieldFormat, mFlags.ORedFlags);
            if (mFlags[GPSInfoFlags.GPSInfoCreatorID]) stringWriter.WriteLine(Resources.GPSEntryCreatorFieldFormat, CreatorID.ToString("G"));
            if (mFlags[GPSInfoFlags.GPSInfoCreatorRev]) stringWriter.WriteLine(Resources.GPSEntryRevisionFieldFormat, CreatorRevision);
            if (mFlags[GPSInfoFlags.GPSInfoType] && mFlags[GPSInfoFlags.GPSInfoGPSDateTime])
            {
                stringWriter.WriteLine(Resources.GPSEntryEnteredAtTypeAndDTFieldFormat, GPSEntryTypeDescription[(int)EntryType],
                    LocalReadingTaken.ToString("HH:mm:ss"), LocalReadingTaken.ToString(Settings.Default.DateFormat));
            }
            else if (mFlags[GPSInfoFlags.GPSInfoGPSDateTime])
            {
                stringWriter.WriteLine(Resources.GPSEntryEnteredAtOnlyDTFieldFormat, LocalReadingTaken.ToString("HH:mm:ss"),
                    LocalReadingTaken.ToString(Settings.Default.DateFormat));
            }
            else if (mFlags[GPSInfoFlags.GPSInfoType])
            {
                stringWriter.WriteLine(Resources.GPSEntryEnteredAtOnlyTypeFieldFormat, GPSEntryTypeDescription[(int)EntryType]);
            }
            var LatString = mFlags[GPSInfoFlags.GPSInfoSouthernHemisphere] ? Resources.GPSEntryLatSouth : Resources.GPSEntryLatNorth;
            stringWriter.WriteLine(Resources.GPSEntryLatitudeFieldFormat, DegreesLatitude, MinutesLatitude, LatString);
            var LngString = mFlags[GPSInfoFlags.GPSInfoWesternHemisphere] ? Resources.GPSEntryLngWest : Resources.GPSEntryLngEast;
            stringWriter.Write(Resources.GPSEntryLongitudeFieldFormat, DegreesLongitude.ToString("D3"), MinutesLongitude, LngString);
            if (mFlags[GPSInfoFlags.GPSInfoUTCFix])
            {
                stringWriter.WriteLine();
                stringWriter.Write(Resources.GPSEntryFixTimeFieldFormat, ReadingTaken.Hours, ReadingTaken.Minutes, ReadingTaken.Seconds, ReadingTaken.Milliseconds);
            }
            return stringWriter.ToString();
        }

        public void Read(Stream iStream)
        {
            // Fields must be read in exactly this order, because each flag only says whether its
            // field is present, not where it sits.
            mFlags = new GPSFlagField(iStream);
            if (mFlags[GPSInfoFlags.GPSInfoCreatorID])
                CreatorID = (GPSCreatorID)iStream.ReadByte();
            if (mFlags[GPSInfoFlags.GPSInfoCreatorRev])
            {
                CreatorMajor = iStream.ReadByte();
                CreatorMinor = iStream.ReadByte();
                CreatorRevision = iStream.ReadByte();
                // CreatorBuild is a 16-bit word that follows three single bytes for major, minor
                // and revision.
                CreatorBuild = new WORDField(0, ushort.MaxValue, false, iStream).Value;
            }
            if (mFlags[GPSInfoFlags.GPSInfoType])
                EntryType = (GPSType)iStream.ReadByte();
            if (mFlags[GPSInfoFlags.GPSInfoGPSDateTime])
                LocalReadingTaken = new AdrRtc(iStream).Date;
            DegreesLatitude = iStream.ReadByte();
            // Minutes are stored as an integer in ten-thousandths of a minute, limited to 0
            // through 599999, so 123456 becomes 12.3456 minutes.
            MinutesLatitude = new DWORDField(0L, 599999L, false, iStream).Value / 10000m;
            DegreesLongitude = iStream.ReadByte();
            MinutesLongitude = new DWORDField(0L, 599999L, false, iStream).Value / 10000m;
            if (mFlags[GPSInfoFlags.GPSInfoUTCFix])
            {
                var Hours = iStream.ReadByte();
                var Minutes = iStream.ReadByte();
                // One word holds seconds and milliseconds together, so 45123 splits into 45
                // seconds and 123 milliseconds.
                var Milliseconds = new WORDField(0, ushort.MaxValue, false, iStream).Value;
                ReadingTaken = new TimeSpan(0, Hours, Minutes, Milliseconds / 1000, Milliseconds % 1000);
            }
            // When any flag in an extension group is set, a length block follows; it is kept as
            // read, and Write emits it again.
            if (mFlags.Count(7) > 0)
            {
                mExtensionBlock = new AdrLengthBlock(iStream);
            }
            // Hemispheres default to East and North and change only when the matching flag is set.
            LongitudeHemisphere = GPSHemisphere.East;
            if (mFlags[GPSInfoFlags.GPSInfoWesternHemisphere])
                LongitudeHemisphere = GPSHemisphere.West;
            LatitudeHemisphere = GPSHemisphere.North;
            if (mFlags[GPSInfoFlags.GPSInfoSouthernHemisphere])
                LatitudeHemisphere = GPSHemisphere.South;
        }

        /// <summary>
        /// Mirrors Read field by field, so the hemisphere properties are carried only through the
        /// flags.
        /// </summary>
        public bool Write(Stream oStream)
        {
            WORDField wordField = new WORDField(0, ushort.MaxValue, false);
            DWORDField dwordField = new DWORDField(0L, 599999L, false);
            mFlags.Write(oStream);
            if (mFlags[GPSInfoFlags.GPSInfoCreatorID])
                oStream.WriteByte((byte)CreatorID);
            if (mFlags[GPSInfoFlags.GPSInfoCreatorRev])
            {
                oStream.WriteByte((byte)CreatorMajor);
                oStream.WriteByte((byte)CreatorMinor);
                oStream.WriteByte((byte)CreatorRevision);
                wordField.Value = CreatorBuild;
                wordField.Write(oStream);
            }
            if (mFlags[GPSInfoFlags.GPSInfoType])
                oStream.WriteByte((byte)EntryType);
            if (mFlags[GPSInfoFlags.GPSInfoGPSDateTime])
            {
                new AdrRtc() { Date = LocalReadingTaken }.Write(oStream);
            }
            oStream.WriteByte((byte)DegreesLatitude);
            // Scaling back by 10000 and casting to uint drops any digits past four decimals, so
            // 12.34567 minutes is stored as 123456.
            dwordField.Value = (uint)(MinutesLatitude * 10000);
            dwordField.Write(oStream);
            oStream.WriteByte((byte)DegreesLongitude);
            dwordField.Value = (uint)(MinutesLongitude * 10000);
            dwordField.Write(oStream);
            if (mFlags[GPSInfoFlags.GPSInfoUTCFix])
            {
                oStream.WriteByte((byte)ReadingTaken.Hours);
                oStream.WriteByte((byte)ReadingTaken.Minutes);
                // Seconds and milliseconds are recombined into one word, so 45 s 123 ms is written
                // as 45123.
                wordField.Value = ReadingTaken.Seconds * 1000 + ReadingTaken.Milliseconds;
                wordField.Write(oStream);
            }
            if (mFlags.Count(7) > 0)
                mExtensionBlock.Write(oStream);
            return true;
        }

        /// <summary>
        /// Lets callers test any flag without exposing the flag field itself.
        /// </summary>
        public bool IsFlagPresent(GPSInfoFlags flag)
        {
            return mFlags[flag];
        }
    }
}
