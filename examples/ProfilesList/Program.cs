// 008 example: initialize the profiles API (starts the tuning service) and list the profiles.
using System;
using ProfilesApi;

static class Program
{
    static int Main()
    {
        var profiles = new XtuProfiles();
        if (!profiles.Initialize())
        {
            Console.WriteLine("Initialize failed: the tuning service could not be started.");
            return 1;
        }

        XtuProfileReturnCode result;
        foreach (var profile in profiles.GetProfiles(out result))
        {
            Console.WriteLine("{0} {1}", profile.ProfileID, profile.ProfileName);
        }
        Console.WriteLine("Result: {0}", result);
        return 0;
    }
}
