// Stand-in for the service-information part of the outside overclocking SDK (what the tuning
// service reports about the system). It reports this machine's basics and a fixed processor family.
using System;
using System.Collections.Generic;

namespace Intel.Overclocking.SDK.ServiceInfo
{
    public class ClientSystemInfoItem
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public string Category { get; set; }
        public string Id { get; set; }
    }

    public class SystemInfo
    {
        private readonly string sessionId = Guid.NewGuid().ToString();

        public List<ClientSystemInfoItem> GetAvailableSystemInfo()
        {
            return new List<ClientSystemInfoItem>
            {
                new ClientSystemInfoItem { Name = "Processor Cores", Value = Environment.ProcessorCount.ToString(), Category = "Processor", Id = "ProcessorCores" },
                new ClientSystemInfoItem { Name = "Operating System", Value = Environment.OSVersion.ToString(), Category = "System", Id = "OperatingSystem" },
                new ClientSystemInfoItem { Name = "XTU Session Id", Value = sessionId, Category = "Service", Id = "SessionId" },
            };
        }
    }

    public class ProcessorInfo
    {
        /// <summary>
        /// This stub always returns CoffeeLake, whatever the processor, whereas the SDK reports the
        /// family of the machine's own processor.
        /// </summary>
        public string ProcessorFamily()
        {
            return "CoffeeLake";
        }

        public bool IsSystemUnlocked()
        {
            return true;
        }
    }

    public interface IServiceInfoLibrary
    {
        void Initialize();
        SystemInfo ServiceInfo { get; }
        ProcessorInfo Processor { get; }
    }

    public class ServiceInfoLibrary : IServiceInfoLibrary
    {
        public static ServiceInfoLibrary Instance { get; } = new ServiceInfoLibrary();

        private ServiceInfoLibrary()
        {
        }

        public void Initialize()
        {
        }

        public SystemInfo ServiceInfo { get; } = new SystemInfo();

        public ProcessorInfo Processor { get; } = new ProcessorInfo();
    }
}
