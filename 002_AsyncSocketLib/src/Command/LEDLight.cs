/*
 * Turns LED-lighting messages into SetUpLEDEvent notifications and sends the result of a settings
 * change back. ProcessReceivedMessage switches on the type byte. The profile-name and get-settings
 * requests only notify subscribers. A set-settings request reads up to three payload bytes into
 * the Data_Set_ fields before notifying. When the LED_SET_SETTINGS_RST type comes in, the current
 * Data_SetUpResult is sent to the given client as one byte. Errors and unknown types go to
 * OnSocketDebug.
 */
using System;

namespace AsyncSocketLib.Command
{
    #region LEDLightEventArgs

    /// <summary>
    /// Theme, Brightness and Color are filled only for LED_SET_SETTINGS_REQ. For the other requests
    /// they stay 0, and Message names the request or says "Missing data".
    /// </summary>
    public class SetUpLEDEventArgs : EventArgs
    {
        public int Theme { get; set; }
        public int Brightness { get; set; }
        public int Color { get; set; }
        public string ClientIP { get; set; }
        public string Message { get; set; }

        public override string ToString()
        {
            return "SetUpLEDEvent: ClientIP=" + ClientIP + " ; Message=" + Message + " ; Theme=" + Theme + " ; Brightness=" + Brightness + " ; Color=" + Color;
        }

    }
    #endregion
    public class LEDLight : Commands
    {
        /// <summary>
        /// Requests are 0 to 2 and their responses add 0x10. For example, LED_SET_SETTINGS_REQ 2
        /// pairs with LED_SET_SETTINGS_RST 0x12.
        /// </summary>
        public enum Type
        {
            LED_PROF_NAME_REQ = 0,
            LED_PROF_NAME_RST = 0x10,
            LED_GET_SETTINGS_REQ = 1,
            LED_GET_SETTINGS_RST = 0x11,
            LED_SET_SETTINGS_REQ = 2,
            LED_SET_SETTINGS_RST = 0x12,
            Error = 0xFF
        };
        #region members
        public int Data_Curr_Theme = 2;
        public int Data_Curr_Brightness = 3;

        public int Data_Curr_BrightnessType = 0;
        public int Data_Curr_Color = 0;

        /// <summary>
        /// These keep the last values received and carry over between requests. A shorter payload
        /// reuses them for the bytes it lacks.
        /// </summary>
        public int Data_Set_Theme = 1;
        public int Data_Set_Brightness = 5;
        public int Data_Set_Color = 0;

        /// <summary>
        /// Must be set by the caller before an LED_SET_SETTINGS_RST is processed. It is sent as one
        /// byte, so only the low 8 bits survive; for example, 258 goes out as 2.
        /// </summary>
        public int Data_SetUpResult;

        public int Data_Length_Of_Fixed_Part = 4;
        public int Data_Length_Of_Setting_Request = 3;
        #endregion

        #region Events

        public event SetUpLEDEventHandler SetUpLEDEvent;

        protected virtual void OnSetUpLED(SetUpLEDEventArgs e)
        {
            if (SetUpLEDEvent != null)
                SetUpLEDEvent(this, e);
        }

        #endregion

        public void ProcessReceivedMessage(string clientIP, byte type, byte[] data)
        {
            switch ((Type)type)
            {
                #region LED_PROF_NAME_REQ
                // The profile-name and get-settings requests send no reply from here; they only
                // tell subscribers which request arrived.
                case Type.LED_PROF_NAME_REQ:
                    OnSetUpLED(new SetUpLEDEventArgs() { ClientIP = clientIP, Message = "LED_PROF_NAME_REQ" });
                    break;
                #endregion
                #region LED_GET_SETTINGS_REQ
                case Type.LED_GET_SETTINGS_REQ:
                    OnSetUpLED(new SetUpLEDEventArgs() { ClientIP = clientIP, Message = "LED_GET_SETTINGS_REQ" });
                    break;
                

                #endregion
                #region LED_SET_SETTINGS_REQ
                case Type.LED_SET_SETTINGS_REQ: //Theme;Brightness;Color
                    // An empty payload leaves all Data_Set_ fields as they were and reports
                    // "Missing data" instead of the settings.
                    if (data.Length <= 0)
                    {
                        OnSetUpLED(new SetUpLEDEventArgs() { ClientIP = clientIP, Message = "Missing data" });
                        break;
                    }

                    // Bytes map in order to theme, brightness and color, each 0 to 255. Example:
                    // payload {4,7} sets theme 4 and brightness 7 and keeps the previous color.
                    // Bytes after the third are ignored.
                    if (data.Length >= 1)
                        Data_Set_Theme = data[0];
                    if (data.Length >= 2)
                        Data_Set_Brightness = data[1];
                    if (data.Length >= 3)
                        Data_Set_Color = data[2];

                    OnSetUpLED(new SetUpLEDEventArgs()
                    {
                        Theme = Data_Set_Theme,
                        Brightness = Data_Set_Brightness,
                        Color = Data_Set_Color,
                        ClientIP = clientIP,
                        Message = "LED_SET_SETTINGS_REQ"
                    });
                    break;
                #endregion

                #region LED_SET_SETTINGS_RST
                // Unlike the other response types, this one makes a send: the stored result goes
                // out under the LEDLight group to clientIP.
                case Type.LED_SET_SETTINGS_RST:
                    OnSocketSendMessage(new SocketSendMessageEventArgs()
                    {
                        IsSendFromServer = true,
                        ClientIP = clientIP,
                        Group = (byte)Commands.CmdGroup.LEDLight,
                        Type = (byte)Type.LED_SET_SETTINGS_RST,
                        Data = new byte[] { (byte)Data_SetUpResult },
                        Message = ""
                    });
                    break;
                #endregion

                #region Error
                case Type.Error:
                    OnSocketDebug(new SocketDebugEventArgs() { Message = "LEDLight:" + System.Text.Encoding.UTF8.GetString(data) });
                    break;
                #endregion
                // These response types are ignored when received.
                case Type.LED_PROF_NAME_RST:
                    break;
                case Type.LED_GET_SETTINGS_RST:
                    break;
                #region ERROR ROUTE
                default:
                    OnSocketDebug(new SocketDebugEventArgs() { Message = "Bad message format." });
                    break;
                #endregion
            }
        }
    }
}
