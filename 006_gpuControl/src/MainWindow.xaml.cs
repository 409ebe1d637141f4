/*
 * Applies GPU core and memory clock offsets taken from the command line through a native library,
 * then exits. The constructor initialises the library and reads two integer offsets. Once the
 * window has first rendered, the handler sends both offsets to the library, closes the window and
 * unloads the library.
 */
using gpuControl;
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace gpuControl
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Sequential layout with Pack = 1 keeps the fields in declared order with no padding, so
        /// the layout matches the native struct GetGInfo fills.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct GPUInfoStruct
        {
            public int pState;
            public uint CoreClockMin;
            public uint CoreClockMax;
            public uint MemoryClockMin;
            public uint MemoryClockMax;
            public uint GPUOverClocks;
            public uint MemoryOverClocks;
            public uint GPUClock;
            public uint MemoryClock;
            public uint CurrentTemperature;
        }

        /// <summary>
        /// Offsets parsed in the constructor and applied later by the ContentRendered handler.
        /// </summary>
        private int gpu;
        private int memory;

        [DllImport("GInf.dll", EntryPoint = "InitialAndGetCurrentG")]
        static extern bool InitialAndGetCurrentG();

        [DllImport("GInf.dll", EntryPoint = "Unload")]
        static extern bool Unload();

        [DllImport("GInf.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern bool GetGInfo([MarshalAs(UnmanagedType.Struct)] ref GPUInfoStruct gpuInfoStruct);
        [DllImport("GInf.dll")]
        static extern bool SetGPUOC(int delta);
        [DllImport("GInf.dll")]
        static extern bool SetMemoryOC(int delta);

        public GPUInfoStruct info = default(GPUInfoStruct);

        public MainWindow()
        {
            // Runs before any argument check, so the library is initialised even when the window
            // closes straight away.
            InitialAndGetCurrentG();
            InitializeComponent();
            string[] args = System.Environment.GetCommandLineArgs();
            // args[0] is the program path, so three entries means exactly two offsets; Int32.Parse
            // throws on non-integer text.
            if (args.Length == 3)
            {
                gpu = Int32.Parse(args[1]);
                memory = Int32.Parse(args[2]);
            }
            else if(args.Length < 3)
            {
                // Returning here skips registering the render handler, so no offsets are applied.
                Close();
                return;
            }
            else
            {
                // Reached for more than two arguments; args[1] and args[2] are still the
                // offsets, and the sleep holds this thread ten seconds before the window appears.
                gpu = Int32.Parse(args[1]);
                memory = Int32.Parse(args[2]);
                Thread.Sleep(10000);
            }
            this.ContentRendered += new EventHandler(MainWindow_ContentRendered);
        }

        private void MainWindow_ContentRendered(object sender, EventArgs e)
        {
            // Called only after the first render.
            SetGPUOC(gpu);
            SetMemoryOC(memory);
            Close();
            Unload();
        }
    }
}
