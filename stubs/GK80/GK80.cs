// Stand-in for the driver class of the external GK80 keyboard (a device that is not here).
// No keyboard is ever found: InitHID reports false and the other calls do nothing, without throwing.
namespace GE73_Sync
{
    public class GK80
    {
        public bool InitHID() { return false; }

        public int GetFirmwareVersion() { return 0; }

        public void SetCurrentProfile(byte profile) { }

        public void CloseGK(byte profile) { }

        public void Style_FreeFire(byte profile, int language) { }

        public void Style_Garena(byte profile, int language) { }

        public void Style_netEase(byte profile, int language) { }

        public void Style_pubgm(byte profile, int language) { }

        public void Style_TencentSGame(byte profile, int language) { }

        public void Style_miHoYo(byte profile, int language) { }
    }
}
