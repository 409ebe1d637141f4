/*
 * Code-behind for a tutorial page; it only builds the content declared in its markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dragon_Center.Tutorial.Controls
{
    /// <summary>
    /// System_Page.xaml 的互動邏輯
    /// </summary>
    public partial class System_Page : UserControl
    {
        public System_Page()
        {
            this.InitializeComponent();
        }
    }
}
