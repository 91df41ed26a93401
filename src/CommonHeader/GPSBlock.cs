/*
 * Keeps a list of GPS entries as the payload of a length block. Reading parses the block's Data as
 * a count byte followed by that many entries. Writing rebuilds Data the same way from Entries
 * before the base block is written.
 */
using System.IO;
using Tormera.Data.Binary;

namespace Tormera.Devices.DataCollection.ADR.CommonHeader
{
    public class GPSBlock : AdrLengthBlock
    {
        public GPSBlock()
        {
            Entries = new GPSEntry[0];
        }

        public GPSBlock(Stream iStream)
            : base(iStream)
        {
            // Entries are parsed from the block payload that has already been read, not from the
            // outer stream.
            var SubStream = new MemoryStream(Data);
            var count = SubStream.ReadByte();
            Entries = new GPSEntry[count];
            for (var i = 0; i < count; i++)
            {
                Entries[i] = new GPSEntry(SubStream);
            }
        }

        public GPSEntry[] Entries { get; set; }

        /// <summary>
        /// Appends by copying into an array one element longer on each call; a null array becomes a
        /// single-entry array.
        /// </summary>
        public void AddEntry(GPSEntry newEntry)
        {
            if (Entries == null)
                Entries = new GPSEntry[1];
            else
            {
                var NewArray = new GPSEntry[Entries.Length + 1];
                Entries.CopyTo(NewArray, 0);
                Entries = NewArray;
            }
            Entries[Entries.GetUpperBound(0)] = newEntry;
        }

        public override bool Write(Stream output)
        {
            var TempStream = new MemoryStream();
            TempStream.WriteByte((byte)Entries.Length);
            for (var index = 0; index <= Entries.GetUpperBound(0); index++) 
                Entries[index].Write(TempStream);
            // Data is refreshed from the current Entries before the base block is written.
            Data = TempStream.ToArray();
            base.Write(output);
            return true;
        }

        public override string ToString()
        {
            var resourceManager = new System.Resources.ResourceManager(GetType());
            StringWriter stringWriter = new StringWriter();
            stringWriter.WriteLine(resourceManager.GetString("GPSBlockHeaderTitle"));
            stringWriter.Write(resourceManager.GetString("GPSBlockRecordsFieldName"), Entries.Length);
            if (Entries.Length != 0) stringWriter.Write(", ");
            foreach (GPSEntry entry in Entries)
                stringWriter.WriteLine(entry);
            return stringWriter.ToString();
        }
    }
}
