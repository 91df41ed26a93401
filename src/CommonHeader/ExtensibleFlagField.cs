using System;
using System.IO;
using Tormera.Data.Binary;

namespace Tormera.Devices.DataCollection.ADR.CommonHeader {
	/// <summary>
	/// The ADR machines use a single bit for each flag value, but store an unspecified number of flags so that more
	/// flags may be added in the future. 
	/// </summary>
	/// <remarks>
	/// The top bit of each byte indicates the existence of a subsequent byte.
	/// The flag value of the current bit can be found using the bit shift value of the current location.
	/// Reading or writing those bytes is much easier with this helper class, which allows class references
	/// such as ExtensibleFlagField[4]=true;
	/// </remarks>
	public class ExtensibleFlagField:IBinaryData {
		/// <summary>
		/// Flag data is limited to three bytes, which is 21 flag bits.
		/// </summary>
		private const int MaxFlagBytes=3;
		private byte[] _bRawFlags;
		private int _numBytesRead;

		public ExtensibleFlagField() {}

		/// <summary>
		/// Initializes a new instance of the <see cref="ExtensibleFlagField"/> class from a stream containing binary data.
		/// </summary>
		/// <param name="iStream">The input stream, which must have support for seeking.</param>
		public ExtensibleFlagField(Stream iStream) {
			Read(iStream);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ExtensibleFlagField"/> class, rounded to the nearest whole number of 7.
		/// </summary>
		/// <param name="count">The maximum flag index that must be supported.</param>
		public ExtensibleFlagField(int count) {
			// Each byte carries seven flags, so count 15 needs 15/7+1 = 3 bytes.
			int numBytes=(count/7)+1;
			UpperBound=count;
			_bRawFlags=new byte[numBytes];

		}

		/// <summary>
		/// Gets or sets the <code>Boolean</code> value at the specified index, throws <see cref="ArgumentOutOfRangeException"/>
		/// is <paramref name="index"/> is out of the range supported by this instance of <see cref="ExtensibleFlagField"/>.
		/// </summary>
		/// <value></value>
		public bool this[int index] {
			get {
				bool result=false;
				// Bit 7 of each byte is the continuation marker, so flag 9 lives in byte 1, bit 2.
				int byteIndex=index/7;
				int bitIndex=index%7;
				// Only the upper limit is checked; a negative index fails on the array access
				// instead.
				if (index > UpperBound)
					throw new ArgumentOutOfRangeException("index",string.Format("Index exceeds maximum value of {0} for this flag field.",UpperBound));
				if ((_bRawFlags[byteIndex]&((1<<bitIndex)))!=0) {
					result=true;
				}
				return (result);
			}
			set {
				int bitIndex=index%7;
				int byteIndex=index/7;
				if (index > UpperBound)
					throw new ArgumentOutOfRangeException("index",string.Format("Index exceeds maximum value of {0} for this flag field.",UpperBound));

				if (value) {
					_bRawFlags[byteIndex]=(byte)(_bRawFlags[byteIndex]|(1<<bitIndex));
				} else {
					_bRawFlags[byteIndex]=(byte)(_bRawFlags[byteIndex]&(~(1<<bitIndex)));
				}
			}
		}


		/// <summary>
		/// Retrieves the upper bound for this extensible flag field, note that the number of bytes required to fit this field is <see cref="UpperBound"/>/7, rounded to the nearest whole number.
		/// </summary>
		/// <value>The search count limit.</value>
		public int UpperBound {get; private set;}

		/// <summary>
		/// Counts from/to (inclusive).
		/// </summary>
		/// <param name="from">From.</param>
		/// <param name="to">To (inclusive).</param>
		/// <returns></returns>
		public int Count(int from,int to) {
			int count=0;

			if(from < 0) {
				from=0;
			}

			if(to > UpperBound) {
				to=UpperBound;
			}
			for (int i=from;i<=to;i++) {
				if (this[i]) {
					count++;
				}
			}

			return (count);
		}


		/// <summary>
		/// Counts from/to limit.
		/// </summary>
		/// <param name="from">From.</param>
		/// <returns></returns>
		public int Count(int from) {
			return(Count(from,this.UpperBound));
		}

		/// <summary>
		/// Gets the number of bytes read... helpful if you're reading from a stream.
		/// </summary>
		/// <value>The num bytes read.</value>
		public int NumBytesRead {
			get { return _numBytesRead;}
		}

		#region IBinaryData Members

		public void Read(Stream iStream) {
			_numBytesRead=0;
			int b=iStream.ReadByte();
			_numBytesRead++;
			int i=0;
			_bRawFlags=new byte[MaxFlagBytes];

			// code below, (b&0x80)==0 critically dependent on second byte never being physically occupied by a full 0.
			while ((b&0x80)!=0) {
				_bRawFlags[i++] = (byte) b;
				// The next byte read would exceed the three-byte buffer.
				if (i >= MaxFlagBytes) {
					throw new ArgumentOutOfRangeException("ExtensibleFlagField", "Too many info bytes.");
				}
				b=iStream.ReadByte();
				_numBytesRead++;
			}

			_bRawFlags[i++] = (byte) b; // Catch the last one.
			// Two bytes read give index 13, the highest flag those bytes can hold.
			int index=(i*7)-1;
			if(UpperBound < index) {
				UpperBound=index;
			}
		}

		/// <summary>
		/// Writes the binary form to a stream.
		/// </summary>
		/// <param name="oStream">The output stream.</param>
		/// <returns></returns>
		public bool Write(Stream oStream) {
			int maxbyte=_bRawFlags.GetUpperBound(0); 
			// Never write past the byte that holds UpperBound.
			if ((UpperBound / 7)<maxbyte) {
				maxbyte=UpperBound / 7;
			}

			// Trailing bytes with no flags set are dropped, but byte 0 is always written.
			while (maxbyte > 0) {
				if ((_bRawFlags[maxbyte]&(0x7f)) != 0) {
					break;
				}

				maxbyte--;
			}

			for (int i=_bRawFlags.GetLowerBound(0);i<=maxbyte;i++) {
				if (i<maxbyte) {
					// Every byte except the last gets the continuation bit; the last has it
					// cleared.
					_bRawFlags[i]=(byte) (_bRawFlags[i]|0x80);
				} else {
					_bRawFlags[i]=(byte) (_bRawFlags[i]&0x7f);
				}
				oStream.WriteByte(_bRawFlags[i]);
			}
			return (true);
		}

		/// <summary>
		/// Gets the fields logically ORed together.
		/// </summary>
		/// <value>The bytes ORed together.</value>
		public int ORedFlags {
			get {
				int result=0;
				for (int i=0;i<_bRawFlags.Length;i++) {
					// Raw bytes are packed eight bits apart, so continuation bits are included in
					// the result.
					result|=_bRawFlags[i]<<(i*8);
				}
				return (result);
			}
		}

		#endregion

		internal byte[] RawFlags {
			get { return (_bRawFlags);}
		}
	}
}
