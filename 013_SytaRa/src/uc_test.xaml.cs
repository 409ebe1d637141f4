/*
 * A test-only control whose list box turns mouse-wheel movement into single-line scroll commands
 * sent to the element the event came from.
 */
using System.Windows.Controls.Primitives;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Media3D;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SytaRa
{
    /// <summary>
    /// uc_test.xaml 的互動邏輯
    /// </summary>
    public partial class uc_test : UserControl
    {

        #region test_only
        public uc_test()
        {
            InitializeComponent();
            //for testing only

        }

        private void ListBox_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A positive delta runs LineDown and a negative one LineUp. Marking the event handled,
            // even at zero delta, stops the default wheel scroll.
            if (e.Delta > 0)
            {
                ScrollBar.LineDownCommand.Execute(null, e.OriginalSource as IInputElement);
            }

            if (e.Delta < 0)
            {
                ScrollBar.LineUpCommand.Execute(null, e.OriginalSource as IInputElement);
            }
            e.Handled = true;
        }
        #endregion
    }
}
