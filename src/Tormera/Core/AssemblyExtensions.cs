using System.Reflection;

namespace Tormera.Core
{
    /// <summary>
    /// Helpers for the version details of an assembly.
    /// </summary>
    public static class AssemblyExtensions
    {
        /// <summary>
        /// Gets the assembly version with the given number of fields, e.g. "1.2.3" for 3.
        /// </summary>
        public static string GetVersionString(this Assembly assembly, int fields)
        {
            return assembly.GetName().Version.ToString(fields);
        }

        /// <summary>
        /// Gets the informational version, or the full assembly version when there is none.
        /// </summary>
        public static string GetInformationalVersionString(this Assembly assembly)
        {
            return assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion
                   ?? assembly.GetName().Version.ToString();
        }
    }
}
