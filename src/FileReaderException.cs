using System;

namespace Tormera.Devices.DataCollection.ADR
{
	/// <summary>
	/// Describes errors that may occur parsing or reading an ADR file.
	/// </summary>
	public class FileReaderException : Exception
	{
		/// <summary>
		/// A general file reader exception.
		/// </summary>
		/// <param name="message">The description of the exception.</param>
		/// <param name="innerException">The exception that resulted in this exception being thrown.</param>
		public FileReaderException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		/// <summary>
		/// A general file reader exception.
		/// </summary>
		/// <param name="message">A description of the exception.</param>
		public FileReaderException(string message) : base(message)
		{
		}

		/// <summary>
		/// A default constructor to be used with protected (base class) serialization registration calls.
		/// </summary>
		protected FileReaderException()
		{

		}
	}
}
