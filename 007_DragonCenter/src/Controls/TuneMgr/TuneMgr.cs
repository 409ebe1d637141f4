using Dragon_Center.Controls.TuneMgr.SetFunction;
using Dragon_Center.Controls.TuneMgr.TuneMarSubControl;
using HardwareControl;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using TuneProfile = Dragon_Center.Controls.TuneMgr.Profile;

namespace Dragon_Center.Controls.TuneMgr
{
    /// <summary>
    /// Data source of the Tune page (application resource "TuneMgrDataSource"): the current
    /// state, the editable profiles and profile mode, and what the machine supports. Profiles are
    /// kept as JSON in the user settings; the machine is driven through SCM's pipe, the overclock
    /// helper (010) and the GPU helper (006), Windows' power plans and the device stand-ins.
    /// </summary>
    public class TuneMgr : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private void Changed(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));

        private const int ProfileCount = 5;
        private static readonly string GpuControlPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "gpuControl.exe");
        public static readonly string OverClockPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GameCenter_OC.exe");

        public TuneMgr()
        {
            var settings = Properties.Settings.Default;
            Profile = JsonConvert.DeserializeObject<ObservableCollection<TuneProfile>>(settings.Profiles ?? "") ?? new ObservableCollection<TuneProfile>();
            while (Profile.Count < ProfileCount)
                Profile.Add(new TuneProfile { Name = "Profile " + (Profile.Count + 1), Shift = settings.ShiftTypeInAC });
            defauleStatusProfile = JsonConvert.DeserializeObject<TuneProfile>(settings.CurrentProfile ?? "")
                ?? new TuneProfile { Shift = settings.ShiftTypeInAC, ColorTheme = settings.ColorTheme };
            Shift_Data = new Shift((Shift.ShiftType)settings.ShiftTypeInAC);

            int software = SCM.LoadWMIValue("PELRAVEL_Software", 0);
            ExistSCM = software != -1 && (software & 0x01) == 0x01;
            IsSupport_CPU_OverClock = File.Exists(OverClockPath);
            Is_Support_GPU = File.Exists(GpuControlPath);
            IsSupportOC = (IsSupport_CPU_OverClock || Is_Support_GPU) ? Visibility.Visible : Visibility.Collapsed;
            Is_CPU_OC = IsSupport_CPU_OverClock ? Visibility.Visible : Visibility.Collapsed;
            Is_GPU_OC = Is_Support_GPU ? Visibility.Visible : Visibility.Collapsed;
            TurboAdvModeVisible = IsSupportOC;
            BasicTurbo_OverClock = new BasicTurbo();
            SCM.InitialRadioManager();
            editIndex = 0;
            editProfile = Profile[0].Clone();
        }

        // What the machine supports.
        public bool ExistSCM { get; }
        /// <summary>
        /// True on machines whose shift is chosen for battery only (the mains shift is left to the
        /// machine); nothing here tells which machines those are, so it starts false.
        /// </summary>
        public bool IsShiftDCMode { get; set; }
        public bool IsSupport_CPU_OverClock { get; }
        public bool Is_Support_GPU { get; }
        public Visibility IsSupportOC { get; }
        public Visibility ExistsTrueColor { get; set; } = Visibility.Visible;
        public Visibility ExistsTrueColor_V3 { get; set; } = Visibility.Collapsed;
        public Visibility IsSupportAdobe { get; set; } = Visibility.Collapsed;
        public Visibility IsSupportPanelOC { get; set; } = Visibility.Visible;
        public Visibility VR_Visible { get; set; } = Visibility.Visible;
        public Visibility Nahimic_VR_Visible { get; set; } = Visibility.Visible;
        public bool IsSupport_X_Booost { get; set; }

        // The overclock page (TurboAdvancedMode_Fan19): shown on machines with the overclock
        // helpers; its CPU and GPU tabs by which helper is there.
        public bool Is_N19_CPU => IsSupport_CPU_OverClock;
        public Visibility TurboAdvModeVisible { get; }
        public Visibility TurboProfileVisible { get; set; } = Visibility.Collapsed;
        public Visibility Is_CPU_OC { get; }
        public Visibility Is_GPU_OC { get; }
        /// <summary>True while values are loaded rather than chosen, so the core order is not forced.</summary>
        public bool IsAutoSave { get; set; }
        public BasicTurbo BasicTurbo_OverClock { get; }

        /// <summary>The machine's own (not overclocked) values: the CPU ratio from its clock, no GPU offsets.</summary>
        public class BasicTurbo
        {
            public int CPU_Core { get; } = MaxClockRatio();
            public int GPU_Core { get; }
            public int GPU_VRAM { get; }

            private static int MaxClockRatio()
            {
                try
                {
                    using (var searcher = new System.Management.ManagementObjectSearcher("SELECT MaxClockSpeed FROM Win32_Processor"))
                        foreach (var cpu in searcher.Get())
                            return Convert.ToInt32(cpu["MaxClockSpeed"]) / 100;
                }
                catch { }
                return 40;
            }
        }

        /// <summary>Keeps the current state's overclock values and applies them when the shift is overclock.</summary>
        public void ApplyCurrentOverClock()
        {
            DefauleStatusProfile = DefauleStatusProfile;
            if (!IsProfileStatus && Shift_Data.CurrentShiftType == Shift.ShiftType.OverClock)
                ApplyProfile(DefauleStatusProfile);
        }

        /// <summary>Shows the main window's QR code pop-up for a feature (key names the feature).</summary>
        public void QR_Code_Function(string key)
        {
            var main = (MainWindow)Application.Current.MainWindow;
            main.QR_Code_Grid.Tag = key;
            main.QR_Code_Grid.Visibility = Visibility.Visible;
        }


        // Starts as ProfileControl.VisualLED's default, which writes it only when it changes.
        private Visibility isSupportLED_UI = Visibility.Visible;
        public Visibility IsSupportLED_UI
        {
            get { return isSupportLED_UI; }
            set { isSupportLED_UI = value; Changed(nameof(IsSupportLED_UI)); }
        }

        // The notice window (MessageWindow): MessageStyle picks its panel, MessageWindowVisible
        // opens or dismisses it.
        private MessageWindow messageWindow;
        public MessageWindow.styleyStatus MessageStyle { get; set; }
        public Visibility MessageWindowVisible
        {
            get { return messageWindow == null ? Visibility.Hidden : Visibility.Visible; }
            set
            {
                if (value == Visibility.Visible)
                {
                    if (messageWindow == null)
                        (messageWindow = new MessageWindow()).Closed += (s, e) => messageWindow = null;
                    messageWindow.Style_Status = MessageStyle;
                    messageWindow.Show();
                }
                else if (messageWindow != null)
                {
                    messageWindow.Hide();
                    messageWindow = null;
                }
            }
        }

        /// <summary>Shows the notice about the VR monitor's display mode.</summary>
        public void EDID_Windows_Show()
        {
            MessageStyle = MessageWindow.styleyStatus.EDID;
            MessageWindowVisible = Visibility.Visible;
        }

        /// <summary>Sets the display's EDID mode through the graphics driver; null is the panel's own.</summary>
        public void ChangeEDID_Command(string command)
        {
            GraphicsDriver.Edid = command;
        }

        public Shift Shift_Data { get; }
        public Nahimic3_Setting Nahimic3_Setting { get; } = new Nahimic3_Setting();
        public Nahimic_VR_Setting Nahimic_VR_Setting { get; } = new Nahimic_VR_Setting();

        // Switch states read through SCM (bound once by the Current tab).
        public bool WiFi_Status => SCM.Check_Wifi();
        public bool Bluetooth_Status => SCM.Check_Bluetooth();
        public bool Webcam_Status => ReadBit(SCM.LoadDevicePowerState(), 0x02);
        public bool KeyboardLock_Status => ReadBit(SCM.LoadDevicePowerState(), 0x4000);
        public bool ECO_Status => ReadBit(SCM.LoadWMIValue("PELRAVEL_System", 1), 0x01);

        private static bool ReadBit(int value, int mask)
        {
            return value != -1 && (value & mask) != 0;
        }

        /// <summary>Applies a Windows power plan given by its GUID.</summary>
        public string Power_Options_GUID
        {
            set { Shift.SetActivePowerPlan(value); }
        }

        // Fans, through the fan controller.
        public double Fan_CPU_Value { set { FanController.CpuSpeed = value; } }
        public double Fan_VGA_Value { set { FanController.VgaSpeed = value; } }
        public void changeFanStaus(int mode)
        {
            FanController.Mode = mode;
        }

        // The graphics driver's vertical sync and performance profile, and the GPU overclock (006).
        public bool GPU_GetDefaultVSyncSetting() => GraphicsDriver.VerticalSync;
        public bool GPU_GetDefaultProcess() => GraphicsDriver.HighPerformance;
        public void GPU_SetVerticalSyncMode(bool on) => GraphicsDriver.VerticalSync = on;
        public void GPU_SetHighPerformanceProfile(bool on) => GraphicsDriver.HighPerformance = on;

        public void SetGPU_OverClock(int core, int vram, bool on)
        {
            if (!Is_Support_GPU) return;
            Process.Start(GpuControlPath, on ? core + " " + vram : "0 0");
        }

        // The current state.
        private TuneProfile defauleStatusProfile;
        /// <summary>
        /// The current state. Setting it applies its shift and keeps it; this may run on a timer
        /// thread, so it touches no UI.
        /// </summary>
        public TuneProfile DefauleStatusProfile
        {
            get
            {
                // A profile's shift is not the current state's: follow the shift only outside profile mode.
                if (!IsProfileStatus) defauleStatusProfile.Shift = (int)Shift_Data.CurrentShiftType;
                return defauleStatusProfile;
            }
            set
            {
                defauleStatusProfile = value;
                Shift_Data.CurrentShiftType = (Shift.ShiftType)value.Shift;
                Properties.Settings.Default.CurrentProfile = JsonConvert.SerializeObject(value);
                Properties.Settings.Default.Save();
                Changed(nameof(DefauleStatusProfile));
            }
        }

        // Profiles and profile mode.
        public ObservableCollection<TuneProfile> Profile { get; }
        public IEnumerable<string> HotkeyList => Profile.Select(p => p.Hotkey1 + p.Hotkey2 + p.Hotkey3);

        private bool isProfileStatus;
        public bool IsProfileStatus
        {
            get { return isProfileStatus; }
            set { isProfileStatus = value; Changed(nameof(IsProfileStatus)); }
        }
        public bool IsPreviewStatus { get; set; }
        public int ProfileIndex { get; set; } = -1;

        private string hotkeyCurrentProfile = "";
        public string HotkeyCurrentProfile
        {
            get { return hotkeyCurrentProfile; }
            set { hotkeyCurrentProfile = value; Changed(nameof(HotkeyCurrentProfile)); }
        }

        private bool isSaveBtn, isCanEnableBtn;
        public bool IsSaveBtn
        {
            get { return isSaveBtn; }
            set { isSaveBtn = value; Changed(nameof(IsSaveBtn)); }
        }
        public bool IsCanEnableBtn
        {
            get { return isCanEnableBtn; }
            set { isCanEnableBtn = value; Changed(nameof(IsCanEnableBtn)); }
        }

        private int editIndex;
        private TuneProfile editProfile;
        /// <summary>The profile chosen on the Profile tab; choosing one edits a copy of it.</summary>
        public int EditIndex
        {
            get { return editIndex; }
            set
            {
                if (value < 0 || value >= Profile.Count) return;
                editIndex = value;
                EditProfile = Profile[value].Clone();
                ShortcutWord(value);
                Changed(nameof(EditIndex));
            }
        }
        public TuneProfile EditProfile
        {
            get { return editProfile; }
            private set
            {
                editProfile = value;
                IsSaveBtn = false;
                IsCanEnableBtn = false;
                Changed(nameof(EditProfile));
            }
        }

        /// <summary>Shows the hotkey of a profile as "key+key+key".</summary>
        public void ShortcutWord(int index)
        {
            if (index < 0 || index >= Profile.Count)
            {
                HotkeyCurrentProfile = "";
                return;
            }
            var p = Profile[index];
            HotkeyCurrentProfile = string.Join("+", new[] { p.Hotkey1, p.Hotkey2, p.Hotkey3 }.Where(k => !string.IsNullOrEmpty(k)));
        }

        public void SaveProfileIcon(string path)
        {
            EditProfile.IconPath = path;
            Changed(nameof(EditProfile));
            IsSaveBtn = true;
            IsCanEnableBtn = true;
        }

        /// <summary>Keeps the edited copy as the chosen profile.</summary>
        public void SaveProfile()
        {
            Profile[editIndex] = EditProfile.Clone();
            SaveProfiles();
            IsSaveBtn = false;
            IsCanEnableBtn = false;
            // Replacing the chosen item clears the list's selection; this puts it back.
            Changed(nameof(EditIndex));
        }

        /// <summary>Drops the unsaved edits of the chosen profile.</summary>
        public void ResetProfile()
        {
            EditIndex = editIndex;
        }

        private void SaveProfiles()
        {
            Properties.Settings.Default.Profiles = JsonConvert.SerializeObject(Profile);
            Properties.Settings.Default.Save();
        }

        /// <summary>Applies a profile and enters profile mode.</summary>
        public void FileCommand(int index)
        {
            var p = Profile[index];
            ProfileIndex = index;
            IsProfileStatus = true;
            ApplyProfile(p);
            if (!string.IsNullOrEmpty(p.AppPath) && File.Exists(p.AppPath))
                Process.Start(p.AppPath);
            ShowProfileChange(p.Name, p.IconPath, true);
        }

        /// <summary>Leaves profile mode and puts the current state back.</summary>
        public void ResetProfileStatusFunction()
        {
            IsProfileStatus = false;
            ProfileIndex = -1;
            var current = defauleStatusProfile;
            DefauleStatusProfile = current;
            ApplyProfile(current);
        }

        /// <summary>Shows the profile-change notice for leaving profile mode.</summary>
        public void minCommand_SettingProfile_OSD()
        {
            ShowProfileChange("Current", "", false);
        }

        private void ApplyProfile(TuneProfile p)
        {
            Shift_Data.CurrentShiftType = (Shift.ShiftType)p.Shift;
            if (Shift_Data.CurrentShiftType == Shift.ShiftType.User)
                Power_Options_GUID = Properties.Settings.Default.ECO_GUID;
            ColorTheme.SetColorThemeValue(p.ColorTheme);
            Nahimic3_Setting.SetProfile(p.Nahimic);
            Nahimic_VR_Setting.NahimicVR_ON_OFF = p.Nahimic_VR;

            var main = (MainWindow)Application.Current.MainWindow;
            if (p.Shift == (int)Shift.ShiftType.OverClock)
            {
                if (IsSupport_CPU_OverClock)
                {
                    main.Intel_CPU_Core_1 = p.CPU_Core_1;
                    main.Intel_CPU_Core_2 = p.CPU_Core_2;
                    main.Intel_CPU_Core_3 = p.CPU_Core_3;
                    main.Intel_CPU_Core_4 = p.CPU_Core_4;
                    main.Intel_CPU_Core_5 = p.CPU_Core_5;
                    main.Intel_CPU_Core_6 = p.CPU_Core_6;
                    main.Intel_CPU_Core_7 = p.CPU_Core_7;
                    main.Intel_CPU_Core_8 = p.CPU_Core_8;
                    main.IsOverClock = true;
                }
                SetGPU_OverClock((int)p.GPU_Core, (int)p.GPU_VRAM, true);
            }
            else
            {
                if (IsSupport_CPU_OverClock)
                    main.IsOverClock = false;
                SetGPU_OverClock(0, 0, false);
            }
        }

        private ProfileChangeWindow profileChangeWindow;
        private void ShowProfileChange(string name, string iconPath, bool isProfile)
        {
            if (profileChangeWindow == null)
                profileChangeWindow = new ProfileChangeWindow();
            profileChangeWindow.Show();
            profileChangeWindow.CurrentProfileName = name;
            // The image path starts the notice, and a false status starts it again: set the
            // status first for a profile and last for the current state.
            if (isProfile) profileChangeWindow.CurrentProfileStatus = true;
            profileChangeWindow.CurrentImagePath = File.Exists(iconPath) ? Path.GetFullPath(iconPath)
                : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Controls", "TuneMgr", "Images", "ic_profilephoto.png");
            if (!isProfile) profileChangeWindow.CurrentProfileStatus = false;
        }
    }
}
