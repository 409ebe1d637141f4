using System.Windows;

namespace GameCenter_OC
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Without an argument the window restores the default OC values and closes itself in its constructor, so the program ends;
        /// with 【DragonCenter】's window handle it is shown (it hides itself in Loaded) and runs until message 20153 closes it.
        /// </summary>
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            var window = new MainWindow();
            if (e.Args.Length > 0)
                window.Show();
            else
                Shutdown();
        }
    }
}
