using System;
using System.Globalization;
using System.IO;
using Tormera.Data.Binary;
using Tormera.Devices.DataCollection.ADR.Setup;

namespace Tormera.Devices.DataCollection.ADR.Binned
{
    /// <summary>
    ///     Provides a wrapper for study filter information. The study filter consists of
    ///     some number of three-byte BinStudyFilterEntry, plus the header of 3 bytes for a length
    ///     and 0x?D
    /// </summary>
    public class BinStudyFilterBlock : AdrLengthBlock
    {
        private int _numStudies;
        private BinStudyFilterEntry[] _filters;

        /// <summary>
        ///     Creates a new Edit Filter Block with nothing in it
        /// </summary>        
        public BinStudyFilterBlock()
        {
            _filters = new BinStudyFilterEntry[0];
        }

        /// <summary>
        ///     Edit Filter Block, reads from an input stream setting up the internal data based on how many
        ///     filters are supposed to be in that stream
        /// </summary>
        /// <param name="inputStream">The stream to read from</param>
        /// <param name="studies">The number of studies found in that stream</param>        
        public BinStudyFilterBlock(Stream inputStream, int studies)
        {
            NumberOfStudies = studies;
            InternalRead(inputStream);
        }


        /// <summary>
        ///     Presents a standard interface to read the contents from an input stream
        /// </summary>
        /// <param name="input">The stream to read from</param>        
        public override void Read(Stream input)
        {
            InternalRead(input);
        }

        /// <summary>
        ///     Generic read from an input stream
        /// </summary>
        /// <param name="input">Stream to read for the contents</param>        
        private void InternalRead(Stream input)
        {
            base.Read(input);

            // Entries are parsed from the block payload that was already read, not from the outer
            // stream. Each entry takes 3 bytes.
            using (var m = new MemoryStream(Data))
            {
                // NumberOfStudies must be set before reading; a parameterless block reads zero
                // entries.
                _filters = new BinStudyFilterEntry[NumberOfStudies];

                for (var i = _filters.GetLowerBound(0); i <= _filters.GetUpperBound(0); i++)
                {
                    // Study numbers are one-based, so the first entry is study 1.
                    _filters[i] = new BinStudyFilterEntry(m, i + 1);
                }
            }
        }

        /// <summary>
        ///     Tells this object how many contained Edit Filters we are going to be working with
        /// </summary>
        public int NumberOfStudies
        {
            get => _numStudies;
            set
            {
                // Only 0 to 8 studies are accepted; any other count throws before the value is
                // stored.
                if ((value < 0) || (value > StudyTable.MaximumStudies))
                {
                    throw new ArgumentOutOfRangeException(nameof(value), new System.Resources.ResourceManager(GetType()).GetString("StudiesOutOfRange", CultureInfo.CurrentUICulture));
                }

                _numStudies = value;
            }
        }

        /// <summary>
        ///     Returns the array of filters contained in this block
        /// </summary>        
        [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
        public BinStudyFilterEntry[] StudyFilters
        {
            get => _filters;
            set => _filters = value;
        }

        #region Overrides of Object
        /// <summary>
        ///     Generate String Representation
        /// </summary>
        /// <returns>String</returns>
        public override string ToString()
        {
            var retval = new StringWriter();
            var resources = new System.Resources.ResourceManager(GetType());

            retval.WriteLine(resources.GetString("HeaderTitle"));

            foreach (var f in _filters)
            {
                retval.WriteLine(f.ToString());
            }

            var sRetval = retval.ToString();
            // Removes the final line break written by WriteLine.
            return sRetval.Length > 0 ? sRetval.Substring(0, sRetval.Length - Environment.NewLine.Length) : sRetval;
        }
        #endregion
    }

    /// <summary>
    /// For each study defined in an Edit Filter block, there are a number of conditions
    /// which may have a setting (NA/Exclude/Include) listed here, and which this object
    /// corresponds to.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(BinStudyFilterEntryConverter))]
    public class BinStudyFilterEntry : IBinaryData
    {
        /// <summary>
        /// Stores the study number whose data is contained in this object
        /// </summary>
        private int _studyNumber = 0;

        // Stores the settings as to what is to be done with a particular piece of data
        private BinFilterIfOption _ifUnbalanced = 0;        
        private BinFilterIfOption _ifNoSpeed = 0;
        private BinFilterIfOption _ifNoLoop = 0;
        private BinFilterIfOption _ifHeavyAxle = 0;
        private BinFilterIfOption _ifHeavyGroup = 0;
        private BinFilterIfOption _ifOverweight = 0;
        private BinFilterIfOption _ifHighSpeed = 0;
        private BinFilterIfOption _ifLowSpeed = 0;
        private BinFilterIfOption _ifOffScale = 0;
        private BinFilterIfOption _ifOther = 0;

        #region Constructors

        /// <summary>
        /// Create an empty BinStudyFilterEntry
        /// </summary>
        public BinStudyFilterEntry() { }

        /// <summary>
        /// Create a BinStudyFilterEntry, reading from a given inputStream, where the study number
        /// is studyNumber; read in and populate this entry from the stream itself
        /// </summary>
        /// <param name="inputStream">The stream we are going to be reading from</param>
        /// <param name="studyNumber">The study we are reading</param>
        public BinStudyFilterEntry(Stream inputStream, int studyNumber)
        {
            _studyNumber = studyNumber;

            Read(inputStream);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Write the 3-byte block to the output stream in the format defined on page A-23 of the
        /// Programmer's manual
        /// </summary>
        /// <param name="output">Output stream to receive the content</param>
        /// <returns>Success</returns>
        public bool Write(Stream output)
        {
            if (output == null)
            {
                throw new ArgumentNullException(nameof(output), new System.Resources.ResourceManager(GetType()).GetString("outputNullNotAllowed"));
            }

            // Each option takes two bits, four to a byte from the low bits up. Values above 3
            // spill into the next field, and anything over 255 is truncated by the byte cast.
            var bt = (byte)((int)_ifUnbalanced + ((int)_ifNoSpeed << 2) + ((int)_ifNoLoop << 4) + ((int)_ifHeavyAxle << 6));
            output.WriteByte(bt);

            bt = (byte)((int)_ifHeavyGroup + ((int)_ifOverweight << 2) + ((int)_ifHighSpeed << 4) + ((int)_ifLowSpeed << 6));
            output.WriteByte(bt);

            // Only two options remain for the third byte, so its upper four bits are always zero.
            bt = (byte)((int)_ifOffScale + ((int)_ifOther << 2));
            output.WriteByte(bt);

            return true;
        }

        /// <summary>
        /// Read three bytes from the stream as described on page A-23 of the Programmer's manual
        /// </summary>
        /// <param name="input">The stream to receive the data from</param>        
        public void Read(Stream input)
        {
            if (input == null)
            {
                throw new ArgumentNullException(nameof(input), new System.Resources.ResourceManager(GetType()).GetString("inputNullNotAllowed"));
            }

            // First byte
            var bt = (byte)input.ReadByte();
            _ifUnbalanced = (BinFilterIfOption)(bt & 0x03);
            _ifNoSpeed = (BinFilterIfOption)((bt & 0x0C) >> 2);
            _ifNoLoop = (BinFilterIfOption)((bt & 0x30) >> 4);
            _ifHeavyAxle = (BinFilterIfOption)((bt & 0xC0) >> 6);

            // Second byte
            bt = (byte)input.ReadByte();
            _ifHeavyGroup = (BinFilterIfOption)(bt & 0x03);
            _ifOverweight = (BinFilterIfOption)((bt & 0x0C) >> 2);
            _ifHighSpeed = (BinFilterIfOption)((bt & 0x30) >> 4);
            _ifLowSpeed = (BinFilterIfOption)((bt & 0xC0) >> 6);

            // Third byte
            bt = (byte)input.ReadByte();
            _ifOffScale = (BinFilterIfOption)(bt & 0x03);
            _ifOther = (BinFilterIfOption)((bt & 0x0C) >> 2);
        }
        #endregion

        #region Properties


        /// <summary>
        /// Returns the study number given in this Filter Entry
        /// </summary>
        public int StudyNumber { get { return _studyNumber; } }

        /// <summary>Gets or Sets the Edit Filter IF option for "axle weights are unbalanced"</summary>        
        public BinFilterIfOption BinIfUnbalanced { get { return _ifUnbalanced; } set { _ifUnbalanced = value; } }

        /// <summary>Gets or Sets the Edit Filter IF option for "speed failures"</summary>        
        public BinFilterIfOption BinIfNoSpeed { get { return _ifNoSpeed; } set { _ifNoSpeed = value; } }

        /// <summary>Gets or Sets the Edit Filter IF option for "loop failures"</summary>        
        public BinFilterIfOption BinIfNoLoop { get { return _ifNoLoop; } set { _ifNoLoop = value; } }

        /// <summary>Gets or Sets the Edit Filter IF option for "overweight axle groups"</summary>        
        public BinFilterIfOption BinIfHeavyAxle { get { return _ifHeavyAxle; } set { _ifHeavyAxle = value; } }

        /// <summary>Gets or Sets the Edit Filter IF option for "overweight gross weights"</summary>        
        public BinFilterIfOption BinIfHeavyGroup { get { return _ifHeavyGroup; } set { _ifHeavyGroup = value; } }

        /// <summary>Gets or Sets the Edit Filter IF option for "overweight individual vehicles"</summary>        
        public BinFilterIfOption BinIfOverweight { get { return _ifOverweight; } set { _ifOverweight = value; } }

        /// <summary>Gets or Sets the Edit Filter IF option for "high speeds"</summary>        
        public BinFilterIfOption BinIfHighSpeed { get { return _ifHighSpeed; } set { _ifHighSpeed = value; } }

        /// <summary>Gets or Sets the Edit Filter IF option for "low speeds"</summary>        
        public BinFilterIfOption BinIfLowSpeed { get { return _ifLowSpeed; } set { _ifLowSpeed = value; } }

        /// <summary>Gets or Sets the Edit Filter IF option for "off scale"</summary>        
        public BinFilterIfOption BinIfOffscale { get { return _ifOffScale; } set { _ifOffScale = value; } }

        /// <summary>Gets or Sets the Edit Filter IF option for "all other failures"</summary>        
        public BinFilterIfOption BinIfOther { get { return _ifOther; } set { _ifOther = value; } }
        #endregion

        #region Overrides of Object
        /// <summary>
        /// Human-formatted version of the data in this Object; this gets spliced together with other objects
        /// to create a string that gets written to an output file at the user's request
        /// </summary>
        /// <returns>String representation of the enclosed data suitable for writing to a file</returns>
        public override string ToString()
        {
            var retval = new StringWriter();
            var resources = new System.Resources.ResourceManager(GetType());

            retval.Write(resources.GetString("StudyTitle"), _studyNumber);
            // The study number appears first, then each option by its enum name in upper case. The
            // order here matches the byte layout.
            retval.Write(resources.GetString("UnBalFieldFormat"), _ifUnbalanced.ToString("G").ToUpper());
            retval.Write(resources.GetString("SpdFieldFormat"), _ifNoSpeed.ToString("G").ToUpper());
            retval.Write(resources.GetString("NoLpFieldFormat"), _ifNoLoop.ToString("G").ToUpper());
            retval.Write(resources.GetString("HvyAxFieldFormat"), _ifHeavyAxle.ToString("G").ToUpper());
            retval.Write(resources.GetString("HvyGrpFieldFormat"), _ifHeavyGroup.ToString("G").ToUpper());
            retval.Write(resources.GetString("HvyVehFieldFormat"), _ifOverweight.ToString("G").ToUpper());
            retval.Write(resources.GetString("HighSpdFieldFormat"), _ifHighSpeed.ToString("G").ToUpper());
            retval.Write(resources.GetString("LowSpdFieldFormat"), _ifLowSpeed.ToString("G").ToUpper());
            retval.Write(resources.GetString("OffScaleFieldFormat"), _ifOffScale.ToString("G").ToUpper());
            retval.Write(resources.GetString("OtherFieldFormat"), _ifOther.ToString("G").ToUpper());

            return retval.ToString();
        }
        #endregion
    }
}
