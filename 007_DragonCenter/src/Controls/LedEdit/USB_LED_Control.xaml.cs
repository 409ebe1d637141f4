/*
 * Drives a USB LED from a settings page: one list picks the mode, and two other lists each store a
 * level. Each choice is saved in Settings.Default at once, then pushed to static USB_LED
 * properties, the mode into IsLED_Light and a level into IsLED_Status_2. The saved levels sit in
 * the Tags of LightCB and HalfLight_CB, which the handlers read.
 */
using Dragon_Center.Controls.LedEdit.SetFunction;
using Dragon_Center.Properties;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;

using static Dragon_Center.MainWindow;
using System.Windows.Media.Animation;

namespace Dragon_Center.Controls.LedEdit
{
    /// <summary>
    /// USB_LED_Control.xaml 的互動邏輯
    /// </summary>
    public partial class USB_LED_Control : UserControl
    {
        LedEdit m_LedEdit;
        public USB_LED_Control()
        {
            m_LedEdit = App.Current.FindResource("LedEdit") as LedEdit;
            // Any nonzero value hides the control and returns before InitializeComponent, so no
            // child controls exist and no handlers, including the power event, are attached.
            if (m_LedEdit.SupportUSBLED_2 != 0)
            {
                this.Visibility = Visibility.Collapsed;
                return;
            }

            InitializeComponent();
            listbox_tabs.SelectedIndex = Settings.Default.Usb_LED_2_Mode;
            LightCB.Tag = Settings.Default.Usb_LED_2_All_right;
            HalfLight_CB.Tag = Settings.Default.Usb_LED_2_half_right;

            // Attaching the handler after SelectedIndex is restored keeps the restore from saving
            // or writing. The direct call with null arguments then applies the restored mode once;
            // the handler ignores its arguments.
            listbox_tabs.SelectionChanged += listbox_tabs_SelectionChanged;
            listbox_tabs_SelectionChanged(null, null);
            SystemEvents.PowerModeChanged += SystemEvents_PowerModeChanged;
        }

        private void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            // After sleep the last pattern written is written again.
            if (e.Mode == PowerModes.Resume)
                USB_LED.ResumeS3();
        }

        private void toggleBtn_onoff_Click(object sender, RoutedEventArgs e)
        {
            DefualtSetting.Save();
        }

        private void listbox_tabs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Settings.Default.Usb_LED_2_Mode = listbox_tabs.SelectedIndex;
            DefualtSetting.Save();

            // This is set for any index, including -1 when nothing is selected; the switch then
            // writes no level.
            USB_LED.IsLED_Light = listbox_tabs.SelectedIndex;

            switch (listbox_tabs.SelectedIndex)
            {
                case 0:
                    USB_LED.IsLED_Status_2 = int.Parse(LightCB.Tag.ToString());
                    break;
                case 1:
                    USB_LED.IsLED_Status_2 = int.Parse(HalfLight_CB.Tag.ToString());
                    break;
                // Index 2 uses the same level as index 1.
                case 2:
                    USB_LED.IsLED_Status_2 = int.Parse(HalfLight_CB.Tag.ToString());
                    break;
            }
        }

        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox lb = sender as ListBox;
            Settings.Default.Usb_LED_2_All_right = lb.SelectedIndex;
            DefualtSetting.Save();

            // Only the list of the current mode writes the pattern; both fire when the page is first shown.
            if (listbox_tabs.SelectedIndex == 0)
                USB_LED.IsLED_Status_2 = int.Parse(LightCB.Tag.ToString());
        }

        private void ListBox_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            ListBox lb = sender as ListBox;
            Settings.Default.Usb_LED_2_half_right = lb.SelectedIndex;
            DefualtSetting.Save();

            // Only index 1 writes from here, though index 2 also uses this level in the mode
            // handler.
            if (listbox_tabs.SelectedIndex == 1)
                USB_LED.IsLED_Status_2 = int.Parse(HalfLight_CB.Tag.ToString());
        }
    }
}
