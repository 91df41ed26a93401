using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Tormera.Common.Text
{
    /// <summary>
    /// Replaces tokens written as {Name} in a text with the values a source object gives for those names, written
    /// in the current culture.
    /// </summary>
    /// <typeparam name="T">The type of the source object.</typeparam>
    public abstract class TokenReplacer<T>
    {
        /// <summary>
        /// Matches a token such as {DeviceId1}.
        /// </summary>
        private static readonly Regex Token = new Regex(@"\{(\w+)\}");

        /// <summary>
        /// Replaces each token in the text with the source's value for it; unknown tokens are left as they are.
        /// </summary>
        /// <param name="text">The text holding the tokens.</param>
        /// <param name="source">The object whose values replace the tokens.</param>
        /// <returns>The text with the tokens replaced.</returns>
        public string Replace(string text, T source)
        {
            var values = new TokenValues();
            PopulateTokens(values, source);
            return Token.Replace(text, match => values.TryGetValue(match.Groups[1].Value, out object value)
                                                    ? System.Convert.ToString(value, CultureInfo.CurrentCulture)
                                                    : match.Value);
        }

        /// <summary>
        /// Sets the value of each token the source offers.
        /// </summary>
        /// <param name="tokens">The context that receives the token values.</param>
        /// <param name="source">The source object.</param>
        protected abstract void PopulateTokens(IContext tokens, T source);

        /// <summary>
        /// Holds the token values by name.
        /// </summary>
        private sealed class TokenValues : Dictionary<string, object>, IContext
        {
            /// <summary>
            /// Sets the value of a token.
            /// </summary>
            public void SetValue(string name, object value)
            {
                this[name] = value;
            }
        }
    }
}
