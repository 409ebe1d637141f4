using System;
using System.IO;
using AI_Wizard;
using Xunit;

namespace Tests.AIWizard
{
    // Runs under xvfb: Screen needs a display. The per-user cache goes under LocalApplicationData,
    // which Mono takes from XDG_DATA_HOME, pointed here at a temporary folder.
    public class AIFullScreenTests : IDisposable
    {
        private readonly string mOldDataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
        private readonly string mDataHome = Path.Combine(Path.GetTempPath(), "aiwizard-" + Guid.NewGuid().ToString("N"));

        public AIFullScreenTests()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", mDataHome);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", mOldDataHome);
            if (Directory.Exists(mDataHome))
                Directory.Delete(mDataHome, true);
        }

        [Fact]
        public void FirstStartWritesCacheThatNextStartReads()
        {
            AIFullScreen first = new AIFullScreen();
            Assert.False(first.UpdateParameter());
            first.AIReserveBoundary = 50;
            first.AIWindowWidth = first.AIScreenWidth - 840;
            first.AIWindowWidthRate = (double)first.AIWindowWidth / first.AIScreenWidth;
            first.CreateFile();

            AIFullScreen next = new AIFullScreen();
            Assert.True(next.UpdateParameter());
            Assert.Equal(first.AIScreenWidth, next.AIScreenWidth);
            Assert.Equal(first.AIScreenWorkingWidth, next.AIScreenWorkingWidth);
            Assert.Equal(50, next.AIReserveBoundary);
            Assert.Equal(first.AIWindowWidth, next.AIWindowWidth);
            Assert.Equal(first.AIWindowWidthRate, next.AIWindowWidthRate);
        }

        [Fact]
        public void UnreadableCacheGivesFalseAndKeepsMeasuredValues()
        {
            AIFullScreen screen = new AIFullScreen();
            screen.AIReserveBoundary = 50;
            screen.CreateFile();
            string cacheFile = Directory.GetFiles(mDataHome, "*", SearchOption.AllDirectories)[0];

            File.WriteAllLines(cacheFile, new[] { "1", "2", "3", "garbage", "5" });
            AIFullScreen next = new AIFullScreen();
            Assert.False(next.UpdateParameter());
            Assert.Equal(0, next.AIReserveBoundary);

            File.WriteAllText(cacheFile, "");
            Assert.False(new AIFullScreen().UpdateParameter());
        }

        [Fact]
        public void SmallScreenAndBatteryAnswerOnThisMachine()
        {
            AIFullScreen screen = new AIFullScreen();
            // At 96 DPI the window placed 420 from the left fits from 1536 pixels on.
            Assert.Equal(screen.AIScreenWidth < 1536, screen.IsSmallScreen());
            // Mono can't read the power status: unknown counts as a battery, the window's default.
            Assert.True(screen.IsBatteryInstalled());
        }
    }
}
