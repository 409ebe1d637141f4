using System.Windows;
using System.Windows.Shapes;

namespace Dragon_Center.Controls.PerfMon
{
    /// <summary>
    /// The small performance-monitor window; the main window hides its tooltip when it hides
    /// itself.
    /// </summary>
    public class MiniPerfMonWindow : Window
    {
        public readonly Rectangle ToolTip_Rect = new Rectangle();

        public MiniPerfMonWindow()
        {
            Content = ToolTip_Rect;
        }
    }
}
