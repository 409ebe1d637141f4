/*
 * Carries one download progress report: its status, whether the total size is unknown, the
 * percentage done and the rate in bytes per second.
 */
namespace IronCity.SoftwareUpdate
{
    using System;

    public class AcquireStatusUpdateArgs : EventArgs
    {
        public AcquireStatusUpdateArgs()
        {
        }

        public AcquireStatus Status { get; set; }
        public bool Indeterminate { get; set; }
        public decimal PercentageComplete { get; set; }
        public uint DownloadRate { get; set; }
    }
}
