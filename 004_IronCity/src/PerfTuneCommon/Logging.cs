/*
 * Forwards finished messages to the application log at information or error level.
 */
using IronCity.Common;

namespace PerfTuneCommon
{
    /// <summary>Plain-message logging, written to the application log.</summary>
    public static class Logging
    {
        public static void LogInfo(string message)
        {
            // Passed as an argument, so braces stay literal.
            Log.LogInformation("{0}", message);
        }

        public static void LogError(string message)
        {
            Log.LogError(message);
        }
    }
}
