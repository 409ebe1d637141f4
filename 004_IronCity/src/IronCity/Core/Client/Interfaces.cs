/*
 * Contracts the client code programs against: a client library that groups the SDK libraries and
 * stress testing behind one object, the stress-test control that StressTestSimulator implements, a
 * graphics tuning model, and a plain hardware record of name, value, category and id.
 */
using System;
using System.Collections.Generic;
using Intel.Overclocking.SDK.Event;
using Intel.Overclocking.SDK.Monitoring;
using Intel.Overclocking.SDK.Profile;
using Intel.Overclocking.SDK.ServiceInfo;
using Intel.Overclocking.SDK.Tuning;
using IronCity.Core.Client.StressTesting;

namespace IronCity.Core.Client
{
    public interface IClientLibrary
    {
        bool DirectConnect { get; }
        ITuningLibrary Tuning { get; }
        IMonitoringLibrary Monitoring { get; }
        IServiceInfoLibrary ServiceInfo { get; }
        IEventBroadcastLibrary EventBroadcastLibrary { get; }
        IClientStressTesting StressTesting { get; }
        IProfileLibrary ProfileLibrary { get; }
        List<ClientSystemInfoItem> GetAvailableSystemInfo();
        List<SystemHardwareItem> GetHardware();
        void Initialize(bool useDirectConnect, string simulationFile);
        void Close();
    }

    public interface IClientStressTesting
    {
        List<StressTestInfo> AvailableTests { get; }
        StressTestStatus CurrentStatus { get; }
        /// <summary>
        /// StressTestSimulator returns false while a test is still running and ignores the test
        /// type and both check flags.
        /// </summary>
        bool StartTest(StressTestType testType, TimeSpan duration, bool performFrequencyChecks, bool performThrottleChecks);
        /// <summary>
        /// StressTestSimulator moves only a running test to Cancelled; otherwise the call does
        /// nothing.
        /// </summary>
        void CancelTest();
    }

    public interface IIntelGraphicsTuningModel
    {
        decimal ActiveRatio { get; }
        decimal ActiveVoltage { get; }
        bool Enabled { get; }
        bool GraphicsSupported { get; }
        IEnumerable<decimal> RatioSupportedValues { get; }
        IEnumerable<decimal> VoltageSupportedValues { get; }
        bool WriteGraphicsTurbo(bool enableOc, decimal ratioValue, decimal voltageValue);
    }

    public class SystemHardwareItem
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public string Category { get; set; }
        public string Id { get; set; }
    }
}
