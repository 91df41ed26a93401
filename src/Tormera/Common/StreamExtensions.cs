using System.IO;

namespace Tormera.Common
{
    /// <summary>
    /// Helpers for streams.
    /// </summary>
    public static class StreamExtensions
    {
        /// <summary>
        /// Gets the name of the file behind the stream, or an empty string when it is not a file stream.
        /// </summary>
        public static string GetFileNameFromStreamIfAvailable(this Stream stream)
        {
            return (stream as FileStream)?.Name ?? string.Empty;
        }
    }
}
