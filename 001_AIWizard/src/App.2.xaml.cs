/*
 * Chooses the main window's width figures at startup and then shows the window. When
 * aiFullScreen.UpdateParameter() returns false, the figures are computed from the screen: small
 * screens get a fixed width, and others keep 420 units free on each side.
 * aiFullScreen.CreateFile() then runs. When it returns true, only the width is recomputed from the
 * cached screen width. In every branch IsBatteryInstalled is assigned before Show, because the
 * window's Loaded handler reads it to hide questions 2 and 3.
 */
using System.Windows;

namespace AI_Wizard
{
    public partial class App : Application
    {
        // The Reserve Boundary of Both Sides
        private int mLeftRightReserveBoundary = 420;
        private int mWidthIdeal = 1395;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // 获取屏幕大小并判断
            AIFullScreen aiFullScreen = new AIFullScreen();
            if (!aiFullScreen.UpdateParameter())
            {
                // 如果缓存文件读取失败, 则进行判断
                if (aiFullScreen.IsSmallScreen())
                {
                    // Small-screen width is 1395 - 420 - 40 = 935, and the rate is 935 over the
                    // screen width, e.g. 935 / 1366 ≈ 0.684. No side reserve is kept and Left is
                    // not set.
                    mWidthIdeal = mWidthIdeal - mLeftRightReserveBoundary - 40;
                    aiFullScreen.AIReserveBoundary = 0;
                    aiFullScreen.AIWindowWidth = mWidthIdeal;
                    aiFullScreen.AIWindowWidthRate = (double)mWidthIdeal / (double)aiFullScreen.AIScreenWidth;
                    MainWindow mainWindow = new MainWindow();
                    mainWindow.IsBatteryInstalled = aiFullScreen.IsBatteryInstalled();
                    MainWindow = mainWindow;
                    mainWindow.Show();
                }
                else
                {
                    // The reserve is the screen width minus the working-area width, e.g. a
                    // 1920-wide screen with a 1860-wide working area gives 60.
                    aiFullScreen.AIReserveBoundary = aiFullScreen.AIScreenWidth - aiFullScreen.AIScreenWorkingWidth;
                    // Two 420 margins: on a 1920-wide screen this gives 1920 - 840 = 1080, and the
                    // rate is 1080 / 1920 = 0.5625.
                    aiFullScreen.AIWindowWidth = aiFullScreen.AIScreenWidth - mLeftRightReserveBoundary - mLeftRightReserveBoundary;
                    aiFullScreen.AIWindowWidthRate = (double)aiFullScreen.AIWindowWidth / (double)aiFullScreen.AIScreenWidth;
                    MainWindow mainWindow = new MainWindow();
                    mainWindow.IsBatteryInstalled = aiFullScreen.IsBatteryInstalled();
                    MainWindow = mainWindow;

                    mainWindow.Show();
                    // Left is assigned after Show, so once the window is on screen it moves to x =
                    // 420, in line with the left margin used in the width above.
                    mainWindow.Left = mLeftRightReserveBoundary;
                }
                // CreateFile is called only when UpdateParameter returned false, and only after
                // the figures above are set.
                aiFullScreen.CreateFile();
            }
            else
            {
                // The same small-screen test as the first start, on the cached screen width.
                if (!aiFullScreen.IsSmallScreen())
                {
                    // The cached path recomputes only the width and rate; AIReserveBoundary keeps
                    // whatever value aiFullScreen already holds.
                    aiFullScreen.AIWindowWidth = aiFullScreen.AIScreenWidth - mLeftRightReserveBoundary - mLeftRightReserveBoundary;
                    aiFullScreen.AIWindowWidthRate = (double)aiFullScreen.AIWindowWidth / (double)aiFullScreen.AIScreenWidth;
                    MainWindow mainWindow = new MainWindow();
                    mainWindow.IsBatteryInstalled = aiFullScreen.IsBatteryInstalled();
                    MainWindow = mainWindow;
                    
                    mainWindow.Show();
                    mainWindow.Left = mLeftRightReserveBoundary;
                }
                else
                {
                    // mWidthIdeal is still 1395 on this path: 1395 - 420 - 40 = 935, as on the
                    // first start.
                    aiFullScreen.AIWindowWidth = mWidthIdeal - mLeftRightReserveBoundary - 40;
                    MainWindow mainWindow = new MainWindow();
                    mainWindow.IsBatteryInstalled = aiFullScreen.IsBatteryInstalled();
                    MainWindow = mainWindow;
                    mainWindow.Show();
                }
            }

            aiFullScreen = null;
        }
    }
}
