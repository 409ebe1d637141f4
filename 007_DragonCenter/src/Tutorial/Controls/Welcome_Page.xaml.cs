/*
 * Tutorial welcome page that, on every change of its own visibility, resets its title's visibility
 * from a shared application value.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dragon_Center.Tutorial.Controls
{
    /// <summary>
    /// Welcome_Page.xaml 的互動邏輯
    /// </summary>
    public partial class Welcome_Page : UserControl
    {
        public Welcome_Page()
        {
            InitializeComponent();
            this.IsVisibleChanged += Welcome_Page_IsVisibleChanged;
        }

        private void Welcome_Page_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The value is read again on each show or hide, not only once at construction.
            welecomTitleString.Visibility = App.IsEnTwCN_Language;
        }
    }
}
