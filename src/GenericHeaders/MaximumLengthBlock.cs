using System.IO;
using Tormera.Common.Converters;
using Tormera.Data.Binary;

using Tormera.Common;
using Resources = Tormera.Devices.DataCollection.ADR.GenericHeaders.MaximumLengthBlockText;

namespace Tormera.Devices.DataCollection.ADR.GenericHeaders
{
    /// <summary>
    /// Object that represents maximum vehicle length and maximum interaxle distance.
    /// </summary>
    public class MaximumLengthBlock : AdrLengthBlock
    {
        #region Fields

        /// <summary>
        /// Holds the string to put at the end of the title line of the print out.
        /// </summary>
        protected string BlockTitleEncoding = string.Empty;

        #endregion

        #region Constructor/Dispose/Read

        /// <summary>
        /// Constructor for object used in DataView3.
        /// </summary>
        /// <param name="input">File stream to read from.</param>
        public MaximumLengthBlock(Stream input)
            : base(input)
        {
            // Create the new objects for the different variables.
            wMaxVehLen = new WORDField();
            // The fields must exist before Read below, because Read fills them in place.
            wMaxInterAx = new WORDField();

            // Load data
            MemoryStream memStream = new MemoryStream(Data);
            // Data is filled by the base constructor from the input stream, so this reads only
            // this block's bytes, not the outer stream.
            Read(memStream);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets maximum vehicle length.
        /// </summary>
        public WORDField wMaxVehLen
        { 
            get; 
            private set; 
        }

        /// <summary>
        /// Gets or sets maximum interaxle distance.
        /// </summary>
        public WORDField wMaxInterAx
        { 
            get; 
            private set; 
        }

        #endregion

        #region Public Methods 

        /// <summary>
        /// Reads an object in DataView3 format and populates this object.
        /// </summary>
        /// <param name="input">File stream to read from.</param>
        public override void Read(Stream input)
        {
            // Field order matches the block layout: maximum vehicle length, then maximum interaxle
            // distance.
            wMaxVehLen.Read(input);
            wMaxInterAx.Read(input);
        }

        /// <summary>
        /// Overriden function that writes the contents of this header to a string.
        /// </summary>
        /// <returns>String representation of this header.</returns>
        public override string ToString()
        {
            StringWriter s = new StringWriter();

            LengthConverter localizedConverter = new LengthConverter();

            // BlockTitleEncoding defaults to empty, so the title prints with nothing appended
            // unless a derived class sets it.
            s.WriteLine(Resources.BlockTitle, BlockTitleEncoding);

            // Lengths are formatted by LengthConverter using the current culture, so the units and
            // number format follow the user's settings.
            string maxVehicleLengthText = (string)localizedConverter.Convert(wMaxVehLen.Value, typeof(string), null, System.Globalization.CultureInfo.CurrentCulture);

            s.WriteLine(Resources.MaxVehicleLengthFieldOutputFormat, maxVehicleLengthText);

            string maxInterLengthText = (string)localizedConverter.Convert(wMaxInterAx.Value, typeof(string), null, System.Globalization.CultureInfo.CurrentCulture);

            // Write rather than WriteLine leaves no trailing newline on the last line.
            s.Write(Resources.MaxInterAxlDistFieldOutputFormat, maxInterLengthText);
            return s.ToString();
        }

        #endregion

    }
}
