// 005 example: check a manifest (a file:// URL, by default manifest.xml beside the exe) for an
// update of "Tuner(R) Utility" newer than the given version (default 1.0).
using System;
using System.Globalization;
using System.IO;
using IronCity.SoftwareUpdate;

static class Program
{
    static int Main(string[] args)
    {
        string manifest = args.Length > 0 ? args[0] : new Uri(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "manifest.xml")).ToString();
        var version = new Version(args.Length > 1 ? args[1] : "1.0");
        var update = new SoftwareUpdate(Path.GetTempPath(), manifest, "Tuner(R) Utility", version, CultureInfo.CurrentUICulture, "Win64");
        update.StatusUpdate += (s, e) => Console.WriteLine("Status: {0}", e.Status);

        bool available = update.RunUpdateCheck();
        Console.WriteLine(available ? "Update available: " + update.UpdateVersion : "No update");
        return available ? 0 : 1;
    }
}
