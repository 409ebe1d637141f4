/*
 * Asks a local Active X HTTP service whether it is supported while the control is built. If it is,
 * the control shows the disk and USB optimize switches and sends their starting states to the
 * service; if not, that section is collapsed. A USB LED switch is shown only when the shared
 * LedEdit resource reports support for it. Each switch handler stores its state in application
 * settings, applies it, then saves the settings.
 */
using Dragon_Center.Controls.LedEdit.SetFunction;
using GameCenter;
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace Dragon_Center.Controls.TuneMgr.TuneMarSubControl
{
    /// <summary>
    /// ActiveX_Control.xaml 的互動邏輯
    /// </summary>
    public partial class ActiveX_Control : UserControl
    {
        private TuneMgr tuneMer = null;
        private Dragon_Center.Controls.LedEdit.LedEdit m_LedEdit = null;
        public ActiveX_Control()
        {

            // Set only when the Active X branch ran; the USB LED block reads it to decide whether
            // to call InitializeComponent itself.
            bool no_Display_USB_LED = false;

            // The probe is a blocking HTTP request on the constructing thread, so building this
            // control waits until the service replies or the request fails.
            if (check_Can_support_Active_X())
            {
                no_Display_USB_LED = true;

                InitializeComponent();


                tuneMer = System.Windows.Application.Current.FindResource("TuneMgrDataSource") as TuneMgr;

                // This flag on the shared TuneMgr resource is set only after a successful probe.
                tuneMer.IsSupport_X_Booost = true;

                // Calling both handlers directly sends the switches' starting IsChecked values to
                // the service and saves them. The Click handlers are attached afterwards, so this
                // first push needs no click.
                DeskBtn_onoff_Click(null, null);
                toggleBtn_onoff_Click(null, null);

                this.toggleBtn_onoff.Click += toggleBtn_onoff_Click;
                this.DeskBtn_onoff.Click += DeskBtn_onoff_Click;
            }
            else
            {
                InitializeComponent();
                this.XboostGrid.Visibility = Visibility.Collapsed;
            }


            // FindResource throws if no resource has this key, and the as cast yields null for a
            // resource of another type; the next line relies on an LedEdit being found.
            m_LedEdit = System.Windows.Application.Current.FindResource("LedEdit") as Dragon_Center.Controls.LedEdit.LedEdit;

            if (m_LedEdit.SupportUSBLED == System.Windows.Visibility.Visible)
            {
                if (!no_Display_USB_LED)
                {
                    InitializeComponent();
                }
                // Same order as the Active X switches: apply the starting state first, then listen
                // for clicks.
                usbLed_Click(null, null);
                this.usbLed.Click += usbLed_Click;
            }
            else
            {
                this.USBLED_Grid.Visibility = Visibility.Collapsed;
            }
        }


        private void DeskBtn_onoff_Click(object sender, RoutedEventArgs e)
        {
            bool? onoff = this.DeskBtn_onoff.IsChecked;
            // A null (indeterminate) IsChecked takes the off branch, so only an explicit true
            // turns disk optimization on.
            if (onoff == true && onoff != null)
            {
                Dragon_Center.Properties.Settings.Default.ActiveX_DESK = true;
                Active_X_Disk_ONOFF(true);
            }
            else
            {

                Dragon_Center.Properties.Settings.Default.ActiveX_DESK = false;
                Active_X_Disk_ONOFF(false);
            }
            MainWindow.DefualtSetting.Save();
        }

        private void toggleBtn_onoff_Click(object sender, RoutedEventArgs e)
        {
            bool? onoff = this.toggleBtn_onoff.IsChecked;
            if (onoff == true && onoff != null)
            {
                Dragon_Center.Properties.Settings.Default.ActiveX_USB = true;
                Active_X_USB_ONOFF(true);
            }
            else
            {

                Dragon_Center.Properties.Settings.Default.ActiveX_USB = false;
                Active_X_USB_ONOFF(false);
            }

            MainWindow.DefualtSetting.Save();
        }

        /// <summary>
        /// Sends the disk optimize command with argument 1 for on or 0 for off through the main
        /// window's HttpWebCommand; nothing here checks the outcome.
        /// </summary>
        private void Active_X_Disk_ONOFF(bool status)
        {
            string cmd = "http://localhost:5673/activex/disk?set optimize 0";
            if (status)
            {
                cmd = "http://localhost:5673/activex/disk?set optimize 1";
            }
            else
            {
                cmd = "http://localhost:5673/activex/disk?set optimize 0";
            }

            ((MainWindow)System.Windows.Application.Current.MainWindow).HttpWebCommand(cmd);
        }

        /// <summary>
        /// USB counterpart of Active_X_Disk_ONOFF, using the usb endpoint with the same 1 or 0
        /// argument.
        /// </summary>
        private void Active_X_USB_ONOFF(bool status)
        {
            string cmd = "http://localhost:5673/activex/usb?set optimize 0";
            if (status)
            {
                cmd = "http://localhost:5673/activex/usb?set optimize 1";
            }
            else
            {
                cmd = "http://localhost:5673/activex/usb?set optimize 0";
            }
            ((MainWindow)System.Windows.Application.Current.MainWindow).HttpWebCommand(cmd);
        }

        /// <summary>
        /// Returns true only when the help endpoint answers 200 OK and its body lacks the "Not
        /// Supported!" text. Any exception, such as a refused connection when the service is not
        /// running, returns false.
        /// </summary>
        private bool check_Can_support_Active_X()
        {
            String url = "http://localhost:5673/activex/help";
            try
            {
                System.Net.HttpWebRequest request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);
                System.Net.HttpWebResponse response = (System.Net.HttpWebResponse)request.GetResponse();
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    System.IO.Stream streamReceive = response.GetResponseStream();
                    System.IO.StreamReader streamReader = null;

                    // With no charset in the response, StreamReader uses its default UTF-8
                    // decoding. Otherwise the named encoding is used, and an unknown name throws
                    // and ends in the catch.
                    if (response.CharacterSet == null)
                    {
                        streamReader = new System.IO.StreamReader(streamReceive);
                    }
                    else
                    {
                        streamReader = new System.IO.StreamReader(streamReceive, System.Text.Encoding.GetEncoding(response.CharacterSet));
                    }

                    string GetParameter = streamReader.ReadToEnd();
                    response.Close();
                    streamReader.Close();

                    if (GetParameter.Contains("Not Supported!"))
                    {
                        return false;
                    }
                    return true;
                }

            }
            catch
            {
                return false;
            }


            // Reached for a status other than OK that GetResponse did not already turn into an
            // exception.
            return false;

        }
        /// <summary>
        /// Stores the USB LED state both in settings and in the static USB_LED.IsLED_Status, then
        /// saves; a null IsChecked counts as off.
        /// </summary>
        private void usbLed_Click(object sender, RoutedEventArgs e)
        {
            bool? onoff = this.usbLed.IsChecked;
            if (onoff == true && onoff != null)
            {
                Dragon_Center.Properties.Settings.Default.USB_LED = true;
                USB_LED.IsLED_Status = true;
            }
            else
            {

                Dragon_Center.Properties.Settings.Default.USB_LED = false;
                USB_LED.IsLED_Status = false;
            }

            MainWindow.DefualtSetting.Save();
        }
    }
}
