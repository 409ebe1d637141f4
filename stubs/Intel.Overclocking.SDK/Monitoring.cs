// Stand-in for the monitoring part of the outside overclocking SDK (readings of the processor
// through the tuning service). It serves a fixed set of readings in place of the device.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Intel.Overclocking.SDK.Monitoring
{
    public class ClientMonitor
    {
        public uint Id { get; set; }
        public string Name { get; set; }
        public string Units { get; set; }
        public decimal Value { get; set; }
    }

    public interface IMonitoringLibrary
    {
        void Initialize();
        List<ClientMonitor> GetAvailableMonitors();
        decimal GetValue(uint id);
        bool MonitorIsReady(uint id);
    }

    public class MonitoringLibrary : IMonitoringLibrary
    {
        public static MonitoringLibrary Instance { get; } = new MonitoringLibrary();

        private readonly List<ClientMonitor> monitors = new List<ClientMonitor>
        {
            new ClientMonitor { Id = 3, Name = "Thermal Throttling", Units = "", Value = 0m },
            new ClientMonitor { Id = 5, Name = "Processor Frequency", Units = "Hz", Value = 3800000000m },
            new ClientMonitor { Id = 2701131777, Name = "Package Temperature", Units = "\u00B0C", Value = 55m },
            new ClientMonitor { Id = 2768240644, Name = "Processor Core Voltage", Units = "V", Value = 1.1m },
        };

        private MonitoringLibrary()
        {
        }

        public void Initialize()
        {
        }

        public List<ClientMonitor> GetAvailableMonitors()
        {
            return monitors.ToList();
        }

        public decimal GetValue(uint id)
        {
            var monitor = monitors.FirstOrDefault(m => m.Id == id);
            if (monitor == null)
            {
                throw new ArgumentException("No monitor " + id, "id");
            }
            return monitor.Value;
        }

        public bool MonitorIsReady(uint id)
        {
            return monitors.Any(m => m.Id == id);
        }
    }
}
