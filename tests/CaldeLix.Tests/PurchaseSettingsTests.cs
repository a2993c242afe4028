using System;
using System.Runtime.InteropServices;
using CaldeLix.utils;
using Xunit;

namespace CaldeLix.Tests
{
    /// <summary>
    /// Purchase orders run in page code-behind (Page_Stock, Page_PurChase_History: WPF types) and the
    /// scale and printer settings are read back in WPF windows or Windows printing, so only the display
    /// settings run here.
    /// </summary>
    [Collection(LikeDbCollection.Name)]
    public class PurchaseSettingsTests
    {
        [DllImport("libc", SetLastError = true)] static extern int posix_openpt(int flags);
        [DllImport("libc", SetLastError = true)] static extern int grantpt(int fd);
        [DllImport("libc", SetLastError = true)] static extern int unlockpt(int fd);
        [DllImport("libc", SetLastError = true)] static extern IntPtr ptsname(int fd);
        [DllImport("libc", SetLastError = true)] static extern int read(int fd, byte[] buf, int count);
        [DllImport("libc", SetLastError = true)] static extern int close(int fd);

        // The port SettingGuestDisPlayWindow saves is where the pole display writes the amount
        // (a Linux pseudo-terminal stands for the serial port).
        [LikeDbFact]
        public void PoleDisplayWritesToSavedPort()
        {
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Linux)) return;
            LikeDb.Fresh();
            int master = posix_openpt(0x2 | 0x100 | 0x800); // O_RDWR | O_NOCTTY | O_NONBLOCK
            Assert.True(master >= 0 && grantpt(master) == 0 && unlockpt(master) == 0);
            try
            {
                Utils.SetLocalVal(Utils.SET_KEY_GUEST_DISPLAY_COM_PORT, Marshal.PtrToStringAnsi(ptsname(master)));
                PoleDisplayer.Display(12.5, PoleDisplayType.Total);

                byte[] buf = new byte[64];
                int n = read(master, buf, buf.Length);
                Assert.Equal("1B-73-32-1B-51-41-31-32-2E-35-30-0D", BitConverter.ToString(buf, 0, Math.Max(n, 0)));
            }
            finally
            {
                close(master);
            }
        }
    }
}
