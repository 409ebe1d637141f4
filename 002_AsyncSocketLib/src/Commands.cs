/*
 * Routes each received message to a per-group command handler chosen by its group byte, and
 * extracts single bytes of an int in big-endian order. InitCommands creates one handler per group
 * and must run before ProcessReceivedMessage, which passes the client IP, type byte and payload
 * unchanged to the chosen handler. Unknown groups are reported through OnSocketDebug instead.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;


using AsyncClientServerLib.Server;


namespace AsyncSocketLib
{
    #region PELRAVELSocket.Commands

    public class Commands : PELRAVELSocket
    {
        /// <summary>
        /// These are the wire values for the group byte. Only InitiateConnection is numbered, and
        /// the rest follow in order (PerformanceMonitor = 1 through SystemInfo = 8), so inserting
        /// or reordering members changes which handler every later code reaches.
        /// </summary>
        public enum CmdGroup
        {
            InitiateConnection = 0,
            PerformanceMonitor,
            SystemTuner,
            LEDLight,
            ScreenShot,
            RemoteControlParameters,
            VRControl,
            VoiceControl,
            SystemInfo
        };

        /// <summary>
        /// Each handler field stays null until InitCommands assigns it.
        /// </summary>
        public AsyncSocketLib.Command.InitiateConnection InitConn;
        public AsyncSocketLib.Command.PerformanceMonitor PerfMon;
        public AsyncSocketLib.Command.SystemTuner SysTuner;
        public AsyncSocketLib.Command.LEDLight LedLight;
        public AsyncSocketLib.Command.ScreenShot ScrShot;
        public AsyncSocketLib.Command.RemoteControlParameters RemoteCtrl;

        public AsyncSocketLib.Command.VRControl VRCtrl;
        public AsyncSocketLib.Command.VoiceControl VoiceCtrl;

        public AsyncSocketLib.Command.SystemInfo SysInfo;

        public Commands()
        {

        }

        /// <summary>
        /// Replaces every handler with a new instance, so handlers hooked up before a repeated call
        /// stop receiving messages.
        /// </summary>
        public void InitCommands()
        {
            InitConn = new AsyncSocketLib.Command.InitiateConnection();
            PerfMon = new AsyncSocketLib.Command.PerformanceMonitor();
            SysTuner = new AsyncSocketLib.Command.SystemTuner();
            LedLight = new AsyncSocketLib.Command.LEDLight();
            ScrShot = new AsyncSocketLib.Command.ScreenShot();
            RemoteCtrl = new AsyncSocketLib.Command.RemoteControlParameters();
            VRCtrl = new AsyncSocketLib.Command.VRControl();
            VoiceCtrl = new AsyncSocketLib.Command.VoiceControl();
            SysInfo = new AsyncSocketLib.Command.SystemInfo();
        }

        public void ProcessReceivedMessage(string clientIP, byte group, byte type, byte[] data)
        {
            // The cast does not check range: group 3 selects LEDLight, while 9 to 255 match no
            // case and fall to the default branch.
            switch ((CmdGroup)group)
            {
                #region InitiateConnection
                case CmdGroup.InitiateConnection:
                    InitConn.ProcessReceivedMessage(clientIP, type, data);
                    break;
                #endregion
                #region Performance Monitor Commands
                case CmdGroup.PerformanceMonitor:
                    PerfMon.ProcessReceivedMessage(clientIP, type, data);
                    break;
                #endregion
                #region System Tuner Commands
                case CmdGroup.SystemTuner:
                    SysTuner.ProcessReceivedMessage(clientIP, type, data);
                    break;
                #endregion
      
                #region LED Light
                case CmdGroup.LEDLight:
                    LedLight.ProcessReceivedMessage(clientIP, type, data);
                    break;
                #endregion

                #region Screen Shot
                case CmdGroup.ScreenShot:
                    ScrShot.ProcessReceivedMessage(clientIP, type, data);
                    break;
                #endregion

                #region RemoteControlParameters
                case CmdGroup.RemoteControlParameters:
                    RemoteCtrl.ProcessReceivedMessage(clientIP, type, data);
                    break;
                #endregion

                #region VRControl
                case CmdGroup.VRControl:
                    VRCtrl.ProcessReceivedMessage(clientIP, type, data);
                    break;
                #endregion

                #region VoiceControl
                case CmdGroup.VoiceControl:
                    VoiceCtrl.ProcessReceivedMessage(clientIP, type, data);
                    break;
                #endregion
           
                #region SystemInfo
                case CmdGroup.SystemInfo:
                    SysInfo.ProcessReceivedMessage(clientIP, type, data);
                    break;
                #endregion

                #region ERROR ROUTE
                default:
                    // The message is dropped here, and only this debug notice records it.
                    OnSocketDebug(new SocketDebugEventArgs() { Message = "Bad message format." });
                    break;
                #endregion
            }
        }

        /// <summary>
        /// Returns one byte of the int in big-endian order, with index 0 as the most significant.
        /// For 258 (0x00000102), index 2 gives 1 and index 3 gives 2. An index outside 0 to 3
        /// throws IndexOutOfRangeException.
        /// </summary>
        public byte ConvertIntToBytes(int input, int returnIndex)
        {
            byte[] reducedIntBytes = BitConverter.GetBytes((int)input);
            // GetBytes follows machine byte order, so reversing on little-endian hosts makes the
            // indexing the same on every platform.
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(reducedIntBytes);
            }
            return reducedIntBytes[returnIndex];
        }
    }
    #endregion Basic Command
}
