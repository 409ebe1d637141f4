/*
 * Exposes the tuning profiles held by a Windows service. Callers can list profile names and IDs,
 * read one profile's control settings, or push a profile's values to the service. Initialize must
 * succeed first: it makes sure the service named by ServiceName is running, takes or creates the
 * shared IClientLibrary through IoC, registers two singletons and sets the flag that each query
 * method checks. A synthetic "Default" profile with a fixed GUID is built on demand from the
 * writable controls' default values, while other profiles come from the client library's profile
 * library. An AssemblyResolve handler, hooked in the constructor, loads missing client assemblies
 * from a folder under Program Files.
 */
using IronCity.Common;
using IronCity.Core.Client;
using Intel.Overclocking.SDK.Profile;
using Intel.Overclocking.SDK.Tuning;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceProcess;
using System.Threading;
using XtuCoreClient;
using System.Diagnostics.CodeAnalysis;

using System.Globalization;

namespace ProfilesApi
{
    /// <summary>
    /// Read-only pair of a display name and an ID string: the Default entry's GUID text, or
    /// whatever ID the profile library reports for other profiles.
    /// </summary>
    public struct ProfileInfo    {
        private string name;
        private string id;
        /// <summary>
        /// Purpose : Initializing the ProfileName and ProfileID</summary>
        /// <param name="profileName">Profile Name</param>
        /// <param name="profileID">Profile ID <param>
        public ProfileInfo(string profileName, string profileID)
        {
            this.name = profileName;
            this.id = profileID;
        }
        /// <summary>
        /// Get Profile Name</summary>
        /// <returns>
        /// Profile Name </returns>
        public string ProfileName { get{ return name; } }
        /// <summary>
        /// Get Profile ID</summary>
        /// <returns>
        /// Profile ID </returns>  
        public string ProfileID { get{ return id; } }        
    }
    /// <summary>
    /// One control as returned by GetProfileSettings. Id is UInt32.MaxValue when the control's ID
    /// text does not parse, and ProfileId repeats the owning profile's Id.
    /// </summary>
    public struct ControlSetting    {
        public uint Id { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
        public string DisplayValue { get; set; }
        public string Units { get; set; }
        public bool ReadOnly { get; set; }
        public bool Enabled { get; set; }
        public Guid ProfileId { get; set; }
    }
    /// <summary>
    /// Snapshot of a profile built by CopyProfileData; the constructor creates ControlSettings
    /// empty so adding to it needs no null check.
    /// </summary>
    public class ProfileSettings   {
        public ProfileSettings()
        {
            ControlSettings = new List<ControlSetting>();
        }
        /// <summary>
        /// Profile Name</summary>
        public string Name { get; set; }
        /// <summary>
        /// Profile Score</summary>
        public string Score { get; set; }
        /// <summary>
        /// Profile ID</summary>
        public Guid Id { get; set; }
        /// <summary>
        /// Profile Modified Date</summary>
        public DateTime ModifiedDate { get; set; }
        /// <summary>
        /// Profile Date</summary>
        public DateTime CreationDate { get; set; }
        /// <summary>
        /// List of ControlSetting</summary>
        public List<ControlSetting> ControlSettings { get; set; }
    }

    public class XtuProfiles : IXtuProfiles {
        /// <summary>
        /// Matched against each installed service's name after upper-casing it with the invariant
        /// culture, so the case of the installed name does not matter.
        /// </summary>
        private const string ServiceName = "XTU3SERVICE";
        /// <summary>
        /// Used as the synthetic profile's name and as the text FormatDisplayValue shows for
        /// zero-valued ratio controls.
        /// </summary>
        private const string DefaultProfileName = "Default";
        /// <summary>
        /// Set only when Initialize succeeds and cleared by Uninitilize; the three query methods
        /// return early while it is false.
        /// </summary>
        private bool initilizeCalled;
        /// <summary>
        /// Shared instance that Initialize takes from or places in IoC; null before Initialize
        /// succeeds.
        /// </summary>
        private IClientLibrary clientLibrary;

        public XtuProfiles()
        {
            initilizeCalled = false;
            // Registered here so the client assemblies can be found as soon as they are first
            // needed, before Initialize runs. The static handler is added once per process.
            AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(CurrentDomain_AssemblyResolve);
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
        }

        /// <summary>
        /// Assembly resolver for dynamic assemblies.</summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="args">Resolve event arguments.</param>
        /// <returns>Loaded assembly</returns>
        public static System.Reflection.Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            string path = "{0}\\Intel\\Extreme Tuning Utility\\Client\\{1}.dll";
            string assemblyFile = (new System.Reflection.AssemblyName(args.Name)).Name;
            string dllPath = string.Empty;

            // On a 64-bit OS the ProgramFiles(x86) folder is used, otherwise ProgramFiles.
            if (GetProcessorArchitecture() == 64)
            {
                dllPath = string.Format(path, Environment.GetEnvironmentVariable("ProgramFiles(x86)"), assemblyFile);
            }
            else
            {
                dllPath = string.Format(path, Environment.GetEnvironmentVariable("ProgramFiles"), assemblyFile);
            }
            // Returning null on any load failure reports the assembly as not resolved by this
            // handler instead of throwing from inside the event.
            try {
                return System.Reflection.Assembly.LoadFrom(dllPath);
            } catch (Exception) {
                return null;
            }
        }

        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int",
        Justification = "The returning values should be same so using int inplace of Int")]
        public static int GetProcessorArchitecture()
        {
            // PROCESSOR_ARCHITECTURE describes the current process, and PROCESSOR_ARCHITEW6432 is
            // set for a 32-bit process on a 64-bit OS. Checking both detects a 64-bit OS from
            // either bitness: AMD64 yields 64, while x86 with no WOW variable yields 32.
            string arch = Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE");
            string wowArch = Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432");

            if ((arch != null && arch.Contains("64")) ||
                (wowArch != null && wowArch.Contains("64")))
            {
                return 64;
            }
            return 32;
        }

        /// <summary>
        /// Initialize the XTU Services</summary>
        /// <returns>
        /// Sucess/Failure</returns>
        public bool Initialize() {
            // If the service cannot be found or brought to Running, Initialize returns false
            // before touching IoC or the flag.
            if (!StartXtuService()) {
                return false;
            }

            // Reuses an IClientLibrary already registered elsewhere; when Resolve throws, a new
            // one is created, initialized and registered so that later Resolve calls share it.
            try {
                this.clientLibrary = IoC.Resolve<IClientLibrary>();
            } catch (Exception) {
                this.clientLibrary = new ClientLibrary();
                this.clientLibrary.Initialize(false, string.Empty);
                IoC.RegisterInstance(typeof(IClientLibrary), this.clientLibrary);
            }

            // IUiPlatformDetect must be registered before GetDefaultProfile runs, because it
            // resolves that type.
            IoC.RegisterSingleton(typeof(IRegistryAbstraction), typeof(RegistryAbstraction));
            IoC.RegisterSingleton(typeof(IUiPlatformDetect), typeof(UiPlatformDetect));

            initilizeCalled = true;
            return true;
        }

        /// <summary>
        /// Uninitilize the XTU Services</summary>
        /// <returns>
        /// Sucess/Failure</returns>
        public bool Uninitilize() {
            // Only the flag is cleared; clientLibrary and the IoC registrations are left as they
            // are.
            initilizeCalled = false;
            return true;
        }

        /// <summary>
        /// Get the list of user visible profiles</summary>
        /// <param name="result">Return code</param>
        /// <returns>
        /// List of profiles </returns>
        public List<ProfileInfo> GetProfiles(out XtuProfileReturnCode result) {
            if (!initilizeCalled) {
                result = XtuProfileReturnCode.InitilizeMethodNotCalled;
                return null;
            }

            result = XtuProfileReturnCode.Success;
            List<ProfileInfo> list = new List<ProfileInfo>();
            try {
                // The synthetic Default entry comes first, followed by the library's visible
                // profiles in the order the library returns them; hidden profiles are skipped.
                list.Add(new ProfileInfo(DefaultProfileName, defaultProfileGuid.ToString()));

                foreach (XtuTuningProfile profile in this.clientLibrary.ProfileLibrary.GetProfiles()) {
                    if (profile.IsUserVisible) {
                        list.Add(new ProfileInfo(profile.ProfileName, profile.ProfileId));
                    }
                }
            } catch (InvalidOperationException) {
                // An InvalidOperationException from the library is reported as AccessRestricted
                // and any other error as FailedToGetProfile; either way the partly filled list is
                // dropped and null returned.
                list = null;
                result = XtuProfileReturnCode.AccessRestricted;
            } catch (Exception) {
                list = null;
                result = XtuProfileReturnCode.FailedToGetProfile;
            }
            return list;
        }

        /// <summary>
        /// Get Profile Settings for given Profile ID</summary>
        /// <param name="profileID">Profile ID</param>
        /// <returns>
        /// Profile Settings </returns>
        public ProfileSettings GetProfileSettings(string profileID, out XtuProfileReturnCode result) {
            if (!initilizeCalled) {
                result = XtuProfileReturnCode.InitilizeMethodNotCalled;
                return null;
            }

            bool bFound = false;
            // Starting value: the last catch block leaves result unchanged, so an unexpected error
            // reports whichever code was set most recently.
            result = XtuProfileReturnCode.InvalidProfileID;
            ProfileSettings setting = new ProfileSettings();
            try {
                // Built only to validate the text. A malformed ID throws FormatException, mapped
                // to InvalidProfileID; a null ID throws ArgumentNullException, which lands in the
                // general catch.
                new Guid(profileID);

                // Compared case-insensitively with the GUID's default ToString form (hyphenated,
                // no braces), so a braced spelling of the same GUID goes to the library search
                // instead.
                if (profileID.Equals(defaultProfileGuid.ToString(), StringComparison.InvariantCultureIgnoreCase)) {
                    XtuTuningProfile profile = GetDefaultProfile();
                    if (profile == null) {
                        result = XtuProfileReturnCode.FailedToGetProfile;
                        return null;
                    }

                    if (profile.IsUserVisible) {
                        setting = CopyProfileData(profile);
                    }
                    result = XtuProfileReturnCode.Success;
                    bFound = true;
                } else {
                    // Linear scan in which the first visible profile whose ID matches, ignoring
                    // case, wins; a matching hidden profile counts as not found.
                    foreach (XtuTuningProfile profile in this.clientLibrary.ProfileLibrary.GetProfiles()) {
                        if (profile.IsUserVisible && profile.ProfileId.Equals(profileID, StringComparison.InvariantCultureIgnoreCase)) {
                            setting = CopyProfileData(profile);
                            bFound = true;
                            result = XtuProfileReturnCode.Success;
                            break;
                        }
                    }
                }

                if (!bFound) {
                    // No match gives ProfileNotAvailable together with a null result.
                    result = XtuProfileReturnCode.ProfileNotAvailable;
                    setting = null;
                }
            } catch (FormatException) {
                result = XtuProfileReturnCode.InvalidProfileID;
                setting = null;
            } catch (Exception) {
                // Any other failure returns null with result left at its last value.
                setting = null;
            }
            return setting;
        }

        /// <summary>
        /// Apply the Profile for given given Profile ID</summary>
        /// <param name="profileID">Profile ID</param>
        /// <returns>
        /// Sucess/Failure </returns>
        public bool ApplyProfile(string profileID, out XtuProfileReturnCode result) {
            if (!initilizeCalled) {
                result = XtuProfileReturnCode.InitilizeMethodNotCalled;
                return false;
            }

            result = XtuProfileReturnCode.Success;
            bool needReboot;
            List<ClientTuningProposal> proposalsToReturn = new List<ClientTuningProposal>();

            try {
                new Guid(profileID);
                // The service is checked again because it may have stopped since Initialize; this
                // call can block for up to about two minutes (one minute for a pending stop, then
                // up to 60 one-second polls).
                if (!StartXtuService()) {
                    result = XtuProfileReturnCode.FailedToStartService;
                    return false;
                }

                List<ClientTuningProposalResult> requiredRefreshControlIds;
                XtuTuningProfile profile;
                if (profileID.Equals(defaultProfileGuid.ToString(), StringComparison.InvariantCultureIgnoreCase)) {
                    profile = GetDefaultProfile();
                } else {
                    // SingleOrDefault matches ignoring case and throws when two profiles share an
                    // ID; that exception lands in the general catch and the method returns false.
                    profile = this.clientLibrary.ProfileLibrary.GetProfiles().SingleOrDefault(p => p.ProfileId.Equals(profileID, StringComparison.InvariantCultureIgnoreCase));
                }

                if (profile == null) {
                    // Only a library lookup can come back null here; GetDefaultProfile always
                    // returns an object.
                    result = XtuProfileReturnCode.FailedToGetProfile;
                    return false;
                }

                //
                // Do not apply profile if it is hidden from user
                //
                if (!profile.IsUserVisible) {
                    result = XtuProfileReturnCode.ProfileNotAvailable;
                    return false;
                }

                List<TuningControlItem> tuningControls = profile.Controls;
                List<ClientTuningControl> allClientTuningControls = this.clientLibrary.Tuning.GetAvailableControls();
                // Only profile controls that the service currently offers and that are writable
                // become proposals. IDs are compared as text, so profile item "42" matches service
                // control Id 42.
                foreach (TuningControlItem curItem in tuningControls) {
                    var clientTCtrl = allClientTuningControls.FirstOrDefault(ctrl => ctrl.Id.ToString().Equals(curItem.Id));
                    if (clientTCtrl != null && !clientTCtrl.ReadOnly) {
                        UInt32 controlId = UInt32.MaxValue;
                        // curItem.Id equals a uint's ToString text here, so TryParse succeeds and
                        // the MaxValue initializer is always overwritten.
                        UInt32.TryParse(curItem.Id, out controlId);
                        proposalsToReturn.Add(new ClientTuningProposal() { Id = controlId, Value = curItem.ActiveValue.Value });
                    }
                }

                // ProposeChange receives the whole batch before ApplyChanges commits it; an empty
                // batch is still proposed and applied.
                this.clientLibrary.Tuning.ProposeChange(proposalsToReturn, out requiredRefreshControlIds, out needReboot);
                this.clientLibrary.Tuning.ApplyChanges(false);
            } catch (ArgumentOutOfRangeException) {
                // ArgumentOutOfRangeException becomes ProfileNotAvailable and FormatException from
                // the Guid check becomes InvalidProfileID; any other exception returns false with
                // result unchanged.
                result = XtuProfileReturnCode.ProfileNotAvailable;
                return false;
            } catch (FormatException) {
                result = XtuProfileReturnCode.InvalidProfileID;
                return false;
            } catch (Exception) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds the text shown for a control's default value. Applied in order: scale by Ratio,
        /// format, then replace with Auto, Default, an enumeration label or a units suffix.
        /// </summary>
        private string FormatDisplayValue(ClientTuningControl clientTuningCtrl)
        {
            uint id = clientTuningCtrl.Id;
            decimal val = clientTuningCtrl.DefaultValue;
            string units = clientTuningCtrl.Units;
            string enumeration = clientTuningCtrl.Enumeration;
            decimal ratio = clientTuningCtrl.Ratio;
            uint trail = clientTuningCtrl.TrailLength;

            // Control IDs whose zero value is shown as "Default" instead of a number; the second
            // list adds the IDs from ControlIdHelper.CoreMaxTurboRatio.
            List<uint> coresRatioIDs = new List<uint>()
            {
                89, 2, 81, 77, 99
            };

            List<uint> coresMaxTurboRatioIDList = new List<uint>()
            {
                59, 76, 101
            }.Concat(ControlIdHelper.CoreMaxTurboRatio).ToList();

            // A zero ratio means no scaling. Otherwise the value is multiplied and shown with
            // three decimals, e.g. DefaultValue 35 with Ratio 0.1 gives 3.5, formatted as "3.500"
            // in the current culture.
            if (!ratio.Equals(0.0m))
            {
                val *= ratio;
            }

            string str = val.ToString("G29"); // Round-trip precision specifier
            if (!ratio.Equals(0.0m))
            {
                str = val.ToString("F3");
            }
            else
            {
                // Unscaled values use TrailLength decimals, e.g. 1200 with TrailLength 0 gives
                // "1200", and 1.5 with TrailLength 2 gives "1.50".
                str = val.ToString("F" + trail.ToString());
            }

            //
            // Some controls contain Enumaration list which Display Text will be pulled from.
            //
            if (val.Equals(decimal.MaxValue))
            {
                // These checks use the scaled value and only the first matching branch applies, so
                // "Auto" takes precedence over every later rule.
                str = "Auto";
            }
            else if (val.Equals(0.0m) && ((coresRatioIDs.Contains(id) || coresMaxTurboRatioIDList.Contains(id)) ||
                ((id & 0xd0000000) == 0xd0000000)))
            {
                // Zero on a listed control, or on any ID with all bits of 0xd0000000 set
                // (0xD0000012 passes, 0x90000000 does not), is shown as "Default".
                str = DefaultProfileName;
            }
            else if (enumeration != null && enumeration.Contains("|"))
            {
                // Labels are indexed by the value's integer part, e.g. "Off|On" with value 1 shows
                // "On"; values outside the label range keep their numeric text and get no units.
                var enumString = enumeration.Split('|');
                if ((val >= 0) && (val < enumString.Length))
                {
                    str = enumString[(int)val];
                }
            }
            else if (units != null && units.Length > 0)
            {
                // Units are appended only when no earlier rule matched, e.g. "1200" with units
                // "mV" becomes "1200 mV".
                str = str + " " + units;
            }

            return str;
        }

        /// <summary>
        /// Builds a new Default profile on each call from the service's current control list, so it
        /// reflects the controls available now rather than stored data.
        /// </summary>
        private XtuTuningProfile GetDefaultProfile() {
            XtuTuningProfile defaultProfile;
            // When the platform detector reports IsHWBOTSupported, the profile also gets N/A
            // placeholders for score, frequency and temperature, plus export and overclocking
            // flags; otherwise those properties are not set here.
            if (IoC.Resolve<IUiPlatformDetect>().IsHWBOTSupported)
    {
                defaultProfile = new XtuTuningProfile() {
                    ProfileId = defaultProfileGuid.ToString(),
                    IsUserVisible = true,
                    ProfileName = DefaultProfileName,
                    DisplayOrder = 0,
                    BenchmarkScore = "N/A",
                    MaxProcFrequency = "N/A",
                    HighestCPUTemperature = "N/A",
                    PreventExport = true,
                    OverclockingRestricted = false,
                    EngineeringSample = false,
                };
            }
            else
            {
                defaultProfile = new XtuTuningProfile() {
                    ProfileId = defaultProfileGuid.ToString(),
                    IsUserVisible = true,
                    ProfileName = DefaultProfileName,
                    DisplayOrder = 0,
                };
            }

            foreach (ClientTuningControl control in this.clientLibrary.Tuning.GetAvailableControls())
            {
                // Read-only controls are left out, so every item added here has IsSettable true;
                // ApplyProfile still checks ReadOnly against the live control list.
                if (!control.ReadOnly)
                {
                    TuningControlItem item = new TuningControlItem();
                    item.Id = control.Id.ToString();
                    item.Name = control.Name;
                    // The raw default value is kept for ApplyProfile to send back, and the
                    // formatted text is used as the display value.
                    item.ActiveValue = new TuningValue() {
                        Value = control.DefaultValue,
                        Display = FormatDisplayValue(control),
                    };
                    item.Units = control.Units;
                    item.IsSettable = !control.ReadOnly;
                    item.IsEnabled = control.Enabled;
                    defaultProfile.Controls.Add(item);
                }
            }

            return defaultProfile;
        }

        /// <summary>
        /// Maps a library profile to ProfileSettings. A GUID or control ID that does not parse
        /// becomes Guid.Empty or UInt32.MaxValue instead of failing, but any exception discards the
        /// whole result and returns null.
        /// </summary>
        private ProfileSettings CopyProfileData(XtuTuningProfile profileData) {
            ProfileSettings settings = new ProfileSettings();
            try {
                settings.Name = profileData.ProfileName;
                settings.Score = profileData.BenchmarkScore;

                Guid profileId = Guid.Empty;
                settings.Id = Guid.Empty;
                if (Guid.TryParse(profileData.ProfileId, out profileId)) {
                    settings.Id = profileId;
                }

                settings.ModifiedDate = profileData.ModifiedDate;
                settings.CreationDate = profileData.CreationDate;

                foreach (TuningControlItem control in profileData.Controls) {
                    ControlSetting setting = new ControlSetting();

                    UInt32 id = UInt32.MaxValue;
                    setting.Id = UInt32.MaxValue;
                    if (UInt32.TryParse(control.Id, out id)) {
                        setting.Id = id;
                    }

                    setting.Name          = control.Name;
                    // Value is the raw value's ToString text, while DisplayValue is the text
                    // prepared when the profile was built (FormatDisplayValue for the Default
                    // profile).
                    setting.Value         = control.ActiveValue.Value.ToString();
                    setting.DisplayValue  = control.ActiveValue.Display;
                    setting.Units         = control.Units;
                    setting.ReadOnly      = !control.IsSettable;
                    setting.Enabled       = control.IsEnabled;
                    // Each control carries the parsed profile Id, so it is Guid.Empty whenever the
                    // profile's ID did not parse.
                    setting.ProfileId     = settings.Id;
                    settings.ControlSettings.Add(setting);
                }
            } catch (Exception) {
                return null;
            }
            return settings;
        }

        /// <summary>
        /// Returns true once the service is Running, and false if it is not installed, reaches
        /// Stopped while being polled, does not come up within the wait, or any step throws.
        /// </summary>
        private bool StartXtuService() {
            try {
                // Scanning GetServices turns an absent service into null, which returns false
                // below.
                ServiceController objService = ServiceController.GetServices().FirstOrDefault(p => p.ServiceName.ToUpper(CultureInfo.InvariantCulture) == ServiceName);

                if (objService == null)
                    return false;

                bool startService = false;
                bool wait = false;

                // Running returns at once, Stopped is started, and StopPending first waits up to
                // one minute for Stopped; other states such as StartPending skip both steps and go
                // straight to polling.
                switch (objService.Status) {
                    case ServiceControllerStatus.Running:
                        return true;
                    case ServiceControllerStatus.Stopped:
                        startService = true;
                        break;
                    case ServiceControllerStatus.StopPending:
                        wait = true;
                        startService = true;
                        break;
                }

                if (wait) {
                    try {
                        objService.WaitForStatus(ServiceControllerStatus.Stopped, new TimeSpan(0, 1, 0));
                    } catch (Exception) {
                        return false;
                    }
                }

                if (startService) {
                    try {
                        objService.Start();

                    } catch (Exception) {
                        // If Start throws, the status is read again; a service that is already
                        // Running or StartPending continues to the polling loop.
                        objService = ServiceController.GetServices().FirstOrDefault(p => p.ServiceName.ToUpper(CultureInfo.InvariantCulture) == ServiceName);
                        if ((objService.Status != ServiceControllerStatus.Running) && (objService.Status != ServiceControllerStatus.StartPending)) {
                            return false;
                        }
                    }
                }

                //
                // Wait upto 60 seconds for service to be up and running
                //
                try {
                    for (int i = 0; i < 60; i++) {
                        // The controller is fetched again on each attempt so that the status is
                        // current. Stopped ends the wait early with false, and a state still
                        // pending after the 60th attempt also gives false.
                        objService = ServiceController.GetServices().FirstOrDefault(p => p.ServiceName.ToUpper(CultureInfo.InvariantCulture) == ServiceName);
                        if (objService.Status == ServiceControllerStatus.Running) {
                            return true;
                        }else if (objService.Status == ServiceControllerStatus.Stopped) {
                            return false;
                        }
                        Thread.Sleep(1000);
                    }
                } catch (Exception) {
                    return false;
                }
                return false;
            } catch (Exception) {
                return false;
            }
        }

        /// <summary>
        /// Fixed ID of the synthetic Default profile, compared with other IDs through its ToString
        /// form.
        /// </summary>
        private static Guid defaultProfileGuid = new Guid("{B482F422-8810-4D32-ACFE-FD4A2D93AB24}");
    }
}
