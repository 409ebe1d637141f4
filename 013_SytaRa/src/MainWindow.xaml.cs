using System.Windows;

namespace SytaRa
{
    /// <summary>
    /// Hosts the registration screens: the popup shows first and hands on to the completed screen.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
