using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Media.Animation;

namespace TwiceRestart
{
    public class App : Application
    {
        [DebuggerNonUserCode(), System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {

            this.StartupUri = new System.Uri("MainWindow.xaml", System.UriKind.Relative);
        }


        [STAThread(), DebuggerNonUserCode(), System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public static void Main()
        {
            // Registered before MainWindow's constructor is compiled: it uses the task types, so
            // DLLs embedded as resources must already resolve then.
            AppDomain.CurrentDomain.AssemblyResolve += TwiceRestart.MainWindow.CurrentDomain_AssemblyResolve;
            // Main is written by hand so StartupUri is set before Run opens the main window.
            var app = new App();
            app.InitializeComponent();
            app.Run();
        }

    }
}
