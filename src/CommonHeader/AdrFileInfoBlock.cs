using System.Diagnostics.CodeAnalysis;
using System.IO;
using Tormera.Common;
using Tormera.Data.Binary;

namespace Tormera.Devices.DataCollection.ADR.CommonHeader {
	/// <summary>
	/// Data holds one byte: the file type in the high nibble and the header level in the low
	/// nibble.
	/// </summary>
	public class AdrFileInfoBlock:AdrLengthBlock {
		/// <summary>
		/// Create an AdrFileInfoBlock (DAT file information block) that can be edited or saved. 
		/// </summary>
		public AdrFileInfoBlock() {
			base.Data = new byte[1];  // Allocate space for the stuff this class is going to record.
		}


		/// <summary>
		///Initializes a new instance of the <see cref="AdrFileInfoBlock"/> class from a stream containing binary data.
		/// </summary>
		/// <param name="iStream">The input stream, which must have support for seeking.</param>
		public AdrFileInfoBlock(Stream iStream):base(iStream) {
			// Low nibble is the header level, 0 to 15.
			_headerLevel=Data[0] & 0xf;
			// High nibble is the file type, so 0x23 reads as type 2 with header level 3.
			_fileType=(DataFileType)((Data[0]&0xf0)>>4);
		}

		private int _headerLevel;
		private DataFileType _fileType;

		/// <summary>
		/// Gets or sets the file type.
		/// </summary>
		/// <value>The file type.</value>
		public DataFileType FileType {
			get { return (_fileType);}
			set { _fileType=value;}
		}

		/// <summary>
		/// Gets or sets the header levels for this file.
		/// </summary>
		/// <value>The header level.</value>
		public int HeaderLevel {
			get {
				return (_headerLevel);
			}
			set {
				_headerLevel=value;
			}
		}


		/// <summary>
		/// Writes the binary form of this instance's data to the specified stream.
		/// </summary>
		/// <param name="output">The output stream, which must have support for seeking.</param>
		/// <returns></returns>
		public override bool Write(Stream output) {
			// Only the low four bits of the type survive the byte cast; a type value of 16 or more
			// loses its high bits.
			byte typeBits=(byte)((byte)_fileType<<4);
			// Header levels above 15 are masked, so 17 is written as 1.
			byte levelBits=(byte) (_headerLevel&0xf);

			// The nibbles do not overlap, so adding them is the same as ORing them.
			Data[0]=(byte)(typeBits+levelBits);
			base.Write(output);
			return true;
		}

		public override string ToString() {
			StringWriter writer=new StringWriter();
			writer.WriteLine("{0},",AdrInfoFileText.FieldTitle);
			// Descriptions are offset by one from the type value, so type 0 maps to "PVR" and
			// "Other" sits at index 0 before it.
			writer.WriteLine("{0}: {1} {2}: {3}",AdrInfoFileText.FileTypeAttributeText,DatFileTypeDescs[(int)(_fileType+1)],AdrInfoFileText.HeaderLevelAttributeText,_headerLevel);
			return writer.ToString();
		}

		/// <summary>
		/// Datafile type descriptions.
		/// </summary>
		public static readonly string[] DatFileTypeDescs={
										 "Other",
										 "PVR",
										 "BIN",
										 "Event",
										 "Log",
										 "Setup",
										 "Firmware",
										 "ClassTable",
										 "ClassTree",
										 "Command",
										 "Sig"
									 };
	}
}
