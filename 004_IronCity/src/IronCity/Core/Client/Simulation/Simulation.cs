/*
 * Simulation side of the client: a holder for the simulation file name, and a stress-test replayer
 * that implements IClientStressTesting from one StressSimulation row instead of running a load.
 * Status is worked out on each CurrentStatus read from the start time, so no timer runs;
 * StartTest, CancelTest and CurrentStatus share one lock on the simulator.
 */
using System;
using System.Collections.Generic;
using Intel.Overclocking.SDK.Tuning;
using IronCity.Core.Client.StressTesting;

namespace IronCity.Core.Client.Simulation
{
    public interface IDirectServerConnection
    {
        string SimulationFile { get; }
        void UpdateSimulationFile(string simulationFile);
    }

    /// <summary>Direct connection settings: the file the tuning service simulates the system from.</summary>
    public class DirectServerConnection : IDirectServerConnection
    {
        public string SimulationFile { get; private set; }

        public void UpdateSimulationFile(string simulationFile)
        {
            SimulationFile = simulationFile;
        }
    }

    /// <summary>
    /// One row of stress.txt: the state a simulated test ends in, and after how many seconds.
    /// </summary>
    public class StressSimulation
    {
        public StressTestState Result { get; set; }
        public double Seconds { get; set; }
    }

    /// <summary>
    /// Replays a simulated stress test: it runs until the simulated end or the requested duration,
    /// whichever comes first, and ends in the simulated state, or Completed when the duration ran out.
    /// </summary>
    public class StressTestSimulator : IClientStressTesting
    {
        private readonly StressSimulation simulation;
        private DateTime startTime;
        private TimeSpan duration;
        /// <summary>
        /// None before any start, Running while a test is active, then the final state; reads of
        /// CurrentStatus move it off Running.
        /// </summary>
        private StressTestState endState = StressTestState.None;

        /// <summary>
        /// The tuning library is not used.
        /// </summary>
        public StressTestSimulator(StressSimulation simulation, ITuningLibrary tuning)
        {
            this.simulation = simulation;
        }

        public List<StressTestInfo> AvailableTests
        {
            get
            {
                // A new list on each read, holding a CPU and a memory entry.
                return new List<StressTestInfo>
                {
                    new StressTestInfo { TestType = StressTestType.CpuTest, Name = "CPU Stress Test", Description = "Simulated processor stress test." },
                    new StressTestInfo { TestType = StressTestType.MemoryTest, Name = "Memory Stress Test", Description = "Simulated memory stress test." },
                };
            }
        }

        public StressTestStatus CurrentStatus
        {
            get
            {
                lock (this)
                {
                    var status = new StressTestStatus { TestState = endState };
                    if (endState != StressTestState.Running)
                    {
                        // Once not running only the state is filled in; elapsed and remaining
                        // times keep their defaults.
                        return status;
                    }

                    // The test ends at whichever is shorter. Example: Seconds 30 with a 60-second
                    // duration ends after 30 s in Result with 30 s remaining; Seconds 90 ends at
                    // 60 s as Completed with zero remaining; equal values also give Completed.
                    var end = TimeSpan.FromSeconds(simulation.Seconds) < duration ? TimeSpan.FromSeconds(simulation.Seconds) : duration;
                    var elapsed = DateTime.UtcNow - startTime;
                    if (elapsed >= end)
                    {
                        endState = end < duration ? simulation.Result : StressTestState.Completed;
                        elapsed = end;
                    }
                    status.TestState = endState;
                    status.TimeElapsed = elapsed;
                    status.TimeRemaining = duration - elapsed;
                    return status;
                }
            }
        }

        public bool StartTest(StressTestType testType, TimeSpan duration, bool performFrequencyChecks, bool performThrottleChecks)
        {
            lock (this)
            {
                // Reading CurrentStatus here re-enters the same lock, which Monitor allows, and
                // first settles a test whose time has run out, so a finished test does not block a
                // new one.
                if (CurrentStatus.TestState == StressTestState.Running)
                {
                    return false;
                }
                this.duration = duration;
                startTime = DateTime.UtcNow;
                endState = StressTestState.Running;
                return true;
            }
        }

        public void CancelTest()
        {
            lock (this)
            {
                if (endState == StressTestState.Running)
                {
                    endState = StressTestState.Cancelled;
                }
            }
        }
    }
}
