using System;
using log4net;

namespace Tormera.Common
{
    /// <summary>
    /// Reports unexpected exceptions. The bug tracker's server is not part of this library, so a report
    /// is written to the log and nothing is sent.
    /// </summary>
    public static class ExceptionHandler
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(ExceptionHandler));

        /// <summary>
        /// Reports an exception.
        /// </summary>
        /// <param name="exception">The exception to report.</param>
        /// <param name="silent">True when the user is not to be told; the report is logged either way.</param>
        public static void SubmitExceptionToFogBugz(Exception exception, bool silent = false)
        {
            Logger.Error(silent ? "Unexpected exception (reported silently)" : "Unexpected exception", exception);
        }
    }
}
