using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Threading;

namespace SytaRa
{
    public partial class UC_RegisterationCompletePopUp : UserControl
    {
        Timer WorkTimer;   //Timer

        public UC_RegisterationCompletePopUp()
        {
            InitializeComponent();
            this.IsVisibleChanged += new DependencyPropertyChangedEventHandler(UC_RegisterationCompletePopUp_IsVisibleChanged);
            this.MouseLeftButtonDown += new MouseButtonEventHandler(UC_RegisterationCompletePopUp_MouseLeftButtonDown);
        }    

        private void UC_RegisterationCompletePopUp_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (this.Visibility == Visibility.Visible)
            {
                // Same hand-off as the timer path. A click skips the 3 s wait, and the handler is
                // dropped first so hiding does not start a timer.
                this.IsVisibleChanged -= UC_RegisterationCompletePopUp_IsVisibleChanged;
                WorkTimer?.Dispose();
                this.Visibility = System.Windows.Visibility.Hidden;
                Window B = Window.GetWindow(this);
                UserControl UcReg = (UserControl)B.FindName("uc_mainwindow_register_completed");
                UcReg.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// 當畫面可見時自動3秒隱藏
        /// 參考網址
        /// http://msdn.microsoft.com/zh-tw/library/windows/desktop/dn483040.aspx
        /// http://wpf-tutorial.com/misc/timers/
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UC_RegisterationCompletePopUp_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
                // Each IsVisibleChanged, whether showing or hiding, starts a new timer firing
                // after 3000 ms and then every 3000 ms. Threading.Timer calls back on a pool
                // thread, so the work goes through the Dispatcher before touching the control.
                // The previous timer is disposed first, so only the newest one runs.
                WorkTimer?.Dispose();
                WorkTimer = new Timer(delegate
                {
                    this.Dispatcher.Invoke(new Action(() =>{
                    if (this.Visibility == Visibility.Visible)
                    {
                        // Unsubscribing before hiding stops the Hidden change from starting yet
                        // another timer.
                        this.IsVisibleChanged -= UC_RegisterationCompletePopUp_IsVisibleChanged;
                        this.Visibility = System.Windows.Visibility.Hidden;
                        Window B = Window.GetWindow(this);
                        UserControl UcReg = (UserControl)B.FindName("uc_mainwindow_register_completed");
                        if (UcReg.Visibility == System.Windows.Visibility.Hidden)
                            UcReg.Visibility = System.Windows.Visibility.Visible;
                        // Stops further callbacks, but this is reached only when the popup was
                        // still visible at that tick.
                        WorkTimer.Change(-1, -1);      //close worktimer                      
                    }                    
                    }));
                }, null, TimeSpan.FromMilliseconds(3000), TimeSpan.FromMilliseconds(3000));
            
        }
    }
}
