using System.Configuration;

namespace Dragon_Center.Properties
{
    /// <summary>
    /// The user settings of the program, saved in the user's user.config. Other parts of the
    /// program add their entries in their own partial file.
    /// </summary>
    public sealed partial class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool IsShowTutorial
        {
            get { return (bool)this["IsShowTutorial"]; }
            set { this["IsShowTutorial"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int Usb_LED_2_Mode
        {
            get { return (int)this["Usb_LED_2_Mode"]; }
            set { this["Usb_LED_2_Mode"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int Usb_LED_2_All_right
        {
            get { return (int)this["Usb_LED_2_All_right"]; }
            set { this["Usb_LED_2_All_right"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int Usb_LED_2_half_right
        {
            get { return (int)this["Usb_LED_2_half_right"]; }
            set { this["Usb_LED_2_half_right"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool USB_LED
        {
            get { return (bool)this["USB_LED"]; }
            set { this["USB_LED"] = value; }
        }
    }
}
