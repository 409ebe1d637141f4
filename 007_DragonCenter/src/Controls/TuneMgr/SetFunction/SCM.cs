/*
 * Reads and changes hardware switches through two channels. Wi-Fi and Bluetooth radios go through
 * Windows radio-manager COM interfaces. Other settings go as text requests over the local named
 * pipe \\.\pipe\simple. A query request carries a class and an index, and its reply is parsed as a
 * decimal integer. SetWMIValue reads the current value with LoadWMIValue, sets or clears one bit
 * and writes the whole value back. InitialRadioManager must run before the radio methods, which
 * use the two static manager fields it fills. Check_BT_WLAN joins the two channels by copying the
 * OS radio states into the pipe-side bits.
 */
using Dragon_Center.Libraries;
using System;
using System.Management;
using System.Runtime.InteropServices;
using System.Windows;

namespace Dragon_Center.Controls.TuneMgr.SetFunction
{
    class SCM
    {
        /// <summary>
        /// Selects a setting in the enum overload of SetWMIValue. DeviceKey and ECO_switch have no
        /// case there, so passing them leaves the class empty and nothing is sent. ECO_switch is
        /// handled only by the string overload.
        /// </summary>
        public enum ControlType
        {
            TurboBattery,
            TouchPad,
            WebCam,
            WLAN,
            BlueTooth,
            DeviceKey,
            SCM_Install,
            Graphics_switch,
            S5_Wakeup_time,
            Keyboard_Lock,
            ECO_switch,
            Set_Volume
        }
        /// <summary>
        /// Filled by InitialRadioManager. SetWlanRadioStatus dereferences it with no null check,
        /// while GetWlanRadioStatus catches the resulting exception.
        /// </summary>
        private static IMediaRadioManager WLanIMediaRadioManager;
        /// <summary>
        /// Filled by InitialRadioManager. SetBTRadioStatus dereferences it with no null check,
        /// while GetBTRadioStatus catches the resulting exception.
        /// </summary>
        private static IMediaRadioManager BluetoothIMediaRadioManager;
        /// <summary>
        /// Win32 call that connects to the pipe, writes the request, reads one reply and closes,
        /// all in one step. It returns false on any failure, and an nTimeOut of 0 uses the pipe's
        /// default wait.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool CallNamedPipe(string lpNamedPipeName,               // pipe name  
                                                IntPtr lpInBuffer,
                                                uint nInBufferSize,
                                                IntPtr lpOutBuffer,
                                                uint nOutBufferSize,
                                                out uint lpBytesRead,
                                                uint nTimeOut);
        /// <summary>
        /// Any exception is swallowed and leaves the fields as they were, which is null on first
        /// use. A failure creating the Bluetooth manager also skips the WLAN manager, because both
        /// sit in one try.
        /// </summary>
        public static void InitialRadioManager()
        {
            try
            {
                BluetoothMediaRadioManager radioManagerBT = new BluetoothMediaRadioManager();
                if (radioManagerBT != null)
                {
                    BluetoothIMediaRadioManager = (IMediaRadioManager)radioManagerBT;
                }

                WLanMediaRadioManager radioManagerWLan = new WLanMediaRadioManager();
                if (radioManagerWLan != null)
                {
                    WLanIMediaRadioManager = (IMediaRadioManager)radioManagerWLan;
                }
            }
            catch { }
        }
        /// <summary>
        /// Applies RadioState to each WLAN radio in turn. The first non-zero HRESULT stops the loop
        /// and is returned, so later radios keep their old state. With no radios, or when every
        /// call succeeds, it returns 0.
        /// </summary>
        public static int SetWlanRadioStatus(DEVICE_RADIO_STATE RadioState)
        {
            int hr = 0;
            uint wlanCount = 0;
            uint ulIndex = 0;
            IRadioInstanceCollection radioCollection;
            hr = WLanIMediaRadioManager.GetRadioInstances(out radioCollection);
            if (hr != 0)
            {
                return hr;
            }
            hr = radioCollection.GetCount(out wlanCount);
            if (hr != 0)
            {
                return hr;
            }
            for (ulIndex = 0; ulIndex < wlanCount; ulIndex++)
            {
                IRadioInstance radioInstance;
                hr = radioCollection.GetAt(ulIndex, out radioInstance);
                if (hr != 0)
                {
                    return hr;
                }
                hr = radioInstance.SetRadioState(RadioState, 5);
                if (hr != 0)
                {
                    return hr;
                }
            }
            return hr;
        }
        /// <summary>
        /// Same walk as SetWlanRadioStatus, over the Bluetooth manager's radios. The first failure
        /// ends the loop and is returned; otherwise the result is 0.
        /// </summary>
        public static int SetBTRadioStatus(DEVICE_RADIO_STATE RadioState)
        {
            int hr = 0;
            uint BTCount = 0;
            uint ulIndex = 0;
            IRadioInstanceCollection radioCollection;
            hr = BluetoothIMediaRadioManager.GetRadioInstances(out radioCollection);
            if (hr != 0)
            {
                return hr;
            }
            hr = radioCollection.GetCount(out BTCount);
            if (hr != 0)
            {
                return hr;
            }

            for (ulIndex = 0; ulIndex < BTCount; ulIndex++)
            {
                IRadioInstance radioInstance;
                hr = radioCollection.GetAt(ulIndex, out radioInstance);
                if (hr != 0)
                {
                    return hr;
                }
                hr = radioInstance.SetRadioState(RadioState, 5);
                if (hr != 0)
                {
                    return hr;
                }
            }
            return hr;
        }
        /// <summary>
        /// Packs two Device-class reads into one int: the reply for index 0 fills the low bits, and
        /// the reply for index 2 is shifted left by 8. For example, replies 9 and 64 give 9 + (64
        /// &lt;&lt; 8) = 16393. A missing or non-numeric first reply returns -1. If only the second
        /// reply fails, the result is just the first value.
        /// </summary>
        public static int LoadDevicePowerState()
        {
            int v_SwitchValue = 0;
            int v_Result = 0;

            try
            {

                uint lpBytesRead;
                bool ret = false;
                v_SwitchValue = 0;
                int tryCnt;
                // Query format is root\WMI:Q:<class>:<property>:<index>, here with index 0.
                string strData = "root\\WMI:Q:PELRAVEL_Device:Device:" + v_SwitchValue;

                //non-managed block for named pipe client
                IntPtr inBuffer = Marshal.StringToHGlobalAnsi(strData);
                IntPtr outBuffer = Marshal.AllocHGlobal(360);

                tryCnt = 0;
                // Up to ten calls are made back to back with no delay. When every call failed,
                // the reply reads as empty.
                while (!ret && (tryCnt < 10))
                {
                    tryCnt++;
                    // The length is the string length plus one, so the null terminator written by
                    // StringToHGlobalAnsi is sent too. The reply lands in the 360-byte buffer.
                    ret = CallNamedPipe("\\\\.\\pipe\\simple", inBuffer, (uint)strData.Length + 1, outBuffer, 360, out lpBytesRead, 0);
                }

                //read named pipe return 
                string outData = ret ? Marshal.PtrToStringAnsi(outBuffer) : "";
                //release non-managed memory 
                Marshal.FreeHGlobal(inBuffer);
                Marshal.FreeHGlobal(outBuffer);
                int returnValue = 0;

                // An empty or non-numeric reply, including the empty string left when all ten
                // calls failed, ends the method with -1 before the second query.
                if (int.TryParse(outData, out returnValue))
                {
                    v_Result = returnValue;

                    // Second query, for index 2. Its value becomes bits 8 and up of the result.
                    v_SwitchValue = 2;
                    strData = "root\\WMI:Q:PELRAVEL_Device:Device:" + v_SwitchValue;

                    //non-managed block for named pipe client
                    inBuffer = Marshal.StringToHGlobalAnsi(strData);
                    outBuffer = Marshal.AllocHGlobal(360);

                    tryCnt = 0;
                    ret = false;
                    while (!ret && (tryCnt < 10))
                    {
                        tryCnt++;
                        ret = CallNamedPipe("\\\\.\\pipe\\simple", inBuffer, (uint)strData.Length + 1, outBuffer, 360, out lpBytesRead, 0);
                    }

                    //read named pipe return 
                    outData = ret ? Marshal.PtrToStringAnsi(outBuffer) : "";
                    //release non-managed memory 
                    Marshal.FreeHGlobal(inBuffer);
                    Marshal.FreeHGlobal(outBuffer);
                    // The TryParse result is ignored. An unparsable reply sets returnValue to 0,
                    // so nothing is added.
                    int.TryParse(outData, out returnValue);
                    v_Result += returnValue << 8;

                }
                else
                {
                    return -1;
                }
            }
            catch (ManagementException)
            {
                return -1;
            }
            return v_Result;
        }
        /// <summary>
        /// Sends one query for the given class and index and returns the reply as an integer. It
        /// returns -1 when the pipe never answers or the reply is not numeric. Only the three class
        /// names compared below build a request; any other name sends just a null byte.
        /// </summary>
        public static int LoadWMIValue(string WMIClass, int index)
        {
            int v_SwitchValue = -1;
            try
            {
                uint lpBytesRead;

                string strData = "";

                if (WMIClass == "PELRAVEL_Device")
                {
                    strData = "root\\WMI:Q:PELRAVEL_Device:Device:" + index;
                }
                else if (WMIClass == "PELRAVEL_System")
                {
                    strData = "root\\WMI:Q:PELRAVEL_System:System:" + index;
                }
                else if (WMIClass == "PELRAVEL_Software")
                {
                    strData = "root\\WMI:Q:PELRAVEL_Software:Software:" + index;
                }

                //non-managed block for named pipe client
                IntPtr inBuffer = Marshal.StringToHGlobalAnsi(strData);
                IntPtr outBuffer = Marshal.AllocHGlobal(360);

                bool ret = CallNamedPipe("\\\\.\\pipe\\simple", inBuffer, (uint)strData.Length + 1, outBuffer, 360, out lpBytesRead, 0);

                
                // A failed first call gets up to six more tries, spaced 500 ms apart, so the
                // service gets about three seconds to come up.
                for (int i = 0; (ret == false) && (i < 6); i++)
                {
                    System.Threading.Thread.Sleep(500);
                    ret = CallNamedPipe("\\\\.\\pipe\\simple", inBuffer, (uint)strData.Length + 1, outBuffer, 360, out lpBytesRead, 0);
                }

                // Both buffers are freed on each branch, before the reply is parsed or the failure
                // is returned.
                if (ret)
                {
                    //read named pipe return 
                    string outData = Marshal.PtrToStringAnsi(outBuffer);
                    //release non-managed memory 
                    Marshal.FreeHGlobal(inBuffer);
                    Marshal.FreeHGlobal(outBuffer);
                    int returnValue = 0;

                    // A parsable reply becomes the result. Otherwise v_SwitchValue keeps -1, the
                    // same value as after a failed connection.
                    if (int.TryParse(outData, out returnValue))
                    {
                        v_SwitchValue = returnValue;
                    }
                    else
                    {
                        return -1;
                    }
                }
                else
                {
                    Marshal.FreeHGlobal(inBuffer);
                    Marshal.FreeHGlobal(outBuffer);
                }
            }
            catch (ManagementException )
            {
            }
            return v_SwitchValue;
        }
        /// <summary>
        /// String-keyed variant: maps a name to a class, an index and a bit, reads the current
        /// value, sets or clears that bit and writes the whole value back. For example, Wi-Fi with
        /// a current value of 0x0B and OnOff false gives 0x0B &amp; 0xF7 = 0x03. The clear masks
        /// keep only the low eight bits, so any higher bits in the read value are dropped when
        /// clearing. An unknown name, or a failed read, sends nothing.
        /// </summary>
        public static void SetWMIValue(string CT, bool OnOff, int int_Volume = 0)
        {
            int OriValue = 0;
            int tmp_ControlIndex = -1;
            string tmp_ControlClass = "";
            uint lpBytesRead;

            switch (CT)
            {
                // Webcam, Wi-Fi and Bluetooth share Device index 0 and differ only in their bit
                // (0x02, 0x08, 0x01). Each change therefore starts from a fresh read, so the other
                // two bits are kept.
                case "Webcam":
                    tmp_ControlIndex = 0;
                    tmp_ControlClass = "Device";
                    OriValue = LoadWMIValue("PELRAVEL_Device", tmp_ControlIndex);

                    if (OriValue == -1)
                        return;
                    OriValue = (OnOff) ? OriValue | 0x2 : OriValue & (0xFD);
                    break;

                case "Wi-Fi":
                    tmp_ControlIndex = 0;
                    tmp_ControlClass = "Device";
                    OriValue = LoadWMIValue("PELRAVEL_Device", tmp_ControlIndex);
                    if (OriValue == -1)
                        return;
                    OriValue = (OnOff) ? OriValue | 0x08 : OriValue & (0xF7);
                    break;

                case "Bluetooth":

                    tmp_ControlIndex = 0;
                    tmp_ControlClass = "Device";
                    OriValue = LoadWMIValue("PELRAVEL_Device", tmp_ControlIndex);
                    if (OriValue == -1)
                        return;
                    OriValue = (OnOff) ? OriValue | 0x01 : OriValue & (0xFE);
                    break;

                // keyboardlock is bit 0x40 of Device index 2. The enum overload keeps the TouchPad
                // bit 0x80 in that same value.
                case "keyboardlock":
                    tmp_ControlIndex = 2;
                    tmp_ControlClass = "Device";
                    OriValue = LoadWMIValue("PELRAVEL_Device", tmp_ControlIndex);
                    if (OriValue == -1)
                        return;
                    OriValue = (OnOff) ? OriValue | 0x40 : OriValue & (0xBF);
                    break;

                // ECO_switch is bit 0x01 of System index 1.
                case "ECO_switch":
                    tmp_ControlIndex = 1;
                    tmp_ControlClass = "System";
                    OriValue = LoadWMIValue("PELRAVEL_System", tmp_ControlIndex);
                    if (OriValue == -1)
                        return;
                    OriValue = (OnOff) ? OriValue | 0x01 : OriValue & (0xFE);
                    break;

                // Volume is written as given to System index 15, with no read and no masking.
                // OnOff is ignored.
                case "Set_Volume":
                    tmp_ControlIndex = 15;
                    tmp_ControlClass = "System";
                    OriValue = int_Volume;
                    break;
            }

            try
            {
                // An empty class means no case matched or none was set, so no request is built.
                if (tmp_ControlClass != "")
                {
                    // Set request format is "root\WMI:S:PELRAVEL_<class>:<class>:<index>:<value>".
                    // The reply buffer is allocated but never read, and the returned ok flag is
                    // ignored.
                    string strData = "root\\WMI:S:PELRAVEL_" + tmp_ControlClass + ":" + tmp_ControlClass + ":" + tmp_ControlIndex + ":" + OriValue;

                    //non-managed block for named pipe client
                    IntPtr p_inBuffer = Marshal.StringToHGlobalAnsi(strData);
                    IntPtr p_outBuffer = Marshal.AllocHGlobal(360);

                    bool ret = CallNamedPipe("\\\\.\\pipe\\simple", p_inBuffer, (uint)strData.Length + 1, p_outBuffer, 360, out lpBytesRead, 0);

                    //release non-managed memory 
                    Marshal.FreeHGlobal(p_inBuffer);
                    Marshal.FreeHGlobal(p_outBuffer);
                }
            }
            catch { }
        }
        /// <summary>
        /// Returns true only when the WLAN state is zero and its ToString text is not "0". The
        /// HRESULT from GetWlanRadioStatus is ignored, so a failed read leaves DRS_RADIO_ON and the
        /// result follows that value.
        /// </summary>
        public static bool Check_Wifi()
        {
            DEVICE_RADIO_STATE v_radioState;
            GetWlanRadioStatus(out v_radioState);
            if (!"0".Equals(v_radioState.ToString()))
            {
                if (v_radioState == 0)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Same test as Check_Wifi, applied to the Bluetooth state.
        /// </summary>
        public static bool Check_Bluetooth()
        {
            DEVICE_RADIO_STATE v_radioState;
            GetBTRadioStatus(out v_radioState);
            if (!"0".Equals(v_radioState.ToString()))
            {
                if (v_radioState == 0)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Copies the OS radio states into the Device index 0 bits: a zero state sets the WLAN or
        /// Bluetooth bit, and any other state clears it. When a state's ToString is "0", nothing is
        /// written for that radio. WLAN runs first, and each write rereads the value, so the
        /// Bluetooth write keeps the WLAN bit just set. Exceptions are swallowed.
        /// </summary>
        public static void Check_BT_WLAN()
        {
            try
            {
                DEVICE_RADIO_STATE v_radioState;
                GetWlanRadioStatus(out v_radioState);
                if (!"0".Equals(v_radioState.ToString()))
                {
                    if (v_radioState == 0)
                    {
                        SetWMIValue(ControlType.WLAN, true, 0);
                    }
                    else
                    {
                        SetWMIValue(ControlType.WLAN, false, 0);
                    }
                }

                v_radioState = DEVICE_RADIO_STATE.DRS_RADIO_ON;
                GetBTRadioStatus(out v_radioState);
                if (!"0".Equals(v_radioState.ToString()))
                {
                    if (v_radioState == 0)
                    {
                        SetWMIValue(ControlType.BlueTooth, true, 0);
                    }
                    else
                    {
                        SetWMIValue(ControlType.BlueTooth, false, 0);
                    }
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// Reads each Bluetooth radio's state in turn, so RadioState ends as the last radio's
        /// state. With no radios it stays DRS_RADIO_ON and 0 is returned. The first failing HRESULT
        /// stops the walk and is returned. An exception, such as an unset manager, gives
        /// DRS_RADIO_ON and the hr value held at that moment.
        /// </summary>
        private static int GetBTRadioStatus(out DEVICE_RADIO_STATE RadioState)
        {
            int hr = 0;
            uint wlanCount = 0;
            uint ulIndex = 0;
            RadioState = DEVICE_RADIO_STATE.DRS_RADIO_ON;
            try
            {
                IRadioInstanceCollection radioCollection;

                //Output the list of radio devices on the system
                hr = BluetoothIMediaRadioManager.GetRadioInstances(out radioCollection);
                if (hr != 0)
                {
                    return hr;
                }

                //Output the count of radios present on the system
                hr = radioCollection.GetCount(out wlanCount);
                if (hr != 0)
                {
                    return hr;
                }

                for (ulIndex = 0; ulIndex < wlanCount; ulIndex++)
                {
                    IRadioInstance radioInstance;

                    hr = radioCollection.GetAt(ulIndex, out radioInstance);
                    if (hr != 0)
                    {
                        return hr;
                    }
                    hr = radioInstance.GetRadioState(out RadioState);
                    if (hr != 0)
                    {
                        return hr;
                    }
                }
            }
            catch
            {
                RadioState = DEVICE_RADIO_STATE.DRS_RADIO_ON;
            }
            return hr;
        }
        /// <summary>
        /// Enum overload. Like the string overload, it returns without writing when the read fails
        /// (-1), so neither -1 nor a bare mask reaches the EC.
        /// </summary>
        public static void SetWMIValue(ControlType CT, bool OnOff, int int_Volume = 0)
        {
            int OriValue = 0;
            int tmp_ControlIndex = -1;
            string tmp_ControlClass = "";
            uint lpBytesRead;

            // Same read-modify-write scheme as the string overload, with more settings and some
            // that skip the read.
            switch (CT)
            {
                // TurboBattery is bit 0x04 of System index 0.
                case ControlType.TurboBattery:
                    tmp_ControlIndex = 0;
                    tmp_ControlClass = "System";
                    OriValue = LoadWMIValue("PELRAVEL_System", tmp_ControlIndex);
                    if (OriValue == -1)
                        return;
                    OriValue = (OnOff) ? OriValue | 0x4 : OriValue & (0xFB);
                    break;

                // TouchPad is bit 0x80 of Device index 2. Clearing with 0x7F keeps the
                // Keyboard_Lock bit 0x40 in the same value.
                case ControlType.TouchPad:
                    tmp_ControlIndex = 2;
                    tmp_ControlClass = "Device";
                    OriValue = LoadWMIValue("PELRAVEL_Device", tmp_ControlIndex);
                    if (OriValue == -1)
                        return;
                    OriValue = (OnOff) ? OriValue | 0x80 : OriValue & (0x7F);
                    break;

                case ControlType.WebCam:
                    tmp_ControlIndex = 0;
                    tmp_ControlClass = "Device";
                    OriValue = LoadWMIValue("PELRAVEL_Device", tmp_ControlIndex);
                    if (OriValue == -1)
                        return;
                    OriValue = (OnOff) ? OriValue | 0x2 : OriValue & (0xFD);
                    break;

                case ControlType.WLAN:
                    tmp_ControlIndex = 0;
                    tmp_ControlClass = "Device";
                    OriValue = LoadWMIValue("PELRAVEL_Device", tmp_ControlIndex);
                    if (OriValue == -1)
                        return;
                    OriValue = (OnOff) ? OriValue | 0x8 : OriValue & (0xF7);
                    break;

                case ControlType.BlueTooth:

                    tmp_ControlIndex = 0;
                    tmp_ControlClass = "Device";
                    OriValue = LoadWMIValue("PELRAVEL_Device", tmp_ControlIndex);
                    if (OriValue == -1)
                        return;
                    OriValue = (OnOff) ? OriValue | 0x1 : OriValue & (0xFE);
                    break;

                // On sets bit 0x01, but off writes 0 and so clears every bit of Software index 0.
                case ControlType.SCM_Install:

                    tmp_ControlIndex = 0;
                    tmp_ControlClass = "Software";
                    OriValue = LoadWMIValue("PELRAVEL_Software", tmp_ControlIndex);
                    if (OriValue == -1)
                        return;
                    OriValue = (OnOff) ? OriValue | 0x01 : 0;
                    break;

                // Ignores OnOff: it clears the two low bits and then sets 0x01. For example, a
                // read of 0x06 becomes 0x04, then 0x05.
                case ControlType.Graphics_switch:
                    tmp_ControlIndex = 4;
                    tmp_ControlClass = "System";
                    OriValue = LoadWMIValue("PELRAVEL_System", tmp_ControlIndex);
                    if (OriValue == -1)
                        return;
                    OriValue = OriValue & (0xFC);
                    OriValue = OriValue | 0x01;
                    break;

                // Writes 0x02 to System index 2 with no read, whatever OnOff is.
                case ControlType.S5_Wakeup_time:
                    tmp_ControlIndex = 2;
                    tmp_ControlClass = "System";
                    OriValue = 0x02;
                    break;
                case ControlType.Keyboard_Lock:
                    tmp_ControlIndex = 2;
                    tmp_ControlClass = "Device";
                    OriValue = LoadWMIValue("PELRAVEL_Device", tmp_ControlIndex);
                    if (OriValue == -1)
                        return;
                    OriValue = (OnOff) ? OriValue | 0x40 : OriValue & (0xBF);
                    break;
                case ControlType.Set_Volume:
                    tmp_ControlIndex = 15;
                    tmp_ControlClass = "System";
                    OriValue = int_Volume;
                    break;
            }

            try
            {
                if (tmp_ControlClass != "")
                {
                    string strData = "root\\WMI:S:PELRAVEL_" + tmp_ControlClass + ":" + tmp_ControlClass + ":" + tmp_ControlIndex + ":" + OriValue;

                    //non-managed block for named pipe client
                    IntPtr p_inBuffer = Marshal.StringToHGlobalAnsi(strData);
                    IntPtr p_outBuffer = Marshal.AllocHGlobal(360);

                    bool ret = CallNamedPipe("\\\\.\\pipe\\simple", p_inBuffer, (uint)strData.Length + 1, p_outBuffer, 360, out lpBytesRead, 0);

                    //release non-managed memory 
                    Marshal.FreeHGlobal(p_inBuffer);
                    Marshal.FreeHGlobal(p_outBuffer);
                }
            }
            catch { }
        }
        /// <summary>
        /// WLAN counterpart of GetBTRadioStatus. It also returns the last radio's state, and
        /// DRS_RADIO_ON when there are no radios or an exception occurs.
        /// </summary>
        private static int GetWlanRadioStatus(out DEVICE_RADIO_STATE RadioState)
        {
            int hr = 0;
            uint wlanCount = 0;
            uint ulIndex = 0;
            RadioState = DEVICE_RADIO_STATE.DRS_RADIO_ON;
            try
            {
                IRadioInstanceCollection radioCollection;

                //Output the list of radio devices on the system
                hr = WLanIMediaRadioManager.GetRadioInstances(out radioCollection);
                if (hr != 0)
                {
                    return hr;
                }

                //Output the count of radios present on the system
                hr = radioCollection.GetCount(out wlanCount);
                if (hr != 0)
                {
                    return hr;
                }

                for (ulIndex = 0; ulIndex < wlanCount; ulIndex++)
                {
                    IRadioInstance radioInstance;

                    hr = radioCollection.GetAt(ulIndex, out radioInstance);
                    if (hr != 0)
                    {
                        return hr;
                    }
                    hr = radioInstance.GetRadioState(out RadioState);
                    if (hr != 0)
                    {
                        return hr;
                    }
                }
            }
            catch {
                RadioState = DEVICE_RADIO_STATE.DRS_RADIO_ON;
            }
            return hr;
        }
    }
    class RadioManager
    {

    }


}
