/*
 * Drives the upgrade and recovery page, which offers buttons that launch helper programs installed
 * under Program Files, a user manual opener and web links. The constructor runs three of the click
 * handlers with null arguments as a probe. Each one checks whether its program exists and
 * collapses its grid when it does not. The firstLoad flag stops the probe from launching anything.
 * The battery grid is shown or hidden from the BIOS name on MainWindow, and the DataContext is
 * cached on Loaded for the manual fallback.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Dragon_Center.Libraries;
using System.Diagnostics;
using System.Security.Principal;
using System.IO;

namespace Dragon_Center.Controls.UpgrRecov
{
    /// <summary>
    /// Interaction logic for UpgradeRecoveryUserControl.xaml
    /// </summary>
    public partial class UpgradeRecoveryUserControl : UserControl
    {
        /// <summary>
        /// Set in the Loaded handler and null before then. The manual handler checks it to choose
        /// between a product-specific and a generic web page.
        /// </summary>
        private SysInfo m_SysInfo;

        /// <summary>
        /// True only while the constructor probes the handlers. Every launch branch returns early
        /// while it is set, so probing hides missing programs without starting installed ones.
        /// </summary>
        private bool firstLoad = true;
        /// <summary>
        /// Requires Application.Current.MainWindow to be a MainWindow, otherwise the cast used to
        /// read the BIOS name throws.
        /// </summary>
        public UpgradeRecoveryUserControl()
        {
            this.InitializeComponent();
            // Sender and args are null here, and the handlers never read them, so these calls only
            // run the file checks.
            HelpDesk_Btn_Click(null, null);
            btn_launch_burnRecov_Click(null, null);
            Feature_Btn_Click(null, null);
            // Must be cleared after the probes; if it stayed true, later clicks would find the
            // file and return without launching.
            firstLoad = false;

            // 取出BIOS名稱來判斷有沒有battery校正功能
            // 若BIOS名稱內有1T11，則沒有batterty校正功能
            //
            string BIOS_Name = ((MainWindow)Application.Current.MainWindow).Str_BIOS_Name;
            // A null or empty BIOS name also collapses the battery grid, so the battery feature
            // shows only when a name is known and lacks the marker.
            if (!String.IsNullOrEmpty(BIOS_Name))
            {
                if (BIOS_Name.Contains("1T11"))
                {
                    this.BattertGrid.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                this.BattertGrid.Visibility = Visibility.Collapsed;
            }
        }

        #region Event Handler
        private void UC_UpgrRecov_Loaded(object sender, RoutedEventArgs e)
        {
            this.m_SysInfo = (SysInfo)DataContext;
        }
        #endregion

        /// <summary>
        /// Uses Program Files (x86) on a 64-bit OS and Program Files otherwise. For example, on a
        /// 64-bit OS with the file missing, the probe collapses BurnGrid, so the button is never
        /// offered.
        /// </summary>
        private void btn_launch_burnRecov_Click(object sender, RoutedEventArgs e)
        {
            if (Environment.Is64BitOperatingSystem)
            {
                string filePath = FileProcess.CombinePath(
                Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFilesX86),
                "BurnRecovery",
                "BurnRecovery.exe");
                if (File.Exists(filePath))
                {
                    // The file exists, so the grid stays visible; during the constructor probe
                    // nothing is started.
                    if (firstLoad)
                        return;
                    FileProcess.StartExecutionThread(
                        filePath
                    );
                }
                else
                {
                    this.BurnGrid.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                string filePath = FileProcess.CombinePath(
                Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles),
                "BurnRecovery",
                "BurnRecovery.exe");
                if (File.Exists(filePath))
                {
                    if (firstLoad)
                        return;
                    FileProcess.StartExecutionThread(
                        filePath
                    );
                }
                else
                {
                    this.BurnGrid.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Tries a User Manual folder on the desktop, then at the root of C:, then in Documents,
        /// and opens the first one found. Only when all three are missing does it open a web page.
        /// </summary>
        private void btn_open_userManual_Click(object sender, RoutedEventArgs e)
        {
            string fullPath = FileProcess.CombinePath(
                Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop),
                "User Manual");
            if (Directory.Exists(fullPath))
            {
                Process.Start(fullPath);
            }
            else
            {
                if (Directory.Exists(@"C:\User Manual"))
                {
                    Process.Start(@"C:\User Manual");
                }
                else
                {
                    fullPath = FileProcess.CombinePath(
                        Environment.GetFolderPath(System.Environment.SpecialFolder.Personal),
                        "User Manual");
                    if (Directory.Exists(fullPath))
                    {
                        Process.Start(fullPath);
                    }
                    else
                    {
                        // Before Loaded has run, m_SysInfo is null, so the generic support page is
                        // used instead of the search built from MarketingName.
                        if (m_SysInfo != null)
                        {
                            Process.Start("http://www.vendor.example/search/" + m_SysInfo.MarketingName + "/product");
                        }
                        else
                        {
                            Process.Start("http://www.vendor.example/support");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same probe-or-launch pattern as the recovery burner, collapsing HelpGrid
        /// when the executable is missing.
        /// </summary>
        private void HelpDesk_Btn_Click(object sender, RoutedEventArgs e)
        {
            if (Environment.Is64BitOperatingSystem)
            {
                string filePath = FileProcess.CombinePath(
                Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFilesX86),
                @"PELRAVEL\Help Desk",
                "PELRAVEL Help Desk.exe");
                if (File.Exists(filePath))
                {
                    if (firstLoad)
                        return;
                    FileProcess.StartExecutionThread(
                        filePath
                    );
                }
                else
                {
                    this.HelpGrid.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                // The 32-bit path lacks the PELRAVEL parent folder used by the 64-bit path.
                string filePath = FileProcess.CombinePath(
                Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles),
                @"Help Desk",
                "PELRAVEL Help Desk.exe");
                if (File.Exists(filePath))
                {
                    if (firstLoad)
                        return;
                    FileProcess.StartExecutionThread(
                        filePath
                    );
                }
                else
                {
                    this.HelpGrid.Visibility = Visibility.Collapsed;
                }
            }
        }


        private void registration_btn_Click(object sender, RoutedEventArgs e)
        {
            Process.Start("https://register.vendor.example");
        }
        /// <summary>
        /// Always looks under Program Files (x86) and is not probed by the constructor. BattertGrid
        /// is therefore hidden here only after a click finds the file missing, while a present file
        /// is launched because firstLoad is already false.
        /// </summary>
        private void Battery_Btn_Click(object sender, RoutedEventArgs e)
        {
            string filePath = FileProcess.CombinePath(
                Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFilesX86),
                @"PELRAVEL\Dragon Center\Battery Calibration",
                "PELRAVELBatteryCalibration.exe");
            if (File.Exists(filePath))
            {
                if (firstLoad)
                    return;
                FileProcess.StartExecutionThread(
                    filePath
                );
            }
            else
            {
                this.BattertGrid.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Uses Hidden rather than Collapsed, so the grid keeps reserving its layout space.
        /// </summary>
        private void btn_OkRemoveTag_Click(object sender, RoutedEventArgs e)
        {
            this.grid_LayoutRoot_RemoveTag.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Probes for or launches the feature navigator under the Program Files folder that matches
        /// the OS bitness, collapsing FeatureNavigatorGrid when it is absent.
        /// </summary>
        private void Feature_Btn_Click(object sender, RoutedEventArgs e)
        {
            if (Environment.Is64BitOperatingSystem)
            {
                string filePath = FileProcess.CombinePath(
                    Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFilesX86),
                    @"PELRAVEL\PELRAVEL Feature Navigator",
                    "PELRAVEL Feature Navigator.exe");
                if (File.Exists(filePath))
                {
                    if (firstLoad)
                        return;
                    FileProcess.StartExecutionThread(
                        filePath
                    );
                }
                else
                {
                    this.FeatureNavigatorGrid.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                // As with Help Desk, the 32-bit path omits the PELRAVEL parent folder.
                string filePath = FileProcess.CombinePath(
                    Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles),
                    @"PELRAVEL Feature Navigator",
                    "PELRAVEL Feature Navigator.exe");
                if (File.Exists(filePath))
                {
                    if (firstLoad)
                        return;
                    FileProcess.StartExecutionThread(
                        filePath
                    );
                }
                else
                {
                    this.FeatureNavigatorGrid.Visibility = Visibility.Collapsed;
                }
            }
        }
    }
}
