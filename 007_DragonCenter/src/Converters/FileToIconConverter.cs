using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Dragon_Center.Converters
{
    /// <summary>
    /// The shell's icon for a file, from the system image list of the asked size.
    /// </summary>
    public class FileToIconConverter
    {
        /// <summary>
        /// Each value goes as is to SHGetImageList as the number of the image list to use.
        /// </summary>
        public enum IconSize { large = 0, small = 1, extraLarge = 2, jumbo = 4 }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)] public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)] public string szTypeName;
        }

        // Only GetIcon is called; the methods before it hold their places in the table.
        [ComImport, Guid("46EB5926-582E-4017-9FDF-E8998DAA0950"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        interface IImageList
        {
            void Add(); void ReplaceIcon(); void SetOverlayImage(); void Replace(); void AddMasked(); void Draw(); void Remove();
            [PreserveSig] int GetIcon(int i, int flags, out IntPtr picon);
        }

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags);

        [DllImport("shell32.dll", EntryPoint = "#727")]
        static extern int SHGetImageList(int iImageList, ref Guid riid, out IImageList ppv);

        [DllImport("user32.dll")]
        static extern bool DestroyIcon(IntPtr hIcon);

        const uint SHGFI_SYSICONINDEX = 0x4000;
        const int ILD_TRANSPARENT = 1;

        /// <summary>
        /// Shared by every converter and never cleared, so an image is made only once per path and
        /// size.
        /// </summary>
        static readonly Dictionary<string, Tuple<ImageSource, bool>> iconDic = new Dictionary<string, Tuple<ImageSource, bool>>();

        /// <summary>
        /// True when the shell had no icon of the asked size, and a small one was given instead.
        /// </summary>
        public bool IssmallSize { get; private set; }

        public ImageSource addToDic(string path, IconSize size)
        {
            // For example "C:\a.exe|jumbo", so each size of one file is cached on its own.
            string key = path + "|" + size;
            if (!iconDic.ContainsKey(key))
            {
                bool small = false;
                SHFILEINFO info = new SHFILEINFO();
                // SHGFI_SYSICONINDEX asks only for the file's index in the system image list,
                // which comes back in info.iIcon.
                SHGetFileInfo(path, 0, ref info, (uint)Marshal.SizeOf(info), SHGFI_SYSICONINDEX);
                Guid iid = typeof(IImageList).GUID;
                IntPtr hIcon = IntPtr.Zero;
                // Any failure at the asked size falls back to the small list: no list, a GetIcon
                // error, or an empty handle. The first failed test skips the rest, so list is used
                // only after SHGetImageList succeeded.
                if (SHGetImageList((int)size, ref iid, out IImageList list) != 0 || list.GetIcon(info.iIcon, ILD_TRANSPARENT, out hIcon) != 0 || hIcon == IntPtr.Zero)
                {
                    SHGetImageList((int)IconSize.small, ref iid, out list);
                    list.GetIcon(info.iIcon, ILD_TRANSPARENT, out hIcon);
                    // IssmallSize then tells the caller the image is smaller than asked.
                    small = true;
                }
                ImageSource image = Imaging.CreateBitmapSourceFromHIcon(hIcon, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                // Destroyed as soon as the bitmap is made, so no icon handle outlives a call.
                DestroyIcon(hIcon);
                // Frozen so the cached image can be used from any thread.
                image.Freeze();
                iconDic[key] = Tuple.Create(image, small);
            }
            // Set on every call, cached or not, so it describes only the last image returned.
            IssmallSize = iconDic[key].Item2;
            return iconDic[key].Item1;
        }
    }
}
