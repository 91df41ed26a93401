using System;

namespace Tormera.Devices.DataCollection.ADR
{
	/// <summary>
	/// Any exception that means the file is definitely unusable, and marked as being fatal for the file, when encountered.
	/// </summary>
	public class FatalFileReaderException : FileReaderException
	{
		/// <summary>
		/// The file failed due to format errors
		/// </summary>
		/// <param name="message">A message</param>
		/// <param name="innerException">The exception that initated the failure</param>
		public FatalFileReaderException(string message, Exception innerException)
			: base(message, innerException)
		{

		}

		/// <summary>
		/// The file failed due to format errors
		/// </summary>
		/// <param name="message">A message</param>
		public FatalFileReaderException(string message)
			: base(message)
		{

		}

		/// <summary>
		/// A default constructor to be used with protected (base class) serialization registration calls.
		/// </summary>
		protected FatalFileReaderException()
		{

		}
	}
}
