using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Reflection;

namespace SytaRa
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // Runs only after normal probing fails to find an assembly. It then looks for an
            // embedded resource named "<entry namespace>.Dll.<simple name>.dll", e.g.
            // Newtonsoft.Json maps to "SytaRa.Dll.Newtonsoft.Json.dll". Assemblies needed before
            // this handler is added are not covered.
            AppDomain.CurrentDomain.AssemblyResolve += (sender,
                args) =>
            {
                var entryAssembly = Assembly.GetEntryAssembly();
                var resourceName = string.Format("{0}.Dll.{1}.dll",
                    entryAssembly.EntryPoint.DeclaringType.Namespace,
                    new AssemblyName(args.Name).Name);
                try
                {
                    using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
                    {
                        if (stream == null)
                        {
                            // Returning null lets the runtime report its normal load failure.
                            return null;
                        }
                        var assemblyData = new Byte[stream.Length];
                        stream.Read(assemblyData, 0, assemblyData.Length);
                        return Assembly.Load(assemblyData);
                    }
                }
                catch (Exception ex)
                {
                    // Read or load errors are rethrown with the resource name attached.
                    throw new FileLoadException("Cannot find embedded resource - " + resourceName, ex);
                }
            };
        }
    }

}
