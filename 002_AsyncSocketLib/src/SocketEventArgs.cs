/*
 * Event data for socket activity, each class paired with its handler delegate: a debug text, and a
 * sent message described by whether the server sent it, the client IP, group and type bytes, a
 * payload and a text.
 */
using System;

namespace AsyncSocketLib
{
    #region SocketDebugEventArgs

    public class SocketDebugEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public delegate void SocketDebugEventHandler(object sender, SocketDebugEventArgs e);
    #endregion

    #region SocketSendMessageEventArgs

    public class SocketSendMessageEventArgs : EventArgs
    {
        public bool IsSendFromServer { get; set; }
        public string ClientIP { get; set; }
        public byte Group { get; set; }
        public byte Type { get; set; }
        public byte[] Data { get; set; }
        public string Message { get; set; }
    }

    public delegate void SocketSendMessageEventHandler(object sender, SocketSendMessageEventArgs e);
    #endregion
}
