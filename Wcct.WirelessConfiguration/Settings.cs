/*
 * Stores two remembered flags as static properties that read and write
 * ConfigurationSettings.Default under fixed key strings. This class is separate from the generated
 * Properties.Settings and does not use it.
 */
using Wcct.Infrastructure;

namespace Wcct.WirelessConfiguration
{
    internal class Settings
    {
        private const string LAST_IS_LAN_ACTIVE = "LastIsLanActive";
        private const string LAST_APP_EXIT_DISABLERADIO = "LastAppExitDisableRadio";

        public static bool LastIsLanActive
        {
            get
            {
                // Passes false as the fallback value, so an unset key should read as false.
                return ConfigurationSettings.Default.GetValueByKey<bool>(LAST_IS_LAN_ACTIVE, false);
            }
            set
            {
                // Writes through on every set, including when the value is unchanged.
                ConfigurationSettings.Default.SetValueByKey<bool>(LAST_IS_LAN_ACTIVE, value);
            }
        }

        public static bool LastAppExitDisableRadio
        {
            get
            {
                return ConfigurationSettings.Default.GetValueByKey<bool>(LAST_APP_EXIT_DISABLERADIO, false);
            }
            set
            {
                ConfigurationSettings.Default.SetValueByKey<bool>(LAST_APP_EXIT_DISABLERADIO, value);
            }
        }
    }
}
