/*
 * Checks XtuProfiles before and after initialization. Without a successful Initialize every call
 * refuses with InitilizeMethodNotCalled; once set up, it lists profiles, looks them up by GUID and
 * reports the default profile's controls. Initialized builds a ClientLibrary, registers it and
 * UiPlatformDetect in IoC, then writes the private clientLibrary and initilizeCalled fields by
 * reflection, so those field names must stay as they are. TuningLibrary.Instance is shared by all
 * tests, so a proposed change is reset right after use.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Intel.Overclocking.SDK.Tuning;
using IronCity.Core.Client;
using ProfilesApi;
using XtuCoreClient;
using Xunit;

namespace Tests.ProfilesApi
{
    public class XtuProfilesTests
    {
        /// <summary>
        /// The default profile's ID. The tests pass it in both lower and upper case.
        /// </summary>
        private const string DefaultId = "b482f422-8810-4d32-acfe-fd4a2d93ab24";

        [Fact]
        public void Calls_AreRefusedUntilInitializeSucceeds()
        {
            var profiles = new XtuProfiles();
            XtuProfileReturnCode result;

            // Mono cannot list Windows services, so the tuning service is not found and Initialize fails.
            Assert.False(profiles.Initialize());

            // Each call returns its failure value, null or false, and puts the reason in the out
            // parameter.
            Assert.Null(profiles.GetProfiles(out result));
            Assert.Equal(XtuProfileReturnCode.InitilizeMethodNotCalled, result);
            Assert.Null(profiles.GetProfileSettings(DefaultId, out result));
            Assert.Equal(XtuProfileReturnCode.InitilizeMethodNotCalled, result);
            Assert.False(profiles.ApplyProfile(DefaultId, out result));
            Assert.Equal(XtuProfileReturnCode.InitilizeMethodNotCalled, result);
        }

        // Past the service start, as Initialize leaves it once the service runs (Windows only).
        private static XtuProfiles Initialized()
        {
            var profiles = new XtuProfiles();
            var client = new ClientLibrary();
            client.Initialize(false, string.Empty);
            IoC.RegisterInstance(typeof(IClientLibrary), client);
            IoC.RegisterSingleton(typeof(IUiPlatformDetect), typeof(UiPlatformDetect));
            typeof(XtuProfiles).GetField("clientLibrary", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(profiles, client);
            typeof(XtuProfiles).GetField("initilizeCalled", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(profiles, true);
            return profiles;
        }

        [Fact]
        public void GetProfiles_ListsDefaultThenVisibleProfiles()
        {
            XtuProfileReturnCode result;
            var list = Initialized().GetProfiles(out result);

            Assert.Equal(XtuProfileReturnCode.Success, result);
            // The default profile comes first, before the other visible profiles.
            Assert.Equal(new[] { "Default", "Gaming" }, list.Select(p => p.ProfileName));
            Assert.Equal(DefaultId, list[0].ProfileID);
        }

        [Theory]
        [InlineData("not-a-guid", XtuProfileReturnCode.InvalidProfileID)]
        [InlineData("0c9a4f57-8d2e-4b61-b1f3-5e7a9d2c4b88", XtuProfileReturnCode.ProfileNotAvailable)]
        [InlineData("6F1E2B6A-3C2D-4E59-9A61-2F0D4C1B7E10", XtuProfileReturnCode.Success)]
        public void GetProfileSettings_FindsOnlyVisibleProfiles(string id, XtuProfileReturnCode expected)
        {
            // A non-GUID string fails parsing with InvalidProfileID. A well-formed GUID that is
            // not listed gives ProfileNotAvailable and null settings. The upper-case GUID of a
            // visible profile succeeds.
            XtuProfileReturnCode result;
            var settings = Initialized().GetProfileSettings(id, out result);

            Assert.Equal(expected, result);
            Assert.Equal(expected == XtuProfileReturnCode.Success, settings != null);
        }

        // A change the user has proposed and not applied yet.
        private static void ProposeClock(decimal value)
        {
            List<ClientTuningProposalResult> results;
            bool reboot;
            TuningLibrary.Instance.ProposeChange(new List<ClientTuningProposal> { new ClientTuningProposal { Id = 1, Value = value } }, out results, out reboot);
        }

        [Fact]
        public void DefaultProfile_HoldsWritableControlsWithDefaultsAndDisplayText()
        {
            XtuProfileReturnCode result;
            var profiles = Initialized();
            // The proposal of 105 is in place while the settings are read and is reset to 100
            // right after, so TuningLibrary.Instance is left as it was.
            ProposeClock(105m);
            var settings = profiles.GetProfileSettings(DefaultId.ToUpperInvariant(), out result);
            ProposeClock(100m);

            Assert.Equal(XtuProfileReturnCode.Success, result);
            // Control 150 is expected to be left out of the default profile.
            Assert.DoesNotContain(settings.ControlSettings, c => c.Id == 150);
            var clock = settings.ControlSettings.Single(c => c.Id == 1);
            // The clock shows 100, not the proposed 105, so the default profile must come from
            // default values rather than from pending proposals.
            Assert.Equal("100", clock.Value);
            Assert.Equal("100.00 MHz", clock.DisplayValue);
            // Control 83 must show its display text, Disabled, rather than a raw value.
            Assert.Equal("Disabled", settings.ControlSettings.Single(c => c.Id == 83).DisplayValue);
        }
    }
}
