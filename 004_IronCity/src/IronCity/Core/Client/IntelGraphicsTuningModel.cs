/*
 * Models integrated graphics overclocking through a native driver wrapper, reading turbo
 * parameters once at construction and writing new ones on request. The constructor queries the
 * driver and requires an unlocked processor from the client library resolved through IoC. It then
 * validates the reported ranges and builds the lists of selectable ratios and voltages. Any failed
 * check or exception leaves graphics unsupported with empty lists. WriteGraphicsTurbo accepts only
 * values drawn from those lists, converts them back to driver units and updates the cached values
 * only when the driver reports success.
 */
using IronCity.Core.Client;
using PerfTuneCommon;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;

namespace IronCity.Core.Client
{
    public class IntelGraphicsTuningModel : IIntelGraphicsTuningModel
    {
        /// <summary>
        /// Bit 0 of the driver Flags. Without it the constructor stops and graphics stays
        /// unsupported.
        /// </summary>
        private const UInt32 VoltageSupportFlag = 0x00000001;

        /// <summary>
        /// Set true only at the end of a fully validated constructor, and it gates
        /// WriteGraphicsTurbo.
        /// </summary>
        private Boolean graphicsSupported;
        private Decimal activeRatio;
        private Decimal activeVoltage;
        private Boolean enabled;

        //invoke DLL in IgfxDriverWrapper
        [DllImport(@"IgfxDriverWrapper.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        static extern bool GetIgfxTurboValues([Out, MarshalAs(UnmanagedType.LPStruct)] GraphicsTurboParameters turboParams);

        /// <summary>
        /// Takes the same parameter layout as the read call. WriteGraphicsTurbo sets only the
        /// enable flag, current frequency and current voltage, so every other field is sent as zero
        /// or false.
        /// </summary>
        [DllImport(@"IgfxDriverWrapper.dll")]
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        static extern bool SetIgfxTurboValues([In, MarshalAs(UnmanagedType.LPStruct)] GraphicsTurboParameters turboParams);

        //retain the param/result list to be displayed on the UI
        IEnumerable<Decimal> ratioSupportedValues = new Decimal[] { };

        /// <summary>
        /// Both lists start empty and are replaced only on successful construction, so after a
        /// failed setup every write fails the membership check.
        /// </summary>
        IEnumerable<Decimal> voltageSupportedValues = new Decimal[] { };

        /// <summary>
        /// Sequential layout makes the managed field order the native layout, so these fields must
        /// keep this order and these types for the wrapper to fill them. Each boolean is marshalled
        /// as a single byte.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        class GraphicsTurboParameters
        {
            [MarshalAs(UnmanagedType.U1)]
            public Boolean GfxOcSupported = false;
            [MarshalAs(UnmanagedType.U1)]
            public Boolean GfxOcEnabled = false;
            public UInt32 CurrentFrequency = 0;
            public UInt32 CurrentVoltage = 0;
            public UInt32 MaxFrequency = 0;
            public UInt32 MinFrequency = 0;
            public UInt32 MaxVoltage = 0;
            public UInt32 Flags = 0;
        }

        /// <summary>
        /// Driver frequency values divided by this give the displayed ratio. For example, 350
        /// becomes 3.5.
        /// </summary>
        private static readonly Decimal FrequencyRatio = 100.0M;

        /// <summary>
        /// Driver voltage values divided by this give the displayed voltage. For example, 128
        /// becomes 0.5.
        /// </summary>
        private static readonly Decimal VoltageRatio = 256.0M;

        public IntelGraphicsTuningModel()
        {
            try
            {
                GraphicsTurboParameters turboParams = new GraphicsTurboParameters();

                Boolean getResult = GetIgfxTurboValues(turboParams);

                // Resolves the client library from IoC, so it must be registered before this model
                // is built. A failure here is caught below and leaves the model unsupported.
                Boolean unlocked = IoC.Resolve<IClientLibrary>().ServiceInfo.Processor.IsSystemUnlocked();

                if (getResult && unlocked)
                {
                    Logging.LogInfo(String.Format(CultureInfo.InvariantCulture, "Graphics Turbo Parameters, Flags: {0:X8}", turboParams.Flags));

                    if ((turboParams.Flags & VoltageSupportFlag) == 0)
                    {
                        Logging.LogError(String.Format(CultureInfo.InvariantCulture, "Flags field does not contain required flag indicating updated support for the graphics voltage tuning. Value for flags field is currently {0:X8}.", turboParams.Flags));
                        return;
                    }

                    // MaxVoltage is unsigned, so this check rejects only zero. Equal minimum and
                    // maximum frequencies are rejected too.
                    if (turboParams.MinFrequency >= turboParams.MaxFrequency || turboParams.MaxVoltage <= 0)
                    {
                        Logging.LogError(String.Format(CultureInfo.InvariantCulture, "Validation of graphics turbo parameters failed - MinFreq={0}, MaxFreq={1}, MaxVoltage={2}", turboParams.MinFrequency, turboParams.MaxFrequency, turboParams.MaxVoltage));
                        return;
                    }

                    if (turboParams.CurrentVoltage > turboParams.MaxVoltage)
                    {
                        Logging.LogError(String.Format(CultureInfo.InvariantCulture, "Currently reported voltage ({0}) lies outside the maximum voltage value ({1})", turboParams.CurrentVoltage, turboParams.MaxVoltage));
                        return;
                    }

                    if (turboParams.CurrentFrequency < turboParams.MinFrequency || turboParams.CurrentFrequency > turboParams.MaxFrequency)
                    {
                        Logging.LogError(String.Format(CultureInfo.InvariantCulture, "Currently reported frequency ({0}) lies outside of the reported minimum ({1}) or maximum ({2}).", turboParams.CurrentFrequency, turboParams.MinFrequency, turboParams.MaxFrequency));
                        return;
                    }
                    // Create supported value lists for the choosers on the UI
                    List<Decimal> supportedVoltages = new List<Decimal>();

                    // Lists raw steps from 0 up to MaxVoltage minus one, each divided by 256. For
                    // example, MaxVoltage 3 gives 0, 0.00390625 and 0.0078125.
                    for (Decimal voltageValue = 0; voltageValue < turboParams.MaxVoltage; voltageValue++)
                    {
                        supportedVoltages.Add(voltageValue / VoltageRatio);
                    }

                    List<Decimal> supportedRatios = new List<Decimal>();

                    // Steps by 50 driver units from MinFrequency, and MaxFrequency is included
                    // only when the range is a multiple of 50. For example, 300 to 450 gives 3,
                    // 3.5, 4 and 4.5, while 300 to 420 stops at 4.
                    for (Decimal ratioValue = turboParams.MinFrequency; ratioValue <= turboParams.MaxFrequency; ratioValue += 50m)
                    {
                        supportedRatios.Add(ratioValue / FrequencyRatio);
                    }

                    enabled = turboParams.GfxOcEnabled;
                    // CurrentFrequency was checked to lie in range but need not land on a 50-unit
                    // step, so this active ratio may be missing from the supported list.
                    activeRatio = turboParams.CurrentFrequency / FrequencyRatio;
                    activeVoltage = turboParams.CurrentVoltage / VoltageRatio;
                    ratioSupportedValues = supportedRatios;
                    voltageSupportedValues = supportedVoltages;
                    graphicsSupported = true;
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a missing wrapper DLL, is logged and leaves
                // graphicsSupported false.
                Logging.LogError("Exception caught attempting to initialize the intel graphics tuning model.");
                Logging.LogError(ex.ToString());
            }
        }

        public Decimal ActiveRatio
        {
            get
            {
                return this.activeRatio;
            }
        }

        public Decimal ActiveVoltage
        {
            get
            {
                return this.activeVoltage;
            }
        }

        public Boolean Enabled
        {
            get
            {
                // Re-queries the driver on every read. If the call fails, the last known value is
                // returned.
                GraphicsTurboParameters turboParams = new GraphicsTurboParameters();

                if (GetIgfxTurboValues(turboParams))
                {
                    this.enabled = turboParams.GfxOcEnabled;
                }

                return this.enabled;
            }
        }

        public Boolean GraphicsSupported
        {
            get
            {
                return graphicsSupported;
            }
        }

        public IEnumerable<Decimal> RatioSupportedValues
        {
            get
            {
                return ratioSupportedValues;
            }
        }

        public IEnumerable<Decimal> VoltageSupportedValues
        {
            get
            {
                return voltageSupportedValues;
            }
        }

        public Boolean WriteGraphicsTurbo(Boolean enableOc, Decimal ratioValue, Decimal voltageValue)
        {
            //check client-side - should not reach this is in IsGraphicsTuningSupported is false at the UI
            if (graphicsSupported == false)
            {
                Logging.LogError("Attempted graphics turbo real-time write when graphics is unsupported");
                return false;
            }

            //check client-side - less chance of UI calling HW and we go not supported
            if (!this.voltageSupportedValues.Contains(voltageValue))
            {
                Logging.LogError(String.Format(CultureInfo.InvariantCulture, "Attempted write of graphics turbo failed: voltage write value of {0} does not exist in the supported values list.", voltageValue));
                return false;
            }

            //check client-side - less chance of UI calling HW and we go not supported
            if (!this.ratioSupportedValues.Contains(ratioValue))
            {
                Logging.LogError(String.Format(CultureInfo.InvariantCulture, "Attempted write of graphics turbo failed: ratio write value of {0} does not exist in the supported values list.", ratioValue));
                return false;
            }

            // Converts back to driver units. For example, ratio 3.5 becomes 350 and voltage
            // 0.0078125 becomes 2. Because accepted values come from the lists, the casts see
            // whole numbers.
            GraphicsTurboParameters turboParams = new GraphicsTurboParameters()
            {
                GfxOcEnabled = enableOc,
                CurrentFrequency = (UInt32)(ratioValue * FrequencyRatio),
                CurrentVoltage = (UInt32)(voltageValue * VoltageRatio)
            };

            try
            {
                // Cached values change only when the driver call succeeds. A false return or an
                // exception leaves them untouched.
                if (SetIgfxTurboValues(turboParams))
                {
                    activeRatio = ratioValue;
                    activeVoltage = voltageValue;
                    this.enabled = enableOc;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Logging.LogError("Exception caught attempting to write graphics turbo values");
                Logging.LogError(ex.ToString());
                return false;
            }
        }
    }
}
