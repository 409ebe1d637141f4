/*
 * Code-behind for a tutorial page whose constructor just loads its markup content, with no
 * handlers or state of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace Dragon_Center.Tutorial.Controls
{
    /// <summary>
    /// LED_Page.xaml 的互動邏輯
    /// </summary>
    public partial class LED_Page : UserControl
    {
        public LED_Page()
        {
            this.InitializeComponent();
        }

    }
}
