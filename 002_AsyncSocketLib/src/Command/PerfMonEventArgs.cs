/*
 * Carries a client IP and a message text for performance-monitor events, and formats both into one
 * readable string.
 */
using System;

namespace AsyncSocketLib.Command
{
    #region PerfMonEventArgs

    public class PerfMonEventArgs : EventArgs
    {
        public string ClientIP { get; set; }
        public string Message { get; set; }

        public override string ToString()
        {
            return "PerfMonEvent: ClientIP=" + ClientIP + " ; Message=" + Message ;
        }
    }
    #endregion
}
