/*
 * Turns messages received from mobile clients into typed .NET events, one handler class per
 * command group, along with the EventArgs classes those events carry. Each handler derives from
 * Commands and is fed through ProcessReceivedMessage(clientIP, type, data), which switches on the
 * one-byte type, stores parsed values in public Data_ fields and raises its own event through a
 * protected On... method; Error and unknown types go to OnSocketDebug instead. Paired types, such
 * as a request and its result, differ by 0x10, and 0xFF marks an error whose payload is UTF-8
 * text. Parsed values live in instance fields, so a handler instance keeps the last received
 * values from one call to the next.
 */
using System;

namespace AsyncSocketLib.Command
{
    /// <summary>
    /// Handles the performance-monitor group: incoming request, warning and acknowledgement types
    /// become PerfMonEvent notifications carrying the client address and a short message name,
    /// while the public Data_ fields hold CPU, GPU, memory, fan, temperature and text readings with
    /// preset starting values.
    /// </summary>
    public class PerformanceMonitor : Commands
    {
        /// <summary>
        /// The numeric values are the raw type byte on the wire, compared after casting to byte. A
        /// reply sits 0x10 above its request, so 0x00 pairs with 0x10 and 0x01 with 0x11.
        /// </summary>
        public enum Type : int
        {
            PERF_DATA_REQ = 0x00,  //Mobile => PC
            PERF_DATA_RST = 0x10,  //PC => Mobile

            PERF_WARNING_SEND = 0x01,  //PC => Mobile
            PERF_WARNING_ACK = 0x11,  //Mobile => PC

            Error = 0xFF
        }

        public int Data_FPS;

        /// <summary>
        /// Backing delegate for PerfMonEvent; the accessors below replace it atomically and
        /// OnPerfMon reads it once per raise.
        /// </summary>
        private PerfMonEventHandler perfMonEvent;
        public event PerfMonEventHandler PerfMonEvent
        {
            // Lock-free subscribe: take a snapshot, build the combined delegate, and store it only
            // if the field still equals the snapshot. If another thread changed the field
            // meanwhile, CompareExchange returns that newer value, the loop condition fails and
            // the combine is redone on top of it, so two concurrent subscriptions can't overwrite
            // each other.
            add
            {
                PerfMonEventHandler perfMonEventHandler = perfMonEvent;
                PerfMonEventHandler perfMonEventHandler2;
                do
                {
                    perfMonEventHandler2 = perfMonEventHandler;
                    PerfMonEventHandler value2 = (PerfMonEventHandler)Delegate.Combine(perfMonEventHandler2, value);
                    // CompareExchange returns what the field held before the call; when that
                    // equals the snapshot the swap took effect and the loop exits.
                    perfMonEventHandler = System.Threading.Interlocked.CompareExchange(ref perfMonEvent, value2, perfMonEventHandler2);
                }
                while ((object)perfMonEventHandler != perfMonEventHandler2);
            }
            // Same compare-and-swap loop with Delegate.Remove; removing a handler that was never
            // added returns the list unchanged, so the swap succeeds on the first pass and nothing
            // is altered.
            remove
            {
                PerfMonEventHandler perfMonEventHandler = perfMonEvent;
                PerfMonEventHandler perfMonEventHandler2;
                do
                {
                    perfMonEventHandler2 = perfMonEventHandler;
                    PerfMonEventHandler value2 = (PerfMonEventHandler)Delegate.Remove(perfMonEventHandler2, value);
                    perfMonEventHandler = System.Threading.Interlocked.CompareExchange(ref perfMonEvent, value2, perfMonEventHandler2);
                }
                while ((object)perfMonEventHandler != perfMonEventHandler2);
            }
        }

        /// <summary>
        /// Copying the field to a local before the null test means a concurrent unsubscribe that
        /// sets the field to null after the test can't cause a null invocation. Handlers run
        /// synchronously on the caller's thread, so an exception in one propagates out of
        /// ProcessReceivedMessage.
        /// </summary>
        protected virtual void OnPerfMon(PerfMonEventArgs e)
        {
            PerfMonEventHandler handler = perfMonEvent;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Only the type byte decides the outcome; the payload is read only for Error. For example,
        /// type 0x11 raises PerfMonEvent with Message "PERF_WARNING_ACK", while type 0x05 matches
        /// no case and produces the "Bad message format." debug message.
        /// </summary>
        public void ProcessReceivedMessage(string clientIP, byte type, byte[] data)
        {
            switch (type)
            {
                case (byte)Type.PERF_DATA_REQ:
                    OnPerfMon(new PerfMonEventArgs() { ClientIP = clientIP, Message = "PERF_DATA_REQ" });
                    break;

                // A result type is accepted without raising anything, which keeps it out of the
                // default branch and so out of the "Bad message format." debug output.
                case (byte)Type.PERF_DATA_RST:
                    break;

                // The Message text is "PERF_WARNING", not the enum name PERF_WARNING_SEND, so a
                // subscriber matching on Message must use the shorter text.
                case (byte)Type.PERF_WARNING_SEND:
                    OnPerfMon(new PerfMonEventArgs() { ClientIP = clientIP, Message = "PERF_WARNING" });
                    break;

                case (byte)Type.PERF_WARNING_ACK:
                    OnPerfMon(new PerfMonEventArgs() { ClientIP = clientIP, Message = "PERF_WARNING_ACK" });
                    break;

                case (byte)Type.Error:
                    // The payload is decoded as UTF-8 and prefixed with the group name so debug
                    // output shows which handler received the error.
                    OnSocketDebug(new SocketDebugEventArgs() { Message = "PerformanceMonitor:" + System.Text.Encoding.UTF8.GetString(data) });
                    break;

                default:
                    OnSocketDebug(new SocketDebugEventArgs() { Message = "Bad message format." });
                    break;
            }
        }

        /// <summary>
        /// The trailing note reads 13 four-byte ints as 13 × 4 = 52 bytes.
        /// </summary>
        public int Data_Length_Of_Fixed_Part = 13;  //13 int = 52 bytes

        public int Data_CPU = 10; // 10 % ~ 100 %
        public int Data_GPU = 10; // 10 % ~ 100 %
        public int Data_Mem = 20; // 10 % ~ 100 % //  <50 green; 50-89 O; 90~ red
        public int Data_Disk = 3; // 10 % ~ 100 %
        public int Data_Fan1 = 1553; // 1000 ~ 9999 rpm
        public int Data_Fan2 = 1153; // 1000 ~ 9999 rpm
        public int Data_CPUTemp = 51; // 40 ~ 99 c
        public int Data_GPUTemp = 46; // 40 ~ 99 c
        public int Data_PowerCon = 120;
        /// <summary>
        /// The byte counts noted beside the string fields (30 for the scheme, 14 for the others)
        /// are stated widths; nothing here pads or truncates the strings to them.
        /// </summary>
        public string Data_PowerScheme = "High performance"; // 30 bytes
        public string Data_LAN = "0 bytes/s"; // 14 bytes
        public string Data_WiFi = "428 kb/s"; // 14 bytes
        public string Data_CPUClock = "3.96 Ghz"; // 14 bytes
        public string Data_CPUVcore = "1.17 V"; // 14 bytes
        public string Data_GPUCoreClock = "139 Mhz"; // 14 bytes
        public string Data_GPUVramClock = "405 MHz"; // 14 bytes
    }

    /// <summary>
    /// One args type serves every remote-control message type; each raise sets only the properties
    /// relevant to that type plus ClientIP, and the rest keep their defaults (0 for ints, null for
    /// strings and the byte array).
    /// </summary>
    public class RemoteControlParamEventArgs : EventArgs
    {
        public string ClientIP { get; set; }
        public string Message { get; set; }
        public int PositionX { get; set; }
        public int PositionY { get; set; }
        /// <summary>
        /// Holds the raw type byte from the message widened to int, i.e. a
        /// RemoteControlParameters.Type value; Position_TYPE holds the first payload byte of a
        /// POSITION message.
        /// </summary>
        public int REMOTE_CTRL_TYPE { get; set; }
        public int PPT_CTRL_NAVIGATE_TYPE { get; set; }
        public int PPT_CTRL_SLIDE_INDEX { get; set; }
        public int MovementX { get; set; }
        public int MovementY { get; set; }
        public int Position_TYPE { get; set; }
        public string PastedString { get; set; }
        public string FilenameToOpen { get; set; }
        /// <summary>
        /// Set to the received payload array itself, not a copy, for WMP_SET_SETTINGS_REQ,
        /// WMP_PLAY_SONG_REQ and KEEP_WAITTING_RST, leaving the decoding to the subscriber.
        /// </summary>
        public byte[] DataFromMobile { get; set; }

        /// <summary>
        /// Includes only ClientIP, Message and the position pair; movement, slide, filename and
        /// pasted text don't appear in the output.
        /// </summary>
        public override string ToString()
        {
            return "RemoteControlParamEvent: ClientIP=" + ClientIP + " ; Message=" + Message + " ; Position= " + PositionX + ", " + PositionY;
        }
    }

    /// <summary>
    /// Handles the remote-control group: POSITION messages carry a subtype byte followed by
    /// semicolon-separated text for touch, movement, click and key input, and the PPT_ and WMP_
    /// types forward requests with whatever payload they carry. Parsed values are written to Data_
    /// fields before the event is raised, and several cases reuse a stored value when the payload
    /// is too short to replace it.
    /// </summary>
    public class RemoteControlParameters : Commands
    {
        /// <summary>
        /// Requests and their results differ by 0x10, except POSITION, which uses 0 in both
        /// directions according to its note.
        /// </summary>
        public enum Type : int
        {
            POSITION = 0,  //Request: Mobile => PC; Confirm: PC => Mobile
            PPT_CTRL_CheckPptFile = 0x01,  //로컬이면 열려있으면 Thumb리스트 전송, Remote면 PPT가 실행중인지 체크함.
            PPT_CTRL_CheckPptFile_RST = 0x11,  //(No Data) 
            PPT_CTRL_OPENFILE = 0x02,  // PC기준 PPT Full Path 문자열
            PPT_CTRL_OPENFILE_RST = 0x12,  //(No data) -- PPT OPEN 성공/실패
            PPT_CTRL_GetThumb = 0x04,  //PC => Mobile  req::: Mobile => PC
            PPT_CTRL_GetThumb_RST = 0x14,  //PC: Base64로 전송
            PPT_CTRL_GetNote = 0x05,  //PC => Mobile  req::: Mobile => PC
            PPT_CTRL_GetNote_RST = 0x15,
            PPT_CTRL_NAVIGATE = 0x06,  //Mobile => PC   PC => Mobile
            PPT_CTRL_NAVIGATE_RST = 0x16,
            PPT_GET_FILE_LIST_REQ = 0x07,
            PPT_GET_FILE_LIST_RST = 0x17,

            WMP_GET_FILE_LIST_REQ = 0x08,
            WMP_GET_FILE_LIST_RST = 0x18,
            WMP_GET_SETTINGS_REQ = 0x09,  // play status ; mute ; volume ; media name ; movie tick ; movie length
            WMP_GET_SETTINGS_RST = 0x19,
            WMP_SET_SETTINGS_REQ = 0x0A,  // stop=0, play=1, pause=2   ; mute(on/off) ; volume (up/down) ; fast backward ; fast foward ; movie tick (00:00:00)
            WMP_SET_SETTINGS_RST = 0x1A,
            WMP_PLAY_SONG_REQ = 0x0B,
            WMP_PLAY_SONG_RST = 0x1B,

            KEEP_WAITTING_REQ = 0x0C,
            KEEP_WAITTING_RST = 0x1C,
            Error = 0xFF
        }

        /// <summary>
        /// Written by int.TryParse straight from the POSITION text; TryParse stores 0 when parsing
        /// fails, so a malformed value replaces the previous coordinate with 0.
        /// </summary>
        public int Data_Pos_X;
        public int Data_Pos_Y;
        /// <summary>
        /// Filled by POSITION subtype 1; no event is raised for it, so a subscriber that needs the
        /// client's screen size reads these fields from the instance.
        /// </summary>
        public int Data_Mobile_Width;
        public int Data_Mobile_Height;
        /// <summary>
        /// First payload byte of the most recent non-empty POSITION message, 0 to 255; it selects
        /// the subtype branch and is copied into Position_TYPE.
        /// </summary>
        public int Data_Position_Type;
        public int Data_Start_Pos_X;
        public int Data_Start_Pos_Y;
        /// <summary>
        /// Hold the received movement after doubling, for example text "3;-2" leaves (6, -4).
        /// </summary>
        public int Data_Move_X;
        public int Data_Move_Y;
        /// <summary>
        /// Before each movement parse the previous doubled movement is copied here, and clicks and
        /// key subtypes reset both to 0. After movement messages "3;4" and then "1;1", these hold
        /// (6, 8) while Data_Move holds (2, 2).
        /// </summary>
        public int Data_LastMovement_X; // For long touch check by Mobile APP
        public int Data_LastMovement_Y; // For long touch check by Mobile APP


        public string Data_PPT_Thumb;
        public string Data_PPT_Note;
        /// <summary>
        /// Both persist between messages; a NAVIGATE message carrying only one byte updates the
        /// navigation type and keeps the previous slide index.
        /// </summary>
        public int Data_PPT_Navigation_Type;
        public int Data_PPT_Slide_Index;



        public int ConnectionResult;

        /// <summary>
        /// Backing delegate for RemoteControlParamEvent, managed with the same compare-and-swap
        /// accessors as the other events here.
        /// </summary>
        private RemoteControlParamEventHandler remoteControlParamEvent;
        public event RemoteControlParamEventHandler RemoteControlParamEvent
        {
            // Retries the combine until CompareExchange confirms no other thread replaced the
            // delegate between the read and the store.
            add
            {
                RemoteControlParamEventHandler remoteControlParamEventHandler = remoteControlParamEvent;
                RemoteControlParamEventHandler remoteControlParamEventHandler2;
                do
                {
                    remoteControlParamEventHandler2 = remoteControlParamEventHandler;
                    RemoteControlParamEventHandler value2 = (RemoteControlParamEventHandler)Delegate.Combine(remoteControlParamEventHandler2, value);
                    remoteControlParamEventHandler = System.Threading.Interlocked.CompareExchange(ref remoteControlParamEvent, value2, remoteControlParamEventHandler2);
                }
                while ((object)remoteControlParamEventHandler != remoteControlParamEventHandler2);
            }
            // Mirror of add using Delegate.Remove; an absent handler leaves the list as it was.
            remove
            {
                RemoteControlParamEventHandler remoteControlParamEventHandler = remoteControlParamEvent;
                RemoteControlParamEventHandler remoteControlParamEventHandler2;
                do
                {
                    remoteControlParamEventHandler2 = remoteControlParamEventHandler;
                    RemoteControlParamEventHandler value2 = (RemoteControlParamEventHandler)Delegate.Remove(remoteControlParamEventHandler2, value);
                    remoteControlParamEventHandler = System.Threading.Interlocked.CompareExchange(ref remoteControlParamEvent, value2, remoteControlParamEventHandler2);
                }
                while ((object)remoteControlParamEventHandler != remoteControlParamEventHandler2);
            }
        }

        /// <summary>
        /// The local snapshot keeps the null check and the call on the same delegate even if
        /// another thread unsubscribes in between.
        /// </summary>
        protected virtual void OnRemoteControlParam(RemoteControlParamEventArgs e)
        {
            RemoteControlParamEventHandler handler = remoteControlParamEvent;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Each branch ends in OnRemoteControlParam, OnSocketDebug, or both: the filename cases
        /// report an empty payload on the debug channel and still raise the event with an empty
        /// name. Unknown type bytes reach only the debug channel.
        /// </summary>
        public void ProcessReceivedMessage(string clientIP, byte type, byte[] data)
        {
            switch (type)
            {
                // Payload layout is one subtype byte followed by UTF-8 text. For example, bytes
                // {0x00, '1', '2', '0', ';', '4', '5'} give subtype 0 and text "120;45", which
                // splits into ["120", "45"] and sets the position to (120, 45).
                case (byte)Type.POSITION:
                    if (data.Length > 0)
                    {
                        Data_Position_Type = data[0];

                        // The outer length check makes data.Length - 1 at least 0; a one-byte
                        // payload yields an empty array and an empty string, whose Split gives a
                        // single element, so the coordinate subtypes fail their Length > 1 test.
                        byte[] subarray = new byte[data.Length - 1];
                        Array.Copy(data, 1, subarray, 0, subarray.Length);
                        var subarrayString = System.Text.Encoding.UTF8.GetString(subarray);
                        // Only the first two pieces are read, so "1;2;3" parses as (1, 2); a
                        // trailing separator as in "1;" gives ["1", ""] and the second parse
                        // fails.
                        var splitString = subarrayString.Split(';');
                        switch (Data_Position_Type)
                        {
                            case 0: // Touch
                                // The && chain stops at the first failure: if X parses and Y
                                // doesn't, Data_Pos_X holds the new value and Data_Pos_Y is 0;
                                // when the split has fewer than two pieces neither field is
                                // touched.
                                if (splitString.Length > 1 && int.TryParse(splitString[0], out Data_Pos_X) && int.TryParse(splitString[1], out Data_Pos_Y))
                                {
                                    OnRemoteControlParam(new RemoteControlParamEventArgs() { PositionX = Data_Pos_X, PositionY = Data_Pos_Y, REMOTE_CTRL_TYPE = type, Position_TYPE = Data_Position_Type, ClientIP = clientIP });
                                }
                                else
                                {
                                    OnSocketDebug(new SocketDebugEventArgs() { Message = "Position data crashed." });
                                }
                                break;
                            case 1: // Mobile Screen Size
                                // On success the size is only stored and no event is raised; only
                                // a parse failure produces output, on the debug channel.
                                if (splitString.Length > 1 && int.TryParse(splitString[0], out Data_Mobile_Width) && int.TryParse(splitString[1], out Data_Mobile_Height))
                                {
                                }
                                else
                                {
                                    OnSocketDebug(new SocketDebugEventArgs() { Message = "Mobile screen size data crashed." });
                                }
                                break;
                            case 2: // Left Click
                                // Clearing the last movement on a click means the next movement
                                // message starts with a zero history.
                                Data_LastMovement_X = 0;
                                Data_LastMovement_Y = 0;
                                OnRemoteControlParam(new RemoteControlParamEventArgs() { REMOTE_CTRL_TYPE = type, Position_TYPE = Data_Position_Type, ClientIP = clientIP });
                                break;
                            case 3: // Mouse Movement
                                // The copy happens before the parse, so a malformed movement
                                // message still shifts the old movement into Data_LastMovement
                                // while TryParse zeroes Data_Move.
                                Data_LastMovement_X = Data_Move_X;
                                Data_LastMovement_Y = Data_Move_Y;
                                if (splitString.Length > 1 && int.TryParse(splitString[0], out Data_Move_X) && int.TryParse(splitString[1], out Data_Move_Y))
                                {
                                    // Doubling scales each reported step, for example text "5;-3"
                                    // raises MovementX = 10 and MovementY = -6.
                                    Data_Move_X *= 2;
                                    Data_Move_Y *= 2;
                                    OnRemoteControlParam(new RemoteControlParamEventArgs() { MovementX = Data_Move_X, MovementY = Data_Move_Y, REMOTE_CTRL_TYPE = type, Position_TYPE = Data_Position_Type, ClientIP = clientIP });
                                }
                                else
                                {
                                    OnSocketDebug(new SocketDebugEventArgs() { Message = "Position data crashed." });
                                }
                                break;
                            // These subtypes carry no coordinates; any text after the subtype byte
                            // is ignored and the subtype alone reaches subscribers through
                            // Position_TYPE.
                            case 4: // Right Click
                            case 5: // Mouse Down
                            case 6: // Mouse Up
                            case 8: // Page Up
                            case 9: // Page Down
                            case 10: // Key A (Page Up)
                            case 11: // Key D (Page Down)
                            case 12: // Arrow Up
                            case 13: // Arrow Down
                            case 14: // Toggle Mouse/Key State
                                Data_LastMovement_X = 0;
                                Data_LastMovement_Y = 0;
                                OnRemoteControlParam(new RemoteControlParamEventArgs() { REMOTE_CTRL_TYPE = type, Position_TYPE = Data_Position_Type, ClientIP = clientIP });
                                break;
                            // The whole text after the subtype byte is passed unsplit, so
                            // semicolons inside pasted text survive; the last-movement fields are
                            // left as they were.
                            case 7: // Paste String from Mobile
                                OnRemoteControlParam(new RemoteControlParamEventArgs() { REMOTE_CTRL_TYPE = type, Position_TYPE = Data_Position_Type, PastedString = subarrayString, ClientIP = clientIP });
                                break;
                            // Subtype values above 14 raise no event, only a debug message.
                            default:
                                OnSocketDebug(new SocketDebugEventArgs() { Message = "Position data crashed." });
                                break;
                        }
                    }
                    else
                    {
                        // An empty POSITION payload changes no field and raises no event.
                        OnSocketDebug(new SocketDebugEventArgs() { Message = "Position data crashed." });
                    }
                    break;

                // These three types share one branch: the first payload byte, 0 to 255, is the
                // slide index. An empty payload reuses the stored index, which starts at 0, and
                // the args carry no Message, so subscribers tell the three apart by
                // REMOTE_CTRL_TYPE.
                case (byte)Type.PPT_CTRL_CheckPptFile: //1byte
                case (byte)Type.PPT_CTRL_GetThumb: //1byte
                case (byte)Type.PPT_CTRL_GetNote: //1byte
                    if (data.Length > 0)
                    {
                        Data_PPT_Slide_Index = data[0];
                    }
                    OnRemoteControlParam(new RemoteControlParamEventArgs() { REMOTE_CTRL_TYPE = type, PPT_CTRL_SLIDE_INDEX = Data_PPT_Slide_Index, ClientIP = clientIP });
                    break;

                // The entire payload is decoded as a UTF-8 filename; an empty payload triggers a
                // debug message and the event still follows with an empty filename.
                case (byte)Type.PPT_CTRL_OPENFILE:
                    string filenameToOpen = "";
                    if (data.Length > 0)
                    {
                        filenameToOpen = System.Text.Encoding.UTF8.GetString(data);
                    }
                    else
                    {
                        OnSocketDebug(new SocketDebugEventArgs() { Message = "PPT filename data crashed." });
                    }
                    OnRemoteControlParam(new RemoteControlParamEventArgs() { REMOTE_CTRL_TYPE = type, FilenameToOpen = filenameToOpen, ClientIP = clientIP, Message = "PPT_CTRL_OPENFILE" });
                    break;

                // Byte 0 is the navigation type and byte 1 the slide index, each updated only if
                // present. Payload {2, 7} gives type 2 and slide 7; a later {1} gives type 1 while
                // the slide stays 7.
                case (byte)Type.PPT_CTRL_NAVIGATE: //2byte
                    if (data.Length > 0)
                    {
                        Data_PPT_Navigation_Type = data[0];
                    }
                    if (data.Length > 1)
                    {
                        Data_PPT_Slide_Index = data[1];
                    }
                    OnRemoteControlParam(new RemoteControlParamEventArgs() { REMOTE_CTRL_TYPE = type, PPT_CTRL_NAVIGATE_TYPE = Data_PPT_Navigation_Type, PPT_CTRL_SLIDE_INDEX = Data_PPT_Slide_Index, ClientIP = clientIP, Message = "PPT_CTRL_NAVIGATE" });
                    break;

                // From here to the error case each type is forwarded with only its type byte and a
                // Message equal to its enum name; the payload is ignored unless the branch sets
                // DataFromMobile.
                case (byte)Type.PPT_GET_FILE_LIST_REQ: //0byte
                    OnRemoteControlParam(new RemoteControlParamEventArgs() { REMOTE_CTRL_TYPE = type, ClientIP = clientIP, Message = "PPT_GET_FILE_LIST_REQ" });
                    break;

                case (byte)Type.PPT_GET_FILE_LIST_RST: //?byte
                    OnRemoteControlParam(new RemoteControlParamEventArgs() { REMOTE_CTRL_TYPE = type, ClientIP = clientIP, Message = "PPT_GET_FILE_LIST_RST" });
                    break;

                case (byte)Type.WMP_GET_FILE_LIST_REQ: //0byte
                    OnRemoteControlParam(new RemoteControlParamEventArgs() { REMOTE_CTRL_TYPE = type, ClientIP = clientIP, Message = "WMP_GET_FILE_LIST_REQ" });
                    break;

                case (byte)Type.WMP_GET_FILE_LIST_RST: //?byte
                    OnRemoteControlParam(new RemoteControlParamEventArgs() { REMOTE_CTRL_TYPE = type, ClientIP = clientIP, Message = "WMP_GET_FILE_LIST_RST" });
                    break;

                case (byte)Type.WMP_GET_SETTINGS_REQ: //1byte
                    OnRemoteControlParam(new RemoteControlParamEventArgs() { REMOTE_CTRL_TYPE = type, ClientIP = clientIP, Message = "WMP_GET_SETTINGS_REQ" });
                    break;

                case (byte)Type.WMP_GET_SETTINGS_RST: //1byte
                    OnRemoteControlParam(new RemoteControlParamEventArgs() { REMOTE_CTRL_TYPE = type, ClientIP = clientIP, Message = "WMP_GET_SETTINGS_RST" });
                    break;

                case (byte)Type.WMP_SET_SETTINGS_REQ: //1byte
                    // The settings payload is forwarded raw; the layout in the enum note is left
                    // to the subscriber to decode.
                    OnRemoteControlParam(new RemoteControlParamEventArgs() { REMOTE_CTRL_TYPE = type, ClientIP = clientIP, DataFromMobile = data, Message = "WMP_SET_SETTINGS_REQ" });
                    break;

                case (byte)Type.WMP_SET_SETTINGS_RST: //?byte
                    OnRemoteControlParam(new RemoteControlParamEventArgs() { REMOTE_CTRL_TYPE = type, ClientIP = clientIP, Message = "WMP_SET_SETTINGS_RST" });
                    break;

                case (byte)Type.WMP_PLAY_SONG_REQ:
                    // Both the decoded filename and the raw payload are forwarded, so a subscriber
                    // can use either; an empty payload gives an empty name plus a debug message.
                    string filenameToPlay = "";
                    if (data.Length > 0)
                    {
                        filenameToPlay = System.Text.Encoding.UTF8.GetString(data);
                    }
                    else
                    {
                        OnSocketDebug(new SocketDebugEventArgs() { Message = "Media filename data crashed." });
                    }
                    OnRemoteControlParam(new RemoteControlParamEventArgs() { REMOTE_CTRL_TYPE = type, FilenameToOpen = filenameToPlay, ClientIP = clientIP, DataFromMobile = data, Message = "WMP_PLAY_SONG_REQ" });
                    break;

                case (byte)Type.WMP_PLAY_SONG_RST:
                    OnRemoteControlParam(new RemoteControlParamEventArgs() { REMOTE_CTRL_TYPE = type, ClientIP = clientIP, Message = "WMP_PLAY_SONG_RST" });
                    break;

                case (byte)Type.KEEP_WAITTING_REQ:
                    OnRemoteControlParam(new RemoteControlParamEventArgs() { REMOTE_CTRL_TYPE = type, ClientIP = clientIP, Message = "KEEP_WAITTING_REQ" });
                    break;

                case (byte)Type.KEEP_WAITTING_RST:
                    // Unlike the request, the result type forwards its raw payload through
                    // DataFromMobile.
                    OnRemoteControlParam(new RemoteControlParamEventArgs() { REMOTE_CTRL_TYPE = type, ClientIP = clientIP, DataFromMobile = data, Message = "KEEP_WAITTING_RST" });
                    break;

                case (byte)Type.Error:
                    // The payload is decoded as UTF-8 text and prefixed with the group name for
                    // the debug channel.
                    OnSocketDebug(new SocketDebugEventArgs() { Message = "RemoteControlParameters:" + System.Text.Encoding.UTF8.GetString(data) });
                    break;

                default:
                    OnSocketDebug(new SocketDebugEventArgs() { Message = "Bad message format." });
                    break;
            }
        }   
    }

    /// <summary>
    /// Args for ScreenShot events; the event raised in this file sets only ClientIP and Message,
    /// leaving TimeStamp and PictureData null. ToString prints PictureData in full, which may be
    /// long.
    /// </summary>
    public class TakeScreenShotEventArgs : EventArgs
    {
        public string TimeStamp { get; set; }
        public string PictureData { get; set; }
        public string ClientIP { get; set; }
        public string Message { get; set; }

        public override string ToString()
        {
            return "TakeScreenShot: TimeStamp=" + TimeStamp + " ; PictureData=" + PictureData + " ; ClientIP=" + ClientIP + " ; Message=" + Message;
        }
    }

    /// <summary>
    /// Handles the screenshot group: only the request type raises TakeScreenShotEvent, the result
    /// type is accepted silently, and the two Data_ strings start empty rather than null.
    /// </summary>
    public class ScreenShot : Commands
    {
        public enum Type : int
        {
            SSHOT_REQ = 0x00, //Mobile => PC
            SSHOT_RST = 0x10, //PC => Mobile
            Error = 0xFF
        }

        public string Data_ScrShot_TimeStamp = "";
        public string Data_ScrShot_PictureData = "";


        /// <summary>
        /// Backing delegate for TakeScreenShotEvent, updated through the compare-and-swap accessors
        /// below.
        /// </summary>
        private TakeScreenShotEventHandler takeScreenShotEvent;
        public event TakeScreenShotEventHandler TakeScreenShotEvent
        {
            // Retries until the combined delegate is stored over an unchanged field, so concurrent
            // subscribers aren't lost.
            add
            {
                TakeScreenShotEventHandler takeScreenShotEventHandler = takeScreenShotEvent;
                TakeScreenShotEventHandler takeScreenShotEventHandler2;
                do
                {
                    takeScreenShotEventHandler2 = takeScreenShotEventHandler;
                    TakeScreenShotEventHandler value2 = (TakeScreenShotEventHandler)Delegate.Combine(takeScreenShotEventHandler2, value);
                    takeScreenShotEventHandler = System.Threading.Interlocked.CompareExchange(ref takeScreenShotEvent, value2, takeScreenShotEventHandler2);
                }
                while ((object)takeScreenShotEventHandler != takeScreenShotEventHandler2);
            }
            // Same loop with Delegate.Remove.
            remove
            {
                TakeScreenShotEventHandler takeScreenShotEventHandler = takeScreenShotEvent;
                TakeScreenShotEventHandler takeScreenShotEventHandler2;
                do
                {
                    takeScreenShotEventHandler2 = takeScreenShotEventHandler;
                    TakeScreenShotEventHandler value2 = (TakeScreenShotEventHandler)Delegate.Remove(takeScreenShotEventHandler2, value);
                    takeScreenShotEventHandler = System.Threading.Interlocked.CompareExchange(ref takeScreenShotEvent, value2, takeScreenShotEventHandler2);
                }
                while ((object)takeScreenShotEventHandler != takeScreenShotEventHandler2);
            }
        }

        /// <summary>
        /// Reads the field once so a concurrent unsubscribe can't null it between the check and the
        /// call.
        /// </summary>
        protected virtual void OnTakeScreenShot(TakeScreenShotEventArgs e)
        {
            TakeScreenShotEventHandler handler = takeScreenShotEvent;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        /// <summary>
        /// The payload is ignored except for Error, where it becomes UTF-8 debug text; unknown
        /// types get "Bad message format.".
        /// </summary>
        public void ProcessReceivedMessage(string clientIP, byte type, byte[] data)
        {
            switch (type)
            {

                case (byte)Type.SSHOT_REQ:
                    OnTakeScreenShot(new TakeScreenShotEventArgs() { ClientIP = clientIP, Message = "SSHOT_REQ" });
                    break;
                case (byte)Type.SSHOT_RST:
                    break;

                case (byte)Type.Error:
                    OnSocketDebug(new SocketDebugEventArgs() { Message = "ScreenShot:" + System.Text.Encoding.UTF8.GetString(data) });
                    break;

                default:
                    OnSocketDebug(new SocketDebugEventArgs() { Message = "Bad message format." });
                    break;
            }
        }
    }

    /// <summary>
    /// Args for SystemInfo events; the request raised in this file fills only ClientIP and Message,
    /// so Base64String is null there.
    /// </summary>
    public class SystemInfoEventArgs : EventArgs
    {
        public string Base64String { get; set; }
        public string ClientIP { get; set; }
        public string Message { get; set; }

        public override string ToString()
        {
            return "SystemInfo: Base64String=" + Base64String + " ; ClientIP=" + ClientIP + " ; Message=" + Message;
        }
    }

    /// <summary>
    /// Handles the system-info group with the same shape as ScreenShot: the request raises
    /// SystemInfoEvent, the result type is accepted silently, and errors go to the debug channel.
    /// </summary>
    public class SystemInfo : Commands
    {
        public enum Type : int
        {
            SI_B64STR_REQ = 0x00, //Mobile => PC
            SI_B64STR_RST = 0x10, //PC => Mobile
            Error = 0xFF
        }

        public string Data_Base64String = "";

        public int Data_SetUpResult;

        /// <summary>
        /// Backing delegate for SystemInfoEvent, replaced atomically by the accessors.
        /// </summary>
        private SystemInfoEventHandler systemInfoEvent;
        public event SystemInfoEventHandler SystemInfoEvent
        {
            // Compare-and-swap loop; a failed exchange hands back the newer delegate and the
            // combine is retried on it.
            add
            {
                SystemInfoEventHandler systemInfoEventHandler = systemInfoEvent;
                SystemInfoEventHandler systemInfoEventHandler2;
                do
                {
                    systemInfoEventHandler2 = systemInfoEventHandler;
                    SystemInfoEventHandler value2 = (SystemInfoEventHandler)Delegate.Combine(systemInfoEventHandler2, value);
                    systemInfoEventHandler = System.Threading.Interlocked.CompareExchange(ref systemInfoEvent, value2, systemInfoEventHandler2);
                }
                while ((object)systemInfoEventHandler != systemInfoEventHandler2);
            }
            // Same loop with Delegate.Remove.
            remove
            {
                SystemInfoEventHandler systemInfoEventHandler = systemInfoEvent;
                SystemInfoEventHandler systemInfoEventHandler2;
                do
                {
                    systemInfoEventHandler2 = systemInfoEventHandler;
                    SystemInfoEventHandler value2 = (SystemInfoEventHandler)Delegate.Remove(systemInfoEventHandler2, value);
                    systemInfoEventHandler = System.Threading.Interlocked.CompareExchange(ref systemInfoEvent, value2, systemInfoEventHandler2);
                }
                while ((object)systemInfoEventHandler != systemInfoEventHandler2);
            }
        }

        /// <summary>
        /// The local copy guards the invocation against a concurrent unsubscribe.
        /// </summary>
        protected virtual void OnSystemInfo(SystemInfoEventArgs e)
        {
            SystemInfoEventHandler handler = systemInfoEvent;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        /// <summary>
        /// Request raises the event, result is swallowed, Error is logged with a "SystemInfo:"
        /// prefix, and anything else is reported as a bad format.
        /// </summary>
        public void ProcessReceivedMessage(string clientIP, byte type, byte[] data)
        {
            switch (type)
            {
                
                case (byte)Type.SI_B64STR_REQ:
                    OnSystemInfo(new SystemInfoEventArgs() { ClientIP = clientIP, Message = "SI_B64STR_REQ" });
                    break;
                case (byte)Type.SI_B64STR_RST:
                    break;

                case (byte)Type.Error:
                    OnSocketDebug(new SocketDebugEventArgs() { Message = "SystemInfo:" + System.Text.Encoding.UTF8.GetString(data) });
                    break;

                default:
                    OnSocketDebug(new SocketDebugEventArgs() { Message = "Bad message format." });
                    break;
            }
        }
    }

    /// <summary>
    /// Settings are plain ints copied from single payload bytes, so each is 0 to 255 when set;
    /// events reporting "Missing data" leave every setting at 0.
    /// </summary>
    public class SetUpSystemTunerEventArgs : EventArgs
    {
        public int ProfileIndex { get; set; }
        public int ColorTheme { get; set; }
        public int LEDTheme { get; set; }
        public int ShiftMode { get; set; }
        public int FanMode { get; set; }
        public int Volume { get; set; }
        public int Nahimic { get; set; }
        public string ClientIP { get; set; }
        public string Message { get; set; }

        public override string ToString()
        {
            return "SetUpSystemTunerEvent: ClientIP=" + ClientIP + " ; Message=" + Message + " ; ProfileIndex=" + ProfileIndex + " ; ColorTheme=" + ColorTheme + " ; LEDTheme=" + LEDTheme + " ; ShiftMode=" + ShiftMode + " ; FanMode=" + FanMode + " ; Volume=" + Volume + " ; Nahimic=" + Nahimic;
        }
    }

    /// <summary>
    /// Handles the tuner group: requests become SetUpSystemTunerEvent with Message naming the type,
    /// settings requests are unpacked byte by byte into the Data_Set_ fields first, and
    /// ST_SET_SETTINGS_RST is the one case in this file that sends instead of notifying, through
    /// OnSocketSendMessage. The Data_Curr_ and list fields hold preset values for subscribers to
    /// read.
    /// </summary>
    public class SystemTuner : Commands
    {
        public enum Type : int
        {
            ST_PROF_NAME_REQ = 0x00, //Mobile => PC
            ST_PROF_NAME_RST = 0x10, //PC => Mobile

            ST_GET_SETTINGS_REQ = 0x01,
            ST_GET_SETTINGS_RST = 0x11,

            /// <summary>
            /// The seven payload bytes map in order to profile index, color theme, LED theme, shift
            /// mode, fan mode, volume and the seventh setting.
            /// </summary>
            ST_SET_SETTINGS_REQ = 0x02,  //Mobile => PC || Length of data : 7
            ST_SET_SETTINGS_RST = 0x12,

            ST_NAHIMIC_REQ = 0x03,
            ST_NAHIMIC_RST = 0x13,

            ST_PROF_ICON_REQ = 0x04,
            ST_PROF_ICON_RST = 0x14,

            ST_GET_PROF_SETTINGS_REQ = 0x05,
            ST_GET_PROF_SETTINGS_RST = 0x15,

            Error = 0xFF
        }

        /// <summary>
        /// Both lists hold five semicolon-separated entries.
        /// </summary>
        public string Data_ProfileNameList = "Max Speed Mode;Therter Mode;Work Mode;User 1;User 2";
        public string Data_ProfileShortcutList = "Left_Shift+A;Ctrl+1;Alt+2;Ctrl+Alt+S;Ctrl+Alt+Del";
        public int Data_Length_Of_Fixed_Part = 12;

        public int Data_Curr_ProfileIndex = 255; // no index show clean text
        public int Data_Curr_ColorTheme_ONOFF = 1; // 0 = OFF, 1 = ON
        public int Data_Curr_LEDTheme_ONOFF = 1; // 0 = OFF, 1 = ON
        public int Data_Curr_ShiftMode_ONOFF = 5; // 0 = OFF, 5 = ON
        public int Data_Curr_ShiftMode = 1; // /*   0  =  Nothing Mode   */ ,  /*   1   =  Max Speed Mode  */,  /*   2   =  Thermal Mode  */   , /*   3   =  User Mode1     */, /*   4   =  User Mode2      */
        public int Data_Curr_ColorTheme;
        public int Data_Curr_LEDTheme;
        public int Data_Curr_FanMode;
        public int Data_Curr_Volume = 30; // 0~31
        public int Data_Curr_Nahimic_ONOFF = 1; // 0 = OFF, 1 = ON
        public int Data_Curr_NahimicMode = 1;
        /// <summary>
        /// Eight semicolon-separated names.
        /// </summary>
        public string Data_NahimicNameList = "Nahimic0;Nahimic1;Nahimic2;Nahimic3;Nahimic4;Nahimic5;Nahimic6;Nahimic7";

        /// <summary>
        /// Last settings received; a shorter payload updates only the leading fields and the rest
        /// keep earlier values. The seventh-byte field starts at 1, the others at 0.
        /// </summary>
        public int Data_Set_ProfileIndex;
        public int Data_Set_ColorTheme;
        public int Data_Set_LEDTheme;
        public int Data_Set_ShiftMode;
        public int Data_Set_FanMode;
        public int Data_Set_Volume;
        public int Data_Set_NahimicMode = 1;

        /// <summary>
        /// Matches the seven bytes read from a settings request; ProcessReceivedMessage doesn't
        /// compare the payload length against it.
        /// </summary>
        public int Data_Length_Of_Setting_Request = 7;
        public int Data_SetUpResult; // 0 == success ; 1 == wrong index of profile list

        /// <summary>
        /// Backing delegate for SetUpSystemTunerEvent, managed by the compare-and-swap accessors.
        /// </summary>
        private SetUpSystemTunerEventHandler setUpSystemTunerEvent;
        public event SetUpSystemTunerEventHandler SetUpSystemTunerEvent
        {
            // Retries the combine until no other thread has replaced the delegate between read and
            // store.
            add
            {
                SetUpSystemTunerEventHandler setUpSystemTunerEventHandler = setUpSystemTunerEvent;
                SetUpSystemTunerEventHandler setUpSystemTunerEventHandler2;
                do
                {
                    setUpSystemTunerEventHandler2 = setUpSystemTunerEventHandler;
                    SetUpSystemTunerEventHandler value2 = (SetUpSystemTunerEventHandler)Delegate.Combine(setUpSystemTunerEventHandler2, value);
                    setUpSystemTunerEventHandler = System.Threading.Interlocked.CompareExchange(ref setUpSystemTunerEvent, value2, setUpSystemTunerEventHandler2);
                }
                while ((object)setUpSystemTunerEventHandler != setUpSystemTunerEventHandler2);
            }
            // Same loop with Delegate.Remove.
            remove
            {
                SetUpSystemTunerEventHandler setUpSystemTunerEventHandler = setUpSystemTunerEvent;
                SetUpSystemTunerEventHandler setUpSystemTunerEventHandler2;
                do
                {
                    setUpSystemTunerEventHandler2 = setUpSystemTunerEventHandler;
                    SetUpSystemTunerEventHandler value2 = (SetUpSystemTunerEventHandler)Delegate.Remove(setUpSystemTunerEventHandler2, value);
                    setUpSystemTunerEventHandler = System.Threading.Interlocked.CompareExchange(ref setUpSystemTunerEvent, value2, setUpSystemTunerEventHandler2);
                }
                while ((object)setUpSystemTunerEventHandler != setUpSystemTunerEventHandler2);
            }
        }

        /// <summary>
        /// Snapshot before invoking so a concurrent unsubscribe can't leave a null between check
        /// and call.
        /// </summary>
        protected virtual void OnSetUpSystemTuner(SetUpSystemTunerEventArgs e)
        {
            SetUpSystemTunerEventHandler handler = setUpSystemTunerEvent;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        /// <summary>
        /// Most branches only raise the event with the client address and the type name; payload
        /// bytes are read for the settings, icon and profile-settings requests and for Error.
        /// </summary>
        public void ProcessReceivedMessage(string clientIP, byte type, byte[] data)
        {
            switch (type)
            {

                case (byte)Type.ST_PROF_NAME_REQ:
                    OnSetUpSystemTuner(new SetUpSystemTunerEventArgs() { ClientIP = clientIP, Message = "ST_PROF_NAME_REQ" });
                    break;

                case (byte)Type.ST_GET_SETTINGS_REQ:
                    OnSetUpSystemTuner(new SetUpSystemTunerEventArgs() { ClientIP = clientIP, Message = "ST_GET_SETTINGS_REQ" });
                    break;

                // Example: a six-byte payload {3, 1, 0, 2, 1, 20} sets profile 3, color 1, LED 0,
                // shift 2, fan 1 and volume 20, while the seventh setting keeps its previous
                // value, initially 1; the event reports all seven.
                case (byte)Type.ST_SET_SETTINGS_REQ:
                    if (data.Length > 0)
                    {
                        if (data.Length >= 1) Data_Set_ProfileIndex = data[0];
                        if (data.Length >= 2) Data_Set_ColorTheme = data[1];
                        if (data.Length >= 3) Data_Set_LEDTheme = data[2];
                        if (data.Length >= 4) Data_Set_ShiftMode = data[3];
                        if (data.Length >= 5) Data_Set_FanMode = data[4];
                        if (data.Length >= 6) Data_Set_Volume = data[5];
                        if (data.Length >= 7) Data_Set_NahimicMode = data[6];

                        OnSetUpSystemTuner(new SetUpSystemTunerEventArgs() { ProfileIndex = Data_Set_ProfileIndex, ColorTheme = Data_Set_ColorTheme, LEDTheme = Data_Set_LEDTheme, ShiftMode = Data_Set_ShiftMode, FanMode = Data_Set_FanMode, Volume = Data_Set_Volume, Nahimic = Data_Set_NahimicMode, ClientIP = clientIP, Message = "ST_SET_SETTINGS_REQ" });
                    }
                    else
                    {
                        // An empty payload leaves the Data_Set_ fields unchanged. The same
                        // "Missing data" text is used by the icon and profile-settings requests,
                        // so Message alone doesn't tell them apart.
                        OnSetUpSystemTuner(new SetUpSystemTunerEventArgs() { ClientIP = clientIP, Message = "Missing data" });
                    }
                    break;

                case (byte)Type.ST_SET_SETTINGS_RST:
                    // Receiving this result type makes the handler send it out: IsSendFromServer
                    // is true, the group byte comes from Commands.CmdGroup.SystemTuner, and the
                    // one data byte is Data_SetUpResult cast to byte, 0 unless something assigned
                    // it earlier.
                    OnSocketSendMessage(new SocketSendMessageEventArgs() { IsSendFromServer = true, ClientIP = clientIP, Group = (byte)Commands.CmdGroup.SystemTuner, Type = (byte)Type.ST_SET_SETTINGS_RST, Data = new byte[] { (byte)Data_SetUpResult }, Message = "ST_SET_SETTINGS_RST" });
                    break;

                case (byte)Type.ST_NAHIMIC_REQ:
                    OnSetUpSystemTuner(new SetUpSystemTunerEventArgs() { ClientIP = clientIP, Message = "ST_NAHIMIC_REQ" });
                    break;

                case (byte)Type.ST_PROF_ICON_REQ:
                    // The requested profile index is passed straight from the first byte to the
                    // args without being stored in a field.
                    if (data.Length > 0)
                    {
                        OnSetUpSystemTuner(new SetUpSystemTunerEventArgs() { ProfileIndex = data[0], ClientIP = clientIP, Message = "ST_PROF_ICON_REQ" });
                    }
                    else
                    {
                        OnSetUpSystemTuner(new SetUpSystemTunerEventArgs() { ClientIP = clientIP, Message = "Missing data" });
                    }
                    break;

                case (byte)Type.ST_GET_PROF_SETTINGS_REQ:
                    if (data.Length > 0)
                    {
                        OnSetUpSystemTuner(new SetUpSystemTunerEventArgs() { ProfileIndex = data[0], ClientIP = clientIP, Message = "ST_GET_PROF_SETTINGS_REQ" });
                    }
                    else
                    {
                        OnSetUpSystemTuner(new SetUpSystemTunerEventArgs() { ClientIP = clientIP, Message = "Missing data" });
                    }
                    break;

                // Result types are accepted without raising anything so they don't fall into the
                // bad-format branch.
                case (byte)Type.ST_PROF_NAME_RST:
                case (byte)Type.ST_GET_SETTINGS_RST:
                case (byte)Type.ST_NAHIMIC_RST:
                case (byte)Type.ST_PROF_ICON_RST:
                case (byte)Type.ST_GET_PROF_SETTINGS_RST:
                    break;

                case (byte)Type.Error:
                    // Error payload is decoded as UTF-8 and logged with a "SystemTuner:" prefix.
                    OnSocketDebug(new SocketDebugEventArgs() { Message = "SystemTuner:" + System.Text.Encoding.UTF8.GetString(data) });
                    break;

                default:
                    OnSocketDebug(new SocketDebugEventArgs() { Message = "Bad message format." });
                    break;
            }
        }
    }

    /// <summary>
    /// Args for VoiceControl events: the recognized text, the sender's address and the message type
    /// name.
    /// </summary>
    public class VoiceControlEventArgs : EventArgs
    {
        public string RecognizedString { get; set; }
        public string ClientIP { get; set; }
        public string Message { get; set; }

        public override string ToString()
        {
            return "VoiceControl: RecognizedString=" + RecognizedString + " ; ClientIP=" + ClientIP + " ; Message=" + Message;
        }
    }

    /// <summary>
    /// Handles the voice-control group: a request carries recognized speech as UTF-8, which is
    /// stored in Data_RecognizedString and forwarded through VoiceControlEvent.
    /// </summary>
    public class VoiceControl : Commands
    {
        public enum Type : int
        {
            VC_STR_REQ = 0x00, //Mobile => PC
            VC_STR_RST = 0x10, //PC => Mobile             
            Error = 0xFF
        }

        public string Data_RecognizedString = "";

        public int Data_SetUpResult;

        /// <summary>
        /// Backing delegate for VoiceControlEvent, replaced atomically by the accessors below.
        /// </summary>
        private VoiceControlEventHandler voiceControlEvent;
        public event VoiceControlEventHandler VoiceControlEvent
        {
            // Compare-and-swap loop so concurrent subscriptions are all kept.
            add
            {
                VoiceControlEventHandler voiceControlEventHandler = voiceControlEvent;
                VoiceControlEventHandler voiceControlEventHandler2;
                do
                {
                    voiceControlEventHandler2 = voiceControlEventHandler;
                    VoiceControlEventHandler value2 = (VoiceControlEventHandler)Delegate.Combine(voiceControlEventHandler2, value);
                    voiceControlEventHandler = System.Threading.Interlocked.CompareExchange(ref voiceControlEvent, value2, voiceControlEventHandler2);
                }
                while ((object)voiceControlEventHandler != voiceControlEventHandler2);
            }
            // Same loop with Delegate.Remove.
            remove
            {
                VoiceControlEventHandler voiceControlEventHandler = voiceControlEvent;
                VoiceControlEventHandler voiceControlEventHandler2;
                do
                {
                    voiceControlEventHandler2 = voiceControlEventHandler;
                    VoiceControlEventHandler value2 = (VoiceControlEventHandler)Delegate.Remove(voiceControlEventHandler2, value);
                    voiceControlEventHandler = System.Threading.Interlocked.CompareExchange(ref voiceControlEvent, value2, voiceControlEventHandler2);
                }
                while ((object)voiceControlEventHandler != voiceControlEventHandler2);
            }
        }

        /// <summary>
        /// The local snapshot keeps the invocation safe from a null left by a concurrent
        /// unsubscribe.
        /// </summary>
        protected virtual void OnVoiceControl(VoiceControlEventArgs e)
        {
            VoiceControlEventHandler handler = voiceControlEvent;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        public void ProcessReceivedMessage(string clientIP, byte type, byte[] data)
        {
            switch (type)
            {
                case (byte)Type.VC_STR_REQ:
                    // An empty payload resets the stored string to "" instead of keeping it, so
                    // text from an earlier request isn't reported again.
                    if (data.Length > 0)
                    {
                        Data_RecognizedString = System.Text.Encoding.UTF8.GetString(data);
                    }
                    else
                    {
                        Data_RecognizedString = "";
                    }
                    OnVoiceControl(new VoiceControlEventArgs() { RecognizedString = Data_RecognizedString, ClientIP = clientIP, Message = "VC_STR_REQ" });
                    break;
                // The result type is accepted silently; Error is logged with a "VoiceControl:"
                // prefix and other types as a bad format.
                case (byte)Type.VC_STR_RST:
                    break;

                case (byte)Type.Error:
                    OnSocketDebug(new SocketDebugEventArgs() { Message = "VoiceControl:" + System.Text.Encoding.UTF8.GetString(data) });
                    break;

                default:
                    OnSocketDebug(new SocketDebugEventArgs() { Message = "Bad message format." });
                    break;
            }
        }
    }

    /// <summary>
    /// Args with int status, game index, volume and brightness values plus the client address and
    /// message name.
    /// </summary>
    public class VRControlEventArgs : EventArgs
    {
        public int SteamStatus { get; set; }
        public int SteamVRStatus { get; set; }
        public int SteamGameIndex { get; set; }
        public int Volume { get; set; }
        public int Brightness { get; set; }
        public string ClientIP { get; set; }
        public string Message { get; set; }

        /// <summary>
        /// Prints every property in declaration order, separated by " ; ".
        /// </summary>
        public override string ToString()
        {
            return "VRControl: SteamStatus=" + SteamStatus + " ; SteamVRStatus=" + SteamVRStatus + " ; SteamGameIndex=" + SteamGameIndex + " ; Volume=" + Volume + " ; Brightness=" + Brightness + " ; ClientIP=" + ClientIP + " ; Message=" + Message;
        }
    }
}
