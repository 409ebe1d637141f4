// Plain stand-ins for devices the Tune page drives that have no API in the repo: the graphics
// driver's vertical sync and performance profile, the audio effects engine and the fan
// controller. Each keeps the state it is given; no hardware is touched.
namespace HardwareControl
{
    public static class GraphicsDriver
    {
        public static bool VerticalSync { get; set; }
        public static bool HighPerformance { get; set; }
        /// <summary>The display's EDID mode; null is the panel's own.</summary>
        public static string Edid { get; set; }
    }

    public static class AudioEffects
    {
        public static int Profile { get; set; }
        public static bool VirtualSurround { get; set; }
    }

    public static class FanController
    {
        public static int Mode { get; set; }
        public static double CpuSpeed { get; set; }
        public static double VgaSpeed { get; set; }
    }
}
