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
            new ClientMonitor { Id = 3, Value = 0m }, // thermal throttling
            new ClientMonitor { Id = 5, Value = 3800000000m }, // processor frequency, Hz
            new ClientMonitor { Id = 2701131777, Value = 55m }, // package temperature, degrees C
            new ClientMonitor { Id = 2768240644, Value = 1.1m }, // processor core voltage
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
