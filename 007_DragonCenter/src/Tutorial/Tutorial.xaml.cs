/*
 * Hosts the tutorial overlay and decides, when the user leaves it, whether it shows again and
 * which main-window page opens. goMainWindow checks the page buttons of whichever grid is visible;
 * only if every one has a Tag is the tutorial marked as seen in settings and the registry. It then
 * counts leading enabled buttons to pick a main-window page index and hides itself. The two button
 * handlers differ only in forcing the first page.
 */
using System;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Controls;

namespace Dragon_Center.Tutorial
{
    /// <summary>
    /// Tutorial.xaml 的互動邏輯
    /// </summary>
    public partial class Tutorial : UserControl
    {

        public Tutorial()
        {
            InitializeComponent();
        }

        void goMainWindow(bool isGoFisrtPage = false)
        {
            // A button whose Tag is null counts as a page not yet visited; one such button is
            // enough to keep the tutorial showing next time.
            bool isAllPageOpen = true;
            if (uxLED_Control_Grid.IsVisible)
            {
                foreach (Button btn in ShowCurrentPage_Copy.Children)
                {
                    if (btn.Tag == null)
                    {
                        isAllPageOpen = false;
                        break;
                    }
                }
            }
            else 
            {
                foreach (Button btn in ShowCurrentPage.Children)
                {
                    if (btn.Tag == null)
                    {
                        isAllPageOpen = false;
                        break;
                    }
                }
            }

            Properties.Settings.Default.IsShowTutorial = !isAllPageOpen;
            if (!Properties.Settings.Default.IsShowTutorial)
            {
                Microsoft.Win32.Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\Dragon Center", 
                    "IsShowTutorial", 1, Microsoft.Win32.RegistryValueKind.String);
            }
            MainWindow.DefualtSetting.Save();


            int index = 0;
            if (!isGoFisrtPage)
            {
                foreach (Button btn in ShowCurrentPage.Children)
                {
                    if (!btn.IsEnabled) break;
                    index++;
                }

                // Example: three enabled buttons before the first disabled one give 2; with the
                // LED grid hidden and index above 1 it becomes 3. No enabled buttons give -1,
                // clamped to 0 below.
                index--;
                if (!uxLED_Control_Grid.IsVisible && index > 1) index++;
            }
            if (index < 0) index = 0;
            (Application.Current.MainWindow as MainWindow).Page_index = index;

            this.Visibility = Visibility.Hidden;
        }

        private void GoMainWindow(object sender, RoutedEventArgs e)
        {
            goMainWindow();
        }

        private void GetStart(object sender, RoutedEventArgs e)
        {
            goMainWindow(true);
        }

        // Minimises the main window, as its own minimise button does.
        private void btn_settings_Click(object sender, RoutedEventArgs e)
        {
            (Application.Current.MainWindow as MainWindow).btn_settings_Click(sender, e);
        }

        /// <summary>
        /// Keeps the two grids exclusive: the main control grid is hidden while the LED control
        /// grid is visible and shown otherwise.
        /// </summary>
        private void uxLED_Control_Grid_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (uxLED_Control_Grid.Visibility == Visibility.Visible)
            {
                ux_Main_Control_Grid.Visibility = Visibility.Hidden;
            }
            else
            {
                ux_Main_Control_Grid.Visibility = Visibility.Visible;

            }
        }
    }
}
