using System.IO;
using Tormera.Data.Binary;
using Tormera.Devices.DataCollection.ADR.GenericHeaders;

using Resources = Tormera.Devices.DataCollection.ADR.GenericHeaders.RatioAndTimeoutBlockText;

namespace Tormera.Devices.DataCollection.ADR.GenericHeaders
{
    /// <summary>
    /// Object that represents count ratio, interscan timeout, and inter-sensor timeout.
    /// </summary>
    public class RatioAndTimeoutBlock : AdrLengthBlock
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
        public RatioAndTimeoutBlock(Stream input)
            : base(input)
        {
            // Create the new objects for the different variables.
            wCountRatio = new WORDField();
            // The fields must exist before Read below fills them.
            wIVT = new WORDField();
            wInterSensTO = new WORDField();

            // Load data
            MemoryStream memStream = new MemoryStream(Data);
            // Parses only the block's own bytes, which the base constructor placed in Data.
            Read(memStream);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets count ratio
        /// </summary>
        public WORDField wCountRatio 
        {
            get; 
            private set; 
        }

        /// <summary>
        /// Gets or sets interscan timeout.
        /// </summary>
        public WORDField wIVT 
        {
            get; 
            private set; 
        }

        /// <summary>
        /// Gets or sets inter-sensor timeout.
        /// </summary>
        public WORDField wInterSensTO 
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
            // Field order matches the block layout: count ratio, interscan timeout, inter-sensor
            // timeout.
            wCountRatio.Read(input);
            wIVT.Read(input);
            wInterSensTO.Read(input);
        }
        
        /// <summary>
        /// Overriden function that writes the contents of this item to a string.
        /// </summary>
        /// <returns>A string representation of this object.</returns>
        public override string ToString()
        {
            StringWriter s = new StringWriter();

            // The count ratio is stored in hundredths and printed divided by 100, so a stored 250
            // prints as 2.5.
            s.WriteLine(Resources.BlockTitle, BlockTitleEncoding);
            
            // Convert to a percentage
            s.WriteLine(Resources.CountRatioFieldOutputFormat, ((float)wCountRatio.Value / 100));

            // The field object itself is passed here, not its Value, so the printed text comes
            // from the field's own string form.
            s.WriteLine(Resources.IVTFieldOutputFormat, wIVT);

            // Write rather than WriteLine leaves no trailing newline on the last line.
            s.Write(Resources.InterSensTOFieldOutputFormat, wInterSensTO);

            return s.ToString();
        }

        #endregion
    }
}
