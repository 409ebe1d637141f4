/*
 * Exercises ClientLibrary after Initialize: the hardware list, the stress tests it offers and
 * runs, the choice between real and simulated stress testing, the graphics tuning model and
 * platform detection. NewClient registers each new client in IoC because the graphics model test
 * takes its model from IoC afterwards. Tests that change a tuning value or an environment variable
 * restore it in a finally block, so later tests see the starting state. WaitForEnd lets the
 * asynchronous stress tests finish before their end state is checked.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Intel.Overclocking.SDK.Tuning;
using IronCity.Common;
using IronCity.Core.Client;
using IronCity.Core.Client.Simulation;
using IronCity.Core.Client.StressTesting;
using XtuCoreClient;
using Xunit;

namespace Tests.IronCity
{
    public class ClientLibraryTests
    {
        private static ClientLibrary NewClient()
        {
            var client = new ClientLibrary();
            client.Initialize(false, string.Empty);
            // The later IoC.Resolve of the graphics tuning model in
            // GraphicsModel_OffersDriverRangeAndRefusesOtherValues depends on this registration.
            IoC.RegisterInstance<IClientLibrary>(client);
            return client;
        }

        /// <summary>
        /// Polls every 100 ms while the state is Running and gives up after 20 seconds, returning
        /// whatever state it then reads. A hung test therefore shows up as Running in the failed
        /// assertion.
        /// </summary>
        private static StressTestState WaitForEnd(IClientStressTesting testing)
        {
            var watch = Stopwatch.StartNew();
            while (testing.CurrentStatus.TestState == StressTestState.Running && watch.Elapsed < TimeSpan.FromSeconds(20))
            {
                Thread.Sleep(100);
            }
            return testing.CurrentStatus.TestState;
        }

        [Fact]
        public void GetHardware_SkipsSessionIdAndAddsFamily()
        {
            var hardware = NewClient().GetHardware();

            Assert.DoesNotContain(hardware, h => h.Name == "XTU Session Id");
            Assert.Contains(hardware, h => h.Name == "Processor Cores" && h.Value == Environment.ProcessorCount.ToString());
            // The family entry is expected last, after every entry from the hardware list.
            var family = hardware.Last();
            Assert.Equal("Family", family.Name);
            Assert.Equal("CoffeeLake", family.Value);
        }

        // Held open elsewhere for reading only, the file cannot be opened for writing, as in a folder the user cannot write to.
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AvailableTests_LeaveOutTestsNamedInSkinConfig(bool heldForReading)
        {
            var skin = Path.Combine(Path.GetDirectoryName(typeof(ClientLibrary).Assembly.Location), "skin");
            Directory.CreateDirectory(skin);
            // Names the memory test in the Hide list, so AvailableTests should contain only the
            // CPU test.
            File.WriteAllText(Path.Combine(skin, "TestConfig.xml"), "<Tests><Hide><TestName>Memory Stress Test</TestName></Hide></Tests>");
            try
            {
                // A using statement accepts null, so the false case runs without holding the file.
                // In the true case the read handle stays open while the client reads the config.
                using (heldForReading ? File.OpenRead(Path.Combine(skin, "TestConfig.xml")) : null)
                {
                    var tests = NewClient().StressTesting.AvailableTests;

                    Assert.Equal(new[] { StressTestType.CpuTest }, tests.Select(t => t.TestType).ToArray());
                }
            }
            finally
            {
                // Removed even if an assertion fails, so the config cannot hide tests in other
                // test runs.
                Directory.Delete(skin, true);
            }
        }

        // The stand-in reports 3800 MHz; expected = ratio x clock x clock ratio - half a clock (100 MHz, x1).
        [Theory]
        [InlineData(34u, 38.5, true, StressTestType.CpuTest, StressTestState.Completed)]
        [InlineData(34u, 39, true, StressTestType.CpuTest, StressTestState.FrequencyBelowExpected)]
        [InlineData(34u, 45, false, StressTestType.MemoryTest, StressTestState.Completed)]
        public void StartTest_RunsLoadAndChecksExpectedTurboFrequency(uint controlId, double value, bool frequencyChecks, StressTestType type, StressTestState expected)
        {
            // Traced with the rule above: 38.5 gives 38.5 x 100 x 1 - 50 = 3800, not above the
            // reported 3800, so Completed. 39 gives 3850, so FrequencyBelowExpected. The memory
            // test runs with frequency checks off and completes at 45.
            var client = NewClient();
            var control = client.Tuning.GetAvailableControls().Single(c => c.Id == controlId);
            var original = control.ActiveValue;
            bool confirm;
            // The confirmation flag is not checked. The value set here is the ratio used in the
            // expected frequency.
            client.Tuning.Tune(controlId, (decimal)value, out confirm);
            try
            {
                var testing = client.StressTesting;
                Assert.IsType<ClientStressTesting>(testing);

                Assert.True(testing.StartTest(type, TimeSpan.FromSeconds(1), frequencyChecks, true));

                Assert.Equal(expected, WaitForEnd(testing));
            }
            finally
            {
                // Restores the control's earlier value even when the run fails, so the next test
                // starts from the original ratio.
                client.Tuning.Tune(controlId, original, out confirm);
            }
        }

        [Fact]
        public void RunningTest_RefusesSecondStartAndCloseCancelsIt()
        {
            var client = NewClient();
            var testing = client.StressTesting;
            Assert.True(testing.StartTest(StressTestType.CpuTest, TimeSpan.FromSeconds(30), false, false));

            // While the CPU test runs, a second start of any type is refused and the first test
            // stays Running.
            Assert.False(testing.StartTest(StressTestType.MemoryTest, TimeSpan.FromSeconds(30), false, false));
            Assert.Equal(StressTestState.Running, testing.CurrentStatus.TestState);
            // Close cancels the running test and resets its state to None rather than to a
            // finished state.
            client.Close();

            Assert.Equal(StressTestState.None, testing.CurrentStatus.TestState);
        }

        [Theory]
        [InlineData("Result,Seconds\nThrottled,0.2\n", true)]
        [InlineData("Result,Seconds\nThrottled,0.2\nCompleted,1\n", false)]
        public void StressTxt_WithOneRowSelectsTheSimulator(string table, bool simulated)
        {
            // A unique folder for each run keeps a stress.txt left by an earlier run from being
            // read.
            var dataHome = Path.Combine(Path.GetTempPath(), "i6-xdg-" + Guid.NewGuid().ToString("N"));
            var previous = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataHome);
            try
            {
                // Created after XDG_DATA_HOME points at dataHome, which the test later deletes as
                // a whole.
                Directory.CreateDirectory(FileSystemCommon.IntelAppDataDirectory);
                File.WriteAllText(Path.Combine(FileSystemCommon.IntelAppDataDirectory, "stress.txt"), table);

                var testing = NewClient().StressTesting;

                // Only the table with a single data row selects StressTestSimulator. A second row
                // gives the normal tester.
                Assert.Equal(simulated, testing is StressTestSimulator);
                if (simulated)
                {
                    testing.StartTest(StressTestType.CpuTest, TimeSpan.FromSeconds(5), true, true);
                    // The single row's result, Throttled, is the state the simulated run is
                    // expected to end in.
                    Assert.Equal(StressTestState.Throttled, WaitForEnd(testing));
                }
            }
            finally
            {
                // Restored before the folder is removed, so later tests read their normal data
                // directory.
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", previous);
                Directory.Delete(dataHome, true);
            }
        }

        [Fact]
        public void GraphicsModel_OffersDriverRangeAndRefusesOtherValues()
        {
            NewClient();
            var model = IoC.Resolve<IIntelGraphicsTuningModel>();

            Assert.True(model.GraphicsSupported);
            // Ratios run from 10 to 12 in steps of 0.5, so 11.25 is refused. Voltage 2 is refused
            // because it is not among the offered values.
            Assert.Equal(new[] { 10m, 10.5m, 11m, 11.5m, 12m }, model.RatioSupportedValues);
            Assert.Equal(512, model.VoltageSupportedValues.Count());
            Assert.False(model.WriteGraphicsTurbo(true, 11.25m, 1m));
            Assert.False(model.WriteGraphicsTurbo(true, 11m, 2m));

            // An accepted write updates ActiveRatio and Enabled, which are then read back from the
            // model.
            Assert.True(model.WriteGraphicsTurbo(true, 11.5m, 1.5m));
            Assert.Equal(11.5m, model.ActiveRatio);
            Assert.True(model.Enabled);
            Assert.True(model.WriteGraphicsTurbo(false, 11m, 1m));
        }

        [Fact]
        public void UiPlatformDetect_MapsServiceFamily()
        {
            var detect = new UiPlatformDetect(NewClient());
            Assert.Equal(ProcessorFamily.CoffeeLake, detect.ProcessorFamily);
            Assert.True(detect.IsMidnightCanyonSupported);

            // Without a client, detection falls back to ProcessorFamily.None and reports no
            // support.
            var unknown = new UiPlatformDetect(null);
            Assert.Equal(ProcessorFamily.None, unknown.ProcessorFamily);
            Assert.False(unknown.IsMidnightCanyonSupported);
        }
    }
}
