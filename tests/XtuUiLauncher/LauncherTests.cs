/*
 * Checks the launcher in three ways. Main forwards its arguments to the tuning UI program and
 * returns that program's exit code. TryCreateLauncher allows only one instance at a time.
 * UiLauncherService starts only programs from the launcher's folder and returns their process IDs.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;
using XtuUiLauncher;

namespace Tests.XtuUiLauncher
{
    public class LauncherTests
    {
        [Fact]
        public void Main_StartsTuningUiWithArgumentsAndReturnsItsExitCode()
        {
            // Run as its own process (the tests run under xvfb); PerfTune.exe is the tuning UI stand-in.
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "XtuUiLauncher.exe");
            // The quoted "a b" must arrive as one argument. The expected output puts each argument
            // on its own line, and --exit=7 sets the code Main returns.
            var info = new ProcessStartInfo("mono", "\"" + exe + "\" \"a b\" plain --exit=7") { UseShellExecute = false, RedirectStandardOutput = true };
            using (var launcher = Process.Start(info))
            {
                // Killed after 60 seconds so a hung launcher does not outlive the test; the
                // assertion then reports the timeout.
                bool exited = launcher.WaitForExit(60000);
                if (!exited)
                {
                    launcher.Kill();
                }

                Assert.True(exited);
                Assert.Equal(7, launcher.ExitCode);
                // Carriage returns are removed so the check holds for both line-ending styles.
                Assert.Contains("a b\nplain\n--exit=7", launcher.StandardOutput.ReadToEnd().Replace("\r", ""));
            }
        }

        [Fact]
        public void TryCreateLauncher_SecondInstanceFails()
        {
            Launcher first;
            Assert.True(Launcher.TryCreateLauncher(out first));
            try
            {
                Launcher second;
                // While first is alive, the second attempt fails and leaves its out value null.
                Assert.False(Launcher.TryCreateLauncher(out second));
                Assert.Null(second);
            }
            finally
            {
                // Disposing first releases the single-instance hold for later tests.
                first.Dispose();
            }
        }

        [Fact]
        public void Service_StartsProcessesAndReturnsTheirPid()
        {
            var service = new UiLauncherService();
            var perfTune = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PerfTune.exe");
            int pid;

            Assert.True(service.TryStartProcess(perfTune, "--exit=0", true, out pid));
            Assert.True(pid > 0);
            Assert.True(service.TryShellExecute(perfTune, "--exit=0", false, out pid));
            Assert.True(pid > 0);

            // Only programs in the launcher's folder are started
            Assert.False(service.TryStartProcess("/bin/sleep", "0", true, out pid));
            Assert.False(service.TryShellExecute("/bin/sleep", "0", false, out pid));

            Assert.False(service.TryStartProcess("/no/such/program", "", false, out pid));
            // A program that cannot be started returns false with pid set to -1.
            Assert.Equal(-1, pid);
            Assert.False(service.TryShellExecute("/no/such/program", "", false, out pid));
            Assert.Equal(-1, pid);
        }
    }
}
