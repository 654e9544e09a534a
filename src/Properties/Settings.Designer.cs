namespace FT8101Debugger.Properties
{
    /// <summary>
    /// User settings kept between runs: CurrentConfig is the config file saved on the last exit.
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CurrentConfig
        {
            get
            {
                return ((string)(this["CurrentConfig"]));
            }
            set
            {
                this["CurrentConfig"] = value;
            }
        }
    }
}
