/*
 * Handler delegate types for the command events, one for each command kind, all with the standard
 * sender-and-args signature; each names its own event-args class, so a handler written for one
 * kind cannot be attached to another kind's event.
 */
namespace AsyncSocketLib.Command
{
    public delegate void InitConnEventHandler(object sender, InitConnEventArgs e);
    public delegate void PerfMonEventHandler(object sender, PerfMonEventArgs e);
    public delegate void SetUpSystemTunerEventHandler(object sender, SetUpSystemTunerEventArgs e);
    public delegate void SetUpLEDEventHandler(object sender, SetUpLEDEventArgs e);
    public delegate void TakeScreenShotEventHandler(object sender, TakeScreenShotEventArgs e);
    public delegate void RemoteControlParamEventHandler(object sender, RemoteControlParamEventArgs e);
    public delegate void VRControlEventHandler(object sender, VRControlEventArgs e);
    public delegate void VoiceControlEventHandler(object sender, VoiceControlEventArgs e);
    public delegate void SystemInfoEventHandler(object sender, SystemInfoEventArgs e);
}
