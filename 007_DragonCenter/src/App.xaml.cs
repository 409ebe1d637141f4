/*
 * Static values shared across the application: the UI language code, a language-dependent
 * Visibility, a MemoryAccess object and two Dpi fields.
 */
using System.Globalization;
using System.Windows;

namespace Dragon_Center
{
    /// <summary>
    /// App.xaml 的互動邏輯
    /// </summary>
    public partial class App : Application
    {
        public static string Languages = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;

        /// <summary>
        /// Visible for any English culture, e.g. en-GB, but for Chinese only zh-TW and zh-CN.
        /// </summary>
        public static Visibility IsEnTwCN_Language =
            (Languages == "en" || CultureInfo.CurrentUICulture.Name == "zh-TW" || CultureInfo.CurrentUICulture.Name == "zh-CN")
            ? Visibility.Visible : Visibility.Collapsed;

        public static MemoryIO.MemoryAccess Memory_IO = new MemoryIO.MemoryAccess();

        public static string Dpi_All_Value = "";

        public static int Dpi_Bast_Value;
    }
}
