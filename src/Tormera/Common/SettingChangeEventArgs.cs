using System;

namespace Tormera.Common
{
    /// <summary>
    /// Describes a change to a named setting, with the value it had before.
    /// </summary>
    public class SettingChangeEventArgs : EventArgs
    {
        public SettingChangeEventArgs(string name, object previousValue)
        {
            Name = name;
            PreviousValue = previousValue;
        }

        /// <summary>
        /// Gets the name of the setting, as a path such as "Limits[2].Value" when forwarded by its owners.
        /// </summary>
        public string Name { get; }

        public object PreviousValue { get; }

        /// <summary>
        /// Returns the same change with <paramref name="prefix"/> put in front of its name, separated by a dot.
        /// </summary>
        public SettingChangeEventArgs PrependName(string prefix)
        {
            return new SettingChangeEventArgs(string.IsNullOrEmpty(Name) ? prefix : prefix + "." + Name, PreviousValue);
        }
    }
}
