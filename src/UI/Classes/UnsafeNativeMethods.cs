using System;
using System.Runtime.InteropServices;

namespace AlroVex.SI.UI.Classes
{
    /// <summary>
    /// The GDI calls DeviceHelper reads the display's pixel density with.
    /// </summary>
    internal static class UnsafeNativeMethods
    {
        [DllImport("gdi32.dll", CharSet = CharSet.Unicode)]
        private static extern DCSafeHandle CreateDC(string lpszDriver, string lpszDevice, string lpszOutput, IntPtr lpInitData);

        public static DCSafeHandle CreateDC(string driver)
        {
            return CreateDC(driver, null, null, IntPtr.Zero);
        }

        [DllImport("gdi32.dll")]
        public static extern int GetDeviceCaps(DCSafeHandle hDC, int nIndex);

        [DllImport("gdi32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool DeleteDC(IntPtr hDC);
    }
}
