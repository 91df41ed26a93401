using System;
using System.IO;
using System.Threading;
using Tormera.Common;
using log4net;

namespace Tormera.Devices.DataCollection.ADR
{
	/// <summary>
	/// Extensions that provide useful functionality for the <see cref="FileInfo"/> type.
	/// </summary>
	public static class FileInfoExtensions
	{
		private static readonly ILog Logger = LogManager.GetLogger(typeof(FileInfoExtensions));

		/// <summary>
		/// Read a file into an object, retrying if the file is locked by another process.
		/// </summary>
		/// <param name="file">The <see cref="FileInfo"/> to open.</param>
		/// <param name="fileReader">A <see cref="Func{T, TResult}"/> that accepts a <see cref="FileInfo"/> and returns a <typeparamref name="TLoadedFile"/>. Typically, an object's Open method.</param>
		/// <param name="attempts">The number of attempts to make before giving up.</param>
		/// <param name="delay">The amount of time in milliseconds to wait before retrying.</param>
		/// <typeparam name="TLoadedFile">The type of object to create.</typeparam>
		/// <returns>An instance of <typeparamref name="TLoadedFile"/> if successful. <c>null</c> otherwise.</returns>
		public static TLoadedFile OpenRetryingIfNecessary<TLoadedFile>(this FileInfo file, Func<FileInfo, TLoadedFile> fileReader, int attempts = 10, int delay = 1000)
			where TLoadedFile : class
		{
			TLoadedFile loadedFile = null;
			int retryCount = attempts;

			// Locks only this FileInfo instance. Callers holding other FileInfo objects for the
			// same path, or other processes, are not held off by it.
			lock (file)
			{
				string fname = file.FullName;

				do
				{
					try
					{
						loadedFile = fileReader(file);
					}
					catch (FileNotFoundException)
					{
						// Don't keep trying to open a file that doesn't exist.
						Logger.WarnFormat("Requested file {0} appears not to exist.", fname);
						// Setting 0 makes the loop's pre-decrement yield -1, so the loop ends and
						// the "after N attempts" warning below is skipped.
						retryCount = 0;
					}
					catch (IOException e)
					{
						Logger.Debug(string.Format("Caught exception attempting to access {0} (even though it is theoretically locked by us). Will retry in a moment.", fname), e);
						// Sleeps after every IOException, including the last one, so total failure
						// with the defaults takes about 10 × 1000 ms.
						Thread.Sleep(delay);
					}
					catch (FileReaderException) // Couldn't open the file as a results file.
					{
						Logger.DebugFormat("File {0} appears not to be a {1}.", fname, typeof(TLoadedFile).Name);
						retryCount = 0;
					}
					catch (Exception e)
					{
						// Any other exception is reported to the exception handler and then
						// rethrown unchanged to the caller.
						ExceptionHandler.SubmitExceptionToFogBugz(e, true);
						throw;
					}
				} while (loadedFile == null && --retryCount > 0);
				// Only exhausting every attempt leaves exactly 0 here. A success, or the early
				// exits above (which leave -1), skip the warning.
				if (retryCount == 0)
					Logger.WarnFormat("Unable to read file {0} after {1} attempts. Another process may be using the file.", fname, attempts);
			}

			return loadedFile;
		}
	}
}
