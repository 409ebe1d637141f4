/*
 * Acts as the client's entry point to the overclocking SDK services, creating each service library
 * lazily on first property access and initializing it once under a lock on the instance.
 * Initialize registers the IoC services that StressTesting later resolves, and can also register a
 * direct server connection that carries a simulation file. StressTesting picks a real stress
 * tester or a simulator, depending on whether a stress.txt file in the app data directory yields
 * exactly one simulation entry. GetHardware flattens the service's system info into hardware
 * items, drops the per-run session id and appends a processor family entry.
 */
using System;
using System.Collections.Generic;
using IronCity.Common;
using Intel.Overclocking.SDK;
using Intel.Overclocking.SDK.ServiceInfo;
using Intel.Overclocking.SDK.Monitoring;
using Intel.Overclocking.SDK.Tuning;
using Intel.Overclocking.SDK.ProcessLauncher;
using IronCity.Core.Client.Simulation;
using System.IO;
using Intel.Overclocking.SDK.Profile;
using Intel.Overclocking.SDK.Event;

namespace IronCity.Core.Client
{
    public class ClientLibrary : IClientLibrary
    {
        /// <summary>
        /// Set by the first Initialize call so that later calls do nothing. It is not guarded by
        /// the lock.
        /// </summary>
        private bool initialized = false;

        /// <summary>
        /// True only after Initialize was called with useDirectConnect, and false otherwise.
        /// </summary>
        public bool DirectConnect { get; private set; }

        private IServiceInfoLibrary serviceInfo = null;

        private IMonitoringLibrary monitoringConnection = null;

        private IClientStressTesting stressTesting = null;

        private ITuningLibrary tuningConnection = null;

        private IProfileLibrary profileLibrary = null;

        private IEventBroadcastLibrary eventBroadcastLibrary = null;

        public ITuningLibrary Tuning
        {
            get
            {
                lock (this)
                {
                    // The first access takes the SDK singleton and initializes it, and later
                    // accesses return the cached reference. The lock keeps two threads from
                    // initializing it twice, and the other library properties follow the same
                    // pattern.
                    if (tuningConnection == null)
                    {
                        tuningConnection = TuningLibrary.Instance;
                        tuningConnection.Initialize();
                    }
                    return tuningConnection;
                }
            }
        }

        public IMonitoringLibrary Monitoring
        {
            get
            {
                lock (this)
                {
                    if (monitoringConnection == null)
                    {
                        monitoringConnection = MonitoringLibrary.Instance;
                        monitoringConnection.Initialize();
                    }
                    return monitoringConnection;
                }
            }
        }

        public IServiceInfoLibrary ServiceInfo
        {
            get
            {
                lock (this)
                {
                    if (serviceInfo == null)
                    {
                        serviceInfo = ServiceInfoLibrary.Instance;
                        serviceInfo.Initialize();
                    }
                    return serviceInfo;
                }
            }
        }

        public IEventBroadcastLibrary EventBroadcastLibrary
        {
            get
            {
                lock (this)
                {
                    if (eventBroadcastLibrary == null)
                    {
                        eventBroadcastLibrary = Intel.Overclocking.SDK.Event.EventBroadcastLibrary.Instance;
                        eventBroadcastLibrary.Initialize();
                    }
                    return eventBroadcastLibrary;
                }
            }
        }

        public IClientStressTesting StressTesting
        {
            get
            {
                lock (this)
                {
                    if (stressTesting == null)
                    {
                        // These resolve the singletons registered in Initialize.
                        var processLibrary = IoC.Resolve<IProcessLibrary>();
                        var graphicsTuning = IoC.Resolve<IIntelGraphicsTuningModel>();
                        // Reading ServiceInfo forces that library to be created and initialized
                        // before the tester is built. Monitor locks are reentrant, so this nested
                        // property access under the same lock does not deadlock.
                        var serviceInfoLibrary = ServiceInfo;
                        var stressSimulation = LoadStressSimulation();

                        // A missing or unusable simulation file gives null, so the real tester
                        // driven by processes and graphics tuning is used. Otherwise the simulator
                        // replays the loaded entry.
                        if (stressSimulation == null)
                        {
                          stressTesting =  new ClientStressTesting(this, graphicsTuning, processLibrary);
                        }
                        else
                        {
                            // This passes the field, not the Tuning property, so no tuning library
                            // is created here.
                            stressTesting = new StressTestSimulator(stressSimulation, tuningConnection);
                        }
                    }
                    return stressTesting;
                }
            }
        }

        public IProfileLibrary ProfileLibrary
        {
            get
            {
                lock (this)
                {
                    if (profileLibrary == null)
                    {
                        profileLibrary = Intel.Overclocking.SDK.Profile.ProfileLibrary.Instance;
                        profileLibrary.Initialize();
                    }
                }

                return profileLibrary;
            }
        }

        public List<ClientSystemInfoItem> GetAvailableSystemInfo()
        {
            // Passes straight through to the SDK service info list, creating ServiceInfo on first
            // use.
            return ServiceInfo.ServiceInfo.GetAvailableSystemInfo();
        }

        public List<SystemHardwareItem> GetHardware()
        {
            var hardwareList = new List<SystemHardwareItem>();
            foreach (var item in GetAvailableSystemInfo())
            {
                if (item.Name != "XTU Session Id")
                //XTU session id changes with every run of XTU.  We don't want XTU identification to have referential integrity for our purposes, so we skip it.
                {
                    SystemHardwareItem systemHardwareItem = new SystemHardwareItem();
                    systemHardwareItem.Name = item.Name;
                    systemHardwareItem.Value = item.Value;
                    systemHardwareItem.Category = item.Category;
                    systemHardwareItem.Id = item.Id;
                    hardwareList.Add(systemHardwareItem);
                }
            }

            var familyHwItem = new SystemHardwareItem();
            var processorFamily = ServiceInfo.Processor.ProcessorFamily();

            if (processorFamily != null)
            {
                // The parse is case-insensitive, and it only validates: the original string, not
                // the parsed value, is what goes into the item below.
                var family = (ProcessorFamily)Enum.Parse(typeof(ProcessorFamily), processorFamily, true); //will throw if string does not match (desired)
            }
            else
            {
                // A null family still produces a Family item, so callers always get that entry.
                processorFamily = "Unknown";
            }

            familyHwItem.Name = "Family";
            familyHwItem.Value = processorFamily;
            familyHwItem.Category = "Processor";
            familyHwItem.Id = "ProcessorFamily";
            hardwareList.Add(familyHwItem);

            return hardwareList;
        }

        /// <summary>
        /// Only the first call has an effect, so flags and files passed on later calls are ignored.
        /// The registrations here back the IoC.Resolve calls in StressTesting.
        /// </summary>
        public void Initialize(Boolean useDirectConnect, String simulationFile)
        {
            if (initialized == false)
            {
                initialized = true;

                if (useDirectConnect)
                {
                    DirectConnect = true;
                    var dcc = new DirectServerConnection();
                    dcc.UpdateSimulationFile(simulationFile);
                    IoC.RegisterInstance<IDirectServerConnection>(dcc);
                }

                IoC.RegisterSingleton<IIntelGraphicsTuningModel, IntelGraphicsTuningModel>();
                IoC.RegisterSingleton<IProcessLibrary, ProcessLibrary>();
            }
        }

        /// <summary>
        /// Reads the field rather than the property, so a tester that was never requested is not
        /// created just to be cancelled. The other libraries are left as they are.
        /// </summary>
        public void Close()
        {
            if (stressTesting != null)
            {
                stressTesting.CancelTest();
            }
        }

        /// <summary>
        /// Returns the single StressSimulation row read from stress.txt. It returns null when the
        /// file is absent, holds zero or several rows, or reading throws, and the exception is
        /// logged.
        /// </summary>
        static StressSimulation LoadStressSimulation()
        {
            string testFileLoc = Path.Combine(FileSystemCommon.IntelAppDataDirectory, "stress.txt");

            if (!File.Exists(testFileLoc))
            {
                Log.LogInformation("No System text simulation file located");
                return null;
            }

            try
            {
                using (var file = File.OpenText(testFileLoc))
                {
                    var simulationInfo = TableReader<StressSimulation>.ReadItems(file.ReadToEnd());

                    // Exactly one row is required. For example, a file that parses to two rows
                    // falls through to null and the real tester is used.
                    if (simulationInfo != null && simulationInfo.Count == 1)
                    {
                        return simulationInfo[0];
                    }
                }

            }
            catch (Exception ex)
            {
                Log.LogError(ex + "Exception loading stress simulation");
            }

            return null;
        }
    }
}
