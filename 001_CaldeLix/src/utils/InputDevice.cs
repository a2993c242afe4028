/*
 * Holds the user32 Raw Input constants and sequential-layout structs used for marshalling, a
 * DeviceInfo record for each device, and two helpers. GetDeviceType names the dwType of a
 * device-list entry. ReadReg turns a raw-input device name into its registry description and
 * reports whether Windows files the device under the Keyboard class. The struct fields follow the
 * Win32 layouts in order, so reordering them breaks marshalling.
 */
using Microsoft.Win32;
using System;
using System.Runtime.InteropServices;

namespace CaldeLix.utils
{
    /// <summary>
    /// Raw Input（user32）用的结构体和设备信息，Window_LikeMain 用它区分扫码枪和键盘。
    /// </summary>
    public class InputDevice
    {
        /// <summary>
        /// RIDI_DEVICENAME asks GetRawInputDeviceInfo for the device name string. RID_INPUT asks
        /// GetRawInputData for the whole packet rather than only its header.
        /// </summary>
        public const uint RIDI_DEVICENAME = 0x20000007;
        public const uint RID_INPUT = 0x10000003;

        [StructLayout(LayoutKind.Sequential)]
        public struct RAWINPUTDEVICELIST
        {
            public IntPtr hDevice;
            public uint dwType;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct RAWINPUTDEVICE
        {
            public ushort usUsagePage;
            public ushort usUsage;
            public uint dwFlags;
            public IntPtr hwndTarget;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct RAWINPUTHEADER
        {
            public uint dwType;
            public uint dwSize;
            /// <summary>
            /// This is the same handle as RAWINPUTDEVICELIST.hDevice, so an incoming packet can be
            /// matched to a listed device. The IntPtr fields keep the layout correct in both 32-bit
            /// and 64-bit processes.
            /// </summary>
            public IntPtr hDevice;
            public IntPtr wParam;
        }

        /// <summary>
        /// Only the header is read; the device data that follows it stays in the buffer.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct RAWINPUT
        {
            public RAWINPUTHEADER header;
        }

        public class DeviceInfo
        {
            public string deviceName;
            public string deviceType;
            public IntPtr deviceHandle;
            public string Name;
            public uint key;
        }

        public class KeyControlEventArgs : EventArgs
        {
            public DeviceInfo Keyboard { get; set; }
        }

        /// <summary>
        /// RIM_TYPEMOUSE 0, RIM_TYPEKEYBOARD 1, RIM_TYPEHID 2
        /// </summary>
        public static string GetDeviceType(uint device)
        {
            switch (device)
            {
                case 0: return "MOUSE";
                case 1: return "KEYBOARD";
                case 2: return "HID";
                default: return "UNKNOWN";
            }
        }

        /// <summary>
        /// Looks the raw-input device name (\\?\HID#VID_xxxx&amp;PID_xxxx#...#{guid}) up under
        /// HKLM\System\CurrentControlSet\Enum and returns its DeviceDesc
        /// (e.g. "@keyboard.inf,%hid.keyboarddevice%;HID Keyboard Device"). isKeyboard is set when
        /// the device class is Keyboard.
        /// </summary>
        public static string ReadReg(string item, ref bool isKeyboard)
        {
            // \\?\ 去掉后按 # 分成 Enum 下的三级键名
            string[] split = item.Substring(4).Split('#');
            // For example, \\?\HID#VID_1234&PID_5678#7&abc&0&0000#{guid} splits into "HID",
            // "VID_1234&PID_5678", "7&abc&0&0000" and "{guid}", and the first three parts form the
            // key path. A name with fewer parts has no key to open. The name must have at least
            // four characters, or Substring throws.
            if (split.Length < 3)
            {
                return string.Empty;
            }
            // OpenSubKey gives null when the key does not exist. The using disposes the key on
            // every return path.
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"System\CurrentControlSet\Enum\" + split[0] + "\\" + split[1] + "\\" + split[2]))
            {
                if (key == null)
                {
                    return string.Empty;
                }
                // A missing value becomes empty text, so the class test below never sees null.
                string deviceDesc = (string)key.GetValue("DeviceDesc") ?? string.Empty;
                string deviceClass = (string)key.GetValue("Class") ?? string.Empty;
                // The value is upper-cased first, so the test ignores case. isKeyboard is only
                // ever set to true here, so the caller must reset it before each call.
                if (deviceClass.ToUpper().Equals("KEYBOARD"))
                {
                    isKeyboard = true;
                }
                return deviceDesc;
            }
        }
    }
}
