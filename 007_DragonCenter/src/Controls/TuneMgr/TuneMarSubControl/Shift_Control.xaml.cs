using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;

namespace Dragon_Center.Controls.TuneMgr.TuneMarSubControl
{
    /// <summary>
    /// The shift lists: on mains (listbox_tabs) and, on machines with a battery shift, on battery
    /// (listbox_tabs_DC_Mode). Only the list of the present power line shows; each starts on its
    /// saved shift.
    /// </summary>
    public partial class Shift_Control : UserControl
    {
        private TuneMgr tuneMer;

        public Shift_Control()
        {
            InitializeComponent();
            tuneMer = Application.Current.FindResource("TuneMgrDataSource") as TuneMgr;
            listbox_tabs.SelectedIndex = Properties.Settings.Default.ShiftTypeInAC;
            listbox_tabs_DC_Mode.SelectedIndex = Properties.Settings.Default.DC_ECO_Mode;
            ShowPowerLineList();
            SystemEvents.PowerModeChanged += (s, e) => Dispatcher.Invoke(ShowPowerLineList);
        }

        private void ShowPowerLineList()
        {
            bool onBattery = tuneMer.IsShiftDCMode
                && System.Windows.Forms.SystemInformation.PowerStatus.PowerLineStatus == System.Windows.Forms.PowerLineStatus.Offline;
            listbox_tabs.Visibility = onBattery ? Visibility.Collapsed : Visibility.Visible;
            listbox_tabs_DC_Mode.Visibility = onBattery ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
