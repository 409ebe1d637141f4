using System;
using System.Runtime.InteropServices;

namespace Dragon_Center.Libraries
{
    /// <summary>
    /// COM interop declarations for Windows' own radio management (the per-media radio managers
    /// behind the airplane-mode switch), as SCM uses them.
    /// </summary>
    public enum DEVICE_RADIO_STATE
    {
        DRS_RADIO_ON = 0,
        DRS_SW_RADIO_OFF = 1,
        DRS_HW_RADIO_OFF = 2,
        DRS_SW_HW_RADIO_OFF = 3,
        DRS_HW_RADIO_ON_UNCONTROLLABLE = 4,
        DRS_RADIO_INVALID = 5,
        DRS_HW_RADIO_OFF_UNCONTROLLABLE = 6
    }

    public enum SYSTEM_RADIO_STATE
    {
        SRS_RADIO_ENABLED = 0,
        SRS_RADIO_DISABLED = 1
    }

    [ComImport, Guid("6CFDCAB5-FC47-42A5-9241-074B58830E73"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IMediaRadioManager
    {
        [PreserveSig] int GetRadioInstances(out IRadioInstanceCollection ppCollection);
        [PreserveSig] int OnSystemRadioStateChange(SYSTEM_RADIO_STATE sysRadioState, uint uTimeoutSec);
    }

    [ComImport, Guid("E5791FAE-5665-4E0C-95BE-5FDE31644185"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRadioInstanceCollection
    {
        [PreserveSig] int GetCount(out uint pcInstance);
        [PreserveSig] int GetAt(uint uIndex, out IRadioInstance ppRadioInstance);
    }

    [ComImport, Guid("70AA1C9E-F2B4-4C61-86D3-6B9FB75FD1A2"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRadioInstance
    {
        [PreserveSig] int GetRadioManagerSignature(out Guid pguidSignature);
        [PreserveSig] int GetInstanceSignature([MarshalAs(UnmanagedType.BStr)] out string pbstrId);
        [PreserveSig] int GetFriendlyName(uint lcid, [MarshalAs(UnmanagedType.BStr)] out string pbstrName);
        [PreserveSig] int GetRadioState(out DEVICE_RADIO_STATE pRadioState);
        [PreserveSig] int SetRadioState(DEVICE_RADIO_STATE radioState, uint uTimeoutSec);
        [PreserveSig] int IsMultiComm();
        [PreserveSig] int IsAssociatingDevice();
    }

    /// <summary>Bluetooth radio manager (coclass).</summary>
    [ComImport, Guid("AFD198AC-5F30-4E89-A789-5DDF60A69366")]
    public class BluetoothMediaRadioManager
    {
    }

    /// <summary>WLAN radio manager (coclass).</summary>
    [ComImport, Guid("581333F6-28DB-41BE-BC7A-FF201F12F3F6")]
    public class WLanMediaRadioManager
    {
    }
}
