/*
 * Platform facts the user interface reads: two feature support flags and the processor family.
 */
using IronCity.Common;

namespace XtuCoreClient
{
    public interface IUiPlatformDetect
    {
        bool IsHWBOTSupported { get; }
        bool IsMidnightCanyonSupported { get; }
        ProcessorFamily ProcessorFamily { get; }
    }
}
