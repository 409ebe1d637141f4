/*
 * Holds named integer constants for mouse, keyboard and hardware input types.
 */
namespace Hotkey_Config
{
    class INPUT
    {
        public const int MOUSE = 0;
        public const int KEYBOARD = 1;
        public const int HARDWARE = 2;
    }
}
