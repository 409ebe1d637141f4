using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace IronCity.Common
{
    public static class FileSystemCommon
    {
        /// <summary>Per-user data folder of the tuning client.</summary>
        public static string IntelAppDataDirectory
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Intel"); }
        }

        public static string XtuLogDataDirectory
        {
            get { return Path.Combine(IntelAppDataDirectory, "XTU", "Logs"); }
        }
    }

    public static class Contract
    {
        /// <summary>Throws when the condition does not hold.</summary>
        public static void Assert(bool condition, string message)
        {
            if (!condition)
            {
                throw new InvalidOperationException(message);
            }
        }
    }

    public static class EnumerableExtensions
    {
        public static bool Contains<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            return source.Any(predicate);
        }
    }

    /// <summary>
    /// Processor families as the tuning service names them; families after the third one support
    /// the newer platform features.
    /// </summary>
    public enum ProcessorFamily
    {
        None,
        IvyBridge,
        Haswell,
        Broadwell,
        Skylake,
        KabyLake,
        CoffeeLake,
    }

    public interface IRegistryAbstraction
    {
    }

    public class RegistryAbstraction : IRegistryAbstraction
    {
    }
}
