using Plugin.Settings.Abstractions;

namespace Valderel.Core.Forms.Helpers
{
    /// <summary>
    /// This is the Settings static class that can be used in your Core solution or in any
    /// of your client applications. All settings are laid out the same exact way with getters
    /// and setters. 
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// Changing this key orphans the value already stored under the old one.
        /// </summary>
        private const string SettingsKey = "settings_key";
        private static ISettings AppSettings => Plugin.Settings.CrossSettings.Current;
        /// <summary>
        /// Returned when nothing has been stored yet.
        /// </summary>
        private static readonly string SettingsDefault = string.Empty;

        public static string GeneralSettings
        {
            get => AppSettings.GetValueOrDefault(SettingsKey, SettingsDefault, null);
            set => AppSettings.AddOrUpdateValue(SettingsKey, value, null);
        }
    }
}
