/*
 * Declares the profile operations a caller can make and the codes they report through out
 * parameters, with Success as zero.
 */
using System.Collections.Generic;

namespace ProfilesApi
{
    public enum XtuProfileReturnCode {
        Success                       = 0,
        InvalidProfileID              = 1,
        FailedToGetProfile            = 2,
        ProfileNotAvailable           = 3,
        FailedToStartService          = 4,
        InitilizeMethodNotCalled      = 5,
        AccessRestricted              = 6,
    }

    /// <summary>
    /// In XtuProfiles, Initialize must succeed first; until then the other three calls report
    /// InitilizeMethodNotCalled.
    /// </summary>
    public interface IXtuProfiles
    {
        bool Initialize();
        List<ProfileInfo> GetProfiles(out XtuProfileReturnCode result);
        ProfileSettings GetProfileSettings(string profileID, out XtuProfileReturnCode result);
        bool ApplyProfile(string profileID, out XtuProfileReturnCode result);
    }
}
