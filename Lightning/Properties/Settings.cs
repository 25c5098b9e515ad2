using System.Configuration;

namespace Lightning.Properties
{
    /// <summary>
    /// User settings: DefaultFilePath is the folder the Browse dialog opens in.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string DefaultFilePath
        {
            get { return (string)this["DefaultFilePath"]; }
            set { this["DefaultFilePath"] = value; }
        }
    }
}
