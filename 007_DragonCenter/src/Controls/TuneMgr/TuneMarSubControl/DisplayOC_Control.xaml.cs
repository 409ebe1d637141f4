/*
 * A user control with a single toggle that switches bit 4 (0x10) of a device register on and off
 * and remembers the choice in a text file under the common application data folder. The
 * constructor first checks that bit through an external helper, then reads the file's first line
 * to decide whether the toggle starts checked. It then calls the click handler once so the device
 * matches that choice at startup. The handler reads the current register value over the local
 * named pipe, changes only bit 4, writes it back through the same pipe, and then rewrites the
 * file.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Management;
using System.Runtime.InteropServices;
using System.Threading;
using System.Globalization; 
using Dragon_Center.Controls.TuneMgr.SetFunction;
namespace Dragon_Center.Controls.TuneMgr.TuneMarSubControl
{
    /// <summary>
	/// Interaction logic for DisplayOC_Control.xaml
	/// </summary>
    public partial class DisplayOC_Control : UserControl
    {
        /// <summary>
        /// 設定DisplayOC config路徑
        /// </summary>
        private string m_sDisplayFile = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\PELRAVEL\Dragon Center\DisplayOC.txt";

        /// <summary>
        /// Declared with ANSI marshalling, so the pipe name goes out as a narrow string. A timeout
        /// of 0 means the pipe's default wait is used.
        /// </summary>
        [DllImport(@"kernel32.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        static extern Boolean CallNamedPipe(string lpNamedPipeName,  // 指向命名管道名的指標
                                            IntPtr lpInBuffer,       // 指向寫入資料緩衝區的指標
                                            uint nInBufferSize,      // 寫入緩衝區的大小，以位元組為單位
                                            IntPtr lpOutBuffer,      // 指向讀取資料緩衝區的指標
                                            uint nOutBufferSize,     // 讀取緩衝區的大小，以位元組為單位
                                            out uint lpBytesRead,    // 指向變數的指標，該變數接收從命名管道中讀取的位元組數
                                            uint nTimeOut);
        
        private static void OnVerticalChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
           
        }

        /// <summary>
        /// CurrentValue
        /// </summary>
        public static DependencyProperty CurrentValueProperty =
                             DependencyProperty.Register(
                              "CurrentValue",
                              typeof(int),
                              typeof(DisplayOC_Control),
                new PropertyMetadata(new PropertyChangedCallback(OnVerticalChanged))
                                            );
        /// <summary>
        /// The value lives only in the dependency property store.
        /// </summary>
        public int CurrentValue
        {
            get  {
                return (int)GetValue(CurrentValueProperty);  }
            set  {
                SetValue(CurrentValueProperty, value);   }
        }
        /// <summary>
        /// DisplayOC_Control()
        /// </summary>
        public DisplayOC_Control()
        {
                // The toggle starts checked unless the file's first line is exactly "0".
                bool IsUCinitial = true;
                string[] Lines;

                //確認bit_4
                if ((WinAndFnChange.GetWMI_ValueInEC("root\\WMI:Q:PELRAVEL_Device:Device:", 0, 0xFC00082E) & 0x0010) != 0)
                {
                    //判斷檔案是否存在及讀取檔案內容
                    if (System.IO.File.Exists(m_sDisplayFile))
                    {
                        Lines = System.IO.File.ReadAllLines(m_sDisplayFile);
                        // Only the first line counts, and it is not trimmed. An empty file, a
                        // blank first line, or a line such as "0 " leaves the toggle checked.
                        if (Lines.Length > 0 && !String.IsNullOrWhiteSpace(Lines[0]))
                        {
                            if (Lines[0] == "0")
                            {
                                IsUCinitial = false;
                            }
                        }
                    }
                    else
                    {
                        // Creating the folder first lets StreamWriter create the file;
                        // CreateDirectory does nothing if the folder already exists. Writing "1"
                        // makes the next start default to enabled.
                        Directory.CreateDirectory(Path.GetDirectoryName(m_sDisplayFile));
                        TextWriter tw = new StreamWriter(m_sDisplayFile);
                        tw.WriteLine("1");
                        tw.Close();
                    }
            }
                else
                {
                    //判斷檔案是否存在及讀取檔案內容
                    if (System.IO.File.Exists(m_sDisplayFile))
                    {
                        Lines = System.IO.File.ReadAllLines(m_sDisplayFile);
                        if (Lines.Length > 0 && !String.IsNullOrWhiteSpace(Lines[0]))
                        {
                            if (Lines[0] == "0")
                            {
                                IsUCinitial = false;
                            }
                        }
                    }
                    else
                    {
                        // With the bit clear and no file, the constructor returns before
                        // InitializeComponent, so no handler is attached and nothing is written.
                        return;
                    }
                }
           
            // Must run before toggleButton is used, because the named XAML elements are assigned
            // here.
            InitializeComponent();


            toggleButton.IsChecked = IsUCinitial;

            //註冊toggleButton事件
            toggleButton.Click += new RoutedEventHandler(toggleButton_Click);


            // Runs the handler once with the loaded state, so construction blocks for at least the
            // 500 ms sleep in GetWMI_ValueInEC plus the pipe round trips.
            toggleButton_Click(null, null);
        }
        private void toggleButton_Click(object sender, RoutedEventArgs e)
        {
            int setvalue;
            TextWriter tw;
            if (toggleButton.IsChecked == true)
            {
                // The query string ends in ":Device:" and the index is appended, so index 0
                // produces a command ending in ":Device:0".
                setvalue = GetWMI_ValueInEC("root\\WMI:Q:PELRAVEL_Device:Device:", 0);
                // -1 means the read or the parse failed. In that case neither the register nor the
                // file is touched.
                if (setvalue == -1) return;
                // Example: 0x25 | 0x10 = 0x35, and the other bits are kept.
                setvalue = setvalue | 0x10;
                if (!SetValueInEC("Device",0,setvalue)) return;
                // The file is written only after the device accepts the value, so it records the
                // last state that was applied. StreamWriter overwrites the earlier contents.
                tw = new StreamWriter(m_sDisplayFile);
                tw.WriteLine("1");
                tw.Close();
            }
            else
            {
                setvalue = GetWMI_ValueInEC("root\\WMI:Q:PELRAVEL_Device:Device:", 0);
                if (setvalue == -1) return;
                // The mask keeps only the low eight bits, with bit 4 cleared: 0x35 becomes 0x25.
                setvalue = setvalue & 0xEF;
                if (!SetValueInEC("Device", 0, setvalue)) return;
                tw = new StreamWriter(m_sDisplayFile);
                tw.WriteLine("0");
                tw.Close();
            }

        }
        public bool SetValueInEC(String Name, int index, int value)
        {
            try
            {
                UInt32 lpBytesRead;
                // Builds a colon-separated set command: namespace, S, the class, the name, the
                // index and the value. For example, "Device", 0 and 53 produce a string ending in
                // "_Device:Device:0:53".
                string cmd = "root\\WMI:S:PELRAVEL_" + Name + ":" + Name + ":" + index + ":" + value;
                IntPtr setBuff = Marshal.StringToHGlobalAnsi(cmd);
                IntPtr getBuff = Marshal.AllocHGlobal(360);

                // The byte count adds 1 for the terminating null that StringToHGlobalAnsi appends.
                // The 360-byte reply buffer is required by the call but is not read here.
                bool isSucc = CallNamedPipe(@"\\.\pipe\simple", setBuff, (uint)cmd.Length + 1, getBuff, 360, out lpBytesRead, 0);
                // Makes up to 10 more attempts, 500 ms apart, so a pipe that never answers costs
                // about 5 seconds.
                for (int i = 0; !isSucc && (i < 10); i++)
                {
                    System.Threading.Thread.Sleep(500);
                    isSucc = CallNamedPipe(@"\\.\pipe\simple", setBuff, (uint)cmd.Length+1, getBuff, 360, out lpBytesRead, 0);

                }
                Marshal.FreeHGlobal(setBuff);
                Marshal.FreeHGlobal(getBuff);
                return isSucc;
            }
            catch (Exception)
            {

            }
            return false;
        }
        /// <summary>
        /// Returns the integer the pipe service replies with, or -1 on any failure.
        /// </summary>
        public int GetWMI_ValueInEC(String WMIClass, int index)
        {
            int ret_value = 0;
            try
            {
                // Every call waits 500 ms before the first attempt.
                Thread.Sleep(500);
                UInt32 lpBytesRead;
                string cmd = WMIClass + index;
                IntPtr setBuff = Marshal.StringToHGlobalAnsi(cmd);
                IntPtr getBuff = Marshal.AllocHGlobal(360);

                bool isSucc = CallNamedPipe(@"\\.\pipe\simple", setBuff, (uint)cmd.Length + 1, getBuff, 360, out lpBytesRead, 0);
                // Makes up to 6 more attempts, for a worst case of about 3.5 seconds including the
                // initial sleep.
                for (int i = 0; !isSucc && (i < 6); i++)
                {
                    Thread.Sleep(500);
                    isSucc = CallNamedPipe(@"\\.\pipe\simple", setBuff, (uint)cmd.Length + 1, getBuff, 360, out lpBytesRead, 0);
                }
                if (isSucc)
                {
                    // The reply is read as a null-terminated ANSI string from the start of the
                    // buffer, so the buffers are freed only after it has been copied.
                    string str = Marshal.PtrToStringAnsi(getBuff);
                    Marshal.FreeHGlobal(setBuff);
                    Marshal.FreeHGlobal(getBuff);

                    //-------------------------
                    int n;
                    // A reply that is not a plain integer, such as text or a hex string, gives -1.
                    bool isNum = int.TryParse(str, NumberStyles.Integer, CultureInfo.InvariantCulture, out n);
                    if (isNum)
                    {
                        ret_value = n;
                        
                    }
                    else
                    {
                        return -1;
                    }
                }
                else
                {
                    Marshal.FreeHGlobal(setBuff);
                    Marshal.FreeHGlobal(getBuff);
                    return -1;
                }


                return ret_value;
            }
            catch
            { return -1; }
        }
        private ManagementObjectSearcher searcher;
    }
}
