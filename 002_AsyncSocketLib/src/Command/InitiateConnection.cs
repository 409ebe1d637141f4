/*
 * Handles the connection handshake messages of one command group. ProcessReceivedMessage takes the
 * client's IP, a type byte and a payload, and switches on the type. A server-info request records
 * the client's name and version, answers with the server name, version and VR flag, and then
 * raises InitConnEvent. A connect request records the client name and answers with a one-byte
 * result. Replies go out through the inherited OnSocketSendMessage, and problems are reported
 * through OnSocketDebug.
 */
using System;
using System.Text;

namespace AsyncSocketLib.Command
{
    #region InitConnEventArgs

    /// <summary>
    /// Only the SERVER_INFO_REQ branch raises this, and it fills ServerName, ClientName and
    /// ClientIP; Message stays null.
    /// </summary>
    public class InitConnEventArgs : EventArgs
    {
        public string ServerName { get; set; }
        public string ClientName { get; set; }
        public string ClientIP { get; set; }
        public string Message { get; set; }

        public override string ToString()
        {
            return "InitConnEvent: ServerName=" + ServerName + " ; ClientName=" + ClientName + " ; ClientIP=" + ClientIP + " ; Message=" + Message;
        }
    }
    #endregion

    public class InitiateConnection : Commands
    {
        /// <summary>
        /// Each response code is its request code plus 0x10. For example, INIT_CONNECT 1 is
        /// answered with INIT_CONNECT_RST 0x11.
        /// </summary>
        public enum Type
        {
            SERVER_INFO_REQ = 0,
            SERVER_INFO_RST = 0x10,
            INIT_CONNECT = 1,
            INIT_CONNECT_RST = 0x11,
            Error = 0xFF
        };

        #region members
        public string Data_ServerName = "PELRAVEL NB";
        public string Data_ClientName = "PELRAVEL Mobile";
        public bool Data_VR_Is_Supported = true;

        public string Data_DragonCenterVersion = "1.1.1603.0901";

        /// <summary>
        /// Holds the second ';' field of the last SERVER_INFO_REQ, or empty when that request had
        /// none.
        /// </summary>
        public string Data_DragonDashboardVersion = "";
        public int ConnectionResult;
        #endregion

        #region Events

        public event InitConnEventHandler InitConnEvent;

        protected virtual void OnInitConn(InitConnEventArgs e)
        {
            if (InitConnEvent != null)
                InitConnEvent(this, e);
        }

        #endregion

        public void ProcessReceivedMessage(string clientIP, byte type, byte[] data)
        {
            // Any byte converts to Type, so values the enum does not name fall through to default.
            switch ((Type)type)
            {
                #region SERVER_INFO_REQ
                case Type.SERVER_INFO_REQ:
                    // Cleared first so that a request carrying only a client name does not keep
                    // the version from an earlier request.
                    Data_DragonDashboardVersion = "";
                    if (data.Length > 0)
                    {
                        // Example: the payload "Phone;2.0" sets the client name to "Phone" and the
                        // dashboard version to "2.0". Fields after the second are ignored.
                        string[] sServerInfo = Encoding.UTF8.GetString(data).Split(';'); //Client Name
                        if (sServerInfo.Length > 1)
                        {
                            Data_ClientName = sServerInfo[0];
                            Data_DragonDashboardVersion = sServerInfo[1];
                        }
                        else
                        {
                            Data_ClientName = sServerInfo[0];
                        }
                    }

                    // The reply is addressed back to clientIP as
                    // "ServerName;DragonCenterVersion;VR", with NOVR in place of VR when
                    // Data_VR_Is_Supported is false.
                    OnSocketSendMessage(new SocketSendMessageEventArgs()
                    {
                        IsSendFromServer = true,
                        ClientIP = clientIP,
                        Group = (byte)Commands.CmdGroup.InitiateConnection,
                        Type = (byte)Type.SERVER_INFO_RST,
                        Data = Encoding.UTF8.GetBytes(Data_ServerName + ";" + Data_DragonCenterVersion + ";" + (Data_VR_Is_Supported == true ? "VR" : "NOVR")), // ServerName;DragonCenterVersion;FunctionFlag
                        Message = ""
                    });

                    // Raised only after the reply has been handed on, and it carries the client
                    // name just parsed.
                    OnInitConn(new InitConnEventArgs()
                    {
                        ClientName = Data_ClientName,
                        ServerName = Data_ServerName,
                        ClientIP = clientIP
                    });

                    break;
                #endregion
                #region INIT_CONNECT
                case Type.INIT_CONNECT://Can connect/disconnect                     
                     // The whole payload is taken as the client name, with no ';' splitting, and
                     // it replaces any earlier name.
                     Data_ClientName = Encoding.UTF8.GetString(data);

                     // The answer is always the single byte 1, whatever the payload held.
                     OnSocketSendMessage(new SocketSendMessageEventArgs()
                     {
                         IsSendFromServer = true,
                         ClientIP = clientIP,
                         Group = (byte)Commands.CmdGroup.InitiateConnection,
                         Type = (byte)Type.INIT_CONNECT_RST,
                         Data = new byte[] { (byte)1 }, // 1:connect , 2:disconnect
                         Message = ""
                     });                                         
                      
                     break; 
                #endregion
                #region Error
                case Type.Error:
                    OnSocketDebug(new SocketDebugEventArgs() { Message = "InitiateConnection:" + Encoding.UTF8.GetString(data) });
                    break;
                #endregion
                // The response types are what this side sends, so receiving one does nothing.
                case Type.SERVER_INFO_RST:
                    break;
                case Type.INIT_CONNECT_RST:
                    break;
                default:
                    OnSocketDebug(new SocketDebugEventArgs() { Message = "Bad message format." });
                    break;

            }
        }

    }
}
