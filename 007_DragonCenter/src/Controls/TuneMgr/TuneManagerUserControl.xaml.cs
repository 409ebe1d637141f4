/*
 * Only builds the tune manager view's XAML-defined content when constructed; the control has no
 * other code-behind logic.
 */
using System.Windows;
using System.Windows.Controls;
using Dragon_Center.Libraries;

namespace Dragon_Center.Controls.TuneMgr
{
    /// <summary>
    /// Interaction logic for TuneManagerUserControl.xaml
    /// </summary>
    public partial class TuneManagerUserControl : UserControl
    {
        public TuneManagerUserControl()
        {
            InitializeComponent();
        }
    }
}
