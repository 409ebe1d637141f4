/*
 * Drives SoftwareUpdate against a local manifest and local installers reached through file URIs.
 * It covers the update check, choosing an installer by language, signature checking, cancelling a
 * download and running the installer. The constructor builds a fresh folder holding two copies of
 * the PerfTune.exe program as installers and a manifest of three packages. Every update made by
 * NewUpdate records each status into statuses, so tests can check the sequence of states. Each
 * test calls RunUpdateCheck, then DownloadAndVerifyUpdate, then InvokeInstaller, in that order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using IronCity.SoftwareUpdate;
using Xunit;

namespace Tests.IronCitySoftwareUpdate
{
    public class SoftwareUpdateTests : IDisposable
    {
        /// <summary>
        /// A unique folder for each test instance. Dispose deletes it together with everything
        /// downloaded into its temp subfolder.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "i6-update-" + Guid.NewGuid().ToString("N"));
        private readonly List<SoftwareUpdateStatus> statuses = new List<SoftwareUpdateStatus>();

        public SoftwareUpdateTests()
        {
            Directory.CreateDirectory(root);
            // The "installer" is the tuning UI stand-in: a program that exits with the code it is given.
            var installer = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PerfTune.exe");
            foreach (var language in new[] { "en", "fr" })
            {
                File.Copy(installer, Path.Combine(root, "setup_" + language + ".exe"));
            }
            // Three packages for the same product: 1.0, 3.0 with an unparseable date, and 2.0.
            // Only 2.0 has installer URLs and the --exit=3 parameter that sets the installer's
            // exit code.
            File.WriteAllText(Path.Combine(root, "manifest.xml"),
                "<Manifest>" +
                "<UpgradePackage ProductName=\"Tuner\u00AE Utility\" Date=\"2019-05-01\" Version=\"1.0\" Platform=\"Win64\"><InstallURL/><InstallParameters/></UpgradePackage>" +
                "<UpgradePackage ProductName=\"Tuner\u00AE Utility\" Date=\"bad\" Version=\"3.0\" Platform=\"Win64\"><InstallURL/><InstallParameters/></UpgradePackage>" +
                "<UpgradePackage ProductName=\"Tuner\u00AE Utility\" Date=\"2019-06-01\" Version=\"2.0\" Platform=\"Win64\"><InstallURL>" +
                "<Url Language=\"en\">" + new Uri(Path.Combine(root, "setup_en.exe")) + "</Url>" +
                "<Url Language=\"fr\">" + new Uri(Path.Combine(root, "setup_fr.exe")) + "</Url>" +
                "</InstallURL><InstallParameters>--exit=3</InstallParameters></UpgradePackage>" +
                "</Manifest>");
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        private SoftwareUpdate NewUpdate(string version, string language, string manifest = "manifest.xml")
        {
            // The product name here is written with (R) while the manifest uses the ® sign, and
            // the update is still found, so the two names are expected to match.
            var update = new SoftwareUpdate(Path.Combine(root, "temp"), new Uri(Path.Combine(root, manifest)).ToString(), "Tuner(R) Utility", new Version(version), new CultureInfo(language), "Win64");
            update.StatusUpdate += (s, e) => statuses.Add(e.Status);
            return update;
        }

        [Theory]
        [InlineData("1.5", "manifest.xml", true, SoftwareUpdateStatus.UpdateAvailable)]
        [InlineData("2.0", "manifest.xml", false, SoftwareUpdateStatus.NoUpdateAvailable)]
        [InlineData("1.5", "missing.xml", false, SoftwareUpdateStatus.ManifestError)]
        public void RunUpdateCheck_ReportsNewerPackageOfTheProduct(string current, string manifest, bool available, SoftwareUpdateStatus last)
        {
            var update = NewUpdate(current, "en-GB", manifest);

            // With 1.5 installed, 2.0 is offered and the 3.0 entry with the bad date is passed
            // over. With 2.0 installed nothing is newer. A missing manifest ends in ManifestError
            // with UpdateVersion left null.
            Assert.Equal(available, update.RunUpdateCheck());
            Assert.Equal(last, statuses[statuses.Count - 1]);
            Assert.Equal(available ? new Version(2, 0) : null, update.UpdateVersion);
        }

        [Theory]
        [InlineData("fr-CA", "setup_fr.exe")]
        [InlineData("de-DE", "setup_en.exe")]
        public void Download_TakesClosestLanguageAndInstallerRuns(string language, string expectedFile)
        {
            var update = NewUpdate("1.5", language);
            // Turned off because the copied installers carry no signature.
            update.RequireDigitallySignedBinaries = false;
            Assert.True(update.RunUpdateCheck());

            Assert.True(update.DownloadAndVerifyUpdate());
            // fr-CA matches the fr installer by language. de-DE has no match and falls back to the
            // en installer.
            Assert.True(File.Exists(Path.Combine(root, "temp", expectedFile)));
            Assert.Contains(SoftwareUpdateStatus.UpdateReadyForInstall, statuses);

            Process installer;
            Assert.True(update.InvokeInstaller(out installer));
            Assert.True(installer.WaitForExit(30000));
            // Exit code 3 comes from the manifest's InstallParameters, which the installer
            // receives as its argument.
            Assert.Equal(3, installer.ExitCode);
        }

        [Fact]
        public void Download_UnsignedInstallerFailsWhenSignaturesRequired()
        {
            var update = NewUpdate("1.5", "en");
            Assert.True(update.RunUpdateCheck());

            Assert.False(update.DownloadAndVerifyUpdate());
            // The last two statuses show the signature failure is reported first and the download
            // then ends as DownloadError. No installer can be invoked afterwards.
            Assert.Equal(new[] { SoftwareUpdateStatus.InvalidSignature, SoftwareUpdateStatus.DownloadError }, statuses.GetRange(statuses.Count - 2, 2).ToArray());
            Process installer;
            Assert.False(update.InvokeInstaller(out installer));
        }

        [Fact]
        public void CancelDownload_StopsTheDownload()
        {
            // A 200 KB installer makes the download report progress before it finishes, which
            // gives the handler a chance to cancel.
            File.WriteAllBytes(Path.Combine(root, "setup_en.exe"), new byte[200 * 1024]);
            var update = NewUpdate("1.5", "en");
            update.RequireDigitallySignedBinaries = false;
            // Added after NewUpdate's recorder, so statuses still receives every state. The cancel
            // is issued from inside the status callback at the first progress above 0.
            update.StatusUpdate += (s, e) =>
            {
                if (e.Status == SoftwareUpdateStatus.DownloadingUpdate && e.DownloadCompletionPercentage > 0)
                {
                    update.CancelDownload();
                }
            };
            Assert.True(update.RunUpdateCheck());

            Assert.False(update.DownloadAndVerifyUpdate());
            Assert.DoesNotContain(SoftwareUpdateStatus.UpdateReadyForInstall, statuses);
            // A cancelled download must leave no installer file in the temp folder.
            Assert.False(File.Exists(Path.Combine(root, "temp", "setup_en.exe")));
        }

        [Fact]
        public void JoinDownload_BeforeStartReturnsUnknown()
        {
            // JoinDownload is called before any download starts, so there is nothing to wait for
            // and the status is Unknown.
            Assert.Equal(AcquireStatus.Unknown, new WebDownload(new Uri(Path.Combine(root, "setup_en.exe")).ToString(), new MemoryStream()).JoinDownload());
        }
    }
}
