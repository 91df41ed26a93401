/*
 * Routes StringTemplate rendering errors, with their exceptions, and warnings to a log4net logger
 * named for this class.
 */
using System;
using Antlr.StringTemplate;
using log4net;

namespace Tormera.Devices.DataCollection.ADR6000
{
	internal class LoggingErrorListener : IStringTemplateErrorListener
	{
		private readonly ILog _logger = LogManager.GetLogger(typeof(LoggingErrorListener));

		public void Error(string msg, Exception e)
		{
			_logger.Error(msg, e);
		}

		public void Warning(string msg)
		{
			_logger.Warn(msg);
		}
	}
}
