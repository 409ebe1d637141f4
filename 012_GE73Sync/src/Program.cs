/*
 * Drives per-key RGB lighting on a HID keyboard through HID_Basic. Init opens the device and
 * stores the handle that every later call uses, so it must succeed before any colour call;
 * CloseDevice clears the handle. Colour calls fill a shared 525-byte feature report with 12-byte
 * per-key records, send it in batches with a 5 ms wait after each report, then write a short
 * 65-byte output report. Both buffers are instance fields, so calls on one instance must not
 * overlap. UsbNotification registers a window for Windows device-change messages and declares the
 * token and ExitWindowsEx calls.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using static GE73_Sync.PELRAVEL_NB_GE73;
using System.Threading.Tasks;
using System.Runtime.InteropServices;

namespace GE73_Sync
{
    /// <summary>
    /// Holds one device handle and two reusable report buffers that every method reads or
    /// overwrites, so one instance serves one device and one caller at a time.
    /// </summary>
    internal class PELRAVEL_NB_GE73
    {
        /// <summary>
        /// Same values that Init passes to openMyDevice as its first two arguments.
        /// </summary>
        public const int VID_Keyboard = 4152;
        public const int PID_Keyboard = 4386;
        /// <summary>
        /// Milliseconds waited after each report; the colour methods pass the literal 5 to
        /// Task.Delay rather than this constant.
        /// </summary>
        public const int DelayEachCommand = 5;
        /// <summary>
        /// Key codes for the first whole-keyboard report. The six tables hold 19 + 16 + 17 + 18 +
        /// 13 + 22 = 105 codes, and Set_Keyboard_Color_All sends each table as one report with that
        /// many records.
        /// </summary>
        public static readonly byte[] Group1_Offset = new byte[19]
        {
      (byte) 41,
      (byte) 43,
      (byte) 53,
      (byte) 57,
      (byte) 101,
      (byte) 224,
      (byte) 225,
      (byte) 240,
      (byte) 74,
      (byte) 77,
      (byte) 4,
      (byte) 20,
      (byte) 22,
      (byte) 26,
      (byte) 29,
      (byte) 30,
      (byte) 31,
      (byte) 58,
      (byte) 59
        };
        public static readonly byte[] Group2_Offset = new byte[16]
        {
      (byte) 226,
      (byte) 6,
      (byte) 7,
      (byte) 8,
      (byte) 9,
      (byte) 10,
      (byte) 21,
      (byte) 23,
      (byte) 25,
      (byte) 27,
      (byte) 32,
      (byte) 33,
      (byte) 34,
      (byte) 60,
      (byte) 61,
      (byte) 62
        };
        public static readonly byte[] Group3_Offset = new byte[17]
        {
      (byte) 44,
      (byte) 5,
      (byte) 11,
      (byte) 12,
      (byte) 13,
      (byte) 14,
      (byte) 16,
      (byte) 17,
      (byte) 24,
      (byte) 28,
      (byte) 35,
      (byte) 36,
      (byte) 37,
      (byte) 63,
      (byte) 64,
      (byte) 65,
      (byte) 66
        };
        public static readonly byte[] Group4_Offset = new byte[18]
        {
      (byte) 45,
      (byte) 47,
      (byte) 51,
      (byte) 52,
      (byte) 54,
      (byte) 55,
      (byte) 56,
      (byte) 227,
      (byte) 230,
      (byte) 100,
      (byte) 15,
      (byte) 18,
      (byte) 19,
      (byte) 38,
      (byte) 39,
      (byte) 67,
      (byte) 68,
      (byte) 69
        };
        public static readonly byte[] Group5_Offset = new byte[13]
        {
      (byte) 42,
      (byte) 46,
      (byte) 48,
      (byte) 228,
      (byte) 229,
      (byte) 40,
      (byte) 49,
      (byte) 70,
      (byte) 71,
      (byte) 72,
      (byte) 80,
      (byte) 81,
      (byte) 82
        };
        /// <summary>
        /// Largest table: its last record (index 21) ends at byte 16 + 12 × 21 = 268, inside the
        /// 525-byte report.
        /// </summary>
        public static readonly byte[] Group6_Offset = new byte[22]
        {
      (byte) 73,
      (byte) 75,
      (byte) 76,
      (byte) 78,
      (byte) 79,
      (byte) 83,
      (byte) 84,
      (byte) 85,
      (byte) 86,
      (byte) 87,
      (byte) 88,
      (byte) 89,
      (byte) 90,
      (byte) 91,
      (byte) 92,
      (byte) 93,
      (byte) 94,
      (byte) 95,
      (byte) 96,
      (byte) 97,
      (byte) 98,
      (byte) 99
        };
        /// <summary>
        /// Zero until Init succeeds, and set back to zero by a successful CloseDevice.
        /// </summary>
        private IntPtr device_Keyboard = IntPtr.Zero;
        /// <summary>
        /// Feature report buffer: byte 1 holds command 14, byte 3 holds the record count, and
        /// records start at byte 5 with a 12-byte stride.
        /// </summary>
        private byte[] Data = new byte[525];
        /// <summary>
        /// Output report buffer, written once after the feature reports of each colour call.
        /// </summary>
        private byte[] Data2 = new byte[65];

        /// <summary>
        /// Returns false when openMyDevice yields a zero handle; calling it again overwrites
        /// device_Keyboard.
        /// </summary>
        public bool Init() {
            this.device_Keyboard = HID_Basic.openMyDevice((ushort) 4152, (ushort) 4386, (byte) 0, (byte) 0, (byte) 1);
            return this.device_Keyboard != IntPtr.Zero;
        }

        public bool CloseDevice() {
            // Only bit 0 of CloseDevice's return counts, since 0 | x is x. On failure the handle
            // stays stored, so the caller can retry.
            int result = 0 | HID_Basic.CloseDevice(this.device_Keyboard) & 1;
            if (result != 1) {
                return false;
            }
            this.device_Keyboard = IntPtr.Zero;
            return true;
        }

        /// <summary>
        /// Each row is {key code, R, G, B}, and columns past the fourth are ignored. Rows are
        /// packed up to 42 per feature report, and a row whose key code is 0 ends the list, so
        /// later rows are never sent. Returns true only if every report and the final output write
        /// return 1 in bit 0.
        /// </summary>
        public bool Set_Keyboard_Color_Free(byte[,] keyNumberAndRGB) {
            int result = 1;
            byte count = 0;
            // Rejects arrays with fewer than 4 columns or with no rows.
            if (keyNumberAndRGB.GetLength(1) < 4 || keyNumberAndRGB.GetLength(0) < 1 || keyNumberAndRGB.Rank != 2) {
                return false;
            }
            Array.Clear((Array) this.Data, 0, 525);
            // Byte 1 = 14 heads every feature report, so it is written again after each clear.
            this.Data[1] = (byte) 14;
            // Uses the lower and upper bounds, so arrays that do not start at index 0 also work.
            for (int row = keyNumberAndRGB.GetLowerBound(0);
                row <= keyNumberAndRGB.GetUpperBound(0); ++row) {
                if (keyNumberAndRGB[row, 0] != (byte) 0) {
                    // Record n spans bytes 5 + 12n to 16 + 12n: colour at +0 to +2, fixed 0 and 1
                    // at +8 and +9, and the key code at +11. For example, with count 2, R, G and B
                    // go to bytes 29, 30 and 31 and the key code to byte 40.
                    this.Data[5 + 12 * (int) count] = keyNumberAndRGB[row, 1];
                    this.Data[6 + 12 * (int) count] = keyNumberAndRGB[row, 2];
                    this.Data[7 + 12 * (int) count] = keyNumberAndRGB[row, 3];
                    this.Data[13 + 12 * (int) count] = (byte) 0;
                    this.Data[14 + 12 * (int) count] = (byte) 1;
                    this.Data[16 + 12 * (int) count] = keyNumberAndRGB[row, 0];
                    ++count;
                }

                // A full report holds 42 records, and the last one ends at byte 16 + 12 × 41 =
                // 508. Sending it and resetting count lets the same loop go on filling the next
                // report.
                if ((int) count >= 42) {
                    this.Data[3] = count;
                    count = (byte) 0;
                    result &=
                        HID_Basic.SetFeature(this.device_Keyboard, this.Data, (ulong) this.Data.Length) & 1;
                  Array.Clear( (Array) this.Data, 0, 525);
                    this.Data[1] = (byte) 14;
                    Task.Delay(5).GetAwaiter().GetResult();
                }

                // A zero key code is the terminator, so pending records are flushed and the loop
                // stops. If the first row is zero, a report with count 0 is still sent.
                if (keyNumberAndRGB[row, 0] == (byte) 0) {
                    this.Data[3] = count;
                    count = (byte) 0;
                    result &=
                        HID_Basic.SetFeature(this.device_Keyboard, this.Data, (ulong) this.Data.Length) & 1;
                  Array.Clear( (Array) this.Data, 0, 525);
                    this.Data[1] = (byte) 14;
                    Task.Delay(5).GetAwaiter().GetResult();
                    break;
                }

                // On the last row, pending records are flushed. If that row filled the 42nd slot,
                // the batch was already sent above, and this sends a second report with count 0.
                if (row + 1 > keyNumberAndRGB.GetUpperBound(0)) {
                    this.Data[3] = count;
                    count = (byte) 0;
                    result &=
                        HID_Basic.SetFeature(this.device_Keyboard, this.Data, (ulong) this.Data.Length) & 1;
                  Array.Clear( (Array) this.Data, 0, 525);
                    this.Data[1] = (byte) 14;
                    Task.Delay(5).GetAwaiter().GetResult();
                    break;
                }
            }

            // After all feature reports, an output report with byte 1 = 13 and byte 3 = 2 is
            // written, and its result is folded into the same flag.
            Array.Clear( (Array) this.Data2, 0, 65);
            this.Data2[1] = (byte) 13;
            this.Data2[3] = (byte) 2;
            result &= HID_Basic.WriteDeviceOutput(this.device_Keyboard, this.Data2, (ulong) this.Data2.Length) &
                    1;
            return result == 1;
        }

        /// <summary>
        /// Sends one feature report per group table, every record carrying the same R, G and B,
        /// then the same closing output report as Set_Keyboard_Color_Free.
        /// </summary>
        public bool Set_Keyboard_Color_All(byte R, byte G, byte B) {
            int result = 1;
          // Data is cleared only here and not between groups.
          Array.Clear( (Array) this.Data, 0, 525);
          Array.Clear( (Array) this.Data2, 0, 65);
            this.Data[1] = (byte) 14;
            this.Data[3] = (byte) PELRAVEL_NB_GE73.Group1_Offset.Length;
            for (int index = 0; index < PELRAVEL_NB_GE73.Group1_Offset.Length; ++index) {
                this.Data[5 + 12 * index] = R;
                this.Data[6 + 12 * index] = G;
                this.Data[7 + 12 * index] = B;
                this.Data[13 + 12 * index] = (byte) 0;
                this.Data[14 + 12 * index] = (byte) 1;
                this.Data[16 + 12 * index] = PELRAVEL_NB_GE73.Group1_Offset[index];
            }

            // Bit 0 of each call is ANDed into result. One failed report makes the method return
            // false, but the later reports are still sent.
            result &= HID_Basic.SetFeature(this.device_Keyboard, this.Data, (ulong) this.Data.Length) & 1;
            // Blocks the calling thread for 5 ms before the next report.
            Task.Delay(5).GetAwaiter().GetResult();
            this.Data[3] = (byte) PELRAVEL_NB_GE73.Group2_Offset.Length;
            for (int index = 0; index < PELRAVEL_NB_GE73.Group2_Offset.Length; ++index) {
                this.Data[5 + 12 * index] = R;
                this.Data[6 + 12 * index] = G;
                this.Data[7 + 12 * index] = B;
                this.Data[13 + 12 * index] = (byte) 0;
                this.Data[14 + 12 * index] = (byte) 1;
                this.Data[16 + 12 * index] = PELRAVEL_NB_GE73.Group2_Offset[index];
            }

            result &= HID_Basic.SetFeature(this.device_Keyboard, this.Data, (ulong) this.Data.Length) & 1;
            Task.Delay(5).GetAwaiter().GetResult();
            this.Data[3] = (byte) PELRAVEL_NB_GE73.Group3_Offset.Length;
            for (int index = 0; index < PELRAVEL_NB_GE73.Group3_Offset.Length; ++index) {
                this.Data[5 + 12 * index] = R;
                this.Data[6 + 12 * index] = G;
                this.Data[7 + 12 * index] = B;
                this.Data[13 + 12 * index] = (byte) 0;
                this.Data[14 + 12 * index] = (byte) 1;
                this.Data[16 + 12 * index] = PELRAVEL_NB_GE73.Group3_Offset[index];
            }

            result &= HID_Basic.SetFeature(this.device_Keyboard, this.Data, (ulong) this.Data.Length) & 1;
            Task.Delay(5).GetAwaiter().GetResult();
            this.Data[3] = (byte) PELRAVEL_NB_GE73.Group4_Offset.Length;
            for (int index = 0; index < PELRAVEL_NB_GE73.Group4_Offset.Length; ++index) {
                this.Data[5 + 12 * index] = R;
                this.Data[6 + 12 * index] = G;
                this.Data[7 + 12 * index] = B;
                this.Data[13 + 12 * index] = (byte) 0;
                this.Data[14 + 12 * index] = (byte) 1;
                this.Data[16 + 12 * index] = PELRAVEL_NB_GE73.Group4_Offset[index];
            }

            result &= HID_Basic.SetFeature(this.device_Keyboard, this.Data, (ulong) this.Data.Length) & 1;
            Task.Delay(5).GetAwaiter().GetResult();
            // Between groups only the count and the leading records are overwritten. After Group4
            // (18 records), the Group5 report (13 records) still holds Group4 bytes in records 13
            // to 17, past its count.
            this.Data[3] = (byte) PELRAVEL_NB_GE73.Group5_Offset.Length;
            for (int index = 0; index < PELRAVEL_NB_GE73.Group5_Offset.Length; ++index) {
                this.Data[5 + 12 * index] = R;
                this.Data[6 + 12 * index] = G;
                this.Data[7 + 12 * index] = B;
                this.Data[13 + 12 * index] = (byte) 0;
                this.Data[14 + 12 * index] = (byte) 1;
                this.Data[16 + 12 * index] = PELRAVEL_NB_GE73.Group5_Offset[index];
            }

            result &= HID_Basic.SetFeature(this.device_Keyboard, this.Data, (ulong) this.Data.Length) & 1;
            Task.Delay(5).GetAwaiter().GetResult();
            this.Data[3] = (byte) PELRAVEL_NB_GE73.Group6_Offset.Length;
            for (int index = 0; index < PELRAVEL_NB_GE73.Group6_Offset.Length; ++index) {
                this.Data[5 + 12 * index] = R;
                this.Data[6 + 12 * index] = G;
                this.Data[7 + 12 * index] = B;
                this.Data[13 + 12 * index] = (byte) 0;
                this.Data[14 + 12 * index] = (byte) 1;
                this.Data[16 + 12 * index] = PELRAVEL_NB_GE73.Group6_Offset[index];
            }

            result &= HID_Basic.SetFeature(this.device_Keyboard, this.Data, (ulong) this.Data.Length) & 1;
            Task.Delay(5).GetAwaiter().GetResult();
            // Data2 was cleared at the start, so only bytes 1 and 3 are non-zero.
            this.Data2[1] = (byte) 13;
            this.Data2[3] = (byte) 2;
            result &= HID_Basic.WriteDeviceOutput(this.device_Keyboard, this.Data2, (ulong) this.Data2.Length) & 1;
            return result == 1;
        }

        /// <summary>
        /// A member cast to byte can fill column 0 of a Set_Keyboard_Color_Free row. No member has
        /// the value 0, which that method treats as the end of the list.
        /// </summary>
        public enum Keys : byte {
            Reserve_1 = 1,
            Reserve_2 = 2,
            Reserve_3 = 3,
            CLK_A = 4,
            CLK_B = 5,
            CLK_C = 6,
            CLK_D = 7,
            CLK_E = 8,
            CLK_F = 9,
            CLK_G = 10, // 0x0A
            CLK_H = 11, // 0x0B
            CLK_I = 12, // 0x0C
            CLK_J = 13, // 0x0D
            CLK_K = 14, // 0x0E
            CLK_L = 15, // 0x0F
            CLK_M = 16, // 0x10
            CLK_N = 17, // 0x11
            CLK_O = 18, // 0x12
            CLK_P = 19, // 0x13
            CLK_Q = 20, // 0x14
            CLK_R = 21, // 0x15
            CLK_S = 22, // 0x16
            CLK_T = 23, // 0x17
            CLK_U = 24, // 0x18
            CLK_V = 25, // 0x19
            CLK_W = 26, // 0x1A
            CLK_X = 27, // 0x1B
            CLK_Y = 28, // 0x1C
            CLK_Z = 29, // 0x1D
            CLK_1 = 30, // 0x1E
            CLK_2 = 31, // 0x1F
            CLK_3 = 32, // 0x20
            CLK_4 = 33, // 0x21
            CLK_5 = 34, // 0x22
            CLK_6 = 35, // 0x23
            CLK_7 = 36, // 0x24
            CLK_8 = 37, // 0x25
            CLK_9 = 38, // 0x26
            CLK_0 = 39, // 0x27
            CLK_Enter = 40, // 0x28
            CLK_Escape = 41, // 0x29
            CLK_Backspace = 42, // 0x2A
            CLK_Tab = 43, // 0x2B
            CLK_Space = 44, // 0x2C
            CLK_MinusAndUnderscore = 45, // 0x2D
            CLK_EqualsAndPlus = 46, // 0x2E
            CLK_BracketLeft = 47, // 0x2F
            CLK_BracketRight = 48, // 0x30
            CLK_Backslash = 49, // 0x31
            Reserve_50 = 50, // 0x32
            CLK_SemicolonAndColon = 51, // 0x33
            CLK_ApostropheAndDoubleQuote = 52, // 0x34
            CLK_GraveAccentAndTilde = 53, // 0x35
            CLK_CommaAndLessThan = 54, // 0x36
            CLK_PeriodAndBiggerThan = 55, // 0x37
            CLK_SlashAndQuestionMark = 56, // 0x38
            CLK_CapsLock = 57, // 0x39
            CLK_F1 = 58, // 0x3A
            CLK_F2 = 59, // 0x3B
            CLK_F3 = 60, // 0x3C
            CLK_F4 = 61, // 0x3D
            CLK_F5 = 62, // 0x3E
            CLK_F6 = 63, // 0x3F
            CLK_F7 = 64, // 0x40
            CLK_F8 = 65, // 0x41
            CLK_F9 = 66, // 0x42
            CLK_F10 = 67, // 0x43
            CLK_F11 = 68, // 0x44
            CLK_F12 = 69, // 0x45
            CLK_PrintScreen = 70, // 0x46
            CLK_ScrollLock = 71, // 0x47
            CLK_PauseBreak = 72, // 0x48
            CLK_Insert = 73, // 0x49
            Reserve_74 = 74, // 0x4A
            CLK_PageUpAndHome = 75, // 0x4B
            CLK_Delete = 76, // 0x4C
            Reserve_77 = 77, // 0x4D
            CLK_PageDownAndEnd = 78, // 0x4E
            CLK_RightArrow = 79, // 0x4F
            CLK_LeftArrow = 80, // 0x50
            CLK_DownArrow = 81, // 0x51
            CLK_UpArrow = 82, // 0x52
            CLK_NumLock = 83, // 0x53
            CLK_KeypadSlash = 84, // 0x54
            CLK_KeypadAsterisk = 85, // 0x55
            CLK_KeypadMinus = 86, // 0x56
            CLK_KeypadPlus = 87, // 0x57
            CLK_KeypadEnter = 88, // 0x58
            CLK_Keypad1 = 89, // 0x59
            CLK_Keypad2 = 90, // 0x5A
            CLK_Keypad3 = 91, // 0x5B
            CLK_Keypad4 = 92, // 0x5C
            CLK_Keypad5 = 93, // 0x5D
            CLK_Keypad6 = 94, // 0x5E
            CLK_Keypad7 = 95, // 0x5F
            CLK_Keypad8 = 96, // 0x60
            CLK_Keypad9 = 97, // 0x61
            CLK_Keypad0 = 98, // 0x62
            CLK_KeypadComma = 99, // 0x63
            CLK_Backslash2 = 100, // 0x64
            CLK_LeftCtrl = 224, // 0xE0
            CLK_LeftShift = 225, // 0xE1
            CLK_LeftAlt = 226, // 0xE2
            CLK_LeftGui = 227, // 0xE3
            CLK_RightCtrl = 228, // 0xE4
            CLK_RightShift = 229, // 0xE5
            CLK_RightAlt = 230, // 0xE6
            CLK_Fn = 240, // 0xF0
        }
    }

/// <summary>
/// Registers a window for device-change messages and declares token and shutdown calls. The filter
/// GUIDs and the stored handles are static, so they are shared across the process.
/// </summary>
internal static class UsbNotification
{
    /// <summary>
    /// Windows WM_DEVICECHANGE event codes: device arrival 0x8000, removal complete 0x8004 and
    /// device tree changed 0x0007. The DBT_ names below repeat the first two.
    /// </summary>
    public const int DbtDeviceArrival = 32768;
    public const int DbtDeviceRemoveComplete = 32772;
    public const int DbtDevNodesChanged = 7;
    /// <summary>
    /// Device types found in a broadcast header. Type 5, the device-interface type, is the one the
    /// registration filter uses.
    /// </summary>
    public const int DBT_DEVTYP_OEM = 0;
    public const int DBT_DEVTYP_DEVNODE = 1;
    public const int DBT_DEVTYP_VOLUME = 2;
    public const int DBT_DEVTYP_PORT = 3;
    public const int DBT_DEVTYP_NET = 4;
    public const int DBT_DEVTYP_DEVICEINTERFACE = 5;
    public const int DBT_DEVTYP_HANDLE = 6;
    public const int DBT_DEVICEARRIVAL = 32768;
    public const int DBT_DEVICEREMOVECOMPLETE = 32772;
    /// <summary>
    /// 0x0219, the message a registered window receives for device changes.
    /// </summary>
    public const int WmDevicechange = 537;
    /// <summary>
    /// Token access rights and the privilege attribute used to enable a named privilege, such as
    /// SE_SHUTDOWN_NAME, on the process token.
    /// </summary>
    public const int SE_PRIVILEGE_ENABLED = 2;
    public const int TOKEN_QUERY = 8;
    public const int TOKEN_ADJUST_PRIVILEGES = 32; // 0x00000020
    public const string SE_SHUTDOWN_NAME = "SeShutdownPrivilege";
    /// <summary>
    /// ExitWindowsEx flags are bit values that can be ORed, e.g. EWX_SHUTDOWN | EWX_FORCE = 5.
    /// </summary>
    public const int EWX_LOGOFF = 0;
    public const int EWX_SHUTDOWN = 1;
    public const int EWX_REBOOT = 2;
    public const int EWX_FORCE = 4;
    public const int EWX_POWEROFF = 8;
    public const int EWX_FORCEIFHUNG = 16;
    private const int DbtDevtypDeviceinterface = 5;
    /// <summary>
    /// RegisterUsbDeviceNotification makes one registration per GUID, and notificationHandle has
    /// the same length of 3.
    /// </summary>
    private static readonly Guid[] GuidDevinterfaceUSBDevice = new Guid[3]
    {
    new Guid("A5DCBF10-6530-11D2-901F-00C04FB951ED"),
    new Guid("53F56307-B6BF-11D0-94F2-00A0C91EFB8B"),
    new Guid("4D1E55B2-F16F-11CF-88CB-001111000030")
    };
    /// <summary>
    /// Holds the handle returned by each RegisterDeviceNotification call, one per GUID.
    /// </summary>
    private static readonly IntPtr[] notificationHandle = new IntPtr[3];

    /// <summary>
    /// Returns the pseudo-handle of the current process, as needed by OpenProcessToken.
    /// </summary>
    [DllImport("kernel32.dll", ExactSpelling = true)]
    internal static extern IntPtr GetCurrentProcess();

    /// <summary>
    /// Opens the token of process h with rights acc (e.g. TOKEN_ADJUST_PRIVILEGES | TOKEN_QUERY =
    /// 40), and the token handle comes back in phtok.
    /// </summary>
    [DllImport("advapi32.dll", SetLastError = true, ExactSpelling = true)]
    internal static extern bool OpenProcessToken(
      IntPtr h,
      int acc,
      ref IntPtr phtok);

    /// <summary>
    /// Looks up the LUID of a privilege name on system host (null means the local system), returned
    /// as a 64-bit value that matches TokPriv1Luid.Luid.
    /// </summary>
    [DllImport("advapi32.dll", SetLastError = true)]
    internal static extern bool LookupPrivilegeValue(
      string host,
      string name,
      ref long pluid);

    /// <summary>
    /// Applies newst to the token. len, prev and relen describe the previous state, which can be
    /// skipped with 0 and IntPtr.Zero.
    /// </summary>
    [DllImport("advapi32.dll", SetLastError = true, ExactSpelling = true)]
    internal static extern bool AdjustTokenPrivileges(
      IntPtr htok,
      bool disall,
      ref UsbNotification.TokPriv1Luid newst,
      int len,
      IntPtr prev,
      IntPtr relen);

    /// <summary>
    /// Logs off, shuts down, reboots or powers off according to the EWX_* bits in flg; rea is the
    /// reason code.
    /// </summary>
    [DllImport("user32.dll", ExactSpelling = true, SetLastError = true)]
    internal static extern bool ExitWindowsEx(int flg, int rea);

    /// <summary>
    /// With flags 0 the recipient is a window handle, so notifications arrive as WM_DEVICECHANGE
    /// messages sent to that window.
    /// </summary>
    [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
    private static extern IntPtr RegisterDeviceNotification(
      IntPtr recipient,
      IntPtr notificationFilter,
      int flags);

    [DllImport("user32.dll")]
    private static extern bool UnregisterDeviceNotification(IntPtr handle);

    /// <summary>
    /// windowHandle must belong to a window that processes messages. Calling this twice overwrites
    /// the stored handles.
    /// </summary>
    public static void RegisterUsbDeviceNotification(IntPtr windowHandle)
    {
      for (int index = 0; index < UsbNotification.GuidDevinterfaceUSBDevice.Length; ++index) {
        // DeviceType 5 equals DBT_DEVTYP_DEVICEINTERFACE. Name is the first element of the name
        // field and stays 0 in a filter.
        UsbNotification.DevBroadcastDeviceinterface broadcastDeviceinterface =
          new UsbNotification.DevBroadcastDeviceinterface() {
            DeviceType = 5,
            Reserved = 0,
            ClassGuid = UsbNotification.GuidDevinterfaceUSBDevice[index],
            Name = 0
          };
        // Size is filled in after the struct is built, from its marshaled size, because the filter
        // header carries its own length.
        broadcastDeviceinterface.Size = Marshal.SizeOf<UsbNotification.DevBroadcastDeviceinterface>(broadcastDeviceinterface);
        // The filter is passed by pointer, so it is copied into unmanaged memory, and that memory
        // is released right after the call.
        IntPtr ptr = Marshal.AllocHGlobal(broadcastDeviceinterface.Size);
        Marshal.StructureToPtr<UsbNotification.DevBroadcastDeviceinterface>(broadcastDeviceinterface, ptr, true);
        // A zero return means registration for that GUID failed, and the zero is stored as it is.
        UsbNotification.notificationHandle[index] =
          UsbNotification.RegisterDeviceNotification(windowHandle, ptr, 0);
        Marshal.FreeHGlobal(ptr);
      }
    }

    /// <summary>
    /// Unregisters every handle held in notificationHandle.
    /// </summary>
    public static void UnregisterUsbDeviceNotification()
    {
      foreach (IntPtr handle in UsbNotification.notificationHandle)
        UsbNotification.UnregisterDeviceNotification(handle);
    }

    /// <summary>
    /// Header layout at the start of each device-change broadcast. Its dbch_DeviceType tells which
    /// DBT_DEVTYP_* structure follows in the message's lParam.
    /// </summary>
    public struct DEV_BROADCAST_HDR
    {
      public uint dbch_Size;
      public uint dbch_DeviceType;
      public uint dbch_Reserved;
    }

    /// <summary>
    /// Managed form of the device-interface filter: size, type, reserved, class GUID, then the
    /// start of the name field.
    /// </summary>
    private struct DevBroadcastDeviceinterface
    {
      internal int Size;
      internal int DeviceType;
      internal int Reserved;
      internal Guid ClassGuid;
      internal short Name;
    }

    /// <summary>
    /// Single-privilege TOKEN_PRIVILEGES for AdjustTokenPrivileges: Count entries, a Luid from
    /// LookupPrivilegeValue and Attr such as SE_PRIVILEGE_ENABLED. Pack = 1 keeps it at 4 + 8 + 4 =
    /// 16 bytes with no padding before Luid.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct TokPriv1Luid
    {
      public int Count;
      public long Luid;
      public int Attr;
    }
  }
}
