/*
 * Lets the user pick an LED setting from a tab list and an on/off toggle. The chosen index is kept
 * in the SelectIndex_Item dependency property, which pushes outside changes back into the list. A
 * user selection or a toggle click writes the index. When InstantAdjustment is on, it also sends
 * the settings request through MainWindow's socket and saves the application settings.
 */
using Microsoft.Win32;
using System;
using System.Drawing.Drawing2D;
using System.Management;
using System.Net.Sockets;
using System.Runtime;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Principal;
using System.Security.RightsManagement;
using System.Security.Cryptography;
using System.ServiceProcess;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using Dragon_Center.Properties;


namespace Dragon_Center.Controls.TuneMgr.TuneMarSubControl
{
    /// <summary>
    /// LED_Control.xaml 的互動邏輯
    /// </summary>
    public partial class LED_Control : UserControl
    {
        /// <summary>
        /// When false, selections only update SelectIndex_Item, and nothing is sent or saved.
        /// </summary>
        private Boolean instantAdjustment = false;


        public static readonly DependencyProperty SelectIndex_ItemProperty =
             DependencyProperty.Register("SelectIndex_Item", typeof(int), typeof(LED_Control), new PropertyMetadata(OnChanged));

        /// <summary>
        /// Runs only when the stored value actually changes. Setting the list to the index it
        /// already holds does not raise SelectionChanged again, so the two-way sync does not loop.
        /// </summary>
        private static void OnChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var c = d as LED_Control;
            var va = (int)e.NewValue;
            c.listbox_tabs.SelectedIndex = va;
        }


        public static readonly DependencyProperty ONorOFF_ItemProperty =
            DependencyProperty.Register("ONorOFF", typeof(bool), typeof(LED_Control), new PropertyMetadata(OnOffChanged));

        private static void OnOffChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

        }


        public Boolean InstantAdjustment
        {
            get { return instantAdjustment; }
            set
            {
                instantAdjustment = value;
            }
        }

        public Int32 SelectIndex_Item
        {
            get { return (int)GetValue(SelectIndex_ItemProperty); }
            set { SetValue(SelectIndex_ItemProperty, value); }
        }

        public bool ONorOFF
        {
            get { return (bool)GetValue(ONorOFF_ItemProperty); }
            set
            {
                SetValue(ONorOFF_ItemProperty, value);
            }
        }
        public LED_Control()
        {
            InitializeComponent();
            // The toggle is kept through its binding, then saved and sent like a new selection.
            toggleBtn_onoff.Click += (sender, e) => listbox_tabs_SelectionChanged(sender, null);
        }

        private void listbox_tabs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected. That case is ignored, so
            // SelectIndex_Item keeps its last valid index.
            if (this.listbox_tabs.SelectedIndex >= 0)
            {
                SelectIndex_Item = this.listbox_tabs.SelectedIndex;
                if (InstantAdjustment)
                {
                    // Any exception from the MainWindow cast, the request or the save is caught
                    // and dropped, so the handler never throws.
                    try
                    {
                        // The request is sent only while the socket status is Successful, but the
                        // settings are saved either way.
                        if (((MainWindow)System.Windows.Application.Current.MainWindow).PELRAVEL_SocketStatus == MainWindow.SocketStatus.Successful)
                            ((MainWindow)System.Windows.Application.Current.MainWindow).PELRAVEL_Socket_SystemTuner_ST_GET_SETTINGS_REQ();
                        MainWindow.DefualtSetting.Save();
                    }
                    catch
                    {

                    }
                }
            }
        }
    }
}
