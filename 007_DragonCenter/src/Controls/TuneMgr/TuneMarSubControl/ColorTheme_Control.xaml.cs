/*
 * A user control for choosing a color theme from a list and switching it on or off. The
 * constructor looks up the shared TuneMgr application resource, uses two byte flags on it to
 * decide which list items are shown, and wires the toggle's Click handler. Both handlers act only
 * while the control is visible and InstantAdjustment is true. They apply the theme through
 * ColorTheme.SetColorThemeValue, persist Settings, and request settings from the main window when
 * its socket is connected.
 */
using Dragon_Center.Controls.TuneMgr.SetFunction;
using Dragon_Center.Properties;
using System.Windows;
using System.Windows.Controls;

namespace Dragon_Center.Controls.TuneMgr.TuneMarSubControl
{
    /// <summary>
    /// ColorTheme_Control.xaml 的互動邏輯
    /// </summary>
    public partial class ColorTheme_Control : UserControl
    {
        public static DependencyProperty SelectIndex_ItemProperty = DependencyProperty.Register(nameof(SelectIndex_Item), typeof(int), typeof(ColorTheme_Control), new PropertyMetadata(OnChanged));

        public static DependencyProperty ONorOFF_ItemProperty = DependencyProperty.Register(nameof(ONorOFF), typeof(bool), typeof(ColorTheme_Control), new PropertyMetadata(OnChanged));
        TuneMgr tuneMer;
        private bool instantAdjustment = false;
        static void OnChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

        }

        /// <summary>
        /// InstantAdjustment starts false, so both handlers below do nothing until an owner sets it
        /// true.
        /// </summary>
        public bool InstantAdjustment { get => instantAdjustment; set => instantAdjustment = value; }
        public int SelectIndex_Item
        {
            get
            {
                return (int)GetValue(SelectIndex_ItemProperty);
            }
            set
            {
                SetValue(SelectIndex_ItemProperty, value);
            }
        }

        public bool ONorOFF
        {
            get
            {
                return (bool)GetValue(ONorOFF_ItemProperty);
            }
            set
            {
                SetValue(ONorOFF_ItemProperty, value);
            }
        }



        public ColorTheme_Control()
        {
            InitializeComponent();
            // FindResource throws if the key is missing, and the as cast yields null if the
            // resource is not a TuneMgr; the flag checks below need a real instance.
            tuneMer = Application.Current.FindResource("TuneMgrDataSource") as TuneMgr;
            // If the V3 flag is nonzero, Adobe is shown. If it is zero and the Adobe flag is also
            // zero, Adobe and Display P3 are shown. If the V3 flag is zero and the Adobe flag is
            // nonzero, Adobe is collapsed. Display P3 is touched only in the second case;
            // otherwise it keeps its XAML visibility.
            if ((byte)tuneMer.ExistsTrueColor_V3 == 0)
            {
                if ((byte)tuneMer.IsSupportAdobe == 0)
                {
                    uxAdobe_CBI.Visibility = Visibility.Visible;
                    uxDisplayP3_CBI.Visibility = Visibility.Visible;
                }
                else
                {
                    uxAdobe_CBI.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                uxAdobe_CBI.Visibility = Visibility.Visible;
            }

            toggleBtn_onoff.Click += toggleBtn_onoff_Click;
        }



        private void toggleBtn_onoff_Click(object sender, RoutedEventArgs e)
        {
            if (IsVisible && InstantAdjustment)
            {
                if (toggleBtn_onoff.IsChecked == true)
                {
                    Properties.Settings.Default.TrueColorOnOff = true;
                    // Turning the toggle on reapplies the current list selection at once. The
                    // selection handler ignores its arguments, so passing null is acceptable.
                    listbox_tabs_SelectionChanged(null, null);
                }
                else
                {
                    Properties.Settings.Default.TrueColorOnOff = false;
                }
                MainWindow.DefualtSetting.Save();
            }
        }

        private void listbox_tabs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            if (IsVisible && InstantAdjustment)
            {
                if (toggleBtn_onoff.IsChecked == true)
                {
                    ColorTheme.SetColorThemeValue(listbox_tabs.SelectedIndex);
                    // The selected index is stored as ColorTheme before the save, so the saved
                    // setting matches the theme just applied.
                    Settings.Default.ColorTheme = listbox_tabs.SelectedIndex;
                    MainWindow.DefualtSetting.Save();

                    // Any exception from the socket request is caught and ignored, including the
                    // case where the main window is not a MainWindow, so the theme change and the
                    // saved settings still stand.
                    try
                    {
                        if ((Application.Current.MainWindow as MainWindow).PELRAVEL_SocketStatus == MainWindow.SocketStatus.Successful)
                        {
                            (Application.Current.MainWindow as MainWindow).PELRAVEL_Socket_SystemTuner_ST_GET_SETTINGS_REQ();
                        }
                    }
                    catch { }
                };
            }
        }
    }
}
