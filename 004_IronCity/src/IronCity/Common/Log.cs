/*
 * Writes timestamped, level-tagged lines to Trace every time and also appends them to a log file
 * once Initialize has set its path; every level goes through one shared formatter and a lock.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;

namespace IronCity.Common
{
    /// <summary>
    /// Application log: lines go to Trace, and after Initialize also to &lt;directory&gt;/&lt;app&gt;.log.
    /// </summary>
    public static class Log
    {
        private static readonly object fileLock = new object();
        /// <summary>
        /// Stays null until Initialize succeeds, so earlier lines reach Trace only; a failed
        /// Initialize keeps any path set before.
        /// </summary>
        private static string logFile;

        public static void Initialize(string applicationName, string directory)
        {
            try
            {
                Directory.CreateDirectory(directory);
                logFile = Path.Combine(directory, applicationName + ".log");
            }
            catch (Exception ex)
            {
                Trace.TraceError("Log directory unavailable: " + ex.Message);
            }
        }

        public static void LogInformation(string format, params object[] args)
        {
            Write("INFO", format, args);
        }

        public static void LogWarning(string format, params object[] args)
        {
            Write("WARN", format, args);
        }

        public static void LogError(string message)
        {
            Write("ERROR", message, null);
        }

        private static void Write(string level, string format, object[] args)
        {
            // Formats only when arguments are given, so LogError and argument-less calls keep
            // braces literal, while "{0} of {1}" with 3 and 4 becomes "3 of 4".
            string message = args != null && args.Length > 0 ? string.Format(CultureInfo.InvariantCulture, format, args) : format;
            string line = string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff} {1} {2}", DateTime.Now, level, message);
            Trace.WriteLine(line);
            // Serializes appends from concurrent threads; an IOException drops just this line from
            // the file, and Trace already has it.
            lock (fileLock)
            {
                if (logFile != null)
                {
                    try
                    {
                        File.AppendAllText(logFile, line + Environment.NewLine);
                    }
                    catch (IOException)
                    {
                    }
                }
            }
        }
    }
}
