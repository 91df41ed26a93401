using System;
using System.Collections.Generic;

namespace Tormera.Common
{
    /// <summary>
    /// Helpers for dictionaries.
    /// </summary>
    public static class DictionaryExtensions
    {
        /// <summary>
        /// Gets the value stored under the key, or the result of the factory when the key is not there.
        /// </summary>
        public static TValue GetValueOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, Func<TValue> defaultValue)
        {
            TValue value;
            return dictionary.TryGetValue(key, out value) ? value : defaultValue();
        }
    }
}
