// Stand-in for the older facade of the outside overclocking SDK: one object handing out the
// tuning, monitoring and system-information libraries.
using Intel.Overclocking.SDK.Monitoring;
using Intel.Overclocking.SDK.ServiceInfo;
using Intel.Overclocking.SDK.Tuning;

namespace Intel.Overclocking.SDK
{
    public class IntelOverclockingLibrary
    {
        public ITuningLibrary TuningLib { get { return TuningLibrary.Instance; } }

        public IMonitoringLibrary MonitoringLib { get { return MonitoringLibrary.Instance; } }

        public IServiceInfoLibrary SystemInfoLib { get { return ServiceInfoLibrary.Instance; } }

        public void Initialize()
        {
            TuningLib.Initialize();
            MonitoringLib.Initialize();
            SystemInfoLib.Initialize();
        }
    }
}
