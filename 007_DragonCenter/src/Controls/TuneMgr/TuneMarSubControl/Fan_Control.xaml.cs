/*
 * A fan-settings user control. It exposes mode, turbo mode, a command string and two fan values as
 * dependency properties, and looks up the shared TuneMgr resource in its constructor. Once
 * InstantAdjustment_Fan is true, the Fan_2 handler feeds the VGA value to TuneMgr, the Fan_1
 * handler feeds the CPU value, and the list handler changes the fan mode. Each handler also writes
 * the matching Properties.Settings entry and saves it. After a mode change, the main window is
 * asked for settings if its socket is connected.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dragon_Center.Controls.TuneMgr.TuneMarSubControl
{
    /// <summary>
    /// Fan_Control.xaml 的互動邏輯
    /// </summary>
    public partial class Fan_Control : UserControl
    {
        /// <summary>
        /// These three properties default to their type's default (0, 0 and null) and share the
        /// OnChanged callback.
        /// </summary>
        public static DependencyProperty Fan_Mode_Property = DependencyProperty.Register(nameof(Fan_Mode_Value), typeof(int), typeof(Fan_Control), new PropertyMetadata(OnChanged));

        public static DependencyProperty Tubro_Fan_Mode_Property = DependencyProperty.Register(nameof(Tubro_Fan_Mode_Value), typeof(int), typeof(Fan_Control), new PropertyMetadata(OnChanged));

        public static DependencyProperty Fan_ADV_Command_Property = DependencyProperty.Register(nameof(Fan_ADV_Command_Value), typeof(string), typeof(Fan_Control), new PropertyMetadata(OnChanged));

        static void OnChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

        }
        public int Fan_Mode_Value
        {
            get
            {
                return (int)GetValue(Fan_Mode_Property);
            }
            set
            {
                SetValue(Fan_Mode_Property, value);
            }
        }


        public int Tubro_Fan_Mode_Value
        {
            get
            {
                return (int)GetValue(Tubro_Fan_Mode_Property);
            }
            set
            {
                SetValue(Tubro_Fan_Mode_Property, value);
            }
        }

        public string Fan_ADV_Command_Value
        {
            get
            {
                return (string)GetValue(Fan_ADV_Command_Property);
            }
            set
            {
                SetValue(Fan_ADV_Command_Property, value as string);
            }
        }

        public static DependencyProperty Fan_1_ValueProperty =
                 DependencyProperty.Register(nameof(Fan_1_Value), typeof(double), typeof(Fan_Control), new PropertyMetadata(OnChanged));
        public double Fan_1_Value
        {
            get
            {
                return (double)GetValue(Fan_1_ValueProperty);
            }
            set
            {
                SetValue(Fan_1_ValueProperty, value);
            }
        }

        /// <summary>
        /// Fan_2 is the only property here registered with its own change callback instead of
        /// OnChanged.
        /// </summary>
        public static DependencyProperty Fan_2_ValueProperty =
                DependencyProperty.Register(nameof(Fan_2_Value), typeof(double), typeof(Fan_Control), new PropertyMetadata(Fan_2_ValueOnChanged));
        static void Fan_2_ValueOnChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
 
        }
        public double Fan_2_Value
        {
            get
            {
                return (double)GetValue(Fan_2_ValueProperty);
            }
            set
            {
                SetValue(Fan_2_ValueProperty, value);
            }
        }

        /// <summary>
        /// Starts false, so none of the handlers below forward anything until an owner sets it
        /// true.
        /// </summary>
        bool instantAdjustment_Fan = false;
        public bool InstantAdjustment_Fan
        {
            get => instantAdjustment_Fan;
            set
            {
                instantAdjustment_Fan = value;
            }
        }
        TuneMgr tuneMer;
        public Fan_Control()
        {
            InitializeComponent();
            tuneMer = Application.Current.FindResource("TuneMgrDataSource") as TuneMgr;
        }

        /// <summary>
        /// Reads the control's Fan_2_Value rather than e.NewValue, then stores a truncated copy.
        /// For example, 62.8 is saved as 62 in FanVGA, while TuneMgr receives 62.8.
        /// </summary>
        private void Fan_2_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (InstantAdjustment_Fan)
            {
                tuneMer.Fan_VGA_Value = Fan_2_Value;
                Properties.Settings.Default.FanVGA = (int)(Fan_2_Value);
                MainWindow.DefualtSetting.Save();
            }

        }

        private void Fan_1_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Unlike the VGA handler, this one also waits for
            // MainWindow.DefualtSetting.IsInitializeComponent, so CPU changes raised before that
            // flag is true are neither applied nor saved.
            if (InstantAdjustment_Fan && MainWindow.DefualtSetting.IsInitializeComponent)
            {
                tuneMer.Fan_CPU_Value = Fan_1_Value;
                Properties.Settings.Default.FanCPU = (int)(Fan_1_Value);
                MainWindow.DefualtSetting.Save();
            }

        }

        private void listbox_tabs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected, and the >= 0 check skips that case.
            // Otherwise the index goes to TuneMgr.changeFanStaus and is saved as FanMode.
            if (InstantAdjustment_Fan && listbox_tabs.SelectedIndex >= 0)
            {
                int temp = listbox_tabs.SelectedIndex;
                tuneMer.changeFanStaus(temp);
                Properties.Settings.Default.FanMode = temp;
                MainWindow.DefualtSetting.Save();
                // Exceptions from the socket request, including a main window that is not a
                // MainWindow, are caught and ignored. By then the new mode has already been
                // applied and saved.
                try
                {
                    if ((Application.Current.MainWindow as MainWindow).PELRAVEL_SocketStatus == MainWindow.SocketStatus.Successful)
                    {
                        (Application.Current.MainWindow as MainWindow).PELRAVEL_Socket_SystemTuner_ST_GET_SETTINGS_REQ();
                    }
                }
                catch { }
            }
        }
    }

}
