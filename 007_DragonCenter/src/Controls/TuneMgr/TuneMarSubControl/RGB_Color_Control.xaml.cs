/*
 * Keeps a colour theme list and an on/off switch in step with the display's RGB setting. The
 * SelectIndex_Item dependency property drives the list's selection, and each selection change
 * writes the index back to it. When InstantAdjustment is set and the control is visible, a
 * selection is also sent to CDisplaySettings.SetRGB, saved as ColorTheme and followed by a
 * settings request over the socket. Switching off sends SetRGB(0); switching on reapplies the
 * selected index.
 */
using Dragon_Center.ValueConvert;
using GameCenter;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Dragon_Center.Controls.TuneMgr.TuneMarSubControl
{
    /// <summary>
    /// RGB_Color_Control.xaml 的互動邏輯
    /// </summary>
    public partial class RGB_Color_Control : UserControl
    {

        private TuneMgr tuneMer = null;
        /// <summary>
        /// Starts false, and while it stays false clicks and selections change no hardware or
        /// settings; selections still update SelectIndex_Item.
        /// </summary>
        private bool instantAdjustment = false;
        public bool InstantAdjustment
        {
            get { return instantAdjustment;  }
            set { instantAdjustment = value; }
        }


        public static DependencyProperty SelectIndex_ItemProperty =
                                DependencyProperty.Register("SelectIndex_Item", typeof(Int32), typeof(RGB_Color_Control), new PropertyMetadata(OnChanged));

        /// <summary>
        /// Setting SelectedIndex makes the list raise SelectionChanged. When
        /// listbox_tabs_SelectionChanged handles it and writes the same index back, WPF does not
        /// call this callback again, because the value has not changed.
        /// </summary>
        private static void OnChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RGB_Color_Control me = d as RGB_Color_Control;
            int iVal = (int)e.NewValue;
            me.listbox_tabs.SelectedIndex = iVal;

        }

         public int SelectIndex_Item            
        {
            get { return (Int32)this.GetValue(SelectIndex_ItemProperty); }
            set { this.SetValue(SelectIndex_ItemProperty, value); }
        }

        //--------------------------------------------
        public static DependencyProperty ONorOFF_ItemProperty =
                                 DependencyProperty.Register("ONorOFF", typeof(bool), typeof(RGB_Color_Control), new PropertyMetadata(OnOffChanged));
        private static void OnOffChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            
        }

        public bool ONorOFF
        {
            get { return (bool)this.GetValue(ONorOFF_ItemProperty); }
            set { this.SetValue(ONorOFF_ItemProperty, value); }
        }

        public RGB_Color_Control()
        {
            InitializeComponent();
            tuneMer = System.Windows.Application.Current.FindResource("TuneMgrDataSource") as TuneMgr;
            this.toggleBtn_onoff.Click += toggleBtn_onoff_Click;
        }

        private void toggleBtn_onoff_Click(object sender, RoutedEventArgs e)
        {
            // Ignored unless the control is on screen and InstantAdjustment is set.
            if (this.IsVisible && InstantAdjustment)
            {
                bool? onoff = this.toggleBtn_onoff.IsChecked;
                if (onoff == true && onoff != null)
                {
                    Properties.Settings.Default.pelravelRGBOnOff = true;
                   // Reapplies the selected theme through the selection handler, which also saves
                   // ColorTheme and sends the socket request.
                   this.listbox_tabs_SelectionChanged(null,null);

                }
                else
                {
                    Properties.Settings.Default.pelravelRGBOnOff = false;
                    // Off sends index 0 directly and leaves ColorTheme alone, so the list keeps
                    // the chosen theme and the next switch-on reapplies it.
                    CDisplaySettings.SetRGB(0);
                }

                MainWindow.DefualtSetting.Save();
            }
        }

        private void listbox_tabs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        if (this.IsVisible)
        {

              if (InstantAdjustment)
               {
                    // SelectedIndex is -1 when nothing is selected, and that value goes to SetRGB
                    // and ColorTheme unchanged.
                    GameCenter.CDisplaySettings.SetRGB(listbox_tabs.SelectedIndex);
                    Properties.Settings.Default.ColorTheme = (Int32)listbox_tabs.SelectedIndex;
                    MainWindow.DefualtSetting.Save();
                // The request is sent only when the main window reports a successful connection.
                // Any exception is swallowed, so the applied theme and saved setting stay in
                // place.
                try
                {
                    if (((MainWindow)System.Windows.Application.Current.MainWindow).PELRAVEL_SocketStatus == MainWindow.SocketStatus.Successful)
                    {
                        ((MainWindow)System.Windows.Application.Current.MainWindow).PELRAVEL_Socket_SystemTuner_ST_GET_SETTINGS_REQ();
                    }
                }
                catch
                {
                
                }
                }

                // Runs even without InstantAdjustment, so the bound property follows the list
                // whenever the control is visible.
                SelectIndex_Item = (int)listbox_tabs.SelectedIndex;
         }
       }
    }
}
