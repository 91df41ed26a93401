namespace Tormera.Common.Properties
{
    /// <summary>
    /// The framework's user settings.
    /// </summary>
    public sealed class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default => defaultInstance;

        /// <summary>
        /// Gets or sets the format in which dates are shown.
        /// </summary>
        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("yyyy-MM-dd")]
        public string DateFormat
        {
            get => (string)this["DateFormat"];
            set => this["DateFormat"] = value;
        }
    }
}
