using System;
using System.Collections.Generic;

namespace Tormera.Common
{
    /// <summary>
    /// A base for objects that raise <see cref="Changed"/> when one of their fields is given a new value.
    /// </summary>
    public abstract class RaisesChangedBase : IRaisesChanged
    {
        /// <summary>
        /// Raised after a setting changes.
        /// </summary>
        public event EventHandler<SettingChangeEventArgs> Changed;

        /// <summary>
        /// Stores <paramref name="value"/> in <paramref name="field"/> and raises <see cref="Changed"/> when it differs from the value held.
        /// </summary>
        /// <returns><c>true</c> when the value changed.</returns>
        protected bool SetField<T>(ref T field, T value, string name)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }
            var previousValue = field;
            field = value;
            OnChanged(new SettingChangeEventArgs(name, previousValue));
            return true;
        }

        /// <summary>
        /// Raises <see cref="Changed"/> with this object as the sender.
        /// </summary>
        protected void OnChanged(SettingChangeEventArgs e)
        {
            Changed?.Invoke(this, e);
        }
    }
}
