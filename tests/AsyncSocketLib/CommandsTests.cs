using System.Collections.Generic;
using System.Text;
using AsyncSocketLib;
using AsyncSocketLib.Command;
using Xunit;

namespace Tests.AsyncSocketLib
{
    public class CommandsTests
    {
        private readonly Commands cmd = new Commands();
        private readonly List<SocketSendMessageEventArgs> sent = new List<SocketSendMessageEventArgs>();
        private readonly List<string> debug = new List<string>();

        public CommandsTests()
        {
            cmd.InitCommands();
            foreach (Commands handler in new Commands[] { cmd, cmd.InitConn, cmd.PerfMon, cmd.SysTuner, cmd.LedLight, cmd.ScrShot, cmd.RemoteCtrl, cmd.VRCtrl, cmd.VoiceCtrl, cmd.SysInfo })
            {
                handler.SocketSendMessageEvent += (s, e) => sent.Add(e);
                handler.SocketDebugEvent += (s, e) => debug.Add(e.Message);
            }
        }

        private void Receive(byte group, byte type, byte[] data)
        {
            cmd.ProcessReceivedMessage("127.0.0.1:5000", group, type, data);
        }

        [Fact]
        public void Handshake_RepliesServerInfoAndRaisesInitConn()
        {
            InitConnEventArgs conn = null;
            cmd.InitConn.InitConnEvent += (s, e) => conn = e;
            cmd.InitConn.Data_ServerName = "Laptop(me)";

            Receive(0, 0x00, Encoding.UTF8.GetBytes("Phone;2.0"));

            Assert.Equal("Phone", conn.ClientName);
            Assert.Equal("127.0.0.1:5000", conn.ClientIP);
            Assert.Equal("2.0", cmd.InitConn.Data_DragonDashboardVersion);
            Assert.True(sent[0].IsSendFromServer);
            Assert.Equal(new byte[] { 0, 0x10 }, new[] { sent[0].Group, sent[0].Type });
            Assert.Equal("Laptop(me);1.1.1603.0901;VR", Encoding.UTF8.GetString(sent[0].Data));

            Receive(0, 0x01, Encoding.UTF8.GetBytes("Phone2"));
            Assert.Equal("Phone2", cmd.InitConn.Data_ClientName);
            Assert.Equal(0x11, sent[1].Type);
            Assert.Equal(new byte[] { 1 }, sent[1].Data);
        }

        [Fact]
        public void Handshake_WithoutVersion_DoesNotKeepThePreviousPhonesVersion()
        {
            Receive(0, 0x00, Encoding.UTF8.GetBytes("Phone;2.0"));
            Receive(0, 0x00, Encoding.UTF8.GetBytes("OldPhone"));

            Assert.Equal("", cmd.InitConn.Data_DragonDashboardVersion);
        }

        [Fact]
        public void SystemTuner_SetKeepsEarlierFieldsAndResultIsSent()
        {
            var events = new List<SetUpSystemTunerEventArgs>();
            cmd.SysTuner.SetUpSystemTunerEvent += (s, e) => events.Add(e);

            Receive(2, 0x02, new byte[] { 1, 2, 3, 4, 5, 6, 7 });
            Receive(2, 0x02, new byte[] { 9 });
            Receive(2, 0x02, new byte[0]);

            Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7 }, new[] { events[0].ProfileIndex, events[0].ColorTheme, events[0].LEDTheme, events[0].ShiftMode, events[0].FanMode, events[0].Volume, events[0].Nahimic });
            Assert.Equal(new[] { 9, 2, 7 }, new[] { events[1].ProfileIndex, events[1].ColorTheme, events[1].Nahimic });
            Assert.Equal("Missing data", events[2].Message);

            cmd.SysTuner.Data_SetUpResult = 1;
            Receive(2, 0x12, new byte[0]);
            Assert.True(sent[0].IsSendFromServer);
            Assert.Equal(new byte[] { 2, 0x12, 1 }, new[] { sent[0].Group, sent[0].Type, sent[0].Data[0] });
        }

        [Fact]
        public void LED_SetRaisesSettingsAndResultIsSent()
        {
            SetUpLEDEventArgs led = null;
            cmd.LedLight.SetUpLEDEvent += (s, e) => led = e;

            Receive(3, 0x02, new byte[] { 4, 5, 6 });
            Assert.Equal(new[] { 4, 5, 6 }, new[] { led.Theme, led.Brightness, led.Color });
            Assert.Equal("LED_SET_SETTINGS_REQ", led.Message);

            cmd.LedLight.Data_SetUpResult = 1;
            Receive(3, 0x12, new byte[0]);
            Assert.Equal("127.0.0.1:5000", sent[0].ClientIP);
            Assert.Equal(new byte[] { 3, 0x12, 1 }, new[] { sent[0].Group, sent[0].Type, sent[0].Data[0] });
        }

        [Fact]
        public void RemoteControl_PositionParsingAndBadData()
        {
            var events = new List<RemoteControlParamEventArgs>();
            cmd.RemoteCtrl.RemoteControlParamEvent += (s, e) => events.Add(e);

            Receive(5, 0x00, Encoding.UTF8.GetBytes("\u0003" + "3;-4"));
            Receive(5, 0x00, Encoding.UTF8.GetBytes("\u0000" + "10;20"));
            Receive(5, 0x00, Encoding.UTF8.GetBytes("\u0007" + "a;b"));

            Assert.Equal(new[] { 6, -8 }, new[] { events[0].MovementX, events[0].MovementY });
            Assert.Equal(new[] { 10, 20 }, new[] { events[1].PositionX, events[1].PositionY });
            Assert.Equal("a;b", events[2].PastedString);

            Receive(5, 0x00, Encoding.UTF8.GetBytes("\u0000" + "x;20"));
            Receive(5, 0x00, new byte[] { 15 });
            Receive(5, 0x00, new byte[0]);
            Assert.Equal(3, events.Count);
            Assert.Equal(new[] { "Position data crashed.", "Position data crashed.", "Position data crashed." }, debug);
        }

        [Fact]
        public void Voice_StoresTextAndEmptyClearsIt()
        {
            VoiceControlEventArgs voice = null;
            cmd.VoiceCtrl.VoiceControlEvent += (s, e) => voice = e;

            Receive(7, 0x00, Encoding.UTF8.GetBytes("open steam;volume up"));
            Assert.Equal("open steam;volume up", voice.RecognizedString);
            Assert.Equal("open steam;volume up", cmd.VoiceCtrl.Data_RecognizedString);

            Receive(7, 0x00, new byte[0]);
            Assert.Equal("", voice.RecognizedString);
            Assert.Equal("", cmd.VoiceCtrl.Data_RecognizedString);
        }

        [Fact]
        public void VR_RequestsAndSetMappingWithNoChangeForMissingBytes()
        {
            var events = new List<VRControlEventArgs>();
            cmd.VRCtrl.VRControlEvent += (s, e) => events.Add(e);

            Receive(6, 0x00, new byte[0]);
            Receive(6, 0x01, new byte[0]);
            Receive(6, 0x02, new byte[] { 1, 0, 2, 50, 60 });
            Assert.Equal(new[] { "VR_GAME_NAME_REQ", "VR_GET_SETTINGS_REQ", "VR_SET_SETTINGS_REQ" }, events.ConvertAll(e => e.Message));
            VRControlEventArgs set = events[2];
            Assert.Equal(new[] { 1, 0, 2, 50, 60 }, new[] { set.SteamStatus, set.SteamVRStatus, set.SteamGameIndex, set.Volume, set.Brightness });
            Assert.Equal(2, cmd.VRCtrl.Data_Set_SteamGame_Index);

            Receive(6, 0x02, new byte[] { 1 });
            set = events[3];
            Assert.Equal(new[] { 1, 0xFF, 0xFF, 0xFF, 0xFF }, new[] { set.SteamStatus, set.SteamVRStatus, set.SteamGameIndex, set.Volume, set.Brightness });
            Assert.Equal(0xFF, cmd.VRCtrl.Data_Set_SteamGame_Index);

            Receive(6, 0x11, new byte[0]);
            Assert.Equal(4, events.Count);
            Assert.Empty(debug);
        }

        [Fact]
        public void ScreenShotAndSystemInfo_RequestsRaiseEvents()
        {
            TakeScreenShotEventArgs shot = null;
            SystemInfoEventArgs info = null;
            cmd.ScrShot.TakeScreenShotEvent += (s, e) => shot = e;
            cmd.SysInfo.SystemInfoEvent += (s, e) => info = e;

            Receive(4, 0x00, new byte[0]);
            Receive(8, 0x00, new byte[0]);

            Assert.Equal("SSHOT_REQ", shot.Message);
            Assert.Equal("SI_B64STR_REQ", info.Message);
            Assert.Equal("127.0.0.1:5000", info.ClientIP);
        }

        [Fact]
        public void UnknownGroupOrType_IsBadMessageFormat()
        {
            Receive(9, 0x00, new byte[0]);
            Receive(1, 0x05, new byte[0]);

            Assert.Equal(new[] { "Bad message format.", "Bad message format." }, debug);
            Assert.Empty(sent);
        }

        [Fact]
        public void ConvertIntToBytes_IsBigEndian()
        {
            Assert.Equal(1, cmd.ConvertIntToBytes(0x01020304, 0));
            Assert.Equal(4, cmd.ConvertIntToBytes(0x01020304, 3));
        }
    }
}
