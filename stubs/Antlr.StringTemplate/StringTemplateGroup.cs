// Stand-in for the StringTemplate 3 API (namespace Antlr.StringTemplate), which NuGet does not serve.
// Written from its callers; it holds only the members they use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace Antlr.StringTemplate
{
	/// <summary>
	/// A named set of templates read from group text of the form
	/// <code>
	/// group Name;
	/// TemplateName(arg1, arg2) ::= &lt;&lt;
	/// body
	/// &gt;&gt;
	/// </code>
	/// The "group" line is optional. The line feed right after "&lt;&lt;" is not part of the body; everything
	/// else up to "&gt;&gt;" is. The body syntax is described on <see cref="StringTemplate"/>.
	/// </summary>
	public class StringTemplateGroup
	{
		private static readonly Regex HeaderRegex = new Regex(@"\G\s*group\s+\w+\s*;");
		private static readonly Regex TemplateRegex = new Regex(@"\G\s*(\w+)\s*\(([\w\s,]*)\)\s*::=\s*<<\r?\n?(.*?)>>", RegexOptions.Singleline);
		private static readonly Regex TrailingRegex = new Regex(@"\G\s*\z");

		private readonly Dictionary<string, KeyValuePair<string[], string>> _templates =
			new Dictionary<string, KeyValuePair<string[], string>>();

		/// <summary>
		/// Reads every template definition from <paramref name="reader"/>.
		/// </summary>
		/// <exception cref="ArgumentException">The text is not a template group.</exception>
		public StringTemplateGroup(TextReader reader)
		{
			var text = reader.ReadToEnd();
			var position = 0;
			var header = HeaderRegex.Match(text);
			if (header.Success)
			{
				position = header.Length;
			}

			Match definition;
			while ((definition = TemplateRegex.Match(text, position)).Success)
			{
				var formalArguments = definition.Groups[2].Value.Split(new[] { ',', ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
				_templates[definition.Groups[1].Value] = new KeyValuePair<string[], string>(formalArguments, definition.Groups[3].Value);
				position = definition.Index + definition.Length;
			}

			if (!TrailingRegex.IsMatch(text, position))
			{
				throw new ArgumentException("Template group text is malformed near character " + position + ".", "reader");
			}
		}

		/// <summary>
		/// Creates a new, empty instance of the named template.
		/// </summary>
		/// <exception cref="ArgumentException">The group has no template of that name.</exception>
		public StringTemplate GetInstanceOf(string name)
		{
			KeyValuePair<string[], string> definition;
			if (!_templates.TryGetValue(name, out definition))
			{
				throw new ArgumentException("The group has no template named " + name + ".", "name");
			}
			return new StringTemplate(name, definition.Key, definition.Value);
		}
	}
}
