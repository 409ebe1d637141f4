/*
 * Derives UI platform capabilities from the processor family string that the client library's
 * service info reports.
 */
using System;
using IronCity.Core.Client;
using IronCity.Common;

namespace XtuCoreClient
{
    public class UiPlatformDetect : IUiPlatformDetect
    {
        /// <summary>
        /// Never changed in this class, so IsHWBOTSupported always returns true.
        /// </summary>
        private bool hwbotSupportEnabled = true;

        public UiPlatformDetect(IClientLibrary clientLib)
        {
            if (clientLib != null)
            {
                string normalizedProcessorFamilyString = clientLib.ServiceInfo.Processor.ProcessorFamily();
                // Exact, case-sensitive match against each enum name. With no match or a null
                // client library, the property keeps its default value.
                foreach (ProcessorFamily processorFamilyValue in Enum.GetValues(typeof(ProcessorFamily)))
                {
                    if (normalizedProcessorFamilyString == processorFamilyValue.ToString())
                    {
                        ProcessorFamily = processorFamilyValue;
                    }
                }
            }

            // This branch only logs, because the assignment leaves the value as it was.
            if (ProcessorFamily == ProcessorFamily.None)
            {
                Log.LogError("UiPlatformDetect failed to match processor family, returning None");
                ProcessorFamily = ProcessorFamily.None;
            }
        }

        public bool IsHWBOTSupported
        {
            get
            {
                return hwbotSupportEnabled;
            }
        }

        public bool IsMidnightCanyonSupported
        {
            get
            {
                // Compares the enum's numeric value, so the result depends on the order of the
                // ProcessorFamily members.
                if ((int)ProcessorFamily > 3)
                    return true;
                else 
                    return false;
            }
        }

        public ProcessorFamily ProcessorFamily { get; private set; }
    }
}
