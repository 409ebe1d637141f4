/*
 * Drives three VR-related switches: VR Ready watching, an optional Nahimic VR switch and a VR
 * monitor (EDID) switch. The constructor builds nothing unless TuneMgr reports VR support or
 * LedEdit reports EDID support. With VR support it creates the VR tool window on the main window,
 * subscribes to its OnMoveRequest event and creates the notice window. Each OnMoveRequest report
 * is passed into VR_Ready. While watching, a false report saves the shift mode and GPU settings,
 * forces VR values and shows the notice once; a later true report restores the saved values. Each
 * switch handler writes its state to settings and saves.
 */
using Dragon_Center.Controls.LedEdit.SetFunction;
using GameCenter;
using PELRAVEL_VR_Enhanced_Tool;
using System.Windows;
using System.Windows.Controls;

namespace Dragon_Center.Controls.TuneMgr.TuneMarSubControl
{
    /// <summary>
    /// VR_Control.xaml 的互動邏輯
    /// </summary>
    public partial class VR_Control : UserControl
    {
       
       
        private VR_Notice_Window VR_Notice = null;
        private TuneMgr tuneMer = null;
        /// <summary>
        /// Shift value saved by a false VR_Ready report and written back by the next true one.
        /// </summary>
        private int shiftMode = 0;
        /// <summary>
        /// GPU vertical sync and high-performance values saved before both are forced on; they are
        /// restored only under the same OC and GPU support conditions.
        /// </summary>
        private bool  GPU_v_syn = false, GPU_HighPer=false;
        /// <summary>
        /// Backs VR_Ready and starts true; the setter runs its logic on every assignment, even of
        /// an unchanged value.
        /// </summary>
        bool vr_Ready = true;
        public VR_Control()
        {
            // Either VR support or EDID support is enough to build the control. With neither, the
            // constructor returns before InitializeComponent, so the control has no XAML content
            // and no handlers.
            bool display_VR_Screen = false;
            tuneMer = System.Windows.Application.Current.FindResource("TuneMgrDataSource") as TuneMgr;

            Dragon_Center.Controls.LedEdit.LedEdit m_LedEdit = System.Windows.Application.Current.FindResource("LedEdit") as Dragon_Center.Controls.LedEdit.LedEdit;


            if (tuneMer.VR_Visible == System.Windows.Visibility.Visible)
            {
                display_VR_Screen = true;
            }

            if (m_LedEdit.EDID_isVisibility == System.Windows.Visibility.Visible)
            {
                display_VR_Screen = true;
            }
            
            if (!display_VR_Screen)
                return;


            InitializeComponent();


            // The VR tool window and the notice window are created only with VR support; with EDID
            // support alone, only the monitor switch below is wired.
            if (tuneMer.VR_Visible == System.Windows.Visibility.Visible)
            {
                ((MainWindow)System.Windows.Application.Current.MainWindow).VR_Window = new PELRAVEL_VR_Enhanced_Tool.MainWindow(tuneMer.Shift_Data.Is1T21_Mode);
                ((MainWindow)System.Windows.Application.Current.MainWindow).VR_Window.OnMoveRequest += new PELRAVEL_VR_Enhanced_Tool.MainWindow.MoveRequest(VR_Window_OnMoveRequest);
                
                // The notice's reset-copy button turns VR and Nahimic VR back on. The VR window is
                // then shown and hidden at once, which leaves it created but not on screen.
                VR_Notice = new VR_Notice_Window();
                VR_Notice.btn_reset_Copy.Click += btn_reset_Copy_Click;
                ((MainWindow)System.Windows.Application.Current.MainWindow).VR_Window.Show();
                ((MainWindow)System.Windows.Application.Current.MainWindow).VR_Window.Hide();

                this.toggleBtn_onoff1.Click += toggleBtn_onoff_Click;
                if (tuneMer.Nahimic_VR_Visible == System.Windows.Visibility.Visible)
                {
                    this.toggleBtn_onoff2.Click += toggleBtn_onoff2_Click;
                    // Nahimic status starts from the switch's initial IsChecked, and the setter
                    // passes it on to Nahimic_VR_Setting.
                    bool? on1 = this.toggleBtn_onoff2.IsChecked;
                    if (on1 == true && on1 != null)
                    {
                        Nahimic_VR_Status = true;
                    }
                    else
                    {
                        Nahimic_VR_Status = false;
                    }
                }

                // If the VR switch starts on, watching begins at once, so VR_Ready reports take
                // effect before any click.
                bool? on = this.toggleBtn_onoff1.IsChecked;
                if (on == true && on != null)
                {
                    ((MainWindow)System.Windows.Application.Current.MainWindow).VR_Window.Is_Start_VR_Ready_ON_WatchDevice = true;
                }

                // If the initial USB device check fails, the notice window runs its iniSetWindow
                // setup; a device check follows in either case.
                if (!((MainWindow)System.Windows.Application.Current.MainWindow).VR_Window.IniCheckUSB_Devices()) {
                    VR_Notice.iniSetWindow();
                }
                ((MainWindow)System.Windows.Application.Current.MainWindow).VR_Window.checkUSB_Devices();
            }

            // Visibility is read only once, so the monitor switch gets its handler only if its
            // grid is visible when the control is built.
            if (Grid_VR_Monitor.Visibility == Visibility.Visible)
                toggleBtn_VR_Monitor1.Click += toggleBtn_VR_Monitor_Click;
        }

        /// <summary>
        /// Saves VR_Monitor before acting: on shows the EDID window, off calls ChangeEDID_Command
        /// with null.
        /// </summary>
        private void toggleBtn_VR_Monitor_Click(object sender, RoutedEventArgs e)
        {

            bool? onoff = this.toggleBtn_VR_Monitor1.IsChecked;
            if (onoff == true && onoff != null)
            {
                
                Properties.Settings.Default.VR_Monitor = true;
                MainWindow.DefualtSetting.Save();
                tuneMer.EDID_Windows_Show();
            }
            else
            {
                
                Properties.Settings.Default.VR_Monitor = false;
                MainWindow.DefualtSetting.Save();
                tuneMer.ChangeEDID_Command(null);
            }
        }
       
        /// <summary>
        /// Turns VR and Nahimic VR on in several places at once: the default profile (written back
        /// through its setter), the VR window, Nahimic_VR_Status and the saved settings. The
        /// switches' IsChecked states are not changed here.
        /// </summary>
        private void btn_reset_Copy_Click(object sender, RoutedEventArgs e)
        {
            Profile m_Profile_m_Profile_Modify = tuneMer.DefauleStatusProfile;
            m_Profile_m_Profile_Modify.Nahimic_VR = true;
            m_Profile_m_Profile_Modify.VR = true;
            tuneMer.DefauleStatusProfile = m_Profile_m_Profile_Modify;

            ((MainWindow)System.Windows.Application.Current.MainWindow).VR_Window.Is_Start_VR_Ready_ON_WatchDevice = true;
            Nahimic_VR_Status = true;
            ((MainWindow)System.Windows.Application.Current.MainWindow).VR_Window.IsVR_Ready = true;
            Dragon_Center.Properties.Settings.Default.VR_ONOFF = true;
            Dragon_Center.Properties.Settings.Default.Nahimic_VR = true;
            MainWindow.DefualtSetting.Save();

            
        }

        /// <summary>
        /// Switching on also reruns the VR window's USB device check; switching off only updates
        /// the status and settings.
        /// </summary>
        private void toggleBtn_onoff2_Click(object sender, RoutedEventArgs e)
        {
            bool? onoff = this.toggleBtn_onoff2.IsChecked;
            if (onoff == true && onoff != null)
            {
                Dragon_Center.Properties.Settings.Default.Nahimic_VR = true;
                Nahimic_VR_Status = true;
                ((MainWindow)System.Windows.Application.Current.MainWindow).VR_Window.checkUSB_Devices();
            }
            else
            {
                Dragon_Center.Properties.Settings.Default.Nahimic_VR = false;
                Nahimic_VR_Status = false;
            }
            MainWindow.DefualtSetting.Save();
        }

        private bool nahimic_VR_Status = false;
        /// <summary>
        /// Always stores the value, but passes it to Nahimic_VR_Setting only when Nahimic VR is
        /// supported.
        /// </summary>
        public bool Nahimic_VR_Status
        {
            get
            {
                return nahimic_VR_Status;
            }
            set
            {
                nahimic_VR_Status = value;
                if (tuneMer.Nahimic_VR_Visible == Visibility.Visible)
                    tuneMer.Nahimic_VR_Setting.NahimicVR_ON_OFF = value;
            }
        }

        /// <summary>
        /// True while VR values are applied and the earlier values are held; it stops a second save
        /// and stops a restore when nothing was saved.
        /// </summary>
        private bool vr_Status = false;
        /// <summary>
        /// Set once the notice has been shown for a false report. A true report clears it while
        /// watching, so the notice shows once for each not-ready period.
        /// </summary>
        private bool show_Noties = false;
        /// <summary>
        /// Shows the notice and picks its status from the two switches. With Nahimic support: both
        /// on gives VR_ON_NahimicON, VR alone gives VR_ON_NahimicOFF, Nahimic alone gives
        /// VR_OFF_NahimicON, and each of these sets Nahimic_VR_Status to match the Nahimic switch;
        /// both off gives None and leaves the status unchanged. Without Nahimic support the VR
        /// switch alone decides between Only_VR_Ready and None.
        /// </summary>
        private void VR_notice_Win_Function()
        {
            VR_Notice.Show();
            if (tuneMer.Nahimic_VR_Visible == Visibility.Visible)
            {
                bool? onoff = this.toggleBtn_onoff1.IsChecked;
                if (onoff == true && onoff != null)
                {
                    bool? onoff2 = this.toggleBtn_onoff2.IsChecked;
                    if (onoff2 == true && onoff2 != null)
                    {
                        VR_Notice.M_VR_Status = VR_Notice_Window.VR_Status.VR_ON_NahimicON;
                        Nahimic_VR_Status = true;
                        
                    }
                    else
                    {
                        VR_Notice.M_VR_Status = VR_Notice_Window.VR_Status.VR_ON_NahimicOFF;
                        Nahimic_VR_Status = false;
                        
                    }
                }
                else
                {
                    bool? onoff2 = this.toggleBtn_onoff2.IsChecked;
                    if (onoff2 == true && onoff2 != null)
                    {
                        VR_Notice.M_VR_Status = VR_Notice_Window.VR_Status.VR_OFF_NahimicON;
                        Nahimic_VR_Status = true;
                        
                    }
                    else
                    {
                        VR_Notice.M_VR_Status = VR_Notice_Window.VR_Status.None;
                    }
                }
            }
            else
            {
                bool? onoff = this.toggleBtn_onoff1.IsChecked;
                if (onoff == true && onoff != null)
                {
                    VR_Notice.M_VR_Status = VR_Notice_Window.VR_Status.Only_VR_Ready;
                }
                else
                    VR_Notice.M_VR_Status = VR_Notice_Window.VR_Status.None;
            }


           
        }

        /// <summary>
        /// Example while watching on an OC-capable machine with shift 2: a false report saves 2,
        /// sets shift 0, saves the GPU values and forces both on, then shows the notice. A second
        /// false report returns early. A true report writes shift 2 back, restores the GPU values,
        /// turns Nahimic status off and clears show_Noties.
        /// </summary>
        public bool VR_Ready
        {
            get
            {
                return vr_Ready;
            }
            set
            {
                vr_Ready = value;
                if (vr_Ready == true)
                {
                    // Restores shift and GPU values saved by the false branch, so only after a
                    // false report has saved them.
                    if (((MainWindow)System.Windows.Application.Current.MainWindow).VR_Window.Is_Start_VR_Ready_ON_WatchDevice == true)
                    {
                        // Cleared before the vr_Status check, so a true report makes the notice
                        // show again on the next false report even when nothing was saved.
                        show_Noties = false;
                        if (vr_Status == false)
                            return;
                        vr_Status = false;
                        Profile m_Profile_Modify = tuneMer.DefauleStatusProfile;
                        m_Profile_Modify.Shift = shiftMode;
                        tuneMer.DefauleStatusProfile = m_Profile_Modify;


                        if (tuneMer.IsSupportOC == System.Windows.Visibility.Visible && tuneMer.Is_Support_GPU)
                        {
                            tuneMer.GPU_SetVerticalSyncMode(GPU_v_syn);
                            tuneMer.GPU_SetHighPerformanceProfile(GPU_HighPer);
                        }

                        
                        

                        // On restore, Nahimic status is switched off rather than returned to an
                        // earlier value.
                        if(tuneMer.Nahimic_VR_Visible==Visibility.Visible)
                            Nahimic_VR_Status = false;
                    }
                }
                else
                {
                    if (((MainWindow)System.Windows.Application.Current.MainWindow).VR_Window.Is_Start_VR_Ready_ON_WatchDevice == true)
                    {
                        if (vr_Status == true)
                            return;

                        vr_Status = true;
                        // The current shift is saved before it is replaced. The profile is read,
                        // changed and then written back through its setter.
                        shiftMode = tuneMer.DefauleStatusProfile.Shift;
                        Profile m_Profile_Modify = tuneMer.DefauleStatusProfile;
                        // With OC support, shift becomes 0; if the GPU is also supported, its
                        // default vsync and process settings are saved and both are forced on.
                        // Without OC support, shift becomes 1 and the GPU is left alone.
                        if (tuneMer.IsSupportOC == System.Windows.Visibility.Visible)
                        {
                            m_Profile_Modify.Shift = 0;

                            if (tuneMer.Is_Support_GPU)
                            {
                                GPU_v_syn = tuneMer.GPU_GetDefaultVSyncSetting();
                                GPU_HighPer = tuneMer.GPU_GetDefaultProcess();

                                tuneMer.GPU_SetVerticalSyncMode(true);
                                tuneMer.GPU_SetHighPerformanceProfile(true);
                            }
                        }
                        else
                        {
                            m_Profile_Modify.Shift = 1;
                        }
                        tuneMer.DefauleStatusProfile = m_Profile_Modify;
                    }

                    // This check is outside the watch block, so a false report shows the notice
                    // once even when watching is off. The early return above skips it on repeated
                    // false reports while watching.
                    if (show_Noties == false)
                    {
                        VR_notice_Win_Function();
                        show_Noties = true;
                    }
                   
                }
            }
        }

        /// <summary>
        /// Passes the VR window's bool report unchanged into VR_Ready.
        /// </summary>
        private void VR_Window_OnMoveRequest(bool sender)
        {
            VR_Ready = sender;
        }

        /// <summary>
        /// Starting or stopping the watch also sets IsVR_Ready on the VR window to the same value,
        /// then stores VR_ONOFF and saves.
        /// </summary>
        private void toggleBtn_onoff_Click(object sender, RoutedEventArgs e)
        {
            
            bool? onoff = this.toggleBtn_onoff1.IsChecked;
            if (onoff == true && onoff != null)
            {
                ((MainWindow)System.Windows.Application.Current.MainWindow).VR_Window.Is_Start_VR_Ready_ON_WatchDevice = true;
                ((MainWindow)System.Windows.Application.Current.MainWindow).VR_Window.IsVR_Ready = true;
                Dragon_Center.Properties.Settings.Default.VR_ONOFF = true;
            }
            else
            {
                ((MainWindow)System.Windows.Application.Current.MainWindow).VR_Window.Is_Start_VR_Ready_ON_WatchDevice = false;
                ((MainWindow)System.Windows.Application.Current.MainWindow).VR_Window.IsVR_Ready = false;
                Dragon_Center.Properties.Settings.Default.VR_ONOFF = false;
            }

            MainWindow.DefualtSetting.Save();
        }
    }
}
