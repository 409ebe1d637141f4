// Stand-in for PerfTune.exe, the separate tuning UI program that 011_XtuUiLauncher starts.
// It prints each argument it got on its own line and exits with the code given as --exit=N (else 0).
using System;

namespace PerfTune
{
    static class Program
    {
        static int Main(string[] args)
        {
            int exitCode = 0;
            foreach (var arg in args)
            {
                Console.WriteLine(arg);
                if (arg.StartsWith("--exit=", StringComparison.Ordinal))
                {
                    int.TryParse(arg.Substring("--exit=".Length), out exitCode);
                }
            }
            return exitCode;
        }
    }
}
