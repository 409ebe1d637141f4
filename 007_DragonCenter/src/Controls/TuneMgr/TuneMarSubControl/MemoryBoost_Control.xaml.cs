/*
 * Stores the memory boost choice. Each click on memoryboost_btn writes its checked state into the
 * MemoryBoost application setting and saves the settings at once.
 */
using Microsoft.Win32;
using System.Drawing.Drawing2D;
using System.Management;
using System.Net.Sockets;
using System.Runtime;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Principal;
using System.Security.RightsManagement;
using System.ServiceProcess;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using Newtonsoft.Json;
using System.Net.NetworkInformation;
using Dragon_Center.Properties;

namespace Dragon_Center.Controls.TuneMgr.TuneMarSubControl
{
    /// <summary>
    /// MemoryBoost_Control.xaml 的互動邏輯
    /// </summary>
    public partial class MemoryBoost_Control : UserControl
    {
        public MemoryBoost_Control()
        {
            if (this.Visibility == Visibility.Collapsed)
                return;
            InitializeComponent();
            // The handler is attached in code after InitializeComponent, because memoryboost_btn
            // exists only once the XAML has loaded.
            memoryboost_btn.Click += Memoryboost_btn_Click;
        }

        private void Memoryboost_btn_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool. Only true counts as on, so an indeterminate (null)
            // state is stored as false.
            if (memoryboost_btn.IsChecked == true)
            {
                Dragon_Center.Properties.Settings.Default.MemoryBoost = true;
                MainWindow.DefualtSetting.Save();
            }
            else
            {
                Dragon_Center.Properties.Settings.Default.MemoryBoost = false;
                MainWindow.DefualtSetting.Save();
            }
        }

    }
}
