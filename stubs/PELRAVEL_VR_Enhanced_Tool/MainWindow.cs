// Plain stand-in for the maker's separate VR tool window, which watches for a VR headset on
// USB and reports when it becomes ready. No headset watching happens here: the window keeps
// the flags it is given and never raises OnMoveRequest.
using System.Windows;

namespace PELRAVEL_VR_Enhanced_Tool
{
    public class MainWindow : Window
    {
        public delegate void MoveRequest(bool ready);
#pragma warning disable CS0067 // raised only when a headset changes state
        public event MoveRequest OnMoveRequest;
#pragma warning restore CS0067

        public bool Is_Start_VR_Ready_ON_WatchDevice { get; set; }
        public bool IsVR_Ready { get; set; }

        public MainWindow(bool is1T21Mode)
        {
            Width = 0;
            Height = 0;
            ShowInTaskbar = false;
            WindowStyle = WindowStyle.None;
        }

        /// <summary>First check for a headset; none is ever found here.</summary>
        public bool IniCheckUSB_Devices() => false;

        /// <summary>Looks for a headset again; with none attached nothing is reported.</summary>
        public void checkUSB_Devices()
        {
        }
    }
}
