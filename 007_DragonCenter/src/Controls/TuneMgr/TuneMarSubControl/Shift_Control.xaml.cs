using System.Windows;
using System.Windows.Controls;

namespace Dragon_Center.Controls.TuneMgr.TuneMarSubControl
{
    /// <summary>
    /// The shift lists: on machines in battery shift mode (TuneMgr.IsShiftDCMode) the battery list
    /// (listbox_tabs_DC_Mode), on the others the mains list (listbox_tabs); each starts on its
    /// saved shift.
    /// </summary>
    public partial class Shift_Control : UserControl
    {
        public Shift_Control()
        {
            InitializeComponent();
            var tuneMer = Application.Current.FindResource("TuneMgrDataSource") as TuneMgr;
            listbox_tabs.SelectedIndex = Properties.Settings.Default.ShiftTypeInAC;
            listbox_tabs_DC_Mode.SelectedIndex = Properties.Settings.Default.DC_ECO_Mode;
            listbox_tabs.Visibility = tuneMer.IsShiftDCMode ? Visibility.Collapsed : Visibility.Visible;
            listbox_tabs_DC_Mode.Visibility = tuneMer.IsShiftDCMode ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
