using HardwareControl;

namespace Dragon_Center.Controls.TuneMgr
{
    /// <summary>Audio profile of the audio effects engine.</summary>
    public class Nahimic3_Setting
    {
        public void SetProfile(int index)
        {
            AudioEffects.Profile = index;
        }
    }

    /// <summary>Audio VR (virtual surround) of the audio effects engine.</summary>
    public class Nahimic_VR_Setting
    {
        public bool NahimicVR_ON_OFF
        {
            get { return AudioEffects.VirtualSurround; }
            set { AudioEffects.VirtualSurround = value; }
        }
    }
}
