/*
 * Reads the display's pixels per inch along one axis. It opens a device context for the display,
 * queries it with the index for that axis, and wraps it in a safe handle whose ReleaseHandle
 * deletes the context when the using scope ends.
 */
using System.Windows;
using System.Windows.Controls;

namespace AlroVex.SI.UI.Classes
{
    class DeviceHelper
    {
        public static int PixelsPerInch(Orientation orientation)
        {
            //return the display DPI along the requested orientation
            int pixelsPerInch;
            int deviceCapsIndex;
            const int VERTICAL_RESOLUTION = 90;
            const int HORIZONTAL_RESOLUTION = 88;
            // Any orientation other than Horizontal falls to the vertical index.
            switch (orientation)
            {
                case Orientation.Horizontal:
                    deviceCapsIndex = HORIZONTAL_RESOLUTION;
                    break;
                default:
                    deviceCapsIndex = VERTICAL_RESOLUTION;
                    break;
            }

            using DCSafeHandle dcSafeHandle = UnsafeNativeMethods.CreateDC("DISPLAY");
            // If CreateDC returned zero or minus one, the handle is invalid, so the method returns
            // the standard 96 without calling GetDeviceCaps.
            pixelsPerInch = dcSafeHandle.IsInvalid ? 96 : UnsafeNativeMethods.GetDeviceCaps(dcSafeHandle, deviceCapsIndex);

            return pixelsPerInch;
        }
    }
    internal sealed class DCSafeHandle : Microsoft.Win32.SafeHandles.SafeHandleZeroOrMinusOneIsInvalid
    {
        /// <summary>
        /// Passing true makes the handle owned, so disposing it runs ReleaseHandle.
        /// </summary>
        private DCSafeHandle() : base(true)
        {
        }

        protected override bool ReleaseHandle()
        {
           
                return UnsafeNativeMethods.DeleteDC(handle);
           
        }
    }
}
