/*
 * Code-behind for a tutorial page; its constructor only builds the content declared in its markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dragon_Center.Tutorial.Controls
{
    /// <summary>
    /// Upgrade_Page.xaml 的互動邏輯
    /// </summary>
    public partial class Upgrade_Page : UserControl
    {
        public Upgrade_Page()
        {
            this.InitializeComponent();
        }
    }
}
