namespace Dragon_Center.Controls.TuneMgr.SetFunction
{
    /// <summary>
    /// The display colour theme (True Color), applied through the display settings.
    /// </summary>
    public static class ColorTheme
    {
        private static int current = Properties.Settings.Default.ColorTheme;

        public static int GetColorThemeValue()
        {
            return current;
        }

        public static void SetColorThemeValue(int theme)
        {
            current = theme;
            GameCenter.CDisplaySettings.SetRGB(theme);
        }
    }
}
