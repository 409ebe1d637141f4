/*
 * Displays an application entry as an icon and a name. Setting APPIconPath turns a file path into
 * an image painted on Game_ICON, APPName and Name_Game write the label text, and IsFocus swaps
 * which of two label blocks is shown. ImageIcon picks a strategy by extension: shortcuts are
 * resolved to their target, executables go through ExtractIcon, and other files go through
 * FileToIconConverter. Icons are turned into images by ChangeIconToImageSource, and if that
 * throws, the shell's associated icon of the original path is used instead.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;

namespace Dragon_Center.Controls.GameOn
{
    /// <summary>
    /// DetailItemUCxaml.xaml 的互動邏輯
    /// </summary>
    public partial class DetailItemUCxaml : UserControl
    {
        #region propertys
        /// <summary>
        /// Changes run OnVerticalChanged, so assigning a path from code or a binding repaints the
        /// icon at once.
        /// </summary>
        public static DependencyProperty APPIconPathProperty =
            DependencyProperty.Register("APPIconPath", typeof(string), typeof(DetailItemUCxaml)
                , new PropertyMetadata(OnVerticalChanged));

        /// <summary>
        /// Backing value for Name_Game only. APPName never updates it, though both write the same
        /// text block, so whichever was set last is what shows.
        /// </summary>
        private string name_Game;

        public string APPIconPath
        {
            get { return (string)GetValue(APPIconPathProperty); }
            set { SetValue(APPIconPathProperty, value); }
        }

        /// <summary>
        /// A null, empty or nonexistent path returns early and leaves the current fill in place
        /// rather than clearing it.
        /// </summary>
        private static void OnVerticalChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DetailItemUCxaml pb = d as DetailItemUCxaml;
            string val = (string)e.NewValue;
            if (!string.IsNullOrEmpty(val))
            {
                if (!System.IO.File.Exists(val))
                {
                    return;
                }

                System.Windows.Media.ImageBrush imageBrush = new System.Windows.Media.ImageBrush();
                imageBrush.ImageSource = pb.ImageIcon(val);
                pb.Game_ICON.Fill = imageBrush;
            }
        }

        public static DependencyProperty APPNameProperty =
           DependencyProperty.Register("APPName", typeof(string), typeof(DetailItemUCxaml)
               , new PropertyMetadata(OnVerChanged));

        public string APPName
        {
            get { return (string)GetValue(APPNameProperty); }
            set { SetValue(APPNameProperty, value); }
        }

        /// <summary>
        /// Writes the new value straight into uxNameTB, so a null value clears the label.
        /// </summary>
        private static void OnVerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DetailItemUCxaml pb = d as DetailItemUCxaml;
            string val = (string)e.NewValue;
            pb.uxNameTB.Text = val;
        }

        public static DependencyProperty IsFocusProperty =
           DependencyProperty.Register("IsFocus", typeof(Visibility), typeof(DetailItemUCxaml)
               , new PropertyMetadata(OnFocusChanged));

        public Visibility IsFocus
        {
            get { return (Visibility)GetValue(IsFocusProperty); }
            set { SetValue(IsFocusProperty, value); }
        }

        /// <summary>
        /// Any value other than Visible, including Hidden, takes the else branch, so the two text
        /// blocks always end up in opposite states.
        /// </summary>
        private static void OnFocusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DetailItemUCxaml pb = d as DetailItemUCxaml;
            Visibility val = (Visibility)e.NewValue;
            if (val == Visibility.Visible)
            {
                pb.uxNameTB.Visibility = Visibility.Collapsed;
                pb.uxNameTB_NotSelect.Visibility = Visibility.Visible;
            }
            else
            {
                pb.uxNameTB.Visibility = Visibility.Visible;
                pb.uxNameTB_NotSelect.Visibility = Visibility.Collapsed;
            }
        }

        public string Name_Game
        {
            get
            {
                return name_Game;
            }

            set
            {
                name_Game = value;
                this.uxNameTB.Text = value;
            }
        }

        #endregion propertys    
        public DetailItemUCxaml()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns null only when the file does not exist. Otherwise the result comes either from
        /// the converter or from converting a System.Drawing.Icon.
        /// </summary>
        public ImageSource ImageIcon(string filePath)
        {
            if (!System.IO.File.Exists(filePath))
            {
                return null;
            }

            System.Windows.Media.ImageSource image_source = null;
            var indexIcon = default(System.Drawing.Icon);
            var splitIcons = default(System.Drawing.Icon);
            bool bisPNG = false;

            // Lowercasing makes the match case-insensitive, so ".EXE" and ".Lnk" take the same
            // branches as their lowercase forms.
            string pathExt = System.IO.Path.GetExtension(filePath).ToLower();
            string filePathTarget = filePath;


            switch (pathExt)
            {
                case ".lnk":
                    try
                    {
                        // Creates the COM object for this class id and casts it to WshShell to
                        // read the shortcut. Any failure in this block keeps the shortcut path
                        // itself.
                        Guid WshShellClass = new Guid("72C24DD5-D70A-438B-8A42-98424B88AFB8");
                        IWshRuntimeLibrary.WshShell shell = (IWshRuntimeLibrary.WshShell)Activator.CreateInstance(Marshal.GetTypeFromCLSID(WshShellClass));
                        IWshRuntimeLibrary.IWshShortcut shCut = (IWshRuntimeLibrary.IWshShortcut)shell.CreateShortcut(filePath);
                        filePathTarget = shCut.TargetPath;
                    }
                    catch
                    {
                        filePathTarget = filePath;
                    }
                    
                    // If the target is missing, splitIcons stays null. The conversion below then
                    // throws, and its catch falls back to the shortcut's own associated icon.
                    if (System.IO.File.Exists(filePathTarget))
                    {
                        ExtractIcon(filePathTarget, indexIcon, ref splitIcons);
                    }
                    break;

                case ".exe":
                    ExtractIcon(filePathTarget, indexIcon, ref splitIcons);
                    break;

                default:
                    // The converter supplies a jumbo-size ImageSource. When it reports
                    // IssmallSize, that image is later replaced by converting the associated icon.
                    // Otherwise bisPNG keeps it and skips the conversion.
                    Converters.FileToIconConverter fileToIconConverter = new Converters.FileToIconConverter();
                    image_source = fileToIconConverter.addToDic(filePathTarget, Converters.FileToIconConverter.IconSize.jumbo);

                    if (fileToIconConverter.IssmallSize)
                        splitIcons = Icon.ExtractAssociatedIcon(filePath);
                    else
                        bisPNG = true;
                    break;
            }

            if (!bisPNG)
            {
                // A throwing conversion is retried once with the associated icon of the original
                // path. An exception from that retry reaches the caller.
                try
                {
                    image_source = ChangeIconToImageSource(splitIcons);
                }
                catch
                {
                    splitIcons = Icon.ExtractAssociatedIcon(filePath);
                    image_source = ChangeIconToImageSource(splitIcons);
                }
                // Releases the icon once its ImageSource has been created.
                splitIcons.Dispose();
            }     
            return image_source;
        }

        private ImageSource ChangeIconToImageSource(System.Drawing.Icon icon)
        {
            // An empty rectangle and empty size options convert the whole icon at its own size.
            ImageSource img = Imaging.CreateBitmapSourceFromHIcon(
               icon.Handle,
               System.Windows.Int32Rect.Empty,
               System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            return img;
        }

        /// <summary>
        /// Sets splitIcons through ref. Any exception from the extractor falls back to the shell's
        /// associated icon for the same file.
        /// </summary>
        private void ExtractIcon(string filePath, System.Drawing.Icon indexIcon, ref System.Drawing.Icon splitIcons)
        {
            try
            {
                using (Libraries.IconExtractor iconExtractor = new Libraries.IconExtractor(filePath))
                {
                    int count = iconExtractor.IconCount;
                    var size = 0;
                    for (int i = 0; i < count; i++)
                    {
                        using (System.Drawing.Icon icon = iconExtractor.GetIcon(i))
                        {
                            var firstSize = icon.Height * icon.Width;
                        }
                    }
                    // The icon at index 0 is the one used, taken while the extractor is still
                    // open. It is split and disposed after the using block ends.
                    indexIcon = iconExtractor.GetIcon(0);
                }
                splitIcons = Libraries.IconExtractor.SplitIcon(indexIcon);
                indexIcon.Dispose();
            }
            catch
            {
                splitIcons = System.Drawing.Icon.ExtractAssociatedIcon(filePath);
            }
        }
    }
}
