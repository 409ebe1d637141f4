// Stand-in for AsyncClientServerLib (an outside TCP client/server library that no registry serves):
// a byte message, a server that listens on the endpoint it is given and a client, with the members
// 002_AsyncSocketLib calls. Events fire on worker threads.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using AsyncClientServerLib.Message;
using SocketServerLib.Message;
using SocketServerLib.Server;
using SocketServerLib.SocketHandler;

namespace AsyncClientServerLib.Message
{
    public class BasicMessage : AbstractMessage
    {
        private readonly byte[] buffer;

        public BasicMessage(byte[] buffer)
        {
            this.buffer = buffer;
        }

        public override byte[] GetBuffer()
        {
            return buffer;
        }
    }

    public class BasicTcpSocketClientHandler : AbstractTcpSocketClientHandler
    {
        public BasicTcpSocketClientHandler(TcpClient client) : base(client) { }

        protected override AbstractMessage CreateMessage(byte[] buffer)
        {
            return new BasicMessage(buffer);
        }
    }
}

namespace AsyncClientServerLib.Server
{
    public class BasicSocketServer : IDisposable
    {
        private IPEndPoint endPoint;
        private TcpListener listener;
        private readonly List<ClientInfo> clients = new List<ClientInfo>();

        public event ReceiveMessageDelegate ReceiveMessageEvent;
        public event SocketConnectionDelegate ConnectionEvent;
        public event SocketConnectionDelegate CloseConnectionEvent;

        public void Init(IPEndPoint endPoint)
        {
            this.endPoint = endPoint;
        }

        public void StartUp()
        {
            listener = new TcpListener(endPoint);
            listener.Start();
            new Thread(AcceptLoop) { IsBackground = true }.Start(listener);
        }

        private void AcceptLoop(object state)
        {
            TcpListener tcpListener = (TcpListener)state;
            try
            {
                while (true)
                {
                    BasicTcpSocketClientHandler handler = new BasicTcpSocketClientHandler(tcpListener.AcceptTcpClient());
                    handler.ReceiveMessageEvent += (h, m) => ReceiveMessageEvent?.Invoke(h, m);
                    handler.CloseConnectionEvent += h =>
                    {
                        lock (clients)
                            clients.RemoveAll(c => c.TcpSocketClientHandler == h);
                        CloseConnectionEvent?.Invoke(h);
                    };
                    lock (clients)
                        clients.Add(new ClientInfo(handler));
                    ConnectionEvent?.Invoke(handler);
                    handler.StartReceive();
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
            catch (InvalidOperationException) { }
        }

        public void Shutdown()
        {
            if (listener != null)
            {
                listener.Stop();
                listener = null;
            }
            foreach (ClientInfo client in GetClientList())
                client.TcpSocketClientHandler.Close();
        }

        public void Dispose()
        {
            Shutdown();
        }

        public ClientInfo[] GetClientList()
        {
            lock (clients)
                return clients.ToArray();
        }
    }
}

namespace AsyncClientServerLib.Client
{
    public class BasicSocketClient : IDisposable
    {
        private BasicTcpSocketClientHandler handler;

        public event ReceiveMessageDelegate ReceiveMessageEvent;
        public event SocketConnectionDelegate ConnectionEvent;
        public event SocketConnectionDelegate CloseConnectionEvent;

        public void Connect(IPEndPoint endPoint)
        {
            TcpClient client = new TcpClient(endPoint.AddressFamily);
            client.Connect(endPoint);
            handler = new BasicTcpSocketClientHandler(client);
            handler.ReceiveMessageEvent += (h, m) => ReceiveMessageEvent?.Invoke(h, m);
            handler.CloseConnectionEvent += h => CloseConnectionEvent?.Invoke(h);
            ConnectionEvent?.Invoke(handler);
            handler.StartReceive();
        }

        public void SendAsync(BasicMessage message)
        {
            handler.SendAsync(message);
        }

        public void Close()
        {
            if (handler != null)
                handler.Close();
        }

        public void Dispose()
        {
            Close();
        }
    }
}
