using System.Windows;

namespace Dragon_Center.Controls.LedEdit
{
    /// <summary>
    /// The LED and display features this machine offers (the application resource "LedEdit").
    /// SupportUSBLED_2 is 0 when the USB LED (EC register F7) is there.
    /// </summary>
    public class LedEdit
    {
        public int SupportUSBLED_2 { get; set; }

        public Visibility SupportUSBLED { get; set; } = Visibility.Visible;

        public Visibility EDID_isVisibility { get; set; } = Visibility.Visible;
    }
}
