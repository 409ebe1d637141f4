using System.Windows.Controls;

namespace Dragon_Center.Controls
{
    /// <summary>The Tune page's button (normal, over and pressed looks come from its style).</summary>
    public class TriStateButton : Button
    {
    }

    /// <summary>The Tune page's drop-down list.</summary>
    public class CustomComboBox : ComboBox
    {
    }
}
