/*
 * A user control that shows one disk's name, usage percentage and size. Each property setter keeps
 * the value in a backing field and writes it straight into a named XAML element, so the elements
 * exist only after the constructor's InitializeComponent call.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dragon_Center.Controls.PerfMon
{
    /// <summary>
    /// DiskInfomation.xaml 的互動邏輯
    /// </summary>
    public partial class DiskInfomation : UserControl
    {
        private string diskName;
        public string DiskName
        {
            get { return diskName; }
            set { diskName = value; NameTB.Text = value; }
        }

        private double parcent;
        public double Parcent
        {
            get { return parcent; }
            // The same number drives the progress bar and the label, which appends a percent sign;
            // for example, 42.5 shows as "42.5%".
            set { parcent = value; parcentPB.Value = value; parcentTB.Text = $"{value}%"; }
        }

        private string size;
        public string Size
        {
            get { return size; }
            set { size = value; sizeTB.Text = value; }
        }

        public DiskInfomation()
        {
            InitializeComponent();
        }
    }
}
