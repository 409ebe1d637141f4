// Stand-in for the profile part of the outside overclocking SDK (tuning profiles the tuning
// service stores). It holds a small in-memory set of profiles.
using System;
using System.Collections.Generic;
using Intel.Overclocking.SDK.Tuning;

namespace Intel.Overclocking.SDK.Profile
{
    public class TuningValue
    {
        public decimal Value { get; set; }
        public string Display { get; set; }
    }

    public class TuningControlItem
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Units { get; set; }
        public TuningValue ActiveValue { get; set; }
        public bool IsSettable { get; set; }
        public bool IsEnabled { get; set; }
    }

    public class XtuTuningProfile
    {
        public string ProfileId { get; set; }
        public string ProfileName { get; set; }
        public string BenchmarkScore { get; set; }
        public string MaxProcFrequency { get; set; }
        public string HighestCPUTemperature { get; set; }
        public bool IsUserVisible { get; set; }
        public bool PreventExport { get; set; }
        public bool OverclockingRestricted { get; set; }
        public bool EngineeringSample { get; set; }
        public int DisplayOrder { get; set; }
        public DateTime ModifiedDate { get; set; }
        public DateTime CreationDate { get; set; }
        public List<TuningControlItem> Controls { get; set; } = new List<TuningControlItem>();
    }

    public interface IProfileLibrary
    {
        void Initialize();
        List<XtuTuningProfile> GetProfiles();
    }

    public class ProfileLibrary : IProfileLibrary
    {
        public static ProfileLibrary Instance { get; } = new ProfileLibrary();

        private readonly List<XtuTuningProfile> profiles = new List<XtuTuningProfile>();

        /// <summary>
        /// The profiles are fixed in this stub, built once with set IDs and dates, whereas the SDK
        /// lists the profiles the tuning service has stored.
        /// </summary>
        private ProfileLibrary()
        {
            var date = new DateTime(2019, 1, 1);
            var gaming = new XtuTuningProfile { ProfileId = "6f1e2b6a-3c2d-4e59-9a61-2f0d4c1b7e10", ProfileName = "Gaming", BenchmarkScore = "1520", IsUserVisible = true, DisplayOrder = 1, CreationDate = date, ModifiedDate = date };
            gaming.Controls.Add(Item(ControlIdHelper.CoreMaxTurboRatio[0], "1 Active Core", 42m, "x"));
            gaming.Controls.Add(Item(80, "Memory Multiplier", 26m, "x"));
            gaming.Controls.Add(Item(150, "Turbo Boost Technology", 0m, null));
            profiles.Add(gaming);
            profiles.Add(new XtuTuningProfile { ProfileId = "0c9a4f57-8d2e-4b61-b1f3-5e7a9d2c4b88", ProfileName = "Service Restore", IsUserVisible = false, DisplayOrder = 2, CreationDate = date, ModifiedDate = date });
        }

        private static TuningControlItem Item(uint id, string name, decimal value, string units)
        {
            return new TuningControlItem { Id = id.ToString(), Name = name, Units = units, ActiveValue = new TuningValue { Value = value, Display = value.ToString() }, IsSettable = true, IsEnabled = true };
        }

        public void Initialize()
        {
        }

        public List<XtuTuningProfile> GetProfiles()
        {
            return new List<XtuTuningProfile>(profiles);
        }
    }
}
