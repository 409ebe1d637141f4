/*
 * Code-behind for a tutorial page; it only builds the content declared in its markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dragon_Center.Tutorial.Controls
{
    /// <summary>
    /// Tune_Page.xaml 的互動邏輯
    /// </summary>
    public partial class Tune_Page : UserControl
    {
        public Tune_Page()
        {
            this.InitializeComponent();
        }
    }
}
