/*
 * A user control with a toggle that sets or clears bit 0 of the memory byte at 0xFC00082C and
 * shows one of three panels. At startup, bit 0 of 0xFC00082C sets the toggle. When the toggle is
 * on, bit 0 of 0xFC00082B chooses between the qcMode and battery panels; when it is off, the
 * dsMode panel is shown. Setting CurrentValue to 0–3 switches panels directly. While the QC_show
 * setting is true, turning the toggle on only opens a QR-code prompt and hooks a main-window
 * checkbox that can turn that setting off.
 */
using System.Windows;
using System.Windows.Controls;
using Dragon_Center.Controls.TuneMgr.SetFunction;
using Dragon_Center.Controls.TuneMgr;
namespace Dragon_Center.Controls.TuneMgr.TuneMarSubControl
{
    /// <summary>
    /// PanelOC_Control.xaml 的互動邏輯
    /// </summary>
    public partial class PanelOC_Control : UserControl
    {
        /// <summary>
        /// The shared TuneMgr instance taken from application resources, used for the support check
        /// and the QR prompt.
        /// </summary>
        private TuneMgr tuneMer;
        private static void OnVerticalChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Get control handle
            PanelOC_Control OCcontrol = (d as PanelOC_Control);
            // Values 0, 1 and 2 each show one panel. Value 3 behaves like turning the toggle off,
            // and any other value leaves the panels unchanged.
            int value = (int)e.NewValue;
            switch (value)
            {
                case 0:
                    {
                        OCcontrol.qcMode_SP.Visibility = Visibility.Visible;
                        OCcontrol.dsMode_SP.Visibility = Visibility.Hidden;
                        OCcontrol.battery_Mode.Visibility = Visibility.Hidden;
                        break;
                    }
                case 1:
                    {
                        OCcontrol.qcMode_SP.Visibility = Visibility.Hidden;
                        OCcontrol.dsMode_SP.Visibility = Visibility.Visible;
                        OCcontrol.battery_Mode.Visibility = Visibility.Hidden;
                        break;
                    }
                case 2:
                    {
                        OCcontrol.qcMode_SP.Visibility = Visibility.Hidden;
                        OCcontrol.dsMode_SP.Visibility = Visibility.Hidden;
                        OCcontrol.battery_Mode.Visibility = Visibility.Visible;
                        break;
                    }

                case 3:

                    // Setting IsChecked in code does not raise Click, so this changes only the
                    // display and not the memory byte.
                    OCcontrol.toggleButton.IsChecked = false;
                    OCcontrol.qcMode_SP.Visibility = Visibility.Hidden;
                    OCcontrol.dsMode_SP.Visibility = Visibility.Visible;
                    OCcontrol.battery_Mode.Visibility = Visibility.Hidden;

                    break;
            }
        }

        /// <summary>
        /// CurrentValue
        /// </summary>
        public static DependencyProperty CurrentValueProperty =
                             DependencyProperty.Register(
                              "CurrentValue",
                              typeof(int),
                              typeof(PanelOC_Control),
                new PropertyMetadata(new PropertyChangedCallback(OnVerticalChanged))
                                            );
        public int CurrentValue
        {
            get   {
                return (int)GetValue(CurrentValueProperty);  }
            set {
                SetValue(CurrentValueProperty, value);  }
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="PanelOC_Control" /> class.
        /// </summary>
        public PanelOC_Control()
        {
            
            tuneMer = Application.Current.FindResource("TuneMgrDataSource") as TuneMgr;

            // Any nonzero value returns before InitializeComponent, leaving the control empty with
            // no handler attached.
            if (tuneMer.IsSupportPanelOC != 0)
            {
                return;
            }
            InitializeComponent();



            // Example: 0x03 at 0xFC00082C checks the toggle, and then 0x02 at 0xFC00082B has bit 0
            // clear, so battery_Mode is shown.
            uint save = WinAndFnChange.PELRAVEL_App_Service_ReadMemory(0xFC00082C);
            if ((save & 0x01) == 0x01)
            {
                toggleButton.IsChecked = true;
                save = WinAndFnChange.PELRAVEL_App_Service_ReadMemory(0xFC00082B);
                if ((save & 0x01) == 0x01)
                {
                    qcMode_SP.Visibility = Visibility.Visible;
                    dsMode_SP.Visibility = Visibility.Hidden;
                    battery_Mode.Visibility = Visibility.Hidden;
                }
                else
                {
                    qcMode_SP.Visibility = Visibility.Hidden;
                    dsMode_SP.Visibility = Visibility.Hidden;
                    battery_Mode.Visibility = Visibility.Visible;
                }
            }
            else
            {

                qcMode_SP.Visibility = Visibility.Hidden;
                dsMode_SP.Visibility = Visibility.Visible;
                battery_Mode.Visibility = Visibility.Hidden;

            }
             

            //註冊toggleButton事件
            toggleButton.Click += new RoutedEventHandler(toggleButton_Click);
        }
        private void toggleButton_Click(object sender, RoutedEventArgs e)
        {
            uint save;
            if (toggleButton.IsChecked == true)
            {
                // While QC_show is true, the memory byte is never written. The toggle is reset and
                // the user gets the QR prompt instead.
                if (Dragon_Center.Properties.Settings.Default.QC_show)
                {
                    tuneMer.QR_Code_Function("MemoryBoost_Open");
                    MainWindow main = (MainWindow)Application.Current.MainWindow;
                    // Removing before adding keeps exactly one subscription, because delegates for
                    // the same target and method compare equal.
                    main.select_CB1.Click -= new RoutedEventHandler(select_CB1_Click);
                    main.select_CB1.Click += new RoutedEventHandler(select_CB1_Click);
                    toggleButton.IsChecked = false;
                    return;
                }
                //確認數值
                save = WinAndFnChange.PELRAVEL_App_Service_ReadMemory(0xFC00082C);
                // Read-modify-write keeps the other bits, so 0x06 becomes 0x07.
                save |= 0x01;
                WinAndFnChange.PELRAVEL_App_Service_WriteMemory(0xFC00082C, save);

                save = WinAndFnChange.PELRAVEL_App_Service_ReadMemory(0xFC00082B);
                if ((save & 0x01) == 0x01)
                {
                    qcMode_SP.Visibility = Visibility.Visible;
                    dsMode_SP.Visibility = Visibility.Hidden;
                    battery_Mode.Visibility = Visibility.Hidden;
                }
                else
                {
                    qcMode_SP.Visibility = Visibility.Hidden;
                    dsMode_SP.Visibility = Visibility.Hidden;
                    battery_Mode.Visibility = Visibility.Visible;
                }
            }
            else
            {
                save = WinAndFnChange.PELRAVEL_App_Service_ReadMemory(0xFC00082C);
                // Clears only bit 0, so 0x07 becomes 0x06.
                save &= ~0x01u;
                WinAndFnChange.PELRAVEL_App_Service_WriteMemory(0xFC00082C, save);

                qcMode_SP.Visibility = Visibility.Hidden;
                dsMode_SP.Visibility = Visibility.Visible;
                battery_Mode.Visibility = Visibility.Hidden;

                save= WinAndFnChange.PELRAVEL_App_Service_ReadMemory(0xFC00082B);
                
            }

        }

        /// <summary>
        /// Only checking the box has an effect: QC_show becomes false and is saved, so the next
        /// time the toggle is turned on it writes memory. Unchecking the box changes nothing.
        /// </summary>
        private void select_CB1_Click(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            if (cb.IsChecked == true)
            {
                Dragon_Center.Properties.Settings.Default.QC_show = false;
                MainWindow.DefualtSetting.Save();
            }
        }
    }
}
