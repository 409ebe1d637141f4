/*
 * Shows a warning panel that lets the user either go back, by hiding this control, or close the
 * hosting window after writing reminder values to the registry. The checkbox decides whether
 * Remind7DaysLater is stored as True or False. In both cases today's date goes to LastLaunchDate
 * and FirstLaunch is set to False. The process bitness is read once in the constructor, and it
 * picks which key path is written.
 */
using System;
using System.Windows.Controls.Primitives;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using System.Security.Principal;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Reflection.Emit;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Win32.SafeHandles;
using System.Windows.Threading;
using System.Net.NetworkInformation;
using SytaRa.Properties;
using System.Globalization;
using System.IO.MemoryMappedFiles;
using System.Security;
namespace SytaRa
{
    public partial class UC_StopRegisterWarning : UserControl
    {
        /// <summary>
        /// Cached once by the constructor; it is true in a 64-bit process, where pointers are 8
        /// bytes.
        /// </summary>
        bool bIs64Bit = false;
     
        public UC_StopRegisterWarning()
        {
            InitializeComponent();
            checkbox_stop_register_warning.Click += new RoutedEventHandler(checkbox_stop_register_warning_Click);

            try
            {

                // A lowercased tag starting with tr, such as tr-TR, hides the fourth benefit. Any
                // failure here is swallowed so the control still loads.
                string languageForThis = System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag;
                string localecheck = languageForThis.ToLower();
                //隱藏第四個Benefit
                if (localecheck.StartsWith("tr"))
                {
                    Benefit4.Visibility = System.Windows.Visibility.Hidden;
                }          
            }
            catch
            {

            }

            bIs64Bit = Is64Bit();
        }

        private void checkbox_stop_register_warning_Click(object sender, RoutedEventArgs e)
        {

        }


        /// <summary>
        /// IntPtr.Size is 8 in a 64-bit process and 4 in a 32-bit one, so this reflects the
        /// process, not the operating system.
        /// </summary>
        private bool Is64Bit()
        {
            if (IntPtr.Size == 8)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Hides only this control, leaving the window open and the registry untouched.
        /// </summary>
        private void btn_uc_stop_register_warning_keep_login_Click(object sender, RoutedEventArgs e)
        {
            this.Visibility = System.Windows.Visibility.Hidden;
        }


        private void btn_uc_stop_register_warning_close_Click(object sender, RoutedEventArgs e)
        {
            // Gregorian year-month-day with Latin digits regardless of user culture, matching the
            // format written by the registration-complete panel.
            string today = "";
            today = DateTime.Now.ToString("yyyy-MM-dd", new CultureInfo("en-US"));
            // IsChecked is nullable: only an explicit unchecked state takes this branch, so an
            // indeterminate checkbox is treated like checked and writes True.
            if (this.checkbox_stop_register_warning.IsChecked == false)
            {
                if (bIs64Bit)
                {
                    // A 64-bit process writes under Wow6432Node explicitly, reaching the same
                    // 32-bit view that a 32-bit process is redirected to.
                    Registry.SetValue("HKEY_LOCAL_MACHINE\\Software\\Wow6432Node\\PELRAVEL Remind Manager", "Remind7DaysLater", "False", RegistryValueKind.String);
                    Registry.SetValue("HKEY_LOCAL_MACHINE\\Software\\Wow6432Node\\PELRAVEL Remind Manager", "LastLaunchDate", today, RegistryValueKind.String);   // 把今天設冊至Registry表示今天已經launch過請
                    Registry.SetValue("HKEY_LOCAL_MACHINE\\Software\\Wow6432Node\\PELRAVEL Remind Manager", "FirstLaunch", "False", RegistryValueKind.String);
                }
                else      //32 bits env
                {
                    Registry.SetValue("HKEY_LOCAL_MACHINE\\Software\\PELRAVEL Remind Manager", "Remind7DaysLater", "False", RegistryValueKind.String);
                    Registry.SetValue("HKEY_LOCAL_MACHINE\\Software\\PELRAVEL Remind Manager", "LastLaunchDate", today, RegistryValueKind.String);   // 把今天設冊至Registry表示今天已經launch過一次
                    Registry.SetValue("HKEY_LOCAL_MACHINE\\Software\\PELRAVEL Remind Manager", "FirstLaunch", "False", RegistryValueKind.String);
                }
            }
            else    //7 days latter remind again
            {
                if (bIs64Bit)
                {
                    Registry.SetValue("HKEY_LOCAL_MACHINE\\Software\\Wow6432Node\\PELRAVEL Remind Manager", "Remind7DaysLater", "True", RegistryValueKind.String);
                    Registry.SetValue("HKEY_LOCAL_MACHINE\\Software\\Wow6432Node\\PELRAVEL Remind Manager", "LastLaunchDate", today, RegistryValueKind.String);   // 把今天設冊至Registry表示今天已經launch過一次
                    Registry.SetValue("HKEY_LOCAL_MACHINE\\Software\\Wow6432Node\\PELRAVEL Remind Manager", "FirstLaunch", "False", RegistryValueKind.String);
                }
                else      //32 bits env
                {
                    Registry.SetValue("HKEY_LOCAL_MACHINE\\Software\\PELRAVEL Remind Manager", "Remind7DaysLater", "True", RegistryValueKind.String);
                    Registry.SetValue("HKEY_LOCAL_MACHINE\\Software\\PELRAVEL Remind Manager", "LastLaunchDate", today, RegistryValueKind.String);   // 把今天設冊至Registry表示今天已經launch過一次
                    Registry.SetValue("HKEY_LOCAL_MACHINE\\Software\\PELRAVEL Remind Manager", "FirstLaunch", "False", RegistryValueKind.String);
                }
            }

            // The window closes only after the registry writes succeed; a write that throws leaves
            // it open.
            Window B = Window.GetWindow(this);
            B.Close();

        }

        private void btn_uc_stop_register_warning_close_to_keep_login_Click(object sender, RoutedEventArgs e)
        {
            this.Visibility = System.Windows.Visibility.Hidden;
        }

    }
}
