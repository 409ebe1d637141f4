// Stand-in for devcon.exe, Windows' device console, which 007 runs as "devcon rescan" after it
// writes the USB LED register: it accepts the command and ends.
namespace devcon
{
    static class Program
    {
        static int Main(string[] args)
        {
            return args.Length == 1 && args[0] == "rescan" ? 0 : 1;
        }
    }
}
