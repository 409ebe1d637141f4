// Stand-in for the maker's shared GameCenter library (not in the repo): the members 007 and 010 call.
// Helpers.Log appends to a log file; CDisplaySettings is the display device, kept here as plain values.
using System;
using System.IO;

namespace GameCenter
{
    public static class Helpers
    {
        public static string LogPath = Path.Combine(Path.GetTempPath(), "GameCenter.log");

        public static void Log(string message)
        {
            lock (LogPath)
            {
                File.AppendAllText(LogPath, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message + Environment.NewLine);
            }
        }
    }

    public static class CDisplaySettings
    {
        static int brightness = 100;
        static int rgb;

        public static int GetBrightnessValue()
        {
            return brightness;
        }

        public static void SetBrightnessValue(int value)
        {
            brightness = Math.Max(0, Math.Min(100, value));
        }

        public static void SetRGB(int theme)
        {
            rgb = theme;
        }
    }
}
