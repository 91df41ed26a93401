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

        /// <summary>
        /// Gets the informational version as GitVersion writes it ("1.2.3-beta.4+Branch.main.Sha.…") without the
        /// build metadata after '+', which leaves the semantic version alone.
        /// </summary>
        public static string GetInformationalVersionStringAssumingGitVersion(this Assembly assembly)
        {
            var version = assembly.GetInformationalVersionString();
            var metadata = version.IndexOf('+');
            return metadata < 0 ? version : version.Substring(0, metadata);
        }
    }
}
