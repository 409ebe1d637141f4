/*
 * Turns one received VR control message, picked by its type byte, into a VRControlEvent for
 * subscribers or into a debug message. ProcessReceivedMessage is the only entry point. Request
 * codes raise VRControlEvent with the client IP and the request name. A set-settings request also
 * parses its payload and stores the requested game index in Data_Set_SteamGame_Index. Result codes
 * are dropped, and the Error code and unknown codes go to OnSocketDebug from the Commands base
 * class. Nothing is queued, so handlers must be attached to VRControlEvent before messages arrive.
 */
using System;

namespace AsyncSocketLib.Command
{
    public class VRControl : Commands
    {
        /// <summary>
        /// Each result code is its request code plus 0x10, so VR_SET_SETTINGS_REQ 2 pairs with
        /// VR_SET_SETTINGS_RST 0x12. Error uses 0xFF, which lies outside both ranges.
        /// </summary>
        public enum Type
        {
            VR_GAME_NAME_REQ = 0,
            VR_GAME_NAME_RST = 0x10,
            VR_GET_SETTINGS_REQ = 1,
            VR_GET_SETTINGS_RST = 0x11,
            VR_SET_SETTINGS_REQ = 2,
            VR_SET_SETTINGS_RST = 0x12,
            VR_TURN_OFF_PC_REQ = 3,
            VR_TURN_OFF_PC_RST = 0x13,
            Error = 0xFF
        };

        #region members
        public int Data_Curr_Steam_ONOFF = 0; // 0 = OFF, 1 = ON
        public int Data_Curr_SteamVR_ONOFF = 0; // 0 = OFF, 1 = ON

        public int Data_Set_SteamGame_Index = 0xFF; // 0xFF = no game to start

        public int Data_SetUpResult;

        public int Data_Length_Of_Fixed_Part = 4; // Steam ; SteamVR ; Volume ; Brightness
        /// <summary>
        /// Sets the size of the parsed settings array. The VR_SET_SETTINGS_REQ case reads indexes 0
        /// to 4, so any value below 5 makes that case throw.
        /// </summary>
        public int Data_Length_Of_Setting_Request = 5;
        #endregion

        #region Events

        public event VRControlEventHandler VRControlEvent;

        /// <summary>
        /// Raises VRControlEvent only when at least one handler is attached, so a message that
        /// arrives with no subscriber is dropped without error.
        /// </summary>
        protected virtual void OnVRControl(VRControlEventArgs e)
        {
            if (VRControlEvent != null)
                VRControlEvent(this, e);
        }

        #endregion

        public void ProcessReceivedMessage(string clientIP, byte type, byte[] data)
        {
            // The byte is cast without a range check, so values that match no enum member, such as
            // 4 or 0x20, reach the default branch.
            switch ((Type)type)
            {
                #region VR_GAME_NAME_REQ
                case Type.VR_GAME_NAME_REQ:
                    OnVRControl(new VRControlEventArgs() { ClientIP = clientIP, Message = "VR_GAME_NAME_REQ" });
                    break;
                #endregion
                #region VR_GET_SETTINGS_REQ
                case Type.VR_GET_SETTINGS_REQ:
                    OnVRControl(new VRControlEventArgs() { ClientIP = clientIP, Message = "VR_GET_SETTINGS_REQ" });
                    break;
                #endregion
                #region VR_SET_SETTINGS_REQ
                case Type.VR_SET_SETTINGS_REQ: //SteamStatus;SteamVRStatus;SteamGameIndex;Volume;Brightness , a missing byte is 0xFF (no change)
                    int[] setting = new int[Data_Length_Of_Setting_Request];
                    // Pads a short payload with 0xFF so every field is set. For example, data {1,
                    // 0} gives {1, 0, 255, 255, 255}, and any bytes past the fifth are ignored.
                    for (int i = 0; i < setting.Length; i++)
                        setting[i] = (i < data.Length) ? data[i] : 0xFF;

                    // Stored before the event is raised, so handlers can read the new index from
                    // this object as well as from the event args.
                    Data_Set_SteamGame_Index = setting[2];

                    OnVRControl(new VRControlEventArgs()
                    {
                        SteamStatus = setting[0],
                        SteamVRStatus = setting[1],
                        SteamGameIndex = setting[2],
                        Volume = setting[3],
                        Brightness = setting[4],
                        ClientIP = clientIP,
                        Message = "VR_SET_SETTINGS_REQ"
                    });
                    break;
                #endregion
                #region VR_TURN_OFF_PC_REQ
                case Type.VR_TURN_OFF_PC_REQ:
                    OnVRControl(new VRControlEventArgs() { ClientIP = clientIP, Message = "VR_TURN_OFF_PC_REQ" });
                    break;
                #endregion

                #region Error
                case Type.Error:
                    // The payload of an Error message is read as UTF-8 text and forwarded with a
                    // "VRControl:" prefix.
                    OnSocketDebug(new SocketDebugEventArgs() { Message = "VRControl:" + System.Text.Encoding.UTF8.GetString(data) });
                    break;
                #endregion
                // Result codes are accepted and dropped so they never reach the default branch as
                // a bad format.
                case Type.VR_GAME_NAME_RST:
                case Type.VR_GET_SETTINGS_RST:
                case Type.VR_SET_SETTINGS_RST:
                case Type.VR_TURN_OFF_PC_RST:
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
