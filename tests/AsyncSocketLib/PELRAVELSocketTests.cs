using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using AsyncSocketLib;
using Network.Bonjour;
using Xunit;

namespace Tests.AsyncSocketLib
{
    public class PELRAVELSocketTests
    {
        /// <summary>
        /// Polls up to 100 times, 50 ms apart, so it gives up after about 5 seconds without
        /// failing. The asserts that follow report a condition that never came true.
        /// </summary>
        private static void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++)
                Thread.Sleep(50);
        }

        [Fact]
        public void StartServer_AdvertisesListsLoopbackClientAndStopWithdraws()
        {
            // Binding to port 0 lets the OS pick a free port. The listener is stopped at once so
            // the server can bind that port itself.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            var socket = new PELRAVELSocket();
            var debug = new List<string>();
            socket.SocketDebugEvent += (s, e) => { lock (debug) debug.Add(e.Message); };
            socket.Init();
            // Read by reflection so the same advert object can be checked both while the server
            // runs and after StopServer.
            Service advert = (Service)typeof(PELRAVELSocket).GetField("m_bonjourService", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(socket);

            socket.StartServer(port);
            socket.StartClient(port);
            WaitFor(() => { lock (debug) return debug.Exists(m => m.StartsWith("A client is connected")); });

            Assert.True(advert.IsPublished);
            Assert.Equal(port.ToString(), advert["ServerPort"]);
            Assert.Equal("_dragoncontrol._tcp.local.", advert.Protocol);
            string clientEndPoint = socket.GetClientList()[0].ClientUID.Split(' ')[1];
            Assert.Single(socket.GetClientList());
            Assert.StartsWith("127.0.0.1:", clientEndPoint);
            Assert.Contains("A client is connected to the server from " + clientEndPoint, debug);

            socket.StopServer();
            // Waits for the client to see the disconnect before closing it, so the message is
            // already in the log.
            WaitFor(() => { lock (debug) return debug.Contains("Client disconnected from remote server."); });
            socket.CloseClient();

            Assert.False(advert.IsPublished);
            Assert.Contains("Server Stopped", debug);
            Assert.Contains("Client disconnected from remote server.", debug);
        }
    }
}
