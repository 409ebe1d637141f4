/*
 * These are the Tune page's entries of the same Settings class. Each entry is user-scoped and is
 * read and written through the base class indexer under its own property name. Changes stay in
 * memory until Settings.Default.Save runs, as MainWindow.DefualtSetting.Save does. When nothing
 * has been saved yet, the DefaultSettingValue text is converted to the property's type.
 * PELRAVEL_Socket_SystemTuner_ST_GET_SETTINGS_REQ reads FanMode, ColorTheme, LEDTheme and the
 * three on/off flags to answer a phone's request.
 */
using System.Configuration;

namespace Dragon_Center.Properties
{
    /// <summary>
    /// The Tune page's user settings; the profiles and the current state are kept as JSON.
    /// </summary>
    partial class Settings
    {
        [UserScopedSetting]
        [DefaultSettingValue("1")]
        public int ShiftTypeInAC
        {
            // The key must match the property name exactly. An unknown key makes the indexer throw
            // SettingsPropertyNotFoundException, and the cast fails if the stored value has
            // another type.
            get { return (int)this["ShiftTypeInAC"]; }
            set { this["ShiftTypeInAC"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("3")]
        public int DC_ECO_Mode
        {
            get { return (int)this["DC_ECO_Mode"]; }
            set { this["DC_ECO_Mode"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string ECO_GUID
        {
            get { return (string)this["ECO_GUID"]; }
            set { this["ECO_GUID"] = value; }
        }

        /// <summary>
        /// Sent to the phone as one byte of the ST_GET_SETTINGS_RST reply, so only the value's low
        /// eight bits reach it.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int FanMode
        {
            get { return (int)this["FanMode"]; }
            set { this["FanMode"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int FanCPU
        {
            get { return (int)this["FanCPU"]; }
            set { this["FanCPU"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int FanVGA
        {
            get { return (int)this["FanVGA"]; }
            set { this["FanVGA"] = value; }
        }

        /// <summary>
        /// Goes out in the same reply as its on/off flag, TrueColorOnOff, and like FanMode is cut
        /// to one byte.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int ColorTheme
        {
            get { return (int)this["ColorTheme"]; }
            set { this["ColorTheme"] = value; }
        }

        /// <summary>
        /// Reported to the phone as 1 for true and 0 for false.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool TrueColorOnOff
        {
            get { return (bool)this["TrueColorOnOff"]; }
            set { this["TrueColorOnOff"] = value; }
        }

        /// <summary>
        /// Sent as one byte next to LEDThemeOnOff, which goes out as 1 or 0.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int LEDTheme
        {
            get { return (int)this["LEDTheme"]; }
            set { this["LEDTheme"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool LEDThemeOnOff
        {
            get { return (bool)this["LEDThemeOnOff"]; }
            set { this["LEDThemeOnOff"] = value; }
        }

        /// <summary>
        /// Reported as 1 or 0. The Nahimic mode in the same reply comes from the Tune manager's
        /// default profile, not from this class.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool NahimicOnOff
        {
            get { return (bool)this["NahimicOnOff"]; }
            set { this["NahimicOnOff"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool Nahimic_VR
        {
            get { return (bool)this["Nahimic_VR"]; }
            set { this["Nahimic_VR"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool VR_ONOFF
        {
            get { return (bool)this["VR_ONOFF"]; }
            set { this["VR_ONOFF"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool VR_Monitor
        {
            get { return (bool)this["VR_Monitor"]; }
            set { this["VR_Monitor"] = value; }
        }

        /// <summary>
        /// Stored as one whole string, so any change to a single profile means writing the full
        /// text back.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string Profiles
        {
            get { return (string)this["Profiles"]; }
            set { this["Profiles"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string CurrentProfile
        {
            get { return (string)this["CurrentProfile"]; }
            set { this["CurrentProfile"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool MemoryBoost
        {
            get { return (bool)this["MemoryBoost"]; }
            set { this["MemoryBoost"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool ActiveX_DESK
        {
            get { return (bool)this["ActiveX_DESK"]; }
            set { this["ActiveX_DESK"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool ActiveX_USB
        {
            get { return (bool)this["ActiveX_USB"]; }
            set { this["ActiveX_USB"] = value; }
        }

        /// <summary>
        /// The only boolean entry in this part whose default is true.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool QC_show
        {
            get { return (bool)this["QC_show"]; }
            set { this["QC_show"] = value; }
        }
    }
}
