// Stand-in for the StringTemplate 3 API (namespace Antlr.StringTemplate), which NuGet does not serve.
// Written from its callers; it holds only the members they use.
using System;

namespace Antlr.StringTemplate
{
	/// <summary>
	/// Receives the errors and warnings found while a template is parsed or rendered.
	/// </summary>
	public interface IStringTemplateErrorListener
	{
		/// <summary>
		/// Reports an error; <paramref name="e"/> is the exception behind it, or null.
		/// </summary>
		void Error(string msg, Exception e);

		/// <summary>
		/// Reports a warning.
		/// </summary>
		void Warning(string msg);
	}
}
