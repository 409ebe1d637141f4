using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Dragon_Center.Libraries
{
    /// <summary>
    /// Reads the icons stored in an .exe or .dll, at the largest size (256 pixels).
    /// </summary>
    public class IconExtractor : IDisposable
    {
        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        static extern uint ExtractIconEx(string lpszFile, int nIconIndex, IntPtr[] phiconLarge, IntPtr[] phiconSmall, uint nIcons);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        static extern uint PrivateExtractIcons(string lpszFile, int nIconIndex, int cxIcon, int cyIcon, IntPtr[] phicon, uint[] piconid, uint nIcons, uint flags);

        [DllImport("user32.dll")]
        static extern bool DestroyIcon(IntPtr hIcon);

        readonly string fileName;

        public IconExtractor(string fileName)
        {
            this.fileName = fileName;
            IconCount = (int)ExtractIconEx(fileName, -1, null, null, 0);
            if (IconCount == 0)
                throw new ArgumentException("No icon in " + fileName);
        }

        public int IconCount { get; }

        public Icon GetIcon(int index)
        {
            IntPtr[] icon = new IntPtr[1];
            if (PrivateExtractIcons(fileName, index, 256, 256, icon, new uint[1], 1, 0) != 1 || icon[0] == IntPtr.Zero)
                throw new ArgumentException("No icon " + index + " in " + fileName);
            // The copy owns its handle, so the icon outlives this extractor.
            Icon copy = (Icon)Icon.FromHandle(icon[0]).Clone();
            DestroyIcon(icon[0]);
            return copy;
        }

        /// <summary>
        /// The largest image of the icon, as an icon of its own.
        /// </summary>
        public static Icon SplitIcon(Icon icon)
        {
            return new Icon(icon, 256, 256);
        }

        public void Dispose()
        {
        }
    }
}
