/*
 * Stress-test types, states and a base runner: Start launches one long-running load task per
 * logical processor, each calling the subclass's RunLoad in a loop, and one watcher task that
 * every quarter second compares the supplied readings with their limits. All tasks share one
 * cancellation token; Finish is the single exit, recording the first final state under a lock,
 * stopping the stopwatch and cancelling the token, which ends every loop. Later Finish calls,
 * including Cancel after the end, change nothing.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using IronCity.Common;

namespace IronCity.Core.Client.StressTesting
{
    public enum StressTestType
    {
        CpuTest,
        MemoryTest,
    }

    public enum StressTestState
    {
        None,
        Running,
        Completed,
        Cancelled,
        ErrorDetected,
        TemperatureExceeded,
        FrequencyBelowExpected,
        Throttled,
    }

    /// <summary>
    /// Runs a load on one worker per processor for the given duration while a watcher checks the
    /// readings it was handed (a null reading is not checked); the first failed check or a
    /// worker's error ends the test.
    /// </summary>
    public abstract class StressTestBase
    {
        /// <summary>Highest processor temperature, in degrees Celsius, a test tolerates.</summary>
        public const decimal MaximumTemperature = 100m;

        private static readonly TimeSpan CheckInterval = TimeSpan.FromMilliseconds(250);

        private readonly object stateLock = new object();
        private readonly Stopwatch stopwatch = new Stopwatch();
        /// <summary>
        /// Replaced on each Start so a token cancelled by an earlier run does not stop the new one.
        /// </summary>
        private CancellationTokenSource cancellation = new CancellationTokenSource();
        private TimeSpan duration;

        public TimeSpan TimeElapsed
        {
            // Clamped so a stopwatch read just past the duration, before the watcher stops it,
            // never shows more than the duration or a negative remaining time.
            get { return stopwatch.Elapsed < duration ? stopwatch.Elapsed : duration; }
        }

        public TimeSpan TimeRemaining
        {
            get { return duration - TimeElapsed; }
        }

        public StressTestState TestState { get; private set; }

        /// <summary>
        /// Resets only the state; duration and stopwatch keep their last values.
        /// </summary>
        public virtual void Initialize()
        {
            TestState = StressTestState.None;
        }

        public void Start(TimeSpan duration, Func<decimal> readTemperature, decimal expectedFrequency, Func<decimal> readFrequency, Func<decimal> readThrottle)
        {
            lock (stateLock)
            {
                this.duration = duration;
                cancellation = new CancellationTokenSource();
                TestState = StressTestState.Running;
                stopwatch.Restart();
            }

            var token = cancellation.Token;
            for (int i = 0; i < Environment.ProcessorCount; i++)
            {
                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        while (!token.IsCancellationRequested)
                        {
                            // A wrong result ends the test; the loop then exits once Finish has
                            // cancelled the token.
                            if (!RunLoad(token))
                            {
                                Finish(StressTestState.ErrorDetected);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.LogError(ex + "Stress test load failed");
                        Finish(StressTestState.ErrorDetected);
                    }
                }, TaskCreationOptions.LongRunning);
            }

            Task.Factory.StartNew(() => Watch(readTemperature, expectedFrequency, readFrequency, readThrottle, token), TaskCreationOptions.LongRunning);
        }

        public void Cancel()
        {
            Finish(StressTestState.Cancelled);
        }

        /// <summary>One pass of the load; false when the pass found a wrong result.</summary>
        protected abstract bool RunLoad(CancellationToken token);

        private void Watch(Func<decimal> readTemperature, decimal expectedFrequency, Func<decimal> readFrequency, Func<decimal> readThrottle, CancellationToken token)
        {
            try
            {
                // WaitOne returns true once the token is cancelled, which ends the watcher;
                // otherwise it wakes after each interval and checks again.
                while (!token.WaitHandle.WaitOne(CheckInterval))
                {
                    // Checks run in this order and only the first failing one counts per pass:
                    // temperature above 100 °C, any throttle reading above zero, then frequency
                    // below the expected value. Example: a reading of 101 ends as
                    // TemperatureExceeded even if throttled too.
                    if (readTemperature != null && readTemperature() > MaximumTemperature)
                    {
                        Finish(StressTestState.TemperatureExceeded);
                    }
                    else if (readThrottle != null && readThrottle() > 0)
                    {
                        Finish(StressTestState.Throttled);
                    }
                    else if (readFrequency != null && readFrequency() < expectedFrequency)
                    {
                        Finish(StressTestState.FrequencyBelowExpected);
                    }
                    else if (stopwatch.Elapsed >= duration)
                    {
                        Finish(StressTestState.Completed);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex + "Stress test monitoring failed");
                Finish(StressTestState.ErrorDetected);
            }
        }

        private void Finish(StressTestState state)
        {
            lock (stateLock)
            {
                if (TestState != StressTestState.Running)
                {
                    return;
                }
                Log.LogInformation("Stress test ended: {0} after {1}", state, stopwatch.Elapsed);
                TestState = state;
                stopwatch.Stop();
                cancellation.Cancel();
            }
        }
    }
}
