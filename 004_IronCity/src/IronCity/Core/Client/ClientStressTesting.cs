using IronCity.Common;
using Intel.Overclocking.SDK.Tuning;
using IronCity.Core.Client.StressTesting;
using System;
using Intel.Overclocking.SDK.Monitoring;
using System.Collections.Generic;
using System.Linq;
using Intel.Overclocking.SDK.ProcessLauncher;
using System.Xml.Linq;
using System.Reflection;
using System.IO;

namespace IronCity.Core.Client
{
    public struct StressTestStatus
    {
        public TimeSpan TimeElapsed { get; set; }

        public TimeSpan TimeRemaining { get; set; }

        public StressTestState TestState { get; set; }
    }
    
    public struct StressTestInfo
    {
        public StressTestType TestType { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }

    /// <summary>
    /// Provides management of stress tests run on the local system.
    /// </summary>
    public class ClientStressTesting : IClientStressTesting
    {
        private readonly IProcessLibrary processLauncher;

        /// <summary>
        /// A field containing a stress test configuration that implements the abstract <c>StressTestBase</c>class.
        /// </summary>
        private StressTestBase currentTest;

        Func<decimal> turboFreqReadMethod;

        Func<decimal> procTempReadMethod;

        Func<decimal> procThrottleReadMethod;

        private List<String> testExcludeList = new List<string>();
      
        IClientLibrary clientLib;

        /// <summary>
        /// Creates whatever stress tests are going to be included in the customized
        /// application.
        /// </summary>
        /// <param name="clientLibrary">client library providing the real time monitoring service</param>
        public ClientStressTesting(IClientLibrary clientLibrary, IIntelGraphicsTuningModel graphicsTuning, IProcessLibrary processLauncher)
        {
            // The monitor checks below run only with a non-null client library; without one every
            // read method stays null and temperature, frequency and throttle checks get no
            // readings.
            Contract.Assert(processLauncher != null, "processLauncher must not be null");

            if (clientLibrary != null)
            {
                var monitoring = clientLibrary.Monitoring;
                Contract.Assert(monitoring != null, "Monitoring connection object must not be null");
                Contract.Assert(graphicsTuning != null, "graphicsTuning object must not be null");

                // Each read delegate is created only if the monitor exists on this system, so
                // callers must tolerate null delegates.
                if (monitoring.GetAvailableMonitors().Contains(v => v.Id == CoreMultiplierReading))
                {
                    turboFreqReadMethod = () =>
                    {
                        // The raw reading is divided by one million to match the MHz figure from
                        // GetExpectedTurboFrequency.
                        return monitoring.GetValue(CoreMultiplierReading) / 1000000.0M;
                    };
                }

                if (monitoring.GetAvailableMonitors().Contains(v => v.Id == ProcessorTemperatureReading))
                {
                    procTempReadMethod = () =>
                    {
                        return monitoring.GetValue(ProcessorTemperatureReading);
                    };
                }

                if (monitoring.GetAvailableMonitors().Contains(v => v.Id == ProcessorThrottleReading))
                {
                    procThrottleReadMethod = () =>
                    {
                        return monitoring.GetValue(ProcessorThrottleReading);
                    };
                }


            }

            this.processLauncher = processLauncher;
            this.clientLib = clientLibrary;
        }

        /// <summary>
        /// Enumerates what stress tests are available for the platform.
        /// </summary>
        public List<StressTestInfo> AvailableTests
        {
            get
            {
                // The exclusion file is reread on every get and names are appended each time, so
                // the list grows with repeats but filtering stays the same.
                string filename = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"/skin/TestConfig.xml";

                if (File.Exists(filename))
                {
                    Log.LogInformation("Found customized skin. Loading knob requests");
                    LoadTestList(filename);
                }

                return new List<StressTestInfo>()
                {
                    new StressTestInfo()
                    {
                        TestType = StressTestType.CpuTest,
                        Name = "CPU Stress Test",
                        Description = "Places the system's processor under load to test for stability."
                    },
                    new StressTestInfo()
                    {
                        TestType = StressTestType.MemoryTest,
                        Name = "Memory Stress Test",
                        Description = "Places the system's memory under load to test for stability."
                    }
                }.Where(test => testExcludeList.Contains(test.Name) == false).ToList();
            }
        }

        /// <summary>
        /// Provides real-time status of a stress test in progress.
        /// </summary>
        public StressTestStatus CurrentStatus
        {
            get
            {
                lock (this)
                {
                    var status = new StressTestStatus();
                    status.TestState = StressTestState.None;

                    if (currentTest != null)
                    {
                        status.TimeElapsed = currentTest.TimeElapsed;
                        status.TimeRemaining = currentTest.TimeRemaining;
                        status.TestState = currentTest.TestState;
                    }

                    return status;
                }
            }
        }

        /// <summary>
        /// Attempts to start a stress test of specified type and duration.
        /// </summary>
        /// <param name="testType">type of stress test to start (CPU or Memory at this time)</param>
        /// <param name="duration">amount of time in the test will run before natural completion</param>
        /// <returns>true if the start request was made, false otherwise</returns>
        public Boolean StartTest(StressTestType testType, TimeSpan duration, bool performFrequencyChecks, bool performThrottleChecks)
        {
            lock (this)
            {
                Log.LogInformation("Starting Stress Test - Type: {0}, Duration: {1}, Frequency Check: {2}", testType, duration, performFrequencyChecks);

                // Refuses to replace a running test; a finished or cancelled test is simply
                // overwritten.
                if (currentTest != null && currentTest.TestState == StressTestState.Running)
                {
                    return false;
                }

                switch (testType)
                {
                    case StressTestType.CpuTest:
                        {
                            TestLinPac test = new TestLinPac(clientLib, processLauncher);

                            test.Initialize(); ;

                            currentTest = test;
                        }
                        break;


                    case StressTestType.MemoryTest:
                        {
                            TestLinPac test = new TestLinPac(clientLib, processLauncher);

                            test.Initialize();
                            test.TestMemory = true;

                            currentTest = test;
                        }
                        break;

                    // An unknown type leaves currentTest as it was, so a previous finished test
                    // may be started again below.
                    default:
                        break;
                }

                if (currentTest != null)
                {
                    Func<decimal> turboReadMethod = null;

                    decimal expectedFrequency = decimal.Zero;

                    if (performFrequencyChecks && (testType == StressTestType.CpuTest || testType == StressTestType.MemoryTest))
                    {
                        expectedFrequency = GetExpectedTurboFrequency();

                        Log.LogInformation("Stress test expected turbo frequency is {0} MHz (Zero = Unknown & Check Disabled).", expectedFrequency);

                        // A zero expected frequency means the host clock control was missing, so
                        // the frequency check is disabled rather than comparing against zero.
                        if (expectedFrequency != decimal.Zero)
                        {
                            turboReadMethod = turboFreqReadMethod;
                        }
                    }
                    
                    Func<decimal> throttleReadMethod = null;

                    if (performThrottleChecks)
                    {
                        throttleReadMethod = procThrottleReadMethod;
                    }

                    currentTest.Start(duration, procTempReadMethod, expectedFrequency, turboReadMethod, throttleReadMethod);
                    
                    return true;
                }

                // Returns true even when no test was created.
                return true;
            }
        }

        /// <summary>
        /// Attempts to cancel a stress test in progress.
        /// </summary>
        public void CancelTest()
        {
            lock (this)
            {
                if (currentTest == null)
                {
                    return;
                }

                // A test that is not running is kept so its final state stays visible through
                // CurrentStatus.
                if (currentTest.TestState == StressTestState.Running)
                {
                    currentTest.Cancel();

                    currentTest = null;
                }
            }
        }

        /// <summary>
        /// Calculates an expected processor turbo frequency in MHz based on tuned turbo P-State activity ratio.
        /// </summary>
        /// <returns>expected processor turbo frequency in MHz</returns>
        private decimal GetExpectedTurboFrequency()
        {
            var tuning = this.clientLib.Tuning;
            Contract.Assert(tuning != null, "Tuning connection must not be null");

            decimal expectedTurboFrequency = default(decimal);
            decimal activeTurboRatio = default(decimal);

            List<ClientTuningControl> tuningControls = tuning.GetAvailableControls();

            // Find the active value of the turbo ratio associated with all available cores (i.e. bin).
            ClientTuningControl turboOverride = tuningControls.SingleOrDefault(v => v.Id == RuntimeOverridePerformancePoint);
            // SingleOrDefault throws if the control list holds two entries with the same id.
            ClientTuningControl allCoreTurbo = tuningControls.SingleOrDefault(v => v.Id == ControlIdHelper.CoreMaxTurboRatio[5]);
            ClientTuningControl fourCoreTurbo = tuningControls.SingleOrDefault(v => v.Id == ControlIdHelper.CoreMaxTurboRatio[3]);
            ClientTuningControl twoCoreTurbo = tuningControls.SingleOrDefault(v => v.Id == ControlIdHelper.CoreMaxTurboRatio[1]);

            if (turboOverride != null)
            {
                // This is the desired condition. We only want to run if we are in the "Base -> Max Turbo" single P-State model.
                activeTurboRatio = turboOverride.ActiveValue;

                Log.LogInformation("Using run-time turbo override active value of {0} to determine expected frequency.", activeTurboRatio);
            }
            else if (allCoreTurbo != null)
            {
                activeTurboRatio = allCoreTurbo.ActiveValue;

                Log.LogInformation("Using six-core turbo ratio active value of {0} to determine expected frequency.", activeTurboRatio);
            }
            else if (fourCoreTurbo != null)
            {
                activeTurboRatio = fourCoreTurbo.ActiveValue;
            
                Log.LogInformation("Using four-core turbo ratio active value of {0} to determine expected frequency.", activeTurboRatio);
            }
            else if (twoCoreTurbo != null)
            {
                activeTurboRatio = twoCoreTurbo.ActiveValue;

                Log.LogInformation("Using two-core turbo ratio active value of {0} to determine expected frequency.", activeTurboRatio);
            }

            ClientTuningControl hostClockTuning = tuningControls.SingleOrDefault(v => v.Id == HostClockFrequencyControl);
            ClientTuningControl hostClockRatio = tuningControls.SingleOrDefault(v => v.Id == HostClockRatioControl);

            // Without a ratio control the multiplier stays 1, leaving the host clock unscaled.
            decimal hostClockMultiplier = 1.0M;

            if (hostClockRatio != null)
            {
                hostClockMultiplier = hostClockRatio.ActiveValue;

                Log.LogInformation("Factoring in host clock ratio value of {0} into expected frequency calculation.", hostClockMultiplier);
            }

            if (hostClockTuning != null)
            {
                Log.LogInformation("Using host clock active value of {0} to determine expected frequency.", hostClockTuning.ActiveValue);

                // We'll subtract half a host clock as margin of error.
                expectedTurboFrequency = (activeTurboRatio * hostClockTuning.ActiveValue * hostClockMultiplier)
                    - (hostClockTuning.ActiveValue * hostClockMultiplier / 2.0M);
            }
            else
            {
                Log.LogInformation("Host clock control not present for expected frequency calculation. Returning zero to disable.");
            }

            return expectedTurboFrequency;
        }

    
        /// <summary>
        /// Load list of tests that are filtered out of the visible list
        /// This is used when the UI wants to remove controls from their list of
        /// displayed options
        /// Attempting to enable a test that is not in the list will not work client side.
        /// Client side restriction is a false sense of security but helps when the
        /// UI is customized for end-users or OEMs who are not to have access to overclocking controls
        /// </summary>
        /// <param name="fileName"></param>
        private void LoadTestList(string fileName)
        {
            try
            {
                using (var stream = File.Open(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
                using (var readFile = new StreamReader(stream))
                {
                    XDocument document = XDocument.Load(readFile);

                    var root = document.Root;

                    // Every TestName element anywhere under the root is read; empty names are
                    // skipped.
                    foreach (XElement att in root.Descendants("TestName"))
                    {
                        string s = (string)att;
                        if (!String.IsNullOrEmpty(s))
                        {
                            testExcludeList.Add(s);
                        }
                    }

                }
            }
           catch (Exception ex)
            {
                // A missing root or malformed XML is logged and leaves the list as loaded so far.
                Log.LogError(ex + "Exception thrown while attempting to read knob exclusion list");
            }
        }

        private const UInt32 CoreMultiplierReading = 5;

        private const UInt32 ProcessorTemperatureReading = 2701131777;

        private const UInt32 ProcessorThrottleReading = 3;

        private const UInt32 RuntimeOverridePerformancePoint = 63;

        private const UInt32 HostClockFrequencyControl = 1;

        private const UInt32 HostClockRatioControl = 69;
    }

}
