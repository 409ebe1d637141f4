namespace Dragon_Center.Controls.TuneMgr
{
    /// <summary>
    /// One set of Tune page values: the current state (TuneMgr.DefauleStatusProfile) or one of the
    /// editable profiles, with its name, icon, program and up to three hotkey names.
    /// </summary>
    public class Profile
    {
        public string Name { get; set; } = "";
        public string IconPath { get; set; } = "";
        public string AppPath { get; set; } = "";
        public int Shift { get; set; }
        public int ColorTheme { get; set; }
        public int Nahimic { get; set; }
        public bool Nahimic_VR { get; set; }
        public bool VR { get; set; }
        public double CPU_Core_1 { get; set; }
        public double CPU_Core_2 { get; set; }
        public double CPU_Core_3 { get; set; }
        public double CPU_Core_4 { get; set; }
        public double CPU_Core_5 { get; set; }
        public double CPU_Core_6 { get; set; }
        public double CPU_Core_7 { get; set; }
        public double CPU_Core_8 { get; set; }
        public double GPU_Core { get; set; }
        public double GPU_VRAM { get; set; }
        public string Hotkey1 { get; set; } = "";
        public string Hotkey2 { get; set; } = "";
        public string Hotkey3 { get; set; } = "";

        public Profile Clone() => (Profile)MemberwiseClone();
    }
}
