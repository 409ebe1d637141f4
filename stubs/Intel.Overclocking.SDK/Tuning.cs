// Stand-in for the tuning part of the outside overclocking SDK (a client of the tuning service,
// which drives the processor). It holds a small in-memory set of tuning controls in place of the
// device: proposals, applied changes and direct tunes change their values.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Intel.Overclocking.SDK.Tuning
{
    public class ClientTuningControl
    {
        public uint Id { get; set; }
        public string Name { get; set; }
        public decimal ActiveValue { get; set; }
        public decimal DefaultValue { get; set; }
        public decimal ProposedValue { get; set; }
        public decimal Ratio { get; set; }
        public string Units { get; set; }
        public string Enumeration { get; set; }
        public uint TrailLength { get; set; }
        public bool ReadOnly { get; set; }
        public bool Enabled { get; set; }
    }

    public class ClientTuningProposal
    {
        public uint Id { get; set; }
        public decimal Value { get; set; }
    }

    public class ClientTuningProposalResult
    {
    }

    public static class ControlIdHelper
    {
        /// <summary>Index i holds the turbo ratio control for i+1 active cores.</summary>
        public static readonly uint[] CoreMaxTurboRatio = { 29, 30, 31, 32, 33, 34, 35, 36 };
    }

    public interface ITuningLibrary
    {
        void Initialize();
        List<ClientTuningControl> GetAvailableControls();
        void ProposeChange(List<ClientTuningProposal> proposals, out List<ClientTuningProposalResult> results, out bool needReboot);
        void ApplyChanges(bool discardOnFailure);
        void Tune(uint id, decimal value, out bool confirmationNeeded);
        bool IsProcessorCoreTunable();
    }

    public class TuningLibrary : ITuningLibrary
    {
        public static TuningLibrary Instance { get; } = new TuningLibrary();

        private readonly List<ClientTuningControl> controls = new List<ClientTuningControl>();

        private TuningLibrary()
        {
            Add(1, "Reference Clock", 100m, "MHz", 2);
            Add(69, "Reference Clock Ratio", 1m, null, 0);
            Add(89, "Processor Core Ratio", 38m, "x", 0);
            decimal[] turbo = { 40, 40, 39, 39, 38, 38, 37, 37 };
            for (int i = 0; i < turbo.Length; i++)
            {
                Add(ControlIdHelper.CoreMaxTurboRatio[i], i == 0 ? "1 Active Core" : (i + 1) + " Active Cores", turbo[i], "x", 0);
            }
            Add(80, "Memory Multiplier", 24m, "x", 0);
            Add(83, "Intel\u00AE Extreme Memory Profile", 0m, null, 0).Enumeration = "Disabled|Profile 1|Profile 2";
            var turboBoost = Add(150, "Turbo Boost Technology", 1m, null, 0);
            turboBoost.Enumeration = "Disabled|Enabled";
            turboBoost.ReadOnly = true;
        }

        private ClientTuningControl Add(uint id, string name, decimal value, string units, uint trail)
        {
            var control = new ClientTuningControl { Id = id, Name = name, ActiveValue = value, DefaultValue = value, ProposedValue = value, Units = units, TrailLength = trail, Enabled = true };
            controls.Add(control);
            return control;
        }

        public void Initialize()
        {
        }

        public List<ClientTuningControl> GetAvailableControls()
        {
            lock (controls)
            {
                return controls.ToList();
            }
        }

        public void ProposeChange(List<ClientTuningProposal> proposals, out List<ClientTuningProposalResult> results, out bool needReboot)
        {
            results = new List<ClientTuningProposalResult>();
            needReboot = false;
            lock (controls)
            {
                foreach (var proposal in proposals)
                {
                    var control = controls.FirstOrDefault(c => c.Id == proposal.Id && !c.ReadOnly);
                    if (control != null)
                    {
                        control.ProposedValue = proposal.Value;
                    }
                }
            }
        }

        /// <summary>
        /// This stub ignores discardOnFailure. Every control's proposed value simply becomes its
        /// active value and nothing reaches the processor, whereas the SDK applies the proposals
        /// through the tuning service, where a change can fail.
        /// </summary>
        public void ApplyChanges(bool discardOnFailure)
        {
            lock (controls)
            {
                foreach (var control in controls)
                {
                    control.ActiveValue = control.ProposedValue;
                }
            }
        }

        /// <summary>
        /// In this stub confirmationNeeded is always false, and an unknown or read-only id is
        /// skipped without any error.
        /// </summary>
        public void Tune(uint id, decimal value, out bool confirmationNeeded)
        {
            confirmationNeeded = false;
            lock (controls)
            {
                var control = controls.FirstOrDefault(c => c.Id == id && !c.ReadOnly);
                if (control != null)
                {
                    control.ActiveValue = control.ProposedValue = value;
                }
            }
        }

        public bool IsProcessorCoreTunable()
        {
            return GetAvailableControls().Any(c => ControlIdHelper.CoreMaxTurboRatio.Contains(c.Id) && !c.ReadOnly);
        }
    }
}
