using System;
using System.Threading;
using SocketServerLib.Server;
using AsyncSocketLib;

namespace AsyncSocketLibExample
{
    // Sets up the phone link, starts the server on a loopback port, connects the loopback client as a
    // phone would, lists the connected phones and stops the server. Usage: AsyncSocketLibExample.exe [port]
    internal static class Program
    {
        private static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 45599;
            PELRAVELSocket socket = new PELRAVELSocket();
            socket.SocketDebugEvent += (s, e) => Console.WriteLine("[debug] " + e.Message);

            socket.Init();
            socket.StartServer(port);
            socket.StartClient(port);
            for (int i = 0; i < 50 && socket.GetClientList().Length == 0; i++)
                Thread.Sleep(100);

            foreach (ClientInfo client in socket.GetClientList())
                Console.WriteLine("Connected phone: " + client.ClientUID);

            socket.StopServer();
            socket.CloseClient();
        }
    }
}
