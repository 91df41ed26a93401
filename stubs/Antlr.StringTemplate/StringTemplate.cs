// Stand-in for the StringTemplate 3 API (namespace Antlr.StringTemplate), which NuGet does not serve.
// Written from its callers; it holds only the members they use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Security;
using System.Text;

namespace Antlr.StringTemplate
{
	/// <summary>
	/// One template of a <see cref="StringTemplateGroup"/>, with its attribute values. Its body is text with
	/// expressions between '$' signs:
	/// <list type="bullet">
	/// <item><c>$name$</c> an attribute; <c>$name.Property.Property$</c> public properties read by reflection.</item>
	/// <item><c>$list:{item | text}$</c> the text (from its first non-space) once per element (<c>it</c> when no name is given), with
	/// <c>i</c> counting from 1; a single value counts as a list of one, null as an empty one.</item>
	/// <item><c>$expr; separator="text", format="xml-encode"$</c> options: the text put between list elements, and
	/// XML escaping of each value written.</item>
	/// <item><c>$if(expr)$ … $else$ … $endif$</c>: false for null, false, and empty lists.</item>
	/// </list>
	/// A name that is neither set, declared nor bound by an enclosing list text, an unknown property and a syntax
	/// error are reported to <see cref="ErrorListener"/>; they render as nothing.
	/// </summary>
	public class StringTemplate
	{
		private readonly string _name;
		private readonly string[] _formalArguments;
		private readonly string _body;
		private readonly Dictionary<string, object> _attributes = new Dictionary<string, object>();

		internal StringTemplate(string name, string[] formalArguments, string body)
		{
			_name = name;
			_formalArguments = formalArguments;
			_body = body;
			ErrorListener = new ConsoleErrorListener();
		}

		/// <summary>
		/// Receives the errors found while rendering. By default they are written to the standard error stream.
		/// </summary>
		public IStringTemplateErrorListener ErrorListener { get; set; }

		/// <summary>
		/// Sets the value that <paramref name="name"/> stands for in the template.
		/// </summary>
		public void SetAttribute(string name, object value)
		{
			_attributes[name] = value;
		}

		/// <summary>
		/// Renders the template with the attributes set so far.
		/// </summary>
		public override string ToString()
		{
			List<Node> nodes;
			try
			{
				nodes = new Parser(_body).Parse();
			}
			catch (FormatException e)
			{
				ErrorListener.Error("Syntax error in template " + _name + ": " + e.Message, e);
				return string.Empty;
			}

			var output = new StringBuilder();
			Render(nodes, new List<Dictionary<string, object>> { _attributes }, output);
			return output.ToString();
		}

		#region Rendering

		private void Render(List<Node> nodes, List<Dictionary<string, object>> scopes, StringBuilder output)
		{
			foreach (var node in nodes)
			{
				if (node.Text != null)
				{
					output.Append(node.Text);
				}
				else if (node.Branches != null)
				{
					foreach (var branch in node.Branches)
					{
						if (branch.Key == null || IsTrue(Evaluate(branch.Key, scopes)))
						{
							Render(branch.Value, scopes, output);
							break;
						}
					}
				}
				else
				{
					Write(Evaluate(node.Expression, scopes), node.Expression, output);
				}
			}
		}

		private object Evaluate(Expression expression, List<Dictionary<string, object>> scopes)
		{
			var value = Lookup(expression.Path[0], scopes);
			for (var i = 1; i < expression.Path.Length && value != null; i++)
			{
				value = ReadMember(value, expression.Path[i]);
			}

			foreach (var anonymous in expression.Templates)
			{
				var results = new List<string>();
				var index = 0;
				foreach (var item in AsList(value))
				{
					var scope = new Dictionary<string, object> {
						{ anonymous.Argument ?? "it", item },
						{ "i", index + 1 },
					};
					var inner = new List<Dictionary<string, object>>(scopes) { scope };
					var text = new StringBuilder();
					Render(anonymous.Body, inner, text);
					results.Add(text.ToString());
					index++;
				}
				value = results;
			}

			return value;
		}

		private object Lookup(string name, List<Dictionary<string, object>> scopes)
		{
			for (var i = scopes.Count - 1; i >= 0; i--)
			{
				object value;
				if (scopes[i].TryGetValue(name, out value))
				{
					return value;
				}
			}

			if (Array.IndexOf(_formalArguments, name) < 0)
			{
				ErrorListener.Error("Template " + _name + " has no attribute named " + name + ".", null);
			}
			return null;
		}

		private object ReadMember(object value, string name)
		{
			var type = value.GetType();
			try
			{
				var property = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
				if (property != null)
				{
					return property.GetValue(value, null);
				}
			}
			catch (TargetInvocationException e)
			{
				ErrorListener.Error("Reading " + type.Name + "." + name + " failed in template " + _name + ".", e.InnerException);
				return null;
			}

			ErrorListener.Error(type.Name + " has no property named " + name + " (template " + _name + ").", null);
			return null;
		}

		private static IEnumerable AsList(object value)
		{
			if (value == null)
			{
				return new object[0];
			}
			return value is IEnumerable && !(value is string) ? (IEnumerable)value : new[] { value };
		}

		private static bool IsTrue(object value)
		{
			if (value is bool)
			{
				return (bool)value;
			}
			return AsList(value).GetEnumerator().MoveNext();
		}

		private static void Write(object value, Expression expression, StringBuilder output)
		{
			var first = true;
			foreach (var item in AsList(value))
			{
				if (item == null)
				{
					continue;
				}
				if (!first)
				{
					output.Append(expression.Separator);
				}
				first = false;
				var text = Convert.ToString(item, CultureInfo.InvariantCulture);
				output.Append(expression.XmlEncode ? SecurityElement.Escape(text) : text);
			}
		}

		#endregion

		#region Parsing

		/// <summary>
		/// A piece of a template body: literal text, an expression, or an if with its branches (a null condition
		/// stands for $else$).
		/// </summary>
		private class Node
		{
			public string Text;
			public Expression Expression;
			public List<KeyValuePair<Expression, List<Node>>> Branches;
		}

		private class Expression
		{
			public string[] Path;
			public readonly List<AnonymousTemplate> Templates = new List<AnonymousTemplate>();
			public string Separator = string.Empty;
			public bool XmlEncode;
		}

		private class AnonymousTemplate
		{
			public string Argument;
			public List<Node> Body;
		}

		private class Parser
		{
			private readonly string _text;
			private int _position;

			public Parser(string text)
			{
				_text = text;
			}

			public List<Node> Parse()
			{
				string stop;
				var nodes = ParseNodes(false, out stop);
				if (stop != null)
				{
					throw Error("$" + stop + "$ without $if$");
				}
				return nodes;
			}

			/// <summary>
			/// Reads nodes up to the end, a closing '}' (inside list text, consumed) or an $else$ or $endif$ tag
			/// (left in place after its '$'), and says which one stopped it.
			/// </summary>
			private List<Node> ParseNodes(bool inAnonymous, out string stop)
			{
				var nodes = new List<Node>();
				var text = new StringBuilder();
				stop = null;
				while (_position < _text.Length)
				{
					var c = _text[_position];
					if (c == '}' && inAnonymous)
					{
						_position++;
						stop = "}";
						break;
					}
					if (c != '$')
					{
						text.Append(c);
						_position++;
						continue;
					}

					if (text.Length > 0)
					{
						nodes.Add(new Node { Text = text.ToString() });
						text.Clear();
					}
					_position++;
					if (Skip("if("))
					{
						nodes.Add(ParseIf(inAnonymous));
					}
					else if (At("else$") || At("endif$"))
					{
						stop = _text.Substring(_position, _text.IndexOf('$', _position) - _position);
						return nodes;
					}
					else
					{
						nodes.Add(new Node { Expression = ParseExpression() });
						ExpectTagEnd();
					}
				}

				if (text.Length > 0)
				{
					nodes.Add(new Node { Text = text.ToString() });
				}
				if (inAnonymous && stop == null)
				{
					throw Error("missing '}'");
				}
				return nodes;
			}

			private Node ParseIf(bool inAnonymous)
			{
				var node = new Node { Branches = new List<KeyValuePair<Expression, List<Node>>>() };
				var condition = ParseCondition();
				while (true)
				{
					string stop;
					node.Branches.Add(new KeyValuePair<Expression, List<Node>>(condition, ParseNodes(inAnonymous, out stop)));
					if (condition != null && Skip("else$"))
					{
						condition = null;
					}
					else if (Skip("endif$"))
					{
						return node;
					}
					else
					{
						throw Error("missing $endif$");
					}
				}
			}

			private Expression ParseCondition()
			{
				var condition = ParseExpression();
				SkipSpaces();
				if (!Skip(")"))
				{
					throw Error("missing ')'");
				}
				ExpectTagEnd();
				return condition;
			}

			private Expression ParseExpression()
			{
				SkipSpaces();
				var expression = new Expression();
				var path = new List<string> { ParseName() };
				while (Skip("."))
				{
					path.Add(ParseName());
				}
				expression.Path = path.ToArray();

				SkipSpaces();
				while (Skip(":"))
				{
					SkipSpaces();
					if (!Skip("{"))
					{
						throw Error("'{' expected after ':'");
					}
					expression.Templates.Add(ParseAnonymous());
					SkipSpaces();
				}

				if (Skip(";"))
				{
					do
					{
						SkipSpaces();
						var option = ParseName();
						SkipSpaces();
						if (!Skip("="))
						{
							throw Error("'=' expected after " + option);
						}
						SkipSpaces();
						var value = ParseString();
						if (option == "separator")
						{
							expression.Separator = value;
						}
						else if (option == "format" && value == "xml-encode")
						{
							expression.XmlEncode = true;
						}
						else
						{
							throw Error("unknown option " + option + "=\"" + value + "\"");
						}
						SkipSpaces();
					} while (Skip(","));
				}
				return expression;
			}

			private AnonymousTemplate ParseAnonymous()
			{
				var anonymous = new AnonymousTemplate();
				var start = _position;
				SkipSpaces();
				if (_position < _text.Length && char.IsLetter(_text[_position]))
				{
					var argument = ParseName();
					SkipSpaces();
					if (Skip("|"))
					{
						anonymous.Argument = argument;
						SkipSpaces();
					}
				}
				if (anonymous.Argument == null)
				{
					_position = start;
				}

				string stop;
				anonymous.Body = ParseNodes(true, out stop);
				if (stop != "}")
				{
					throw Error("$" + stop + "$ without $if$");
				}
				return anonymous;
			}

			private string ParseName()
			{
				var start = _position;
				while (_position < _text.Length && (char.IsLetterOrDigit(_text[_position]) || _text[_position] == '_'))
				{
					_position++;
				}
				if (start == _position)
				{
					throw Error("name expected");
				}
				return _text.Substring(start, _position - start);
			}

			private string ParseString()
			{
				if (!Skip("\""))
				{
					throw Error("'\"' expected");
				}
				var value = new StringBuilder();
				while (_position < _text.Length && _text[_position] != '"')
				{
					var c = _text[_position++];
					if (c == '\\' && _position < _text.Length)
					{
						c = _text[_position++];
						c = c == 'n' ? '\n' : c == 't' ? '\t' : c == 'r' ? '\r' : c;
					}
					value.Append(c);
				}
				if (!Skip("\""))
				{
					throw Error("unterminated string");
				}
				return value.ToString();
			}

			private void ExpectTagEnd()
			{
				SkipSpaces();
				if (!Skip("$"))
				{
					throw Error("'$' expected");
				}
			}

			private void SkipSpaces()
			{
				while (_position < _text.Length && char.IsWhiteSpace(_text[_position]))
				{
					_position++;
				}
			}

			private bool At(string expected)
			{
				return string.CompareOrdinal(_text, _position, expected, 0, expected.Length) == 0;
			}

			private bool Skip(string expected)
			{
				if (!At(expected))
				{
					return false;
				}
				_position += expected.Length;
				return true;
			}

			private FormatException Error(string message)
			{
				return new FormatException(message + " at character " + _position + ".");
			}
		}

		#endregion

		/// <summary>
		/// Writes errors and warnings to the standard error stream.
		/// </summary>
		private class ConsoleErrorListener : IStringTemplateErrorListener
		{
			public void Error(string msg, Exception e)
			{
				Console.Error.WriteLine(e == null ? msg : msg + " " + e);
			}

			public void Warning(string msg)
			{
				Console.Error.WriteLine(msg);
			}
		}
	}
}
