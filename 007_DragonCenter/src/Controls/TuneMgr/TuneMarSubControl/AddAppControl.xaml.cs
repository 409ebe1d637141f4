/*
 * User control that lets the user pick a program, shortcut or other file and shows that file's
 * icon in place of a placeholder button. The APPIconPath dependency property drives the display.
 * Its change callback calls ImageIcon to build the image, or returns to the button when the path
 * is empty or the file is missing. ImageIcon resolves shortcuts to their targets, gets
 * executables' icons through IconExtractor and asks FileToIconConverter for other files, falling
 * back to the Windows associated icon. Picking or removing a file sets IsSaveBtn and
 * IsCanEnableBtn on the shared TuneMgr resource.
 */
using Dragon_Center.Libraries;
using Dragon_Center.Properties;
using IWshRuntimeLibrary;
using Microsoft.Win32;
using System;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Dragon_Center.Converters;

namespace Dragon_Center.Controls.TuneMgr.TuneMarSubControl
{
    /// <summary>
    /// AddAppControl.xaml 的互動邏輯
    /// </summary>
    public partial class AddAppControl : UserControl
    {
        /// <summary>
        /// Every change of the value, including clearing it to an empty string, runs
        /// OnVerticalChanged.
        /// </summary>
        public static DependencyProperty APPIconPathProperty = DependencyProperty.Register("APPIconPath", typeof(string), typeof(AddAppControl), 
            new PropertyMetadata(OnVerticalChanged));
        static void OnVerticalChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AddAppControl currentX = d as AddAppControl;
            ImageBrush brush = new ImageBrush();
            string v_filePath = (string)e.NewValue;

            // Empty path or missing file: show the placeholder button and drop any previous icon.
            if (string.IsNullOrEmpty(v_filePath) || !System.IO.File.Exists(v_filePath))
            {
                currentX.APP_Icon_Grid.Visibility = Visibility.Collapsed;
                currentX.nomal_Btn.Visibility = Visibility.Visible;
                currentX.AppIcon_Image.Fill = null;
                return;
            }

            currentX.APP_Icon_Grid.Visibility = Visibility.Visible;
            currentX.nomal_Btn.Visibility = Visibility.Collapsed;
            // ImageIcon can return null. The icon grid is then shown with a brush that has no
            // image.
            brush.ImageSource = currentX.ImageIcon(v_filePath);
            currentX.AppIcon_Image.Fill = brush;
        }
        /// <summary>
        /// exe iocn路徑
        /// </summary>
        public string APPIconPath
        {
            get { return (string)GetValue(APPIconPathProperty); }
            set { SetValue(APPIconPathProperty, value); }
        }

        TuneMgr tuneMer;

        public AddAppControl()
        {
            InitializeComponent();
            // Shared TuneMgr instance from the application resources. The click handlers set its
            // save and enable flags.
            tuneMer = Application.Current.FindResource("TuneMgrDataSource") as TuneMgr;
        }
        /// <summary>
        /// Takes the first icon of filePath, passes it through IconExtractor.SplitIcon into
        /// splitIcons, and disposes the intermediate icon. indexIcon is a by-value parameter, so
        /// the caller's variable stays null. Any failure falls back to the associated icon.
        /// </summary>
        private void ExtractIcon(string filePath, Icon indexIcon, ref Icon splitIcons)
        {
            try
            {
                using (var v_iconxt = new IconExtractor(filePath))
                {
                    indexIcon = v_iconxt.GetIcon(0);
                }
                splitIcons = IconExtractor.SplitIcon(indexIcon);
                indexIcon.Dispose();
            }
            catch
            {
                splitIcons = Icon.ExtractAssociatedIcon(filePath);
            }
        }
        public System.Windows.Media.ImageSource ImageIcon(string filePath)
        {
            if (!System.IO.File.Exists(filePath))
            {
                return null;
            }

            System.Windows.Media.ImageSource source = null;
            Icon indexIcon = null;
            Icon splitIcons = null;
            bool v_canLoad = false;
            // The extension is lower-cased so that .LNK and .EXE also match the cases below.
            string v_fileType = System.IO.Path.GetExtension(filePath).ToLower();
            string v_targetPath = filePath;

            switch (v_fileType)
            {
                // Shortcut: use its target path. If the target is missing, splitIcons stays null
                // and the conversion below throws on icon.Handle. The catch there then loads the
                // shortcut file's own associated icon.
                case ".lnk":
                    {
                        try
                        {
                            WshShell shell = new WshShell();
                            IWshShortcut shortcut = (IWshShortcut)shell.CreateShortcut(filePath);
                            v_targetPath = shortcut.TargetPath;
                        }
                        catch //當從桌面取得執行檔時會失敗
                        {
                            v_targetPath = filePath;
                        }
                    }
                    if (!System.IO.File.Exists(v_targetPath))
                    {
                        break;
                    }

                    ExtractIcon(v_targetPath, indexIcon, ref splitIcons);
                    break;
                case ".exe":
                    ExtractIcon(v_targetPath, indexIcon, ref splitIcons);
                    break;
                // Other files: take the jumbo image from FileToIconConverter and keep it only when
                // IssmallSize is false. Otherwise the associated icon is converted below instead.
                default:
                    FileToIconConverter v_IconConverter = new FileToIconConverter();
                    source = v_IconConverter.addToDic(v_targetPath, FileToIconConverter.IconSize.jumbo);
                    if (!v_IconConverter.IssmallSize)
                    {
                        v_canLoad = true;
                    }
                    else
                    {
                        splitIcons = Icon.ExtractAssociatedIcon(filePath);
                    }
                    break;
            }

            // Only the converter path can skip this step; the shortcut and executable paths always
            // convert here.
            if (!v_canLoad)
            {
                try
                {
                    source = ChangeIconToImageSource(splitIcons);
                }
                catch
                {
                    // If the icon conversion failed, attempt to retrieve the associated icon.
                    splitIcons = Icon.ExtractAssociatedIcon(filePath);
                    source = ChangeIconToImageSource(splitIcons);
                }
            }

            splitIcons?.Dispose();
            return source;
        }

        /// <summary>
        /// Converts the whole icon (an empty rectangle means no crop) at its own size. A null icon
        /// throws, and ImageIcon's catch relies on that.
        /// </summary>
        private ImageSource ChangeIconToImageSource(Icon icon)
        {
            ImageSource v_result = System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(
            icon.Handle,
            System.Windows.Int32Rect.Empty,
            System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions()
            );
            return v_result;
        }

        private void nomal_Btn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                OpenFileDialog v_fileDialog = new OpenFileDialog();
                // The dialog opens in the all-users Start Menu Programs folder. With
                // DereferenceLinks false, a chosen shortcut returns its own path, which ImageIcon
                // then resolves.
                v_fileDialog.InitialDirectory = Environment.GetEnvironmentVariable("ProgramData") + "\\Microsoft\\Windows\\Start Menu\\Programs";
                v_fileDialog.Multiselect = false;
                v_fileDialog.DereferenceLinks = false;
                bool? b_Result = v_fileDialog.ShowDialog();
                string v_Path = "";
                if (b_Result == true)
                {
                    v_Path = v_fileDialog.FileName;
                    if (!string.IsNullOrWhiteSpace(v_Path))
                    {
                        // Setting the property shows the icon through the change callback; the
                        // flags then mark the change for saving.
                        APPIconPath = v_Path;
                        tuneMer.IsSaveBtn = true;
                        tuneMer.IsCanEnableBtn = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Helpers.Log(ex.Message);
            }
        }

        private void App_Icon_Btn_Click(object sender, RoutedEventArgs e)
        {

        }

        private void menuItem_remove_Click(object sender, RoutedEventArgs e)
        {
            // Clearing the path makes the change callback bring back the placeholder button.
            APPIconPath = "";
            tuneMer.IsSaveBtn = true;
            tuneMer.IsCanEnableBtn = true;
        }
    }
}
