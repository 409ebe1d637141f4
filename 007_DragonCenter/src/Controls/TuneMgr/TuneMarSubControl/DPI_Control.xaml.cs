/*
 * Fills a list of scaling-percentage choices for the display and records which ones apply. The
 * host should set DPI_Windows_Widtht before DPI_Windows_Height, because only a height change does
 * any work and it reads the width. The height setter turns that width into physical pixels using
 * the current scaling from DPISettings. The result decides which five entries are dropped, which
 * entry is selected, the value in App.Dpi_Bast_Value and the picture's top margin. The kept
 * percentages are also joined into App.Dpi_All_Value, and dropped entries are restored from a copy
 * taken in the constructor before each rebuild.
 */
using Dragon_Center.Controls.TuneMgr.SetFunction;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Dragon_Center.Controls.TuneMgr.TuneMarSubControl
{
    /// <summary>
    /// Interaction logic for DPI_Control.xaml
    /// </summary>
    public partial class DPI_Control : UserControl
    {
        /// <summary>
        /// Current system scaling as a percentage, refreshed on every accepted height change and
        /// compared with each entry's Tag.
        /// </summary>
        int nowDPI;
        /// <summary>
        /// Picture whose top margin moves with the chosen width range; set from the named element
        /// in the constructor and again when it loads.
        /// </summary>
        Image DPI_image;
        /// <summary>
        /// A height change is what rebuilds the list: the callback forwards the value to SrcHeight,
        /// whose setter does all the work.
        /// </summary>
        public static DependencyProperty DPI_Windows_Height_Property = DependencyProperty.Register("DPI_Windows_Height", typeof(double), typeof(DPI_Control), new PropertyMetadata(new PropertyChangedCallback(OnChanged)));


        private static void OnChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DPI_Control DPI_UI = d as DPI_Control;
            var _NewValue = (double)e.NewValue;
            DPI_UI.SrcHeight = _NewValue;
        }



        public double DPI_Windows_Height
        {
            get { return (double)GetValue(DPI_Windows_Height_Property); }
            set { SetValue(DPI_Windows_Height_Property, value); }
        }


        /// <summary>
        /// Registered under the name DPI_Windows_Widtht to match the wrapper property; its callback
        /// only stores the value in SrcWidth and rebuilds nothing.
        /// </summary>
        public static DependencyProperty DPI_Windows_Width_Property = DependencyProperty.Register("DPI_Windows_Widtht", typeof(double), typeof(DPI_Control), new PropertyMetadata(new PropertyChangedCallback(OnWidthChanged)));


        private static void OnWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DPI_Control DPI_UI = d as DPI_Control;
            var _NewValue = (double)e.NewValue;
            DPI_UI.SrcWidth = _NewValue;
        }



        public double DPI_Windows_Widtht
        {
            get { return (double)GetValue(DPI_Windows_Width_Property); }
            set { SetValue(DPI_Windows_Width_Property, value); }
        }

        private double srcWidth;
        public double SrcWidth { get => srcWidth; set => srcWidth = value; }

        private double srcHeight;

        public double SrcHeight
        {
            get => srcHeight;
            set
            {

                // Zero is ignored, leaving the list and the App values from the previous call
                // untouched.
                if (value == 0)
                {
                    return;
                }

                this.srcHeight = value;
                // Cleared here and refilled by whichever branch runs below, so it never keeps
                // entries from an earlier call.
                App.Dpi_All_Value = "";
                // An earlier call left only five entries, so the full set is restored from
                // dpiBtns, with labels cleared and every entry enabled, before this call trims it
                // again.
                if (listbox_tabs.Items.Count != 10)
                {
                    listbox_tabs.Items.Clear();
                    for (int i = 0, c = dpiBtns.Count; i < c; i++)
                    {
                        dpiBtns[i].Content = "";
                        dpiBtns[i].IsEnabled = true;
                        listbox_tabs.Items.Add(dpiBtns[i]);
                    }
                }

                nowDPI = DPISettings.GetCurrentDPI();
                // Turns the given width into physical pixels using the current scaling
                // percentage, e.g. 2560 at 150 gives 3840, always from DPI_Windows_Widtht so a
                // second height change does not scale it again.
                this.srcWidth = DPI_Windows_Widtht * nowDPI / 100;
                // Ranges by physical width: exactly 3840 keeps the last five entries, stores 250
                // and sets margin 105. From 2880 up to 3840 gives 150 and 75, and above 1920 below
                // 2880 or exactly 1920 gives 125 and 40. Any other width, including above 3840,
                // gives 100 and 10. For example, 1920 at 150 scaling is 2880 and takes the 150
                // branch.
                if (this.srcWidth == 3840)
                {

                    // Removing index 0 five times drops the first five entries; this loop and the
                    // RemoveAt(5) loops below expect the ten entries that the count check above
                    // looks for.
                    for (int r = 0; r < 5; r++)
                    {
                        listbox_tabs.Items.RemoveAt(0);
                    }

                    // Each kept entry shows its Tag plus a percent sign and is selected when the
                    // Tag equals the current scaling. It also appends its Tag and a semicolon, so
                    // tags 100 and 125 give "100;125;".
                    foreach (ListBoxItem item in listbox_tabs.Items)
                    {
                        string cont = item.Tag.ToString();
                        if (nowDPI.ToString() == cont)
                        {
                            item.IsSelected = true;
                        }
                        item.Content = cont + "%";
                        App.Dpi_All_Value = App.Dpi_All_Value + cont + ";";
                    }

                    App.Dpi_Bast_Value = 250;
                    // Thickness is a struct, so the margin is copied, changed and assigned back;
                    // setting Top on the property directly would not reach the image.
                    var Margin = DPI_image.Margin;
                    Margin.Top = 105;
                    DPI_image.Margin = Margin;

                }
                else if (srcWidth < 3840 && srcWidth >= 2880)
                {
                    // Removing index 5 five times drops entries five to nine and keeps the first
                    // five.
                    for (int r = 0; r < 5; r++)
                    {
                        listbox_tabs.Items.RemoveAt(5);
                    }

                    foreach (ListBoxItem item in listbox_tabs.Items)
                    {
                        string cont = item.Tag.ToString();
                        if (nowDPI.ToString() == item.Tag.ToString())
                        {
                            item.IsSelected = true;
                        }
                        item.Content = cont + "%";
                        App.Dpi_All_Value = App.Dpi_All_Value + cont + ";";
                    }

                    App.Dpi_Bast_Value = 150;
                    var Margin = DPI_image.Margin;
                    Margin.Top = 75;
                    DPI_image.Margin = Margin;

                }
                else if (srcWidth < 2880 && srcWidth > 1920)
                {
                    for (int r = 0; r < 5; r++)
                    {
                        listbox_tabs.Items.RemoveAt(5);
                    }

                    foreach (ListBoxItem item in listbox_tabs.Items)
                    {
                        string cont = item.Tag.ToString();
                        if (nowDPI.ToString() == item.Tag.ToString())
                        {
                            item.IsSelected = true;
                        }
                        App.Dpi_All_Value = App.Dpi_All_Value + cont + ";";
                        item.Content = cont + "%";
                    }

                    App.Dpi_Bast_Value = 125;
                    var Margin = DPI_image.Margin;
                    Margin.Top = 40;
                    DPI_image.Margin = Margin;
                }
                else if (srcWidth == 1920)
                {
                    for (int r = 0; r < 5; r++)
                    {
                        listbox_tabs.Items.RemoveAt(5);
                    }

                    foreach (ListBoxItem item in listbox_tabs.Items)
                    {
                        string cont = item.Tag.ToString();
                        if (nowDPI.ToString() == item.Tag.ToString())
                        {
                            item.IsSelected = true;
                        }
                        App.Dpi_All_Value = App.Dpi_All_Value + cont + ";";
                        item.Content = cont + "%";
                    }

                    App.Dpi_Bast_Value = 125;
                    var Margin = DPI_image.Margin;
                    Margin.Top = 40;
                    DPI_image.Margin = Margin;
                }
                else
                {
                    for (int r = 0; r < 5; r++)
                    {
                        listbox_tabs.Items.RemoveAt(5);
                    }

                    foreach (ListBoxItem item in listbox_tabs.Items)
                    {
                        string cont = item.Tag.ToString();
                        if (nowDPI.ToString() == item.Tag.ToString())
                        {
                            item.IsSelected = true;
                        }
                        item.Content = cont + "%";
                        App.Dpi_All_Value = App.Dpi_All_Value + cont + ";";
                    }

                    App.Dpi_Bast_Value = 100;
                    var Margin = DPI_image.Margin;
                    Margin.Top = 10;
                    DPI_image.Margin = Margin;
                }


            }
        }


        /// <summary>
        /// Every entry the XAML defined, kept so that entries removed by the SrcHeight setter can
        /// be put back.
        /// </summary>
        private List<ComboBoxItem> dpiBtns = new List<ComboBoxItem>();

        public DPI_Control()
        {
            InitializeComponent();
            DPI_image = DPI_Bast_Image;

            // Copied right after InitializeComponent, while the list still holds all its entries.
            foreach (ComboBoxItem item in listbox_tabs.Items)
            {
                dpiBtns.Add(item);
            }
        }

        private void DPI_Bast_Image_Loaded(object sender, RoutedEventArgs e)
        {
            // Points DPI_image at the element that raised Loaded, and the later margin changes
            // apply to that element.
            DPI_image = sender as Image;
        }
    }
}
