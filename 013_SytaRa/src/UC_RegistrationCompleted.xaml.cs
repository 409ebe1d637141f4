/*
 * Shows the registration-complete panel. On its first visibility change it fills in the product
 * name from settings and writes three registry values: the reminder is turned off, first launch is
 * over, and today is the last launch date. Its buttons either close or minimize the hosting
 * window, or pass web addresses built from settings values to Process.Start.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using SytaRa.Properties;
using Microsoft.Win32;
using Newtonsoft.Json;
using System.Diagnostics;
using System.Globalization;


namespace SytaRa
{
    public partial class UC_RegistrationCompleted : UserControl
    {

        /// <summary>
        /// The two paths name one key as seen from each process bitness. A 64-bit process names
        /// Wow6432Node itself, which is where Windows redirects a 32-bit process that writes under
        /// HKEY_LOCAL_MACHINE\Software.
        /// </summary>
        private const string strSubKey = "HKEY_LOCAL_MACHINE\\Software\\PELRAVEL Remind Manager";
        private const string strSubKey64 = "HKEY_LOCAL_MACHINE\\Software\\Wow6432Node\\PELRAVEL Remind Manager";
        private const string strRemind7Days = "Remind7DaysLater";
        private const string strLastLaunchDate = "LastLaunchDate";
        private const string strFirstLaunch = "FirstLaunch";


        public UC_RegistrationCompleted()
        {
            InitializeComponent(); 
            this.IsVisibleChanged += new DependencyPropertyChangedEventHandler(UC_RegistrationCompleted_IsVisibleChanged);
        }


        /// <summary>
        /// Registry.SetValue creates the key if it is absent. Writing under HKEY_LOCAL_MACHINE
        /// normally needs elevated rights, and nothing here catches a failed write.
        /// </summary>
        private void SetRegistry()
        {
            string today = "";
            // The en-US culture fixes the Gregorian calendar and Latin digits, so the stored text
            // is always a four-digit year, two-digit month and two-digit day, whatever the user's
            // culture.
            today  = DateTime.Now.ToString("yyyy-MM-dd", new CultureInfo("en-US"));
            if (IntPtr.Size == 8)
            {
                Registry.SetValue(strSubKey64, strRemind7Days, "False", RegistryValueKind.String);
                Registry.SetValue(strSubKey64, strLastLaunchDate, today, RegistryValueKind.String);   // 把今天設冊至Registry表示今天已經launch過一次
                Registry.SetValue(strSubKey64, strFirstLaunch, "False", RegistryValueKind.String);
            }
            else      //32 bits env
            {
                Registry.SetValue(strSubKey, strRemind7Days, "False", RegistryValueKind.String);
                Registry.SetValue(strSubKey, strLastLaunchDate, today, RegistryValueKind.String);   // 把今天設冊至Registry表示今天已經launch過一次
                Registry.SetValue(strSubKey, strFirstLaunch, "False", RegistryValueKind.String);
            }

        }

        private void UC_RegistrationCompleted_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Unsubscribing first makes this body run only once, on the first visibility change,
            // whether that change shows or hides the control.
            this.IsVisibleChanged -= UC_RegistrationCompleted_IsVisibleChanged;
            txt_product_name.Text = Settings.Default.marketing_name;
            SetRegistry();
        }


        private void btn_register_completed_close_Click(object sender, RoutedEventArgs e)
        {
            Window B = Window.GetWindow(this);
            B.Close();
        }

        private void btn_register_completed_mini_Click(object sender, RoutedEventArgs e)
        {
            Window B = Window.GetWindow(this);
            B.WindowState = System.Windows.WindowState.Minimized;
        }

        private void btn_register_complete_not_fill_questionnaire_Click(object sender, RoutedEventArgs e)
        {
            // Declining the questionnaire closes the whole window, the same as the close button.
            Window B = Window.GetWindow(this);
            B.Close();
        }

        private void btn_register_completed_upload_receipt_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process myProcess = new System.Diagnostics.Process();
            // Only the email is escaped; product_sn is appended as it stands. Any failure to start
            // is shown as the full exception text.
            myProcess.StartInfo.FileName = "https://register.vendor.example/page/invoice?email=" + Uri.EscapeDataString(Settings.Default.email) + "&product_sn=" + Settings.Default.product_sn;
            try
            {
                myProcess.Start();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }

        }

        private void btn_register_complete_warranty_extension_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process myProcess = new System.Diagnostics.Process();
            myProcess.StartInfo.FileName = "https://register.vendor.example/page/survey_get_free_3_month_warranty";
            try
            {
                myProcess.Start();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        private void btn_register_complete_fill_questionnaire_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process myProcess = new System.Diagnostics.Process();
            // The barcode setting is appended to the path unescaped.
            myProcess.StartInfo.FileName = "https://register.vendor.example/?ref=page/survey_2016/nb/" + Settings.Default.barcode;
            try
            {
                myProcess.Start();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }
    }
}
