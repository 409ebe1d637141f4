/*
 * Keeps a list of profiles in step with the SelectIndex_Item property and, when instant adjustment
 * is on, applies the chosen profile at once. A change to SelectIndex_Item moves the list's
 * selection, and a selection made in the list writes back to the property. The on/off toggle
 * stores its state in the application settings and, when switched on, reapplies the current
 * selection through the same handler the list uses. Nothing is applied or saved unless the control
 * is visible and InstantAdjustment is true.
 */
using Dragon_Center.Controls.TuneMgr;
using System.Windows;
using System.Windows.Controls;

namespace Dragon_Center.Controls.TuneMgr.TuneMarSubControl
{
    /// <summary>
    /// Interaction logic for Nahimic2.xaml
    /// </summary>
    public partial class Nahimic2 : UserControl
    {
        /// <summary>
        /// Changes push the new index into the list; WPF calls this only when the value actually
        /// differs, so the write-back in the selection handler does not loop.
        /// </summary>
        public static DependencyProperty SelectIndex_ItemProperty = DependencyProperty.Register("SelectIndex_Item", typeof(int), typeof(Nahimic2), new PropertyMetadata(new PropertyChangedCallback(OnChanged)));


        private static void OnChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Nahimic2 NahimicUI = d as Nahimic2;
            var _NewValue = (int)e.NewValue;
            NahimicUI.listbox_tabs.SelectedIndex = _NewValue;
        }



        public int SelectIndex_Item
        {
            get { return (int)GetValue(SelectIndex_ItemProperty); }
            set { SetValue(SelectIndex_ItemProperty, value); }
        }




        public static DependencyProperty ONorOFF_ItemProperty = DependencyProperty.Register("ONorOFF", typeof(bool), typeof(Nahimic2), new PropertyMetadata(new PropertyChangedCallback(OnOffChanged)));


        private static void OnOffChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }



        public bool ONorOFF
        {
            get { return (bool)GetValue(ONorOFF_ItemProperty); }
            set { SetValue(ONorOFF_ItemProperty, value); }
        }


        private TuneMgr tuneMer;
        private bool instantAdjustment = false;
        /// <summary>
        /// 立即變更
        /// </summary>
        public bool InstantAdjustment { get => this.instantAdjustment; set => this.instantAdjustment = value; }

        public Nahimic2()
        {
            InitializeComponent();
            // Shared instance from the application's resources; later profile changes go through
            // its Nahimic3_Setting.
            this.tuneMer = Application.Current.FindResource("TuneMgrDataSource") as TuneMgr;

            toggleBtn_onoff.Click += toggleBtn_onoff_Click;
        }

        private void toggleBtn_onoff_Click(object sender, RoutedEventArgs e)
        {
            // Clicks while the control is hidden or instant adjustment is off change only the
            // button, not the saved setting.
            if (this.IsVisible && this.InstantAdjustment)
            {
                if (toggleBtn_onoff.IsChecked ?? false)
                {
                    Dragon_Center.Properties.Settings.Default.NahimicOnOff = true;
                    // Passing nulls works because the handler ignores its arguments; this
                    // reapplies the selected profile now that the toggle is on.
                    this.listbox_tabs_SelectionChanged(null, null);
                }
                else
                {

                    Dragon_Center.Properties.Settings.Default.NahimicOnOff = false;
                }
                // Saved after either branch, so both switching on and switching off are written
                // out.
                MainWindow.DefualtSetting.Save();
            }
        }
        private void listbox_tabs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.IsVisible)
            {
                if (this.InstantAdjustment)
                {
                    if (toggleBtn_onoff.IsChecked ?? false)
                    {
                        // The profile index is the list position, so reordering the XAML entries
                        // changes which profile each one applies.
                        tuneMer.Nahimic3_Setting.SetProfile(listbox_tabs.SelectedIndex);
                        // Settings are requested only after the socket has reported success. Any
                        // exception, such as the main window not being a MainWindow, is swallowed,
                        // so the index is still stored below.
                        try
                        {
                            //是否成功初始化
                            if (((MainWindow)Application.Current.MainWindow).PELRAVEL_SocketStatus == MainWindow.SocketStatus.Successful)
                            {
                                ((MainWindow)Application.Current.MainWindow).PELRAVEL_Socket_SystemTuner_ST_GET_SETTINGS_REQ();
                            }
                        }
                        catch
                        {
                        }
                    }

                }
                // Runs whenever the control is visible, even with instant adjustment off or the
                // toggle unchecked, so the bound property still follows the selection.
                SelectIndex_Item = listbox_tabs.SelectedIndex;
            }
        }
    }
}
