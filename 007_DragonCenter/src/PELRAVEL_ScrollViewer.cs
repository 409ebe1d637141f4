using System.Windows;
using System.Windows.Controls;

namespace Dragon_Center
{
    /// <summary>
    /// A ScrollViewer whose horizontal position can be animated: Page is the offset in viewport
    /// widths, so a storyboard slides it from one page to the next.
    /// </summary>
    public class PELRAVEL_ScrollViewer : ScrollViewer
    {
        public static readonly DependencyProperty PageProperty = DependencyProperty.Register("Page", typeof(double), typeof(PELRAVEL_ScrollViewer),
            new PropertyMetadata(0.0, (d, e) => ((PELRAVEL_ScrollViewer)d).ScrollToHorizontalOffset((double)e.NewValue * ((PELRAVEL_ScrollViewer)d).ViewportWidth)));

        public double Page
        {
            get { return (double)GetValue(PageProperty); }
            set { SetValue(PageProperty, value); }
        }
    }
}
