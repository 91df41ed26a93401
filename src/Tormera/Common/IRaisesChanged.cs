using System;

namespace Tormera.Common
{
    /// <summary>
    /// An object that reports changes to its settings.
    /// </summary>
    public interface IRaisesChanged
    {
        /// <summary>
        /// Raised after a setting changes, with the setting's name and its previous value.
        /// </summary>
        event EventHandler<SettingChangeEventArgs> Changed;
    }
}
