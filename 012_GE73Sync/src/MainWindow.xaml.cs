/*
 * Keeps key colors on two devices in step with the app shown in an app-player window. A background
 * thread checks the foreground window title about once a second. While that title matches, it asks
 * a local HTTP endpoint for the last displayed app. When that name changes, it picks a layout by
 * package-name substring, sends a style to the GK80 and a per-key color table to the GE73. When
 * another window is in front, it clears both devices once. Startup reads two ports, a token and a
 * visibility switch from the registry, opens both devices and starts the thread, while a window
 * hook reinitializes the GK80 on each device-change message. The static CRegistry.Project_Name is
 * shared state that Set_Garena_Color rewrites, so later registry reads follow the last value
 * written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.IO;
using System.Text;
using Microsoft.Win32;
using System.Net;
using System.Security.Cryptography;
using System.Windows.Media;
using System.Windows.Interop;
using static GE73_Sync.Properties.Resources;
using static GE73_Sync._WebClient.SomeDataClass;
using static System.Net.Mime.MediaTypeNames;
using System.Runtime.Serialization.Json;

namespace GE73_Sync
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Opened by Init in the constructor and in Button_Open_Click, and closed in
        /// Window_Closing. Every per-key table and Turn_Off_Light go through it, from both the UI
        /// thread and the polling thread.
        /// </summary>
        private PELRAVEL_NB_GE73 Device_GE73 = new PELRAVEL_NB_GE73();
        private Random random = new Random();

        /// <summary>
        /// Used by the polling thread for the foreground window title and JSON parsing; its
        /// iPortNumber is set to each port just before that port is queried.
        /// </summary>
        _WebClient c = new _WebClient();
        /// <summary>
        /// Started at the end of the constructor and aborted in Window_Closing; as a default
        /// foreground thread running an endless loop it would otherwise keep the process alive
        /// after the window closes.
        /// </summary>
        Thread Thread_forBlueStackSync;
        /// <summary>
        /// Latch for the leave cleanup: cleared whenever a new app name is handled, set once the
        /// cleanup for another foreground window has run, so that cleanup is not repeated every
        /// second.
        /// </summary>
        bool bOtherWindow_Run = false;

        /// <summary>
        /// Reinitialized at startup and on every WM_DEVICECHANGE; each reinit also reloads
        /// CurrentLanguage and resets CurrentProfile to 0x01.
        /// </summary>
        private GK80 Device_GK80 = new GK80();

        private HwndSource hwndSource;
        /// <summary>
        /// Profile byte passed to every GK80 style and CloseGK call; set to 0x01 at startup and
        /// after each device change, and not changed anywhere else.
        /// </summary>
        private byte CurrentProfile;
        /// <summary>
        /// Holds whatever GetFirmwareVersion returns; passed as the second argument of every GK80
        /// Style_ call.
        /// </summary>
        private int CurrentLanguage;

        /// <summary>
        /// FrontendServerPort under the key named by CRegistry.Project_Name; stays 0 if the value
        /// is missing or not a number.
        /// </summary>
        private int port_worldwide = 0 ;

        /// <summary>
        /// Fallback port, read from a fixed key name and queried only after the worldwide port
        /// gives an empty or success-only reply.
        /// </summary>
        private int port_china = 0;

        /// <summary>
        /// Sent as the x_api_token header on every request; stays empty if the registry has no
        /// ApiToken value.
        /// </summary>
        string x_api_token = "";

        public MainWindow()
        {
            // Must be attached before EnsureHandle below, which raises SourceInitialized; attached
            // after it, the event would already have fired and the hook would never be installed.
            SourceInitialized += MainWindow_SourceInitialized;
            InitializeComponent();
            // Hidden by default; the ShowGE73 check below is the only place that makes it visible.
            this.Visibility = Visibility.Hidden;
            // Creates the window handle without showing the window, so device-change messages
            // reach WndProc even while the window stays hidden.
            new WindowInteropHelper(this).EnsureHandle();

            object oPort;
            object o;
            bool bOpenDevice;


            // The conversion below sits inside the try, so a non-numeric port leaves
            // port_worldwide at 0 and also skips the ApiToken and ShowGE73 reads that follow it.
            oPort = CRegistry.RegistryReadValue(RegistryHive.LocalMachine, @"SOFTWARE\" + CRegistry.Project_Name + @"\Guests\Android\Config", "FrontendServerPort", RegistryView.Registry64);
            try
            {
                if(oPort != null )
                {
                    port_worldwide = Convert.ToInt32(oPort.ToString());
                }
               
                o = CRegistry.RegistryReadValue(RegistryHive.LocalMachine, @"SOFTWARE\" + CRegistry.Project_Name , "ApiToken", RegistryView.Registry64);
                if(o != null )
                {
                    x_api_token = CRegistry.RegistryReadValue(RegistryHive.LocalMachine, @"SOFTWARE\" + CRegistry.Project_Name, "ApiToken", RegistryView.Registry64).ToString();
                }
                o = CRegistry.RegistryReadValue(RegistryHive.LocalMachine, @"SOFTWARE\" + CRegistry.Project_Name, "ShowGE73", RegistryView.Registry64);
                // Only the exact string "1" shows the window; a missing value or any other text
                // leaves it hidden, with only the hook and the polling thread at work.
                if (o != null && o.ToString()== "1")
                {
                    this.Visibility = Visibility.Visible;
                }
            }
            catch
            {
            }

            // Uses a literal key name rather than CRegistry.Project_Name, so this port does not
            // follow later changes to that static field.
            oPort = CRegistry.RegistryReadValue(RegistryHive.LocalMachine, @"SOFTWARE\" + "BlueStacks_china_gmgr" + @"\Guests\Android\Config", "FrontendServerPort", RegistryView.Registry64);
            try
            {
                if (oPort != null)
                {
                    port_china = Convert.ToInt32(oPort.ToString());
                }
            }
            catch
            {
            }

            // The result is only written to the log box; the polling thread starts whether or not
            // the device opened.
            bOpenDevice = Device_GE73.Init();
            TextBox_Result.AppendText("Open device: " + bOpenDevice + "\n");

            // Same three steps as in WndProc: reinit, reload the version value, then select
            // profile 0x01, which comes last so it targets the freshly initialized device.
            Device_GK80.InitHID();
            CurrentLanguage = Device_GK80.GetFirmwareVersion();
            CurrentProfile = 0x01;
            Device_GK80.SetCurrentProfile(CurrentProfile);

            // Started last, after both devices were set up, so its first pass never runs before
            // them.
            Thread_forBlueStackSync = new Thread(DetectPELRAVELApp_Player);
            Thread_forBlueStackSync.Start();
        }

        /// <summary>
        /// Runs once, when EnsureHandle in the constructor creates the handle; from then on WndProc
        /// sees every message sent to this window.
        /// </summary>
        private void MainWindow_SourceInitialized(object sender, EventArgs e)
        {
            hwndSource = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
            hwndSource.AddHook(WndProc);
            UsbNotification.RegisterUsbDeviceNotification(hwndSource.Handle);
        }

        /// <summary>
        /// Reacts to every WM_DEVICECHANGE whatever its wParam, so any device event reinitializes
        /// the GK80 and resets the profile to 0x01. handled stays false and zero is returned, so
        /// WPF still processes the message normally.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam,
                              IntPtr lParam, ref bool handled)
        {
            const int WM_DEVICECHANGE = 0x219;

            if (msg == WM_DEVICECHANGE)
            {
                Device_GK80.InitHID();
                CurrentLanguage = Device_GK80.GetFirmwareVersion();
                CurrentProfile = 0x01;
                Device_GK80.SetCurrentProfile(CurrentProfile);
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Endless polling loop on Thread_forBlueStackSync. sTmpLastAppDisplayed is the last app
        /// name acted on; a layout is applied only when the reply's name differs from it. Clearing
        /// it when another window comes to the front makes a return to the same app apply the
        /// layout again.
        /// </summary>
        private void DetectPELRAVELApp_Player()
        {
            string sTmpLastAppDisplayed = "";
            while (true)
            {
                try
                {
                    string AppTitle;
                    string JsonText = "";

                    AppTitle = c.GetActiveWindowTitle() ?? "";
                    // Lower-casing makes both substring tests case-insensitive; a title such as
                    // "Foo App Player" becomes "foo app player" and matches.
                    if (AppTitle.ToLower().Contains("app player") || AppTitle.ToLower().Contains("bluestacks"))
                    {
                        c.iPortNumber = port_worldwide;
                        JsonText = sConnect_API_token(port_worldwide.ToString());
                        // An empty reply (failed request) or exactly the success-only body carries
                        // no app name, so the second port is tried and its reply replaces the
                        // first.
                        if (JsonText == "" || JsonText == "[{\"Success\": true}]")
                        {
                            c.iPortNumber = port_china;
                            JsonText = sConnect_API_token(port_china.ToString());
                        }

                        // If both ports gave no usable reply, this pass changes nothing and the
                        // loop waits for the next second.
                        if (JsonText != "" && JsonText != "[{\"Success\": true}]")
                        {
                            try
                            {
                                List<_WebClient.SomeDataClass> posts = new List<_WebClient.SomeDataClass>();
                                // Only posts[0] is read; an empty list throws there and the catch
                                // below ends the pass with no device change.
                                posts = c.JsonDeserialize<List<_WebClient.SomeDataClass>>(JsonText);

                                // 為了不頻繁專送JSON
                                if (sTmpLastAppDisplayed != posts[0].LastAppDisplayed)
                                {
                                    sTmpLastAppDisplayed = posts[0].LastAppDisplayed;

                                    // Re-arms the leave cleanup, so switching to another window
                                    // after this app clears the devices once.
                                    bOtherWindow_Run = false;

                                    // Branches are tested in order and the first Contains match
                                    // wins; a name matching none falls to the final else, which
                                    // clears both devices.
                                    if (sTmpLastAppDisplayed.Contains("com.bluestacks.appmart"))
                                    {
                                        // Handled the same as an unknown app: GE73 cleared and
                                        // GK80 closed.
                                        Turn_Off_Light();
                                        Device_GK80.CloseGK(CurrentProfile);
                                    }
                                    else if (sTmpLastAppDisplayed.Contains("com.dts.freefireth"))
                                    {
                                        // In each game branch Turn_Off_Light runs before the
                                        // per-key table is sent, so the GE73 is first set to 0,0,0
                                        // on every key.
                                        Device_GK80.Style_FreeFire(CurrentProfile, CurrentLanguage);
                                        Turn_Off_Light();
                                        Set_FreeFire_Key_Color();
                                    }
                                    else if (sTmpLastAppDisplayed.Contains("com.garena.game.kgtw"))
                                    {

                                        Turn_Off_Light();
                                        // The only branch that sends GE73 colors before the GK80
                                        // style; it needs the title and the full app string to
                                        // locate the mapping file.
                                        Set_Garena_Color(AppTitle, sTmpLastAppDisplayed);
                                        Device_GK80.Style_Garena(CurrentProfile, CurrentLanguage);

                                    }
                                    else if (sTmpLastAppDisplayed.Contains("com.netease"))
                                    {
                                        Device_GK80.Style_netEase(CurrentProfile, CurrentLanguage);
                                        Turn_Off_Light();
                                        Set_NetEase_Key_Color();
                                    }
                                    else if (sTmpLastAppDisplayed.Contains("com.tencent.tmgp.pubgm") ||
                                             sTmpLastAppDisplayed.Contains("com.tencent.ig"))
                                    {
                                        Device_GK80.Style_pubgm(CurrentProfile, CurrentLanguage);
                                        Turn_Off_Light();
                                        Set_PUBG_Key_Color();
                                    }
                                    else if (sTmpLastAppDisplayed.Contains("com.tencent.tmgp.sgame"))
                                    {
                                        Device_GK80.Style_TencentSGame(CurrentProfile, CurrentLanguage);
                                        Turn_Off_Light();
                                        Set_TencentSGame_Key_Color();
                                    }
                                    else
                                    {
                                        Device_GK80.CloseGK(CurrentProfile);
                                        Turn_Off_Light();
                                    }
                                }
                            }
                            catch (Exception)
                            {
                            }

                        }
             
                    }
                    else
                    {
                        // Runs once per stay on another window: the latch is set here and cleared
                        // only when a new app name is handled.
                        if (bOtherWindow_Run == false)
                        {
                            sTmpLastAppDisplayed = "";
                            bOtherWindow_Run = true;
                            Device_GK80.CloseGK(CurrentProfile);
                            Turn_Off_Light();
                        }
                    }


                    // Inside the try, so an exception reaching the outer catch skips this wait and
                    // the next pass starts at once.
                    Thread.Sleep(1000);
                }
                catch (Exception)
                {


                }

            }


        }

        /// <summary>
        /// Builds a 20-row table in which each row is a key byte in column 0 and three color bytes
        /// in columns 1 to 3. k counts the next free row: rows 0–3 get the first color, rows 4–6
        /// the second, and rows 7–19 stay all zero.
        /// </summary>
        private void Set_miHoYo_Color()
        {
            byte[,] arrayKeyboard = new byte[20, 4];
            byte[] arrayKeyboard_mihoyo_Red = new byte[] { 26, 04, 22, 07 };
            byte[] arrayKeyboard_mihoyo_Purple = new byte[] { 44, 10, 11 };
            int k = 0;

            for (int i = 0; i < 4; i++)
            {
                arrayKeyboard[k, 0] = arrayKeyboard_mihoyo_Red[i];
                arrayKeyboard[k, 1] = 255;
                arrayKeyboard[k, 2] = 0;
                arrayKeyboard[k, 3] = 0;
                k++;
            }
            for (int i = 0; i < 3; i++)
            {
                arrayKeyboard[k, 0] = arrayKeyboard_mihoyo_Purple[i];
                arrayKeyboard[k, 1] = 153;
                arrayKeyboard[k, 2] = 0;
                arrayKeyboard[k, 3] = 211;
                k++;
            }

            Device_GE73.Set_Keyboard_Color_Free(arrayKeyboard);
        }

        /// <summary>
        /// Picks one of two key tables from the app's mapping file. The title decides which key
        /// name is written to the static CRegistry.Project_Name, which also changes later registry
        /// reads elsewhere. DataDir plus folder plus package prefix plus ".cfg" is tried first
        /// under UserFiles, then in the parent folder; if neither exists the flag stays false.
        /// </summary>
        private void Set_Garena_Color(string AppTitle, string sCFG)
        {
            bool Check_MOBA_ON_OFF = false;

            // Case-sensitive, unlike the lower-cased test in the polling loop, so a title matched
            // there only by "app player" goes to the else branch.
            if (AppTitle.Contains("BlueStacks"))
            {
                CRegistry.Project_Name = "BlueStacks_china_gmgr";
            }
            else
            {
                CRegistry.Project_Name = "BlueStacks_pelravel2";
            }
                string cfg_filePath_childFolder = @"UserData\InputMapper\UserFiles\";
                string cfg_filePath = @"UserData\InputMapper\";

                object v1 = CRegistry.RegistryReadValue(RegistryHive.LocalMachine, @"SOFTWARE\" + CRegistry.Project_Name, "DataDir", RegistryView.Registry64);
                // Package name up to the first '/'; "a.b.c/.Main" gives "a.b.c". With no '/',
                // IndexOf returns -1 and Substring throws, which the caller's catch absorbs after
                // Turn_Off_Light has already run.
                string spKey = sCFG.Substring(0, sCFG.IndexOf("/"));

                if (File.Exists(v1.ToString() + cfg_filePath_childFolder + spKey + ".cfg"))
                {
                    Check_MOBA_ON_OFF = Check_Garena_MOBA_Mode_JSON((v1.ToString() + cfg_filePath_childFolder + spKey + ".cfg"));
                }
                else
                {

                    if (File.Exists(v1.ToString() + cfg_filePath + spKey + ".cfg"))
                    {
                        Check_MOBA_ON_OFF = Check_Garena_MOBA_Mode_JSON((v1.ToString() + cfg_filePath + spKey + ".cfg"));
                    }
                }

            // True from Check_Garena_MOBA_Mode_JSON selects the six-group table below; false,
            // including when no file was found, selects the four-group table.
            if (Check_MOBA_ON_OFF)
            {
                // Six groups fill rows 0–14 (3+3+3+3+2+1); the last group has one key, so it is
                // written without a loop, and rows 15–19 stay zero.
                byte[,] arrayKeyboard = new byte[20, 4];
                byte[] arrayKeyboard_WASD_Red = new byte[] { 20, 26, 8 };
                byte[] arrayKeyboard_WASD_Orange = new byte[] { 30, 31, 32 };
                byte[] arrayKeyboard_WASD_Green = new byte[] { 44, 4, 22 };
                byte[] arrayKeyboard_WASD_lightBlue = new byte[] { 5, 7, 9 };
                byte[] arrayKeyboard_WASD_Violet = new byte[] { 29, 27 };
                byte[] arrayKeyboard_WASD_Pink = new byte[] { 28 };

                int k = 0;

                for (int i = 0; i < arrayKeyboard_WASD_Red.Length; i++)
                {
                    arrayKeyboard[k, 0] = arrayKeyboard_WASD_Red[i];
                    arrayKeyboard[k, 1] = 255;
                    arrayKeyboard[k, 2] = 0;
                    arrayKeyboard[k, 3] = 0;
                    k++;
                }
                for (int i = 0; i < arrayKeyboard_WASD_Orange.Length; i++)
                {
                    arrayKeyboard[k, 0] = arrayKeyboard_WASD_Orange[i];
                    arrayKeyboard[k, 1] = 255;
                    arrayKeyboard[k, 2] = 50;
                    arrayKeyboard[k, 3] = 0;
                    k++;
                }
                for (int i = 0; i < arrayKeyboard_WASD_Green.Length; i++)
                {
                    arrayKeyboard[k, 0] = arrayKeyboard_WASD_Green[i];
                    arrayKeyboard[k, 1] = 0;
                    arrayKeyboard[k, 2] = 255;
                    arrayKeyboard[k, 3] = 0;
                    k++;
                }
                for (int i = 0; i < arrayKeyboard_WASD_lightBlue.Length; i++)
                {
                    arrayKeyboard[k, 0] = arrayKeyboard_WASD_lightBlue[i];
                    arrayKeyboard[k, 1] = 0;
                    arrayKeyboard[k, 2] = 0;
                    arrayKeyboard[k, 3] = 255;
                    k++;
                }
                for (int i = 0; i < arrayKeyboard_WASD_Violet.Length; i++)
                {
                    arrayKeyboard[k, 0] = arrayKeyboard_WASD_Violet[i];
                    arrayKeyboard[k, 1] = 186;
                    arrayKeyboard[k, 2] = 85;
                    arrayKeyboard[k, 3] = 211;
                    k++;
                }
                arrayKeyboard[k, 0] = arrayKeyboard_WASD_Pink[0];
                arrayKeyboard[k, 1] = 255;
                arrayKeyboard[k, 2] = 0;
                arrayKeyboard[k, 3] = 255;
                k++;

                Device_GE73.Set_Keyboard_Color_Free(arrayKeyboard);
            }
            else
            {
                // Four groups fill rows 0–10 (4+3+3+1) of the 20.
                byte[,] arrayKeyboard = new byte[20, 4];
                byte[] arrayKeyboard_MOBA_Red = new byte[] { 26, 04, 22, 07 };
                byte[] arrayKeyboard_MOBA_Orange = new byte[] { 05, 09, 14 };
                byte[] arrayKeyboard_MOBA_Green = new byte[] { 24, 15, 13 };
                byte[] arrayKeyboard_MOBA_Blue = new byte[] { 19 };

                int k = 0;

                for (int i = 0; i < arrayKeyboard_MOBA_Red.Length; i++)
                {
                    arrayKeyboard[k, 0] = arrayKeyboard_MOBA_Red[i];
                    arrayKeyboard[k, 1] = 255;
                    arrayKeyboard[k, 2] = 0;
                    arrayKeyboard[k, 3] = 0;
                    k++;
                }
                for (int i = 0; i < arrayKeyboard_MOBA_Orange.Length; i++)
                {
                    arrayKeyboard[k, 0] = arrayKeyboard_MOBA_Orange[i];
                    arrayKeyboard[k, 1] = 255;
                    arrayKeyboard[k, 2] = 50;
                    arrayKeyboard[k, 3] = 0;
                    k++;
                }
                for (int i = 0; i < arrayKeyboard_MOBA_Green.Length; i++)
                {
                    arrayKeyboard[k, 0] = arrayKeyboard_MOBA_Green[i];
                    arrayKeyboard[k, 1] = 0;
                    arrayKeyboard[k, 2] = 255;
                    arrayKeyboard[k, 3] = 0;
                    k++;
                }
                for (int i = 0; i < arrayKeyboard_MOBA_Blue.Length; i++)
                {
                    arrayKeyboard[k, 0] = arrayKeyboard_MOBA_Blue[i];
                    arrayKeyboard[k, 1] = 0;
                    arrayKeyboard[k, 2] = 0;
                    arrayKeyboard[k, 3] = 255;
                    k++;
                }
                Device_GE73.Set_Keyboard_Color_Free(arrayKeyboard);
            }
           
        }

        /// <summary>
        /// This is not a JSON parse. It takes up to 100 characters starting at the first "Schemes"
        /// and tests them for substrings.
        /// </summary>
        private bool Check_Garena_MOBA_Mode_JSON(string file)
        {
            // The WASD test comes first, so a window naming both schemes is decided by it. With
            // "WASD" and "false" the result is true; "MOBA" with "false" gives false; "MOBA"
            // without "false" gives true.
            try
            {
                string text = File.ReadAllText(file, Encoding.UTF8);
                // If "Schemes" is absent, the window is empty and the result is true.
                int iSchemes = text.IndexOf("Schemes");
                // At most 100 characters, fewer near the end: "Schemes" at index 950 of a
                // 1000-character text gives Min(100, 50) = 50.
                string sSchemes = iSchemes < 0 ? "" : text.Substring(iSchemes, Math.Min(100, text.Length - iSchemes));
                if (sSchemes.Contains("WASD"))
                {
                    // Any "false" in the window counts, whichever entry it belongs to.
                    if (sSchemes.Contains("false"))
                    {
                        return true;

                    }
                    else
                    {
                        return false;
                    }
                }
                else if (sSchemes.Contains("MOBA"))
                {
                    if (sSchemes.Contains("false"))
                    {
                        return false;

                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                // Read errors show the message and return true, the same as a file with no scheme
                // text.
                MessageBox.Show(e.Message.ToString());
                return true;
            }


        }

        /// <summary>
        /// Line-by-line scan that stops at the first decisive line. The checks run in order on each
        /// line, so a line holding ENABLE_DYNAMIC_DPAD gives false even if it also holds
        /// SCREEN_CENTER_CUSTOM. After the tag line sets bMOBA, the next "Selected" line with true
        /// or false decides the result and shows it in a message box. With no decisive line, the
        /// result is false.
        /// </summary>
        private bool Check_Garena_MOBA_Mode(string file)
        {

            // This local hides the window's StreamReader_TXTBCPW property for the whole method.
            System.IO.StreamReader StreamReader_TXTBCPW = new System.IO.StreamReader(file);
            string line = "";
            bool bMOBA_Mode = false;
            bool bMOBA = false;
            while ((line = StreamReader_TXTBCPW.ReadLine()) != null)
            {

                if (line.IndexOf("ENABLE_DYNAMIC_DPAD") > -1)
                {
                    bMOBA_Mode = false;
                    break;
                }


                if (line.IndexOf("SCREEN_CENTER_CUSTOM") > -1)
                {
                    bMOBA_Mode = true;
                    break;
                }

                if (line.IndexOf("\"Tag\": \"MOBA\",)") > -1)
                {
                    bMOBA = true;
                    continue;
                }
                else
                {
                    if (bMOBA)
                    {
                        if (line.IndexOf("\"Selected\":") > -1)
                        {
                            if (line.IndexOf("\"Selected\": true") > -1)
                            {
                                MessageBox.Show("true");
                                bMOBA_Mode = true;
                                break;
                            }
                            else if (line.IndexOf("\"Selected\": false") > -1)
                            {
                                MessageBox.Show("false");
                                bMOBA_Mode = false;
                                break;
                            }
                        }
                    }
                }


            }
            StreamReader_TXTBCPW.Close();
            StreamReader_TXTBCPW.Dispose();

            return bMOBA_Mode;


        }

        /// <summary>
        /// Same row layout as the other tables; six groups fill 26 of the 200 rows (4+5+5+6+2+4)
        /// and the rest stay zero. The last two groups get the same three color bytes.
        /// </summary>
        private void Set_NetEase_Key_Color()
        {
            byte[,] arrayKeyboard = new byte[200, 4];
            byte[] arrayKeyboard_NetEase_Red = new byte[] { 26, 4, 22, 7 };
            byte[] arrayKeyboard_NetEase_Orange = new byte[] { 225, 229, 43, 33, 34 };
            byte[] arrayKeyboard_NetEase_Cyan = new byte[] { 30, 31, 32, 35, 44 };
            byte[] arrayKeyboard_NetEase_Blue = new byte[] { 16, 9, 28, 21, 10, 29 };
            byte[] arrayKeyboard_NetEase_Violet = new byte[] { 18, 53 };
            byte[] arrayKeyboard_NetEase_Pink = new byte[] { 80, 79, 82, 81 };

            int k = 0;
            for (int i = 0; i < arrayKeyboard_NetEase_Red.Length; i++)
            {
                arrayKeyboard[k, 0] = arrayKeyboard_NetEase_Red[i];
                arrayKeyboard[k, 1] = 255;
                arrayKeyboard[k, 2] = 0;
                arrayKeyboard[k, 3] = 0;
                k++;
            }

            for (int i = 0; i < arrayKeyboard_NetEase_Orange.Length; i++)
            {
                arrayKeyboard[k, 0] = arrayKeyboard_NetEase_Orange[i];
                arrayKeyboard[k, 1] = 255;
                arrayKeyboard[k, 2] = 255;
                arrayKeyboard[k, 3] = 0;
                k++;
            }

            for (int i = 0; i < arrayKeyboard_NetEase_Cyan.Length; i++)
            {
                arrayKeyboard[k, 0] = arrayKeyboard_NetEase_Cyan[i];
                arrayKeyboard[k, 1] = 0;
                arrayKeyboard[k, 2] = 255;
                arrayKeyboard[k, 3] = 255;
                k++;
            }

            for (int i = 0; i < arrayKeyboard_NetEase_Blue.Length; i++)
            {
                arrayKeyboard[k, 0] = arrayKeyboard_NetEase_Blue[i];
                arrayKeyboard[k, 1] = 0;
                arrayKeyboard[k, 2] = 0;
                arrayKeyboard[k, 3] = 255;
                k++;
            }

            for (int i = 0; i < arrayKeyboard_NetEase_Violet.Length; i++)
            {
                arrayKeyboard[k, 0] = arrayKeyboard_NetEase_Violet[i];
                arrayKeyboard[k, 1] = 255;
                arrayKeyboard[k, 2] = 0;
                arrayKeyboard[k, 3] = 255;
                k++;
            }

            for (int i = 0; i < arrayKeyboard_NetEase_Pink.Length; i++)
            {
                arrayKeyboard[k, 0] = arrayKeyboard_NetEase_Pink[i];
                arrayKeyboard[k, 1] = 255;
                arrayKeyboard[k, 2] = 0;
                arrayKeyboard[k, 3] = 255;
                k++;
            }
            Device_GE73.Set_Keyboard_Color_Free(arrayKeyboard);

        }

        /// <summary>
        /// Four groups fill rows 0–14 of the 50 (4+4+3+4).
        /// </summary>
        private void Set_TencentSGame_Key_Color()
        {
            byte[,] arrayKeyboard = new byte[50, 4];
            byte[] arrayKeyboard_TencentSGame_Red = new byte[] { 26, 04, 22, 07 };
            byte[] arrayKeyboard_TencentSGame_Green = new byte[] { 82, 81, 80, 79 };
            byte[] arrayKeyboard_TencentSGame_Orange = new byte[] { 30, 31, 32 };
            byte[] arrayKeyboard_TencentSGame_Blue = new byte[] { 20, 9, 19, 5 };

            int k = 0;

            for (int i = 0; i < arrayKeyboard_TencentSGame_Red.Length; i++)
            {
                arrayKeyboard[k, 0] = arrayKeyboard_TencentSGame_Red[i];
                arrayKeyboard[k, 1] = 255;
                arrayKeyboard[k, 2] = 0;
                arrayKeyboard[k, 3] = 0;
                k++;
            }

            for (int i = 0; i < arrayKeyboard_TencentSGame_Green.Length; i++)
            {
                arrayKeyboard[k, 0] = arrayKeyboard_TencentSGame_Green[i];
                arrayKeyboard[k, 1] = 0;
                arrayKeyboard[k, 2] = 255;
                arrayKeyboard[k, 3] = 0;
                k++;
            }
            for (int i = 0; i < arrayKeyboard_TencentSGame_Orange.Length; i++)
            {
                arrayKeyboard[k, 0] = arrayKeyboard_TencentSGame_Orange[i];
                arrayKeyboard[k, 1] = 255;
                arrayKeyboard[k, 2] = 255;
                arrayKeyboard[k, 3] = 0;
                k++;
            }
            for (int i = 0; i < arrayKeyboard_TencentSGame_Blue.Length; i++)
            {
                arrayKeyboard[k, 0] = arrayKeyboard_TencentSGame_Blue[i];
                arrayKeyboard[k, 1] = 0;
                arrayKeyboard[k, 2] = 0;
                arrayKeyboard[k, 3] = 255;
                k++;
            }
            Device_GE73.Set_Keyboard_Color_Free(arrayKeyboard);

        }

        /// <summary>
        /// Five groups fill rows 0–35 of the 50 (4+8+6+9+9); groups totalling more than 50 keys
        /// would need a larger first dimension, because writing past row 49 throws.
        /// </summary>
        private void Set_PUBG_Key_Color()
        {
            byte[,] arrayKeyboard = new byte[50, 4];
            byte[] arrayKeyboard_pubgm_Red = new byte[] { 26, 04, 22, 07 };
            byte[] arrayKeyboard_pubgm_Green = new byte[] { 226, 230, 225, 229, 25, 28, 33, 34 };
            byte[] arrayKeyboard_pubgm_Orange = new byte[] { 6, 29, 44, 8, 20, 16 };
            byte[] arrayKeyboard_pubgm_Blue = new byte[] { 30, 43, 21, 31, 5, 9, 17, 24, 11 };
            byte[] arrayKeyboard_pubgm_Violet = new byte[] { 15, 40, 23, 59, 58, 53, 82, 81, 60 };

            int k = 0;
            for (int i = 0; i < arrayKeyboard_pubgm_Red.Length; i++)
            {
                arrayKeyboard[k, 0] = arrayKeyboard_pubgm_Red[i];
                arrayKeyboard[k, 1] = 255;
                arrayKeyboard[k, 2] = 0;
                arrayKeyboard[k, 3] = 0;
                k++;
            }

            for (int i = 0; i < arrayKeyboard_pubgm_Green.Length; i++)
            {
                arrayKeyboard[k, 0] = arrayKeyboard_pubgm_Green[i];
                arrayKeyboard[k, 1] = 0;
                arrayKeyboard[k, 2] = 255;
                arrayKeyboard[k, 3] = 0;
                k++;
            }
            for (int i = 0; i < arrayKeyboard_pubgm_Orange.Length; i++)
            {
                arrayKeyboard[k, 0] = arrayKeyboard_pubgm_Orange[i];
                arrayKeyboard[k, 1] = 255;
                arrayKeyboard[k, 2] = 255;
                arrayKeyboard[k, 3] = 0;
                k++;
            }
            for (int i = 0; i < arrayKeyboard_pubgm_Blue.Length; i++)
            {
                arrayKeyboard[k, 0] = arrayKeyboard_pubgm_Blue[i];
                arrayKeyboard[k, 1] = 0;
                arrayKeyboard[k, 2] = 0;
                arrayKeyboard[k, 3] = 255;
                k++;
            }
            for (int i = 0; i < arrayKeyboard_pubgm_Violet.Length; i++)
            {
                arrayKeyboard[k, 0] = arrayKeyboard_pubgm_Violet[i];
                arrayKeyboard[k, 1] = 186;
                arrayKeyboard[k, 2] = 85;
                arrayKeyboard[k, 3] = 211;
                k++;
            }
            Device_GE73.Set_Keyboard_Color_Free(arrayKeyboard);

        }

        /// <summary>
        /// Sets every GE73 key to 0,0,0. Unlike Button_off_Click, which writes the returned status
        /// to TextBox_Result, it keeps the status only in a local.
        /// </summary>
        private void Turn_Off_Light()
        {
            bool Device_buWorking = true;
            Device_buWorking &= Device_GE73.Set_Keyboard_Color_All(0, 0, 0);

        }

        /// <summary>
        /// Seven groups fill rows 0–28 of the 50 (4+2+6+4+7+4+2); the second and sixth groups get
        /// the same color bytes.
        /// </summary>
        private void Set_FreeFire_Key_Color()
        {
            byte[,] arrayKeyboard = new byte[50, 4];
            byte[] arrayKeyboard_FreeFire_Red = new byte[] { 26, 04, 22, 07 };
            byte[] arrayKeyboard_FreeFire_Green = new byte[] { 44, 6 };
            byte[] arrayKeyboard_FreeFire_Orange = new byte[] { 9, 28, 82, 81, 80, 79 };
            byte[] arrayKeyboard_FreeFire_Blue = new byte[] { 16, 53, 225, 229 };
            byte[] arrayKeyboard_FreeFire_Violet = new byte[] { 30, 31, 32, 33, 34, 21, 29 };
            byte[] arrayKeyboard_FreeFire_Pink = new byte[] { 58, 226, 230, 10 };
            byte[] arrayKeyboard_FreeFire_White = new byte[] { 43, 18 };
            int k = 0;

            for (int i = 0; i < arrayKeyboard_FreeFire_Red.Length; i++)
            {
                arrayKeyboard[k, 0] = arrayKeyboard_FreeFire_Red[i];
                arrayKeyboard[k, 1] = 255;
                arrayKeyboard[k, 2] = 0;
                arrayKeyboard[k, 3] = 0;
                k++;
            }

            for (int i = 0; i < arrayKeyboard_FreeFire_Green.Length; i++)
            {
                arrayKeyboard[k, 0] = arrayKeyboard_FreeFire_Green[i];
                arrayKeyboard[k, 1] = 0;
                arrayKeyboard[k, 2] = 255;
                arrayKeyboard[k, 3] = 0;
                k++;
            }
            for (int i = 0; i < arrayKeyboard_FreeFire_Orange.Length; i++)
            {
                arrayKeyboard[k, 0] = arrayKeyboard_FreeFire_Orange[i];
                arrayKeyboard[k, 1] = 255;
                arrayKeyboard[k, 2] = 255;
                arrayKeyboard[k, 3] = 0;
                k++;
            }
            for (int i = 0; i < arrayKeyboard_FreeFire_Blue.Length; i++)
            {
                arrayKeyboard[k, 0] = arrayKeyboard_FreeFire_Blue[i];
                arrayKeyboard[k, 1] = 0;
                arrayKeyboard[k, 2] = 0;
                arrayKeyboard[k, 3] = 255;
                k++;
            }
            for (int i = 0; i < arrayKeyboard_FreeFire_Violet.Length; i++)
            {
                arrayKeyboard[k, 0] = arrayKeyboard_FreeFire_Violet[i];
                arrayKeyboard[k, 1] = 255;
                arrayKeyboard[k, 2] = 0;
                arrayKeyboard[k, 3] = 255;
                k++;
            }
            for (int i = 0; i < arrayKeyboard_FreeFire_Pink.Length; i++)
            {
                arrayKeyboard[k, 0] = arrayKeyboard_FreeFire_Pink[i];
                arrayKeyboard[k, 1] = 0;
                arrayKeyboard[k, 2] = 255;
                arrayKeyboard[k, 3] = 0;
                k++;
            }
            for (int i = 0; i < arrayKeyboard_FreeFire_White.Length; i++)
            {
                arrayKeyboard[k, 0] = arrayKeyboard_FreeFire_White[i];
                arrayKeyboard[k, 1] = 255;
                arrayKeyboard[k, 2] = 255;
                arrayKeyboard[k, 3] = 255;
                k++;
            }
            Device_GE73.Set_Keyboard_Color_Free(arrayKeyboard);

        }

        /// <summary>
        /// Closes the GE73, then aborts the polling thread, whose loop has no other way to end.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Device_GE73.CloseDevice();
            Thread_forBlueStackSync.Abort();
        }

        /// <summary>
        /// Manual GE73 Init; the bool result is appended to the log box.
        /// </summary>
        private void Button_Open_Click(object sender, RoutedEventArgs e)
        {
            bool Open = Device_GE73.Init();
            TextBox_Result.AppendText(Open + "\n");
        }

        private void Button_Close_Click(object sender, RoutedEventArgs e)
        {
            bool device_Connect = Device_GE73.CloseDevice();
            TextBox_Result.AppendText(device_Connect + "\n");
        }

        private void Button_off_Click(object sender, RoutedEventArgs e)
        {
            bool Device_buWorking = true;
            Device_buWorking &= Device_GE73.Set_Keyboard_Color_All(0, 0, 0);
            TextBox_Result.AppendText(Device_buWorking + "\n");

        }

        /// <summary>
        /// Manual GK80 check: the first keyword found in TextBox_test, case-sensitive and in the
        /// order written, picks the style, and with none CloseGK runs. Style_miHoYo is reached only
        /// from here.
        /// </summary>
        private void Button_GK80_Click(object sender, RoutedEventArgs e)
        {
            if (TextBox_test.Text.Contains("freefire"))
            {
                Device_GK80.Style_FreeFire(CurrentProfile, CurrentLanguage);
                return;
            }
            if (TextBox_test.Text.Contains("garena"))
            {
                Device_GK80.Style_Garena(CurrentProfile, CurrentLanguage);
                return;
            }

            if (TextBox_test.Text.Contains("mihoyo"))
            {
                Device_GK80.Style_miHoYo(CurrentProfile, CurrentLanguage);
                return;
            }

            if (TextBox_test.Text.Contains("pubg"))
            {
                Device_GK80.Style_pubgm(CurrentProfile, CurrentLanguage);
                return;
            }


            if (TextBox_test.Text.Contains("netease"))
            {
                Device_GK80.Style_netEase(CurrentProfile, CurrentLanguage);
                return;
            }



            Device_GK80.CloseGK(CurrentProfile);
        }



        /// <summary>
        /// Shares its name with the local reader in Check_Garena_MOBA_Mode, which uses its own
        /// local and not this property.
        /// </summary>
        public StreamReader StreamReader_TXTBCPW { get; set; }
        /// <summary>
        /// Runs the scheme check on the parent-folder path for a fixed package, using whatever
        /// CRegistry.Project_Name holds at that moment, possibly a value written by
        /// Set_Garena_Color.
        /// </summary>
        private void Button_Static_Click(object sender, RoutedEventArgs e)
        {



            string cfg_filePath = @"UserData\InputMapper\";

            object v1 = CRegistry.RegistryReadValue(RegistryHive.LocalMachine, @"SOFTWARE\" + CRegistry.Project_Name, "DataDir", RegistryView.Registry64);
            string spKey = "com.garena.game.kgtw";

            bool check_MOBA = Check_Garena_MOBA_Mode_JSON((v1.ToString() + cfg_filePath + spKey + ".cfg"));



        }

        /// <summary>
        /// Queries only the worldwide port and HTML-decodes the reply before parsing, which the
        /// polling loop does not; an empty reply or empty list makes posts[0] throw.
        /// </summary>
        private void Button_Breathe_Free_Click(object sender, RoutedEventArgs e)
        {
            string sJsonText = sConnect_API_token(port_worldwide.ToString());
            TextBox_Result.AppendText(sJsonText + "\n");

            List<_WebClient.SomeDataClass> posts = new List<_WebClient.SomeDataClass>();
            posts = c.JsonDeserialize<List<_WebClient.SomeDataClass>>(System.Net.WebUtility.HtmlDecode(sJsonText));
            TextBox_Result.AppendText(posts[0].LastAppDisplayed + "\n");
        }

        /// <summary>
        /// GETs the /appdisplayed path on localhost at the given port with the token header and
        /// returns the body, or an empty string after any WebException such as a refused
        /// connection. Other exception types are not caught here and reach the caller.
        /// </summary>
        private String sConnect_API_token(string port)
        {

            string sReturn = "";
            using (var client = new WebClient())
            {

                try
                {
                    client.BaseAddress = "http://localhost:" + port + "/appdisplayed";
                    client.Headers.Add("x_api_token", x_api_token);

                    // OpenRead blocks until the reply arrives, so on the polling thread each pass
                    // can wait for two replies before its one-second sleep.
                    Stream strm = client.OpenRead(client.BaseAddress);

                    StreamReader sr = new StreamReader(strm);
                    sReturn = sr.ReadToEnd();
                    strm.Close();

                }
                catch (WebException)
                {
                }
                return sReturn;
            }


        }
    }
}
