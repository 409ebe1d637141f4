/*
 * Handles voice and VR remote-control commands that arrive over the socket, and also holds several
 * window event handlers. A voice request is a set of ';'-separated candidate transcripts. They are
 * fuzzy-matched against open/close phrases for each listed Steam game and against 14 fixed control
 * phrases, and the best score chooses one action. VR settings requests change Steam, SteamVR,
 * volume and brightness, where a field value of 0xff means leave unchanged. After an action, a
 * shared four-byte status (Steam running, vrmonitor running, volume percent, brightness) is sent
 * as message 0x6/0x11, followed after a 500 ms pause by a one-byte result message.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.IO;
using System.Threading;
using System.Text;

using GameCenter;
using System.Diagnostics;
using System.Management;

namespace Dragon_Center
{
    /// <summary>
    /// MainWindow.xaml 的互動邏輯
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Only "VC_STR_REQ" is handled. It reads the recognized text from the shared CMD.VoiceCtrl
        /// object rather than from the event args, so that field must already hold the current
        /// request when this handler runs.
        /// </summary>
        private void VoiceCtrl_VoiceControlEvent(object sender, AsyncSocketLib.Command.VoiceControlEventArgs e)
        {
            // Base folder for the demo media files used by control phrases 4 and 5.
            string exe_path = System.Windows.Forms.Application.StartupPath;
            switch (e.Message)
            {
                case ("VC_STR_REQ"):
                    // byte: [0]VRControl.Data_Curr_Steam_ONOFF; [1]VRControl.Data_Curr_SteamVR_ONOFF; 
                    byte[] data = new byte[m_PELRAVELSocket.CMD.VRCtrl.Data_Length_Of_Fixed_Part];
                    int size = Steam_Control.SteamGameList.Count;
                    string game_Id = null;
                    // Despite its name, minValue keeps the highest similarity seen so far. A
                    // candidate wins only with a strictly greater score, so on a tie the earlier
                    // comparison keeps the match. Both scan passes share this value.
                    dynamic minValue = 0, result = 0;
                    // Lower-cased and split on ';', so "Open Foo;open fu" gives two candidates,
                    // and every candidate is tried against every phrase.
                    var s = m_PELRAVELSocket.CMD.VoiceCtrl.Data_RecognizedString.ToLower().Split(';');
                    bool hasStart_OpenCommand = false;
                    
                    // First pass: each candidate is compared with "open" and with "close", each
                    // joined directly (no space) to the lower-cased game name. The best match
                    // records the game id and whether it was an open or a close.
                    for (int i = 0; i < size; i++)
                    {
                        foreach (var item in s)
                        {
                            result = stringLD.LevenshteinDistancePercent(item, "open" + Steam_Control.SteamGameList[i].GameName.ToLower());
                            if (result > minValue)
                            {
                                minValue = result;
                                game_Id = Steam_Control.SteamGameList[i].GameId;
                                hasStart_OpenCommand = true;
                            }


                            // A close phrase that scores higher than the best open phrase clears
                            // hasStart_OpenCommand, so the game is only closed, not launched.
                            result = stringLD.LevenshteinDistancePercent(item, "close" + Steam_Control.SteamGameList[i].GameName.ToLower());
                            if (result > minValue)
                            {
                                minValue = result;
                                game_Id = Steam_Control.SteamGameList[i].GameId;
                                hasStart_OpenCommand = false;
                            }
                        }
                    }
                    // minIndex stays -1 unless a control phrase beats the best game score.
                    // Example: if a game scored 80 and the best control phrase scored 70, the game
                    // branch is taken.
                    int minIndex = -1;
                    // Second pass over the 14 entries of streamControlLanguage. The matched index
                    // picks the case in the switch below, so the table order must stay in line
                    // with cases 0 to 13.
                    for (int i = 0; i < 14; i++)
                    {
                        foreach (var item in s)
                        {
                            result = stringLD.LevenshteinDistancePercent(item, streamControlLanguage[i]);
                            if (result > minValue)
                            {
                                minValue = result;
                                minIndex = i;
                            }
                        }
                    }
                    // Control-phrase branch. It refreshes the Steam and vrmonitor running flags
                    // before acting, so each case can tell whether the process is already in the
                    // state it asks for.
                    if (minIndex != -1)
                    {
                        // Control Steam / SteamVR

                        Process[] myProcessSteam = Process.GetProcessesByName("Steam");
                        // Steam counts as running when any process named "Steam" exists. The same
                        // check on "vrmonitor" sets the SteamVR flag.
                        if (myProcessSteam.Length != 0)
                            m_PELRAVELSocket.CMD.VRCtrl.Data_Curr_Steam_ONOFF = 1;
                        else
                            m_PELRAVELSocket.CMD.VRCtrl.Data_Curr_Steam_ONOFF = 0;

                        Process[] myProcessSteamVR = Process.GetProcessesByName("vrmonitor");
                        if (myProcessSteamVR.Length != 0)
                            m_PELRAVELSocket.CMD.VRCtrl.Data_Curr_SteamVR_ONOFF = 1;
                        else
                            m_PELRAVELSocket.CMD.VRCtrl.Data_Curr_SteamVR_ONOFF = 0;
                        // Any exception from the chosen action is caught, so the status reply and
                        // a result of 1 are still sent.
                        try
                        {
                            switch (minIndex)
                            {
                                // Cases 0 and 2 start their program only when its flag reads 0,
                                // and set the flag first so the status reply shows the new state
                                // at once.
                                case 0:
                                    if (m_PELRAVELSocket.CMD.VRCtrl.Data_Curr_Steam_ONOFF == 0)
                                    {
                                        m_PELRAVELSocket.CMD.VRCtrl.Data_Curr_Steam_ONOFF = 1;
                                        startSteamOrSteamVR(true);
                                    }
                                    break;
                                // Case 1 clears both flags and kills the first Steam and the first
                                // vrmonitor process found earlier. Case 3 kills only vrmonitor.
                                case 1:
                                    if (m_PELRAVELSocket.CMD.VRCtrl.Data_Curr_Steam_ONOFF == 1)
                                    {
                                        m_PELRAVELSocket.CMD.VRCtrl.Data_Curr_Steam_ONOFF = 0;
                                        m_PELRAVELSocket.CMD.VRCtrl.Data_Curr_SteamVR_ONOFF = 0;
                                        myProcessSteam[0].Kill();
                                        myProcessSteamVR[0].Kill();
                                    }
                                    break;
                                case 2:
                                    if (m_PELRAVELSocket.CMD.VRCtrl.Data_Curr_SteamVR_ONOFF == 0)
                                    {
                                        m_PELRAVELSocket.CMD.VRCtrl.Data_Curr_SteamVR_ONOFF = 1;
                                        startSteamOrSteamVR(false);
                                    }
                                    break;
                                case 3:
                                    if (m_PELRAVELSocket.CMD.VRCtrl.Data_Curr_SteamVR_ONOFF == 1)
                                    {
                                        m_PELRAVELSocket.CMD.VRCtrl.Data_Curr_SteamVR_ONOFF = 0;
                                        myProcessSteamVR[0].Kill();
                                    }
                                    break;
                                // Cases 4 and 5 open a demo file through its shell association. If
                                // the file is missing, result 0 is sent at once and the method
                                // returns without sending any status message.
                                case 4:
                                    if (File.Exists(exe_path + "\\demo\\default.mp3"))
                                    {
                                        proMP3 = new Process();
                                        proMP3.StartInfo.FileName = exe_path + "\\demo\\default.mp3";
                                        proMP3.Start();
                                    }
                                    else
                                    {
                                        m_PELRAVELSocket.CMD.VoiceCtrl.Data_SetUpResult = 0;
                                        m_PELRAVELSocket.ServerSendMessage(e.ClientIP, 0x7, MOUSEEVENTF_RIGHTUP, new byte[] { (byte)m_PELRAVELSocket.CMD.VoiceCtrl.Data_SetUpResult });
                                        return;
                                    }
                                    break;
                                case 5:
                                    if (File.Exists(exe_path + "\\demo\\video.mp4"))
                                    {
                                        proMP4 = new Process();
                                        proMP4.StartInfo.FileName = exe_path + "\\demo\\video.mp4";
                                        proMP4.Start();
                                    }
                                    else
                                    {
                                        m_PELRAVELSocket.CMD.VoiceCtrl.Data_SetUpResult = 0;
                                        m_PELRAVELSocket.ServerSendMessage(e.ClientIP, 0x7, MOUSEEVENTF_RIGHTUP, new byte[] { (byte)m_PELRAVELSocket.CMD.VoiceCtrl.Data_SetUpResult });
                                        return;
                                    }
                                    break;
                                // Cases 6 and 7 start a fixed target through the shell and keep
                                // the Process in a field.
                                case 6:
                                    proBrower = new Process();
                                    proBrower.StartInfo.FileName = @"www.vendor.example";
                                    proBrower.Start();
                                    break;
                                case 7:
                                    proOutlook = new Process();
                                    proOutlook.StartInfo.FileName = "outlook.exe";
                                    proOutlook.Start();
                                    break;
                                // Unmutes, then raises the volume to the next multiple of 25,
                                // capped at 100. Example: scalar 0.62 rounds to 62, which falls in
                                // 50 to 74, so the volume becomes 75 and is written back as 0.75.
                                // A volume already at 100 stays at 100.
                                case 8:
                                    cvolumecontrol.Mute = false;
                                    //Increase volume by 25%.
                                    double curr_volume = Math.Round(cvolumecontrol.MasterVolumeLevelScalar * 100);
                                    // Volumn:75~99 -->100
                                    if ((curr_volume < 100) && (curr_volume >= 75))
                                        curr_volume = 100;
                                    // Volumn:50~74 -->75
                                    else if ((curr_volume < 75) && (curr_volume >= 50))
                                        curr_volume = 75;
                                    // Volumn:25~49 -->50
                                    else if ((curr_volume < 50) && (curr_volume >= 25))
                                        curr_volume = 50;
                                    // Volumn:0~24 -->25
                                    else if (curr_volume != 100)
                                        curr_volume = 25;
                                    cvolumecontrol.MasterVolumeLevelScalar = (float)(0.01 * curr_volume);

                                    break;
                                // Unmutes, then lowers the volume to the next multiple of 25 below
                                // it. Example: 60 becomes 50, and 25 or less becomes 0.
                                case 9:
                                    cvolumecontrol.Mute = false;
                                    //Decrease volume by 25%.
                                    double curr_volume2 = Math.Round(cvolumecontrol.MasterVolumeLevelScalar * 100);

                                    // Volumn:100~76 -->75
                                    if (curr_volume2 <= 100 && curr_volume2 > 75)
                                    {
                                        curr_volume2 = 75;
                                    }
                                    // Volumn:75~51 -->50
                                    else
                                    if (curr_volume2 <= 75 && curr_volume2 > 50)
                                    {
                                        curr_volume2 = 50;
                                    }
                                    // Volumn:50~26 -->25
                                    else if (curr_volume2 <= 50 && curr_volume2 > 25)
                                    {
                                        curr_volume2 = 25;
                                    }
                                    // Volumn:0~25 -->0
                                    else curr_volume2 = 0;
                                    cvolumecontrol.MasterVolumeLevelScalar = (float)(0.01 * curr_volume2);
                                    break;
                                // Case 10 only mutes. The stored level is left as it is, so the
                                // next volume step starts from that level.
                                case 10:
                                    cvolumecontrol.Mute = true;
                                    break;
                                // Same stepping as case 8, applied to the display brightness.
                                // Example: 30 becomes 50, and 100 stays at 100.
                                case 11:
                                    int brightness = CDisplaySettings.GetBrightnessValue();
                                    // Brightness:75~99 -->100
                                    if ((brightness < 100) && (brightness >= 75))
                                        brightness = 100;
                                    // Brightness:50~74 -->75
                                    else if ((brightness < 75) && (brightness >= 50))
                                        brightness = 75;
                                    // Brightness:25~49 -->50
                                    else if ((brightness < 50) && (brightness >= 25))
                                        brightness = 50;
                                    // Brightness:0~24 -->25
                                    else if (brightness != 100)
                                        brightness = 25;
                                    CDisplaySettings.SetBrightnessValue(brightness);
                                    break;
                                // Same stepping as case 9. Example: 76 becomes 75, and 10 becomes
                                // 0.
                                case 12:
                                    int brightness2 = CDisplaySettings.GetBrightnessValue();
                                    // Brightness:100~76 -->75
                                    if (brightness2 <= 100 && brightness2 > 75)
                                    {
                                        brightness2 = 75;
                                    }
                                    // Brightness:75~51 -->50
                                    else
                                    if (brightness2 <= 75 && brightness2 > 50)
                                    {
                                        brightness2 = 50;
                                    }
                                    // Brightness:50~26 -->25
                                    else if (brightness2 <= 50 && brightness2 > 25)
                                    {
                                        brightness2 = 25;
                                    }
                                    // Brightness:0~25 -->0
                                    else
                                        brightness2 = 0;
                                    CDisplaySettings.SetBrightnessValue(brightness2);
                                    break;
                                // Sends Alt+F4 to the foreground window and waits until the
                                // keystroke has been processed.
                                case 13:
                                    System.Windows.Forms.SendKeys.SendWait("%{F4}");
                                    break;
                            }
                        }
                        catch
                        {
                            // These bytes are set again right after the catch, so the status holds
                            // the current flags whether or not the action threw.
                            data[0] = (byte)m_PELRAVELSocket.CMD.VRCtrl.Data_Curr_Steam_ONOFF;
                            data[1] = (byte)m_PELRAVELSocket.CMD.VRCtrl.Data_Curr_SteamVR_ONOFF;
                        }

                        data[0] = (byte)m_PELRAVELSocket.CMD.VRCtrl.Data_Curr_Steam_ONOFF;
                        data[1] = (byte)m_PELRAVELSocket.CMD.VRCtrl.Data_Curr_SteamVR_ONOFF;

                        // 254 marks a read that failed. A valid volume percent is at most 100, so
                        // the client can tell the two apart.
                        try
                        {
                            data[2] = (byte)Math.Round(cvolumecontrol.MasterVolumeLevelScalar * 100);
                        }
                        catch
                        {
                            data[2] = 254;
                        }

                        try
                        {
                            data[3] = (byte)CDisplaySettings.GetBrightnessValue();
                        }
                        catch
                        {
                            data[3] = 254;
                        }
                        // transmit the data
                        m_PELRAVELSocket.ServerSendMessage(e.ClientIP, 0x6, 0x11, data);

                        Thread.Sleep(500);

                        // The control-phrase path always reports success once it gets this far and
                        // returns, skipping the final send at the bottom of the method.
                        m_PELRAVELSocket.CMD.VoiceCtrl.Data_SetUpResult = 1;
                        m_PELRAVELSocket.ServerSendMessage(e.ClientIP, 0x7, MOUSEEVENTF_RIGHTUP, new byte[] { (byte)m_PELRAVELSocket.CMD.VoiceCtrl.Data_SetUpResult });
                        return;
                    }
                    else if (String.IsNullOrWhiteSpace(game_Id))
                    {
                        // No control phrase won and no game matched (for example, an empty list or
                        // all scores 0), so only result 0 is sent by the shared send below.
                        m_PELRAVELSocket.CMD.VoiceCtrl.Data_SetUpResult = 0;
                    }
                    else
                    {
                        // Game branch. Any running child of Steam is killed first, whether the
                        // phrase was open or close. For a close phrase this is the whole action.
                        closeVR_Game();
                        m_PELRAVELSocket.CMD.VoiceCtrl.Data_SetUpResult = 1;
                        // This status snapshot is taken before any new game is launched, so it
                        // reflects the state right after the old game was closed.
                        Process[] myProcessSteam = Process.GetProcessesByName("Steam");
                        if (myProcessSteam.Length != 0)
                            data[0] = 1;
                        else
                            data[0] = 0;

                        Process[] myProcessSteamVR = Process.GetProcessesByName("vrmonitor");
                        if (myProcessSteamVR.Length != 0)
                            data[1] = 1;
                        else
                            data[1] = 0;

                        // Get Sound Status
                        try
                        {
                            data[2] = (byte)Math.Round(cvolumecontrol.MasterVolumeLevelScalar * 100);
                        }
                        catch
                        {
                            data[2] = 254;
                        }

                        try
                        {
                            data[3] = (byte)CDisplaySettings.GetBrightnessValue();
                        }
                        catch
                        {
                            data[3] = 254;
                        }

                        // transmit the data
                        m_PELRAVELSocket.ServerSendMessage(e.ClientIP, 0x6, 0x11, data);

                        Thread.Sleep(500);

                        if (hasStart_OpenCommand)
                        {
                            ProcessGame = new Process();
                            ProcessGame.StartInfo.FileName = @"steam://rungameid/" + game_Id;
                            ProcessGame.StartInfo.UseShellExecute = true;
                            ProcessGame.StartInfo.RedirectStandardOutput = false;
                            ProcessGame.EnableRaisingEvents = true;
                            ProcessGame.Start();

                            m_PELRAVELSocket.CMD.VoiceCtrl.Data_SetUpResult = 1;
                        }
                    }
                    // Common result send for the game and no-match paths: 1 after a game action, 0
                    // when nothing matched.
                    m_PELRAVELSocket.ServerSendMessage(e.ClientIP, 0x7, MOUSEEVENTF_RIGHTUP, new byte[] { (byte)m_PELRAVELSocket.CMD.VoiceCtrl.Data_SetUpResult });
                    break;
            }
        }

        /// <summary>
        /// Finds the first process named "Steam" and, through WMI, lists its direct children. Every
        /// child except steamwebhelper, GameOverlayUI and vrmonitor is treated as a game and killed
        /// together with its descendants. If Steam is not running, nothing happens.
        /// </summary>
        private void closeVR_Game()
        {
            Process[] myProcessSteam = Process.GetProcessesByName("Steam");
            if (myProcessSteam.Length != 0)
            {
                // The WMI query selects processes whose ParentProcessID equals Steam's id, which
                // gives direct children only. Deeper levels are handled by killGameVR.
                using (ManagementObjectSearcher getProcessID = new ManagementObjectSearcher("Select * From Win32_Process Where ParentProcessID=" + myProcessSteam[0].Id))
                using (ManagementObjectCollection moc = getProcessID.Get())
                foreach (ManagementObject mo in moc)
                {
                    // ProcessId comes back as an object and passes through a string because
                    // killGameVR takes its id as a string.
                    string processId = mo.GetPropertyValue("ProcessId").ToString();
                    // IF IT IS VR GAME, THEN KILL IT
                    try
                    {
                        Process pp;

                        // A child can exit between the WMI listing and this lookup. The resulting
                        // exception is swallowed, so that child is skipped and the others are
                        // still handled.
                        using (pp = Process.GetProcessById(Int32.Parse(processId)))
                        {
                            // VR console process in Steam 
                            if (pp.ProcessName != "steamwebhelper" && pp.ProcessName != "GameOverlayUI" && pp.ProcessName != "vrmonitor")
                            {
                                killGameVR(processId, true);
                            }
                        }
                    }
                    catch (Exception)
                    {

                    }
                }
            }
        }

        /// <summary>
        /// Kills a process tree depth first: descendants of id are handled through recursion before
        /// id itself is killed. With hasKillChild false, only the descendants are visited and the
        /// method returns false. Any exception, such as a process that has already exited, also
        /// gives false.
        /// </summary>
        private Boolean killGameVR(string id, bool hasKillChild)
        {
            try
            {
                // The id is joined straight into the WQL text, so it must be a plain numeric
                // process id.
                using (ManagementObjectSearcher getProcessID = new ManagementObjectSearcher("Select * From Win32_Process Where ParentProcessID=" + id))
                using (ManagementObjectCollection moc = getProcessID.Get())
                foreach (ManagementObject mo in moc)
                {
                    string processId = mo.GetPropertyValue("ProcessId").ToString();
                    // Recursive calls always pass true. If a child subtree reports false, this
                    // process is killed at once and true is returned, so the remaining children in
                    // this listing are not visited.
                    if (!killGameVR(processId, true))
                    {
                        if (hasKillChild)
                        {
                            using (Process p = Process.GetProcessById(Int32.Parse(id)))
                            {
                                p.Kill();
                                return true;
                            }
                        }
                    }
                }
                // The normal path: after all children are handled, the process itself is killed
                // and true is returned.
                if (hasKillChild)
                {
                    using (Process p = Process.GetProcessById(Int32.Parse(id)))
                    {
                        p.Kill();
                        return true;
                    }
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void startSteamOrSteamVR(bool startSteam)
        {
            if (startSteam)
            {
                Process ProcessGame = new Process();
                ProcessGame.StartInfo = new ProcessStartInfo
                {
                    FileName = @"C:\Program Files (x86)\Steam\Steam.exe",
                    UseShellExecute = true,
                    RedirectStandardOutput = false
                };
                ProcessGame.EnableRaisingEvents = true;
                ProcessGame.Start();
            } else
            {
                Process ProcessGame = new Process();
                ProcessGame.StartInfo = new ProcessStartInfo
                {
                    FileName = @"steam://rungameid/250820",
                    UseShellExecute = true,
                    RedirectStandardOutput = false
                };
                ProcessGame.EnableRaisingEvents = true;
                ProcessGame.Start();
            }
        }

        /// <summary>
        /// Dispatches VR requests. Each reply goes back to the sender's IP with message type 0x6,
        /// and the subcode (0x10 names, 0x11 status, 0x12 result) tells the client what kind of
        /// reply it is.
        /// </summary>
        private void VRCtrl_VRControlEvent(object sender, AsyncSocketLib.Command.VRControlEventArgs e)
        {
            switch (e.Message)
            {
                // Reloads the Steam game list, then sends all names joined by ';' with no trailing
                // separator, as UTF-8, under subcode 0x10. Example: ["A","B"] gives "A;B". An
                // empty list gives an empty payload.
                case ("VR_GAME_NAME_REQ"):
                    string game_name = "";
                    Steam_Control.getSteamGameInfo();
                    var length = Steam_Control.SteamGameList.Count;
                    for (int i = 0; i < length; i++)
                    {
                        if (length - 1 == i)
                        {
                            game_name += Steam_Control.SteamGameList[i].GameName;
                        }
                        else
                        {
                            game_name += Steam_Control.SteamGameList[i].GameName + ";";
                        }

                    }

                    byte[] data = Encoding.UTF8.GetBytes(game_name);
                    m_PELRAVELSocket.ServerSendMessage(e.ClientIP, 0x6, 0x10, data);
                    break;
                case ("VR_GET_SETTINGS_REQ"):
                    VR_Control_Status(e.ClientIP);
                    break;
                case ("VR_SET_SETTINGS_REQ"):
                    // Launches a game only when the shared CMD index is not 0xff and the event
                    // index is inside the current game list. This list should match the one sent
                    // by VR_GAME_NAME_REQ so that indexes refer to the same games.
                    if (m_PELRAVELSocket.CMD.VRCtrl.Data_Set_SteamGame_Index != 0xff
                        && e.SteamGameIndex >= 0 && e.SteamGameIndex < Steam_Control.SteamGameList.Count)
                    {
                        // The running game is closed before the new one starts, as in the voice
                        // path.
                        closeVR_Game();
                        String game_Id = Steam_Control.SteamGameList[e.SteamGameIndex].GameId;
                        ProcessGame = new Process();
                        ProcessGame.StartInfo = new ProcessStartInfo
                        {
                            FileName = @"steam://rungameid/" + game_Id,
                            UseShellExecute = true,
                            RedirectStandardOutput = false
                        };
                        ProcessGame.EnableRaisingEvents = true;
                        ProcessGame.Start();

                        // This status is read right after the launch request, so the Steam and
                        // vrmonitor flags may not yet show processes the launch is still starting.
                        byte[] data2 = new byte[m_PELRAVELSocket.CMD.VRCtrl.Data_Length_Of_Fixed_Part];
                        Process[] myProcessSteam = Process.GetProcessesByName("Steam");

                        data2[0] = myProcessSteam.Length != 0 ? (byte)1 : (byte)0;

                        Process[] myProcessSteamVR = Process.GetProcessesByName("vrmonitor");
                        data2[1] = myProcessSteamVR.Length != 0 ? (byte)1 : (byte)0;

                        // Get Sound Status
                        try
                        {
                            data2[2] = (byte)Math.Round(cvolumecontrol.MasterVolumeLevelScalar * 100);
                        }
                        catch
                        {
                            data2[2] = 254;
                        }

                        try
                        {
                            data2[3] = (byte)CDisplaySettings.GetBrightnessValue();
                        }
                        catch
                        {
                            data2[3] = 254;
                        }
                        m_PELRAVELSocket.ServerSendMessage(e.ClientIP, 0x6, 0x11, data2);
                    }

                    // A SteamVR status other than 0xff first kills the first vrmonitor process
                    // found. A value of 1 then starts it again, so the request always restarts it.
                    if (e.SteamVRStatus != 0xff)
                    {
                        Process[] myProcessSteamVR = Process.GetProcessesByName("vrmonitor");
                        if (myProcessSteamVR.Length != 0)
                            myProcessSteamVR[0].Kill();

                        if (e.SteamVRStatus == 1)
                        {
                            startSteamOrSteamVR(false);

                            // The status reports [1,1] without checking the process list, because
                            // SteamVR has just been started.
                            byte[] data3 = new byte[m_PELRAVELSocket.CMD.VRCtrl.Data_Length_Of_Fixed_Part];
                            data3[0] = 1;
                            data3[1] = 1;

                            // Get Sound Status
                            try
                            {
                                data3[2] = (byte)Math.Round(cvolumecontrol.MasterVolumeLevelScalar * 100);
                            }
                            catch
                            {
                                data3[2] = 254;
                            }

                            try
                            {
                                data3[3] = (byte)CDisplaySettings.GetBrightnessValue();
                            }
                            catch
                            {
                                data3[3] = 254;
                            }
                                m_PELRAVELSocket.ServerSendMessage(e.ClientIP, 0x6, 0x11, data3);
                        }
                    }

                    // Runs after the SteamVR block. It kills Steam and then vrmonitor, so a
                    // request that sets both fields can end this vrmonitor that the SteamVR block
                    // just started.
                    if (e.SteamStatus != 0xff)
                    {
                        Process[] myProcessSteam = Process.GetProcessesByName("Steam");
                        if (myProcessSteam.Length != 0)
                            myProcessSteam[0].Kill();

                        myProcessSteam = Process.GetProcessesByName("vrmonitor");
                        if (myProcessSteam.Length != 0)
                            myProcessSteam[0].Kill();

                        // A value of 1 restarts Steam alone and reports [1,0]. Any other value
                        // leaves both stopped and reports [0,0].
                        if (e.SteamStatus == 1)
                        {
                            startSteamOrSteamVR(true);

                            byte[] data4 = new byte[m_PELRAVELSocket.CMD.VRCtrl.Data_Length_Of_Fixed_Part];
                            data4[0] = 1;
                            data4[1] = 0;

                            // Get Sound Status
                            try
                            {
                                data4[2] = (byte)Math.Round(cvolumecontrol.MasterVolumeLevelScalar * 100);
                            }
                            catch
                            {
                                data4[2] = 254;
                            }

                            try
                            {
                                data4[3] = (byte)CDisplaySettings.GetBrightnessValue();
                            }
                            catch
                            {
                                data4[3] = 254;
                            }

                            m_PELRAVELSocket.ServerSendMessage(e.ClientIP, 0x6, 0x11, data4);
                        }
                        else
                        {
                            byte[] data5 = new byte[m_PELRAVELSocket.CMD.VRCtrl.Data_Length_Of_Fixed_Part];
                            data5[0] = 0;
                            data5[1] = 0;

                            // Get Sound Status
                            try
                            {
                                data5[2] = (byte)Math.Round(cvolumecontrol.MasterVolumeLevelScalar * 100);
                            }
                            catch
                            {
                                data5[2] = 254;
                            }

                            try
                            {
                                data5[3] = (byte)CDisplaySettings.GetBrightnessValue();

                            }
                            catch
                            {
                                data5[3] = 254;
                            }

                            m_PELRAVELSocket.ServerSendMessage(e.ClientIP, 0x6, 0x11, data5);
                        }
                    }

                    // Volume is a percent (0 to 100) scaled to the 0.0 to 1.0 master scalar.
                    // Example: 40 becomes 0.40. Setting a volume also unmutes.
                    if (e.Volume != 0xff)
                    {
                        cvolumecontrol.Mute = false;
                        cvolumecontrol.MasterVolumeLevelScalar = (float)(0.01 * e.Volume);
                    }

                    // Brightness is passed through unchanged to the display settings.
                    if (e.Brightness != 0xff)
                    {
                        CDisplaySettings.SetBrightnessValue(e.Brightness);
                    }

                    Thread.Sleep(500);
                    // The final result byte is read from the shared CMD.VRCtrl.Data_SetUpResult,
                    // which this handler never sets, so it carries whatever the socket layer
                    // stored there.
                    m_PELRAVELSocket.ServerSendMessage(e.ClientIP, 0x6, 0x12, new byte[] { (byte)m_PELRAVELSocket.CMD.VRCtrl.Data_SetUpResult });
                    break;
                
                case ("VR_TURN_OFF_PC_REQ"):
                    break;
            }
        }

        /// <summary>
        /// Builds and sends the current status, the same four-byte layout used everywhere else,
        /// with 254 marking a volume or brightness read that failed.
        /// </summary>
        private void VR_Control_Status(String ip)
        {
            // data[0] = SteamStatus;
            // data[1] = SteamVRStatus;
            // data[2] = Volume;
            // data[3] = Brightness;
            byte[] data = new byte[m_PELRAVELSocket.CMD.VRCtrl.Data_Length_Of_Fixed_Part];
            Process[] myProcessSteam = Process.GetProcessesByName("Steam");
            if (myProcessSteam.Length != 0)
                data[0] = 1;
            else
                data[0] = 0;

            Process[] myProcessSteamVR = Process.GetProcessesByName("vrmonitor");
            if (myProcessSteamVR.Length != 0)
                data[1] = 1;
            else
                data[1] = 0;

            // Get Sound Status
            try
            {
                data[2] = (byte)Math.Round(cvolumecontrol.MasterVolumeLevelScalar * 100);
            }
            catch
            {
                data[2] = 254;
            }

            try
            {
                data[3] = (byte)CDisplaySettings.GetBrightnessValue();
            }
            catch
            {
                data[3] = 254;
            }
            
            m_PELRAVELSocket.ServerSendMessage(ip, 0x6, 0x11, data);
        }

        /// <summary>
        /// Looks only at the first two dot-separated parts of the peer's version string. Version 2
        /// or higher returns and leaves the UI alone. An older version, or an empty version,
        /// switches the mobile toggle off and resets the socket status.
        /// </summary>
        private void PELRAVELSocket_InitConnEvent(object sender, AsyncSocketLib.Command.InitConnEventArgs e)
        {
            String strDD_Version = m_PELRAVELSocket.CMD.InitConn.Data_DragonDashboardVersion;
            if (!String.IsNullOrWhiteSpace(strDD_Version))
            {
                // Example: "2.1.5" gives "2.1", which parses as 2.1 and makes the method return.
                // "1.9.0" gives 1.9 and goes on to reset the UI.
                String[] KAV_DD_Check = strDD_Version.Split('.');
                String mainVersion = KAV_DD_Check[0] + '.' + KAV_DD_Check[1];

                // InvariantCulture keeps '.' as the decimal separator whatever the system locale
                // is.
                double DD_Version = double.Parse(mainVersion, System.Globalization.CultureInfo.InvariantCulture);

                // [2023/12/28] For DD 3.0 and over (including 2030.x) don't applied Mobile Cener 
                if (DD_Version > 2)
                {
                    return;
                }
                // For DD 2.0, don't apply Mobile Center
                else if (DD_Version == 2)
                {
                    return;
                }
            }

            // [2022/04/01 added] For old version of Dragon Dash Board, don't support Mobius App
            this.Dispatcher.BeginInvoke(new Action(delegate 
            { 
                // Runs through Dispatcher.BeginInvoke because WPF controls may be changed only on
                // the thread that owns them.
                MobileCenter.toggleBtn_onoff.IsChecked = false;
                PELRAVEL_SocketStatus = MainWindow.SocketStatus.None;
            }));
        }

        // --- Mouse down events ---
        private void layout_root_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Lets the whole window be dragged from the root layout. DragMove throws unless the
            // left button is pressed, so that exception is ignored.
            base.OnMouseLeftButtonDown(e);
            try
            {
                this.DragMove();
            }
            catch { }
        }
       
        /// <summary>
        /// A change to a system user preference makes the window re-run its size calculation.
        /// </summary>
        private void SystemEvents_UserPreferenceChanged(object sender, Microsoft.Win32.UserPreferenceChangedEventArgs e)
        {
            SizeChange();
        }

        /// <summary>
        /// Hides the window instead of closing it, so the application keeps running, then trims the
        /// working set of its own process.
        /// </summary>
        public void btn_close_Click(object sender, RoutedEventArgs e)
        {
            if (miniPerfMonWindow != null)
                miniPerfMonWindow.ToolTip_Rect.Visibility = System.Windows.Visibility.Hidden;
            this.Hide();
            // Runs after Hide, so memory is trimmed once the window is no longer shown.
            freeMemorySelf();
        }

        /// <summary>
        /// Calls EmptyWorkingSet on every process whose name equals __MAIN_WINDOW_TITLE__.
        /// Failures, for example on a process with no access, are ignored one by one.
        /// </summary>
        private void freeMemorySelf()
        {
            Process[] myProcess = Process.GetProcessesByName(__MAIN_WINDOW_TITLE__);
            foreach (Process process in myProcess)
            {
                try
                {
                    EmptyWorkingSet(process.Handle);
                }
                catch { }
            }
        }

        /// <summary>
        /// Minimizes the window after hiding the mini monitor's tooltip, the same first step as the
        /// close button.
        /// </summary>
        public void btn_settings_Click(object sender, RoutedEventArgs e)
        {
            if (miniPerfMonWindow != null)
                miniPerfMonWindow.ToolTip_Rect.Visibility = System.Windows.Visibility.Hidden;
            this.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// When the window has loaded, XSplitLED is called with 0.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            XSplitLED(0);
        }

        /// <summary>
        /// Restores the window from both the minimized state and the hidden state that the close
        /// button leaves, so either can be undone.
        /// </summary>
        private void btn_switch_Click(object sender, RoutedEventArgs e)
        {
            if (this.WindowState != WindowState.Normal)
            {
                this.WindowState = WindowState.Normal;
            }

            if (!this.IsVisible)
            {
                this.Visibility = System.Windows.Visibility.Visible;
            }
            
        }

        /// <summary>
        /// Removes the handlers from the closed mini monitor window so they stop referring to it.
        /// Exceptions are ignored, which covers a window field that is already null.
        /// </summary>
        private void miniPerfMonWindow_Closed(object sender, EventArgs e)
        {
            try
            {
                miniPerfMonWindow.IsVisibleChanged -= new DependencyPropertyChangedEventHandler(miniPerfMonWindow_IsVisibleChanged);
                miniPerfMonWindow.Closed -= new EventHandler(miniPerfMonWindow_Closed);
            }
            catch
            {
            }
        }
    } // end of class
} // end of namesapce
