using System.Windows.Controls.Primitives;

namespace Dragon_Center.Controls
{
    /// <summary>
    /// An on/off switch that shows one text for each state.
    /// </summary>
    public class TwoTextToggleButton : ToggleButton
    {
        public TwoTextToggleButton()
        {
            Content = "OFF";
            Checked += (s, e) => Content = "ON";
            Unchecked += (s, e) => Content = "OFF";
        }
    }
}
