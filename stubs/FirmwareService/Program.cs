// Stand-in for the maker's firmware settings service that 007 (SCM, DisplayOC_Control,
// WinAndFnChange) calls over the named pipe \\.\pipe\simple, one request a connection: it keeps the
// firmware's values per class and index in memory. "root\WMI:Q:PELRAVEL_<class>:<class>:<index>" is
// answered with the value as ANSI decimal text, 0 until set (the firmware's bytes start cleared);
// "root\WMI:S:PELRAVEL_<class>:<class>:<index>:<value>" stores the value and is answered the same way.
// Any other request is answered with empty text, which the callers read as -1 (not supported).
using System;
using System.Collections.Generic;
using System.IO.Pipes;
using System.Text;
using System.Threading;

namespace FirmwareService
{
    static class Program
    {
        static readonly Dictionary<string, int> values = new Dictionary<string, int>();

        static void Main()
        {
            // The callers read whole messages; Mono on Linux has only byte mode.
            var mode = Environment.OSVersion.Platform == PlatformID.Win32NT ? PipeTransmissionMode.Message : PipeTransmissionMode.Byte;
            Console.WriteLine("Serving \\\\.\\pipe\\simple");
            while (true)
            {
                var pipe = new NamedPipeServerStream("simple", PipeDirection.InOut, NamedPipeServerStream.MaxAllowedServerInstances, mode);
                pipe.WaitForConnection();
                new Thread(() => Serve(pipe)).Start();
            }
        }

        static void Serve(NamedPipeServerStream pipe)
        {
            using (pipe)
            {
                // The request is ANSI text ending in a NUL; so is the answer (the callers read it as a C string).
                var buffer = new byte[360];
                var request = new StringBuilder();
                int read;
                while (request.ToString().IndexOf('\0') < 0 && (read = pipe.Read(buffer, 0, buffer.Length)) > 0)
                    request.Append(Encoding.Default.GetString(buffer, 0, read));
                byte[] answer = Encoding.Default.GetBytes(Answer(request.ToString().Split('\0')[0]) + "\0");
                pipe.Write(answer, 0, answer.Length);
                pipe.Flush();
                // The caller closes its end once it has read the answer.
                while (pipe.Read(buffer, 0, buffer.Length) > 0) { }
            }
        }

        static string Answer(string request)
        {
            string[] part = request.Split(':');
            bool query = part.Length == 5 && part[1] == "Q", set = part.Length == 6 && part[1] == "S";
            if (!(query || set) || part[0] != "root\\WMI" || part[2] != "PELRAVEL_" + part[3] || !int.TryParse(part[4], out _))
                return "";
            string key = part[3] + ":" + part[4];
            lock (values)
            {
                if (set)
                {
                    if (!int.TryParse(part[5], out int value)) return "";
                    values[key] = value;
                }
                values.TryGetValue(key, out int current);
                return current.ToString();
            }
        }
    }
}
