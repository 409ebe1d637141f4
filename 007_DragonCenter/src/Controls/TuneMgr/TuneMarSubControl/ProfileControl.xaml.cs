/*
 * Drives the profile and shift-mode tab of the tuning screen, working on the shared TuneMgr object
 * found in application resources under "TuneMgrDataSource". The constructor wires the shift lists,
 * a power-mode listener, a global keyboard hook and a five-second colour-theme poll, and the
 * Loaded handler restores profile mode. Shift changes from the AC list, the DC list or power
 * events store the chosen type in settings and, when the socket is connected, ask it for fresh
 * settings; the AC list also switches CPU and GPU overclock through MainWindow. Key-down and
 * key-up events from the hook work as a pair: down events build a chord of up to three keys, and
 * releasing the last key either records it as the current profile's hotkey or applies the profile
 * whose hotkey matches.
 */
using Dragon_Center.Controls.TuneMgr.SetFunction;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Management;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using Microsoft.Win32;
using gma.System.Windows;
using Dragon_Center.Libraries;
using KeyboardCodeProcess;
using Newtonsoft.Json;

namespace Dragon_Center.Controls.TuneMgr.TuneMarSubControl
{
    /// <summary>
    /// ProfileControl.xaml 的互動邏輯
    /// </summary>
    public partial class ProfileControl : UserControl
    {
        /// <summary>
        /// Set to 0 by the DC-list handler and 1 by the AC-list handler, so
        /// SystemEvents_PowerModeChanged can skip re-running the handler for the power line state
        /// that was already handled; -1 means neither has run yet.
        /// </summary>
        private int PowerStatus = -1;//為了顯示 Shift 圖片，判斷電源狀態(亮權燈/滅燈)

        /// <summary>
        /// Polls the colour theme; it starts disabled and is only switched on by the visibility and
        /// selection handlers, which are wired only when TuneMgr reports True Color support.
        /// </summary>
        private System.Timers.Timer timersTimer = new System.Timers.Timer();

        /// <summary>
        /// Global keyboard hook whose KeyDown and KeyUp feed the hotkey chord logic below, both for
        /// recording and for triggering profiles.
        /// </summary>
        private UserActivityHook m_ActHook = new UserActivityHook(false, true);

        private KeyboardInfo m_KI = new KeyboardInfo();
        /// <summary>
        /// Distinct keys currently held in the chord; a key is added on down and removed on up, and
        /// an empty list marks the chord as finished.
        /// </summary>
        public List<System.Windows.Forms.Keys> m_lstKeyInputTemp = new List<System.Windows.Forms.Keys>();
        /// <summary>
        /// Number of keys taken into the current chord; it also indexes the hotkeyGrid TextBlock
        /// that shows the next key, so it must stay below the grid's child count.
        /// </summary>
        public int m_iKeyDownCounter;
        /// <summary>
        /// Key strings of the chord joined with no separator; this is the form compared against
        /// TuneMgr.HotkeyList.
        /// </summary>
        public string hookHotkey = "";
        /// <summary>
        /// True between ShortcutBtn_Click and the end of the next chord; while set, the chord is
        /// stored as the current profile's hotkey instead of applying a profile.
        /// </summary>
        private bool isRecord;

        /// <summary>
        /// Takes the first merged dictionary at construction, so one must exist by then; it
        /// supplies the duplicate-hotkey message strings.
        /// </summary>
        private ResourceDictionary resourceDictionary = Application.Current.Resources.MergedDictionaries[0];
        /// <summary>
        /// Raised around the modal duplicate message so both hook handlers ignore keys while the
        /// box is open.
        /// </summary>
        private bool showIsAlreadyExistMessageBox;
        /// <summary>
        /// Set on Suspend; the next key-down from the hook is then dropped once and the flag
        /// cleared.
        /// </summary>
        public bool S3_Hook = false;//從S3喚醒進來的  要快速鍵不要判斷記錄。
        public static DependencyProperty VisualLEDProperty = DependencyProperty.Register(
                   "VisualLED", typeof(Visibility), typeof(ProfileControl),
                   new PropertyMetadata(OnInfoDetailChanged));
        /// <summary>
        /// Called by WPF on every change of VisualLED; it copies the new Visibility onto the shared
        /// TuneMgr's IsSupportLED_UI, looking the resource up each time because the callback is
        /// static and has no instance field.
        /// </summary>
        private static void OnInfoDetailChanged(DependencyObject d,
                             DependencyPropertyChangedEventArgs e)
        {
            var command = Application.Current.FindResource("TuneMgrDataSource") as TuneMgr;
            command.IsSupportLED_UI = (Visibility)e.NewValue;
        }
        public Visibility VisualLED
        {
            get { return (Visibility)GetValue(VisualLEDProperty); }
            set { SetValue(VisualLEDProperty, value); }
        }

        TuneMgr tuneMer;
        public ProfileControl()
        {
            InitializeComponent();

            // Marks Paste as handled on textBox, so pasting into it does nothing.
            textBox.CommandBindings.Add(new CommandBinding(ApplicationCommands.Paste,
            (sender, e) => { e.Handled = true; }));
            tuneMer = Application.Current.FindResource("TuneMgrDataSource") as TuneMgr;

            if (tuneMer.IsSupportPanelOC == Visibility.Visible)
            {
                ux_RECT.Visibility = Visibility.Visible;
            }

            if (tuneMer.ExistSCM)
            {
                WebCamGrid.Visibility = Visibility.Collapsed;
            }
            // -1 marks no profile as active; ProfileControl_Loaded later restores comboBox from
            // this value, so unless something sets it in between, the combo box ends with no
            // selection.
            tuneMer.ProfileIndex = -1;
            m_ActHook.KeyDown += UC_Message_KeyDown;
            m_ActHook.KeyUp += m_ActHook_KeyUp;
            hotkey_button.Click += hotkey_button_Click;
            ShortcutBtn.Click += ShortcutBtn_Click;

            // Elapsed runs every 5000 ms once enabled; enabling is left to the visibility and
            // selection handlers.
            timersTimer.Enabled = false;
            timersTimer.Interval = 5000;
            timersTimer.Elapsed += timersTimer_Elapsed;
            this.Loaded += ProfileControl_Loaded;

            // Without True Color support none of these handlers are attached, so the timer is
            // never enabled and the theme is never polled.
            if (tuneMer.ExistsTrueColor == Visibility.Visible)
            {
                this.IsVisibleChanged += ProfileControl_IsVisibleChanged;
                ProfileItem.Selected += ProfileItem_Selected;
                ProfileItem.Unselected += ProfileItem_Unselected;
            }

            // Chooses the stored shift from the DC setting or the AC default profile; a stored
            // value of 4 in either case points Power_Options_GUID at the saved ECO plan.
            tuneMer.Shift_Data.IsDcMode = tuneMer.IsShiftDCMode;
            if (tuneMer.IsShiftDCMode == true)
            {
                if (Dragon_Center.Properties.Settings.Default.DC_ECO_Mode == 4)
                {
                    tuneMer.Power_Options_GUID = Dragon_Center.Properties.Settings.Default.ECO_GUID;
                }
            }
            else
            {
                if (tuneMer.DefauleStatusProfile.Shift == 4)
                {
                    tuneMer.Power_Options_GUID = Dragon_Center.Properties.Settings.Default.ECO_GUID;
                }
            }
            // Called last, after Shift_Data.IsDcMode has been set, because the handlers it
            // attaches read that flag.
            shift_PowerEvent();
        }

        public void shift_PowerEvent()
        {
            // Handlers are attached only when shift mode is supported; with Is1T21_Mode set, the
            // system power listener is left off and only the two list handlers react.
            if (tuneMer.Shift_Data.IsSupportShiftMode == Visibility.Visible)
            {
                shift_Control.listbox_tabs.SelectionChanged += listbox_tabs_SelectionChanged;
                //用wimi的机器监听DC模式
                shift_Control.listbox_tabs_DC_Mode.SelectionChanged += listbox_tabs_DC_Mode_SelectionChanged;//監聽DC模式下的選擇
                //用1T21协议的机器不需要这个监听
                if (tuneMer.Shift_Data.Is1T21_Mode == false)
                    Microsoft.Win32.SystemEvents.PowerModeChanged += SystemEvents_PowerModeChanged;
            }
        }

        private void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            // Recorded before the profile check below, so the first key after resume is dropped
            // even while a profile is active.
            if (e.Mode.Equals(PowerModes.Suspend))
            {
                S3_Hook = true;
            }
            if (tuneMer.IsProfileStatus == true) return;
            // Replays the matching list handler with null arguments, which those handlers never
            // read. Example: on battery with PowerStatus 1, the DC handler runs and sets it to 0,
            // and a second battery event is then skipped.
            switch (System.Windows.Forms.SystemInformation.PowerStatus.PowerLineStatus)
            {
                case System.Windows.Forms.PowerLineStatus.Offline:
                    if (PowerStatus != 0)
                        listbox_tabs_DC_Mode_SelectionChanged(null, null);
                    break;
                default:
                    if (PowerStatus != 1)
                        listbox_tabs_SelectionChanged(null, null);
                    break;
            }
        }

        private void ProfileItem_Unselected(object sender, RoutedEventArgs e)
        {
            timersTimer.Enabled = false;
        }

        private void ProfileItem_Selected(object sender, RoutedEventArgs e)
        {
            // Selecting the item starts polling only if the control is already shown, so a
            // selected but hidden item does not poll.
            if (this.IsVisible)
            {
                timersTimer.Enabled = true;
            }
        }

        /// <summary>
        /// This runs on a timer pool thread every 5 seconds and does its work on the UI thread. It
        /// reads the colour theme and updates the default profile only when the value changed and
        /// neither profile nor preview mode is active.
        /// </summary>
        private void timersTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(() =>
            {
                if (!tuneMer.IsProfileStatus && !tuneMer.IsPreviewStatus)
                {
                    //搜索是否有 True Color Push
                    var colorSwitch = ColorTheme.GetColorThemeValue();

                    if (colorSwitch != tuneMer.DefauleStatusProfile.ColorTheme)
                    {
                        var Defaule_Profile = new Profile();
                        Defaule_Profile = tuneMer.DefauleStatusProfile;
                        Defaule_Profile.ColorTheme = colorSwitch;
                        tuneMer.DefauleStatusProfile = Defaule_Profile;
                    }
                }
            });
        }

        private void ProfileControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Follows visibility alone, without checking whether ProfileItem is selected.
            if (this.IsVisible)
            {
                timersTimer.Enabled = true;
            }
            else
            {
                timersTimer.Enabled = false;
            }
        }

        public void WMICodeEvent_ECO()
        {
            // Acts on whichever list is shown, the DC list taking priority, and setting
            // SelectedIndex raises that list's SelectionChanged, which stores the change.
            if (shift_Control.listbox_tabs_DC_Mode.Visibility == Visibility.Visible)
            {
                shift_Control.listbox_tabs_DC_Mode.SelectedIndex = 3; //設置成ECO
            }
            else
            {
                shift_Control.listbox_tabs.SelectedIndex = 3; //設置成ECO
            }
        }

        public void WMICodeEvent_NextShift()
        {
            if (shift_Control.listbox_tabs_DC_Mode.Visibility == Visibility.Visible)
            {
                // In DC mode the key toggles between index 3 and index 2: 3 goes to 2, and any
                // other index goes to 3.
                if (shift_Control.listbox_tabs_DC_Mode.SelectedIndex == 3)
                    shift_Control.listbox_tabs_DC_Mode.SelectedIndex -= 1;
                else
                    shift_Control.listbox_tabs_DC_Mode.SelectedIndex = 3;
            }
            else
            {
                // With OC supported the AC list cycles 0→1→2→3→0; without it, index 0 is skipped,
                // so 3 wraps to 1 (1→2→3→1).
                if (tuneMer.IsSupportOC == Visibility.Visible)
                {
                    int tempShift = shift_Control.listbox_tabs.SelectedIndex + 1;
                    if (tempShift > 3)
                    {
                        shift_Control.listbox_tabs.SelectedIndex = 0;
                    }
                    else
                    {
                        shift_Control.listbox_tabs.SelectedIndex = tempShift;
                    }
                }
                else//机模式设置OverClock的第二个位置开始
                {
                    int tempShift = shift_Control.listbox_tabs.SelectedIndex + 1;
                    if (tempShift > 3)
                    {

                        shift_Control.listbox_tabs.SelectedIndex = 1;
                    }
                    else
                    {
                        shift_Control.listbox_tabs.SelectedIndex = tempShift;
                    }
                }
            }
        }

        private void listbox_tabs_DC_Mode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Set before the DC-mode check, so PowerModeChanged treats DC as handled even when
            // nothing below runs.
            PowerStatus = 0;
            if (tuneMer.Shift_Data.IsDcMode == true && tuneMer.IsProfileStatus == false)
            {
                // SelectedIndex is cast straight to ShiftType, so the order of the DC list items
                // must match the enum order.
                tuneMer.Shift_Data.CurrentShiftType = (Dragon_Center.Controls.TuneMgr.SetFunction.Shift.ShiftType)shift_Control.listbox_tabs_DC_Mode.SelectedIndex;

                // The DC choice is kept in both Settings.Default and
                // MainWindow.DefualtSetting.AppSettings before PropertiesSave writes it.
                Dragon_Center.Properties.Settings.Default.DC_ECO_Mode = shift_Control.listbox_tabs_DC_Mode.SelectedIndex;
                MainWindow.DefualtSetting.AppSettings.DC_ECO_Mode = shift_Control.listbox_tabs_DC_Mode.SelectedIndex;
                MainWindow.DefualtSetting.PropertiesSave();

                if (tuneMer.Shift_Data.CurrentShiftType == Shift.ShiftType.User)
                {
                    tuneMer.Power_Options_GUID = Dragon_Center.Properties.Settings.Default.ECO_GUID;
                }

                // Only when the socket reports Successful is it asked to send current settings, so
                // the peer sees the new shift.
                if (((MainWindow)Application.Current.MainWindow).PELRAVEL_SocketStatus == MainWindow.SocketStatus.Successful)
                {
                    ((MainWindow)Application.Current.MainWindow).PELRAVEL_Socket_SystemTuner_ST_GET_SETTINGS_REQ();
                }
            }
        }

        private void textBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }
        private void ProfileControl_Loaded(object sender, RoutedEventArgs e)
        {
            //如果是 Profile mode
            if (tuneMer.IsProfileStatus)
            {
                // In profile mode the tab at index 1 is selected and the combo box and shortcut
                // text are restored from ProfileIndex.
                listbox_tabs.SelectedIndex = 1;
                comboBox.SelectedIndex = tuneMer.ProfileIndex;
                tuneMer.ShortcutWord(tuneMer.ProfileIndex);
            }
        }

        private void bw_DoWork(object sender, DoWorkEventArgs e)
        {

            // Only with True Color support does it copy the current colour theme into the default
            // profile on the UI thread, then keep this worker thread busy for 2000 ms.
            if (tuneMer.ExistsTrueColor != Visibility.Visible)
                return;

            this.Dispatcher.Invoke(() =>
            {
                var Defaule_Profile = new Profile();
                Defaule_Profile = tuneMer.DefauleStatusProfile;
                Defaule_Profile.ColorTheme = ColorTheme.GetColorThemeValue();
                tuneMer.DefauleStatusProfile = Defaule_Profile;
            }
            );
            Thread.Sleep(2000);
        }



        private void bwCPU_DoWork(object sender, DoWorkEventArgs e)
        {
            this.Dispatcher.Invoke(() =>
            {
            }
    );
        }

        private void uxMuitRadioBtn_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void colorControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void listbox_tabs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // When shift is driven by DC mode, AC selections are ignored entirely, and PowerStatus
            // is left unchanged.
            if (tuneMer.IsShiftDCMode == true) return;
            PowerStatus = 1;
            // Persists and reports only a real change of shift type; the overclock block below
            // still runs on every call, including replays from power events.
            if (tuneMer.Shift_Data.CurrentShiftType != (Shift.ShiftType)shift_Control.listbox_tabs.SelectedIndex)
            {
                tuneMer.Shift_Data.CurrentShiftType = (Dragon_Center.Controls.TuneMgr.SetFunction.Shift.ShiftType)shift_Control.listbox_tabs.SelectedIndex;

                Dragon_Center.Properties.Settings.Default.ShiftTypeInAC = shift_Control.listbox_tabs.SelectedIndex;
                MainWindow.DefualtSetting.Save();

                if (((MainWindow)Application.Current.MainWindow).PELRAVEL_SocketStatus == MainWindow.SocketStatus.Successful)
                {
                    ((MainWindow)Application.Current.MainWindow).PELRAVEL_Socket_SystemTuner_ST_GET_SETTINGS_REQ();
                }
            }

            // Index 0 turns overclock on: CPU core values from the default profile go to
            // MainWindow and GPU core and memory clocks are applied from the same profile. Any
            // other index turns CPU overclock off and sets the GPU to 0, 0, disabled.
            if (shift_Control.listbox_tabs.SelectedIndex == 0)
            {
                if (tuneMer.IsSupport_CPU_OverClock == true)
                {
                    MainWindow.DefualtSetting.Save();
                    ((MainWindow)Application.Current.MainWindow).Intel_CPU_Core_1 = tuneMer.DefauleStatusProfile.CPU_Core_1;
                    ((MainWindow)Application.Current.MainWindow).Intel_CPU_Core_2 = tuneMer.DefauleStatusProfile.CPU_Core_2;
                    ((MainWindow)Application.Current.MainWindow).Intel_CPU_Core_3 = tuneMer.DefauleStatusProfile.CPU_Core_3;
                    ((MainWindow)Application.Current.MainWindow).Intel_CPU_Core_4 = tuneMer.DefauleStatusProfile.CPU_Core_4;
                    ((MainWindow)Application.Current.MainWindow).Intel_CPU_Core_5 = tuneMer.DefauleStatusProfile.CPU_Core_5;
                    ((MainWindow)Application.Current.MainWindow).Intel_CPU_Core_6 = tuneMer.DefauleStatusProfile.CPU_Core_6;
                    ((MainWindow)Application.Current.MainWindow).Intel_CPU_Core_7 = tuneMer.DefauleStatusProfile.CPU_Core_7;
                    ((MainWindow)Application.Current.MainWindow).Intel_CPU_Core_8 = tuneMer.DefauleStatusProfile.CPU_Core_8;
                    ((MainWindow)Application.Current.MainWindow).IsOverClock = true;
                }
                tuneMer.SetGPU_OverClock((int)(tuneMer.DefauleStatusProfile.GPU_Core), (int)(tuneMer.DefauleStatusProfile.GPU_VRAM), true);
            }
            else
            {
                if (tuneMer.IsSupport_CPU_OverClock == true)
                {
                    ((MainWindow)Application.Current.MainWindow).IsOverClock = false;
                }
                tuneMer.SetGPU_OverClock(0, 0, false);
            }

            // A User shift points Power_Options_GUID at the saved ECO plan, as the DC handler
            // does.
            if (tuneMer.Shift_Data.CurrentShiftType == Shift.ShiftType.User)
            {
                tuneMer.Power_Options_GUID = Dragon_Center.Properties.Settings.Default.ECO_GUID;
            }
        }
        /// <summary>
        /// Clears every piece of chord state plus the displayed keys; the foreach casts each child
        /// of hotkeyGrid to TextBlock, so the grid must hold TextBlocks only.
        /// </summary>
        private void hookLayoutSetting()
        {
            m_lstKeyInputTemp.Clear();
            hookHotkey = "";
            m_iKeyDownCounter = 0;
            foreach (TextBlock text in hotkeyGrid.Children)
            {
                text.Text = "";
            }
            tuneMer.HotkeyCurrentProfile = "";
        }


        private void ShortcutBtn_Click(object sender, RoutedEventArgs e)
        {
            hookLayoutSetting();

            // Recording starts here and ends when m_ActHook_KeyUp sees all chord keys released.
            isRecord = true;
            ShortcutBtn.Visibility = System.Windows.Visibility.Hidden;
        }

        private void hotkey_button_Click(object sender, RoutedEventArgs e)
        {
            hookLayoutSetting();

            // hotkey_button stays hidden until the next finished chord makes it visible again in
            // m_ActHook_KeyUp.
            ShortcutBtn.Visibility = System.Windows.Visibility.Visible;
            hotkey_button.Visibility = System.Windows.Visibility.Hidden;
        }

        //快捷鍵按下callback
        private void UC_Message_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (showIsAlreadyExistMessageBox) { return; }

            if (S3_Hook)
            {
                S3_Hook = false;
                return;
            }

            // A key is taken only if its KeyValue is not 255, fewer than three are held and it is
            // not already in the chord, so auto-repeat of a held key adds nothing.
            if (e.KeyValue != 255 && m_iKeyDownCounter < 3 && !m_lstKeyInputTemp.Contains(e.KeyCode))
            {

                m_lstKeyInputTemp.Add(e.KeyCode);

                string sKeyValue = m_KI.GetKeyString((uint)e.KeyValue, 0);
                if (isRecord)
                {
                    // Child slot m_iKeyDownCounter (0 to 2) shows the key, so hotkeyGrid needs at
                    // least three children.
                    TextBlock textBlock = hotkeyGrid.Children[m_iKeyDownCounter] as TextBlock;
                    textBlock.Text = sKeyValue;
                    // The display form gets "+" between keys while hookHotkey below gets none; for
                    // keys A, B, C the display is "A+B+C" and hookHotkey is "ABC".
                    if (m_iKeyDownCounter != 0)
                    {
                        tuneMer.HotkeyCurrentProfile += "+";
                    }
                    tuneMer.HotkeyCurrentProfile += sKeyValue;
                    tuneMer.IsSaveBtn = true;
                    tuneMer.IsCanEnableBtn = true;
                }
                hookHotkey += sKeyValue;

                m_iKeyDownCounter++;
            }
        }


        //快捷鍵成功callback
        private void m_ActHook_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (showIsAlreadyExistMessageBox) { return; }
            if (e.KeyValue != 255)
            {
                try
                {
                    // Releasing any tracked key resets the counter to 0; the chord ends only once
                    // every tracked key is released and the list is empty.
                    if (m_lstKeyInputTemp.Contains(e.KeyCode))
                    {
                        m_lstKeyInputTemp.Remove(e.KeyCode);
                        m_iKeyDownCounter = 0;

                        if (m_lstKeyInputTemp.Count == 0)
                        {
                            if (isRecord)
                            {
                                isRecord = false;
                                int profileIndex = 0;
                                // profileIndex follows the position in HotkeyList, and Profile is
                                // indexed by it, so both lists must share the same order.
                                foreach (string key in tuneMer.HotkeyList)
                                {
                                    if (key == hookHotkey)
                                    {
                                        // The flag is held while the modal box is shown so key
                                        // events from the hook are ignored until it closes.
                                        showIsAlreadyExistMessageBox = true;
                                        MessageBox.Show((string)resourceDictionary["String_TheShortCut"] + " \"" + key + "\" " + (string)resourceDictionary["String_ IsAlreadyExist"]);
                                        showIsAlreadyExistMessageBox = false;

                                        foreach (TextBlock str in hotkeyGrid.Children)
                                        {
                                            str.Text = "";
                                        }
                                        // Clears Hotkey1 to Hotkey3 of the profile at the matching
                                        // position, along with the displayed keys and the
                                        // current-profile text.
                                        tuneMer.Profile[profileIndex].Hotkey1 = "";
                                        tuneMer.Profile[profileIndex].Hotkey2 = "";
                                        tuneMer.Profile[profileIndex].Hotkey3 = "";
                                        tuneMer.HotkeyCurrentProfile = "";
                                    }
                                    profileIndex++;
                                }
                                hookHotkey = "";
                            }
                            else
                            {
                                int profileIndex = 0;
                                // An empty chord, for instance one made only of keys with value
                                // 255, returns here and skips the reset at the end.
                                if (string.IsNullOrWhiteSpace(hookHotkey))
                                {
                                    return;
                                }
                                foreach (string key in tuneMer.HotkeyList)
                                {
                                    if (key == hookHotkey)
                                    {
                                        // While the profile name text box has focus a matching
                                        // chord is ignored, so typing there does not switch
                                        // profiles.
                                        if (textBox.IsFocused) break;

                                        this.Dispatcher.Invoke(() =>
                                        {
                                            bool isProfileChange = false;
                                            // Found before the combo box changes, so pressing the
                                            // hotkey of a profile that is already active in
                                            // profile mode leaves that mode instead of reapplying
                                            // it.
                                            if (comboBox.SelectedIndex == profileIndex) { isProfileChange = true; };
                                            comboBox.SelectedIndex = profileIndex;

                                            // Outside profile mode the matched profile is always
                                            // applied and the socket peer asked for settings when
                                            // connected.
                                            if (!tuneMer.IsProfileStatus)
                                            {
                                                tuneMer.FileCommand(profileIndex);
                                                if (((MainWindow)Application.Current.MainWindow).PELRAVEL_SocketStatus == MainWindow.SocketStatus.Successful)
                                                    ((MainWindow)Application.Current.MainWindow).PELRAVEL_Socket_SystemTuner_ST_GET_SETTINGS_REQ();
                                            }
                                            else
                                            {
                                                if (isProfileChange)
                                                {
                                                    // Leaving profile mode: ProfileIndex returns to -1,
                                                    // the OSD is shown and profile status is reset.
                                                    tuneMer.ProfileIndex = -1;
                                                    tuneMer.minCommand_SettingProfile_OSD();
                                                    tuneMer.ResetProfileStatusFunction();
                                                }
                                                else
                                                {
                                                    tuneMer.FileCommand(profileIndex);
                                                    if (((MainWindow)Application.Current.MainWindow).PELRAVEL_SocketStatus == MainWindow.SocketStatus.Successful)
                                                        ((MainWindow)Application.Current.MainWindow).PELRAVEL_Socket_SystemTuner_ST_GET_SETTINGS_REQ();
                                                }//end else
                                            }//end else
                                        }); //end invoke
                                        break;
                                    }
                                    profileIndex++;
                                }
                            }
                            // Runs once the last key of a recorded or matched chord is released,
                            // ending recording and showing hotkey_button again.
                            isRecord = false;
                            hotkey_button.Visibility = Visibility.Visible;

                            hookHotkey = "";
                        }
                    }
                }

                catch (Exception)
                {
                }

            }
        }

        private void HoktkeyTextbox_KeyDown(object sender, KeyEventArgs e)
        {
            // Marking keys as handled keeps typed characters out of the box; the hotkey itself
            // comes from the global hook.
            e.Handled = true;
        }
        private void UC_Message_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
        }

        private void controlWindowsKey_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Only the exact, case-sensitive text "True" turns the Windows key on; any other text
            // turns it off.
            if (controlWindowsKey.Text == "True")
                m_ActHook.IsEnabledWindowsKey = true;
            else
            {
                m_ActHook.IsEnabledWindowsKey = false;
            }
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        private void TriStateButton_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog openDlg = new Microsoft.Win32.OpenFileDialog();
            openDlg.Multiselect = false;
            // With DereferenceLinks off, choosing a shortcut file returns the shortcut's own path
            // rather than its target.
            openDlg.DereferenceLinks = false;

            openDlg.Filter = "Image Files|*.jpg;*.jpeg;*.png;*.gif;*.tif;...";
            var result = openDlg.ShowDialog();
            string path = "";
            // A cancelled or closed dialog leaves the icon and path text unchanged.
            if (result.GetValueOrDefault() == true)
            {
                path = openDlg.FileName;
                tuneMer.SaveProfileIcon(path);
                uxImagePathTB.Text = path;
            }
        }

        private void btn_apply_Click(object sender, RoutedEventArgs e)
        {
            tuneMer.SaveProfile();
        }

        private void btn_Reset_Click(object sender, RoutedEventArgs e)
        {
            tuneMer.ResetProfile();
        }

        private void btn_apply_Copy_Click(object sender, RoutedEventArgs e)
        {
            // -1 means nothing is selected, so nothing is applied.
            if (comboBox.SelectedIndex < 0) return;
            tuneMer.FileCommand(comboBox.SelectedIndex);
            if (((MainWindow)Application.Current.MainWindow).PELRAVEL_SocketStatus == MainWindow.SocketStatus.Successful)
                ((MainWindow)Application.Current.MainWindow).PELRAVEL_Socket_SystemTuner_ST_GET_SETTINGS_REQ();
        }

        /// <summary>
        /// The Wi-Fi, Bluetooth, keyboard-lock, ECO and webcam switches; each one's Tag is its SCM
        /// key. Wi-Fi and Bluetooth also switch Windows' radio; the webcam shows its on-screen notice.
        /// </summary>
        private void SCM_Switch_Click(object sender, RoutedEventArgs e)
        {
            var button = (System.Windows.Controls.Primitives.ToggleButton)sender;
            // An indeterminate (null) IsChecked counts as off.
            bool on = button.IsChecked == true;
            var radioState = on ? DEVICE_RADIO_STATE.DRS_RADIO_ON : DEVICE_RADIO_STATE.DRS_SW_RADIO_OFF;
            // Errors while switching the Windows radio are swallowed so the SCM value below is
            // still written.
            try
            {
                if ((string)button.Tag == "Wi-Fi")
                    SCM.SetWlanRadioStatus(radioState);
                else if ((string)button.Tag == "Bluetooth")
                    SCM.SetBTRadioStatus(radioState);
            }
            catch { }
            SCM.SetWMIValue((string)button.Tag, on);
            if ((string)button.Tag == "Webcam")
            {
                // One OSD_FnKey is created on first use and reused for later webcam toggles.
                if (webcamOSD == null)
                    webcamOSD = new OSD_FnKey();
                webcamOSD.Show();
                webcamOSD.WebCame_Status = on;
            }
        }
        /// <summary>
        /// Stays null until the webcam switch is first used.
        /// </summary>
        private OSD_FnKey webcamOSD;
    }
}
