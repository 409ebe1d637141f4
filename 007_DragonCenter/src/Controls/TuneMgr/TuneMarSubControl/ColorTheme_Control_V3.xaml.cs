/*
 * A user control with an on/off toggle and a list of color themes. The constructor looks up the
 * shared TuneMgr application resource and wires the toggle's Click handler. When the control is
 * visible and InstantAdjustment is true, switching the toggle on stores TrueColorOnOff and
 * reapplies the selected list index through ColorTheme.SetColorThemeValue. Switching it off only
 * stores the flag. Each path then saves through MainWindow.DefualtSetting.
 */
using Dragon_Center.Controls.TuneMgr.SetFunction;
using System.Windows;
using System.Windows.Controls;

namespace Dragon_Center.Controls.TuneMgr.TuneMarSubControl
{
    /// <summary>
    /// ColorTheme_Control_V3.xaml 的互動邏輯
    /// </summary>
    public partial class ColorTheme_Control_V3 : UserControl
    {
        public static DependencyProperty SelectIndex_ItemProperty = DependencyProperty.Register(nameof(SelectIndex_Item), typeof(int), typeof(ColorTheme_Control_V3), new PropertyMetadata(OnChanged));

        public static DependencyProperty ONorOFF_ItemProperty = DependencyProperty.Register(nameof(ONorOFF), typeof(bool), typeof(ColorTheme_Control_V3), new PropertyMetadata(OnChanged));
        TuneMgr tuneMer;
        private bool instantAdjustment = false;
        static void OnChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

        }

        /// <summary>
        /// InstantAdjustment defaults to false, which keeps both handlers inert until an owner
        /// enables it.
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



        public ColorTheme_Control_V3()
        {
            InitializeComponent();
            // FindResource throws if the key is missing; the as cast leaves null if the resource
            // is not a TuneMgr.
            tuneMer = Application.Current.FindResource("TuneMgrDataSource") as TuneMgr;
            toggleBtn_onoff.Click += toggleBtn_onoff_Click;
        }



        private void toggleBtn_onoff_Click(object sender, RoutedEventArgs e)
        {
            if (IsVisible && InstantAdjustment)
            {
                if (toggleBtn_onoff.IsChecked == true)
                {
                    Properties.Settings.Default.TrueColorOnOff = true;
                    // Passing null arguments is acceptable because the selection handler reads
                    // only listbox_tabs and the toggle, not its parameters.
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
                // A theme is applied only while the toggle is checked. A selection change made
                // while the toggle is off is neither applied nor saved here, and the index is
                // never written to a settings field.
                if (toggleBtn_onoff.IsChecked == true)
                {
                    ColorTheme.SetColorThemeValue(listbox_tabs.SelectedIndex);
                    MainWindow.DefualtSetting.Save();
                };
            }
        }
    }
}
