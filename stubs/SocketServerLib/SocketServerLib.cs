// Stand-in for SocketServerLib (an outside TCP socket library that no registry serves): the message base,
// the per-connection handler, the client list entry and the two event delegates, with the members
// 002_AsyncSocketLib calls. Each message travels over TCP as a 4-byte length prefix and its bytes.
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using SocketServerLib.Message;
using SocketServerLib.SocketHandler;

namespace SocketServerLib.Message
{
    public abstract class AbstractMessage
    {
        public abstract byte[] GetBuffer();
    }
}

namespace SocketServerLib.SocketHandler
{
    public delegate void ReceiveMessageDelegate(AbstractTcpSocketClientHandler handler, AbstractMessage message);
    public delegate void SocketConnectionDelegate(AbstractTcpSocketClientHandler handler);

    /// <summary>One TCP connection: reads framed messages on a background thread and sends framed messages.</summary>
    public abstract class AbstractTcpSocketClientHandler
    {
        private readonly TcpClient client;
        private readonly NetworkStream stream;
        private readonly string remoteEndPoint;
        private readonly object sendLock = new object();
        private int closed;

        public event ReceiveMessageDelegate ReceiveMessageEvent;
        public event SocketConnectionDelegate CloseConnectionEvent;

        protected AbstractTcpSocketClientHandler(TcpClient client)
        {
            this.client = client;
            stream = client.GetStream();
            remoteEndPoint = client.Client.RemoteEndPoint.ToString();
        }

        protected abstract AbstractMessage CreateMessage(byte[] buffer);

        public void StartReceive()
        {
            new Thread(ReceiveLoop) { IsBackground = true }.Start();
        }

        private void ReceiveLoop()
        {
            try
            {
                byte[] length;
                while ((length = Read(4)) != null)
                {
                    byte[] buffer = Read(BitConverter.ToInt32(length, 0));
                    if (buffer == null)
                        break;
                    ReceiveMessageEvent?.Invoke(this, CreateMessage(buffer));
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            Close();
        }

        // Reads exactly count bytes; null when the peer has closed the connection.
        private byte[] Read(int count)
        {
            byte[] buffer = new byte[count];
            for (int done = 0, n; done < count; done += n)
                if ((n = stream.Read(buffer, done, count - done)) == 0)
                    return null;
            return buffer;
        }

        public void SendAsync(AbstractMessage message)
        {
            byte[] buffer = message.GetBuffer();
            byte[] frame = new byte[buffer.Length + 4];
            BitConverter.GetBytes(buffer.Length).CopyTo(frame, 0);
            buffer.CopyTo(frame, 4);
            lock (sendLock)
                stream.Write(frame, 0, frame.Length);
        }

        public void Close()
        {
            if (Interlocked.Exchange(ref closed, 1) == 1)
                return;
            client.Close();
            CloseConnectionEvent?.Invoke(this);
        }

        // Ends with " " + the remote endpoint: callers take the last word as the client address.
        public override string ToString()
        {
            return GetType().Name + " " + remoteEndPoint;
        }
    }
}

namespace SocketServerLib.Server
{
    public class ClientInfo
    {
        public ClientInfo(AbstractTcpSocketClientHandler handler)
        {
            TcpSocketClientHandler = handler;
        }

        public string ClientUID { get { return TcpSocketClientHandler.ToString(); } }
        public AbstractTcpSocketClientHandler TcpSocketClientHandler { get; private set; }
    }
}
