using System;
using System.Linq;
using System.Resources;

namespace Tormera.Common.Localization
{
    /// <summary>
    /// Gives the local names of the values of a [Flags] enum, from the resources named "{enum type}_{member}"
    /// (the member name itself when there is no such resource).
    /// </summary>
    public class EnumLocalizer<T> where T : struct, Enum
    {
        private readonly ResourceManager _resourceManager;
        private readonly bool _justExcludeNoProblems;

        /// <param name="resourceManager">The resources holding the names.</param>
        /// <param name="justExcludeNoProblems">Whether the zero member is left out of the names of a non-zero value.</param>
        public EnumLocalizer(ResourceManager resourceManager, bool justExcludeNoProblems)
        {
            _resourceManager = resourceManager;
            _justExcludeNoProblems = justExcludeNoProblems;
        }

        /// <summary>
        /// Gets the local names of the members set in the value, joined by ", "; zero gives the zero member's name.
        /// </summary>
        public string GetLocalName(T value)
        {
            long bits = Convert.ToInt64(value);
            var names = Enum.GetValues(typeof(T)).Cast<T>()
                .Where(m => Convert.ToInt64(m) == 0 ? bits == 0 || !_justExcludeNoProblems : (bits & Convert.ToInt64(m)) == Convert.ToInt64(m))
                .Select(m => _resourceManager.GetString(typeof(T).Name + "_" + m) ?? m.ToString());
            return string.Join(", ", names);
        }
    }
}
