/*
 * Plain data holder for one monitor reading, carrying its value along with the display metadata
 * and range needed to show it.
 */
using System;

namespace IronCity.Core.Client
{
    public class ClientMonitor
    {
        public UInt32 Id { get; set; }

        public decimal Value { get; set; }

        public string Name { get; set; }

        public string Units { get; set; }

        public string FormatString { get; set; }

        public decimal Minimum { get; set; }

        public decimal Maximum { get; set; }
    }
}
