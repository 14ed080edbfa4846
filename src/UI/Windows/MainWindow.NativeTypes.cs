using System;

namespace AlroVex.SI.UI.Windows
{
    public partial class MainWindow
    {
        /// <summary>
        /// The window messages the snapping hook handles.
        /// </summary>
        private enum WM
        {
            SHOWWINDOW = 0x0018,
            GETMINMAXINFO = 0x0024,
            EXITSIZEMOVE = 0x0232
        }

        /// <summary>
        /// Fits a maximised window to the working area of its monitor: the offsets and size are
        /// filled from the monitor, then the window is sized, bounded and placed there.
        /// </summary>
        private class WorkingAreaFit
        {
            private const uint SWP_NOSIZE = 0x0001;
            private const uint SWP_NOMOVE = 0x0002;
            private const uint SWP_NOZORDER = 0x0004;

            public IntPtr hwnd;
            public int leftPosOffset;
            public int topPosOffset;
            public int workingAreaWidth;
            public int workingAreaHeight;

            public void ResizeToWorkingArea()
            {
                SetWindowPos(hwnd, IntPtr.Zero, 0, 0, workingAreaWidth, workingAreaHeight, SWP_NOMOVE | SWP_NOZORDER);
            }

            public void ApplyWorkingAreaBounds()
            {
                SetWindowPos(hwnd, IntPtr.Zero, leftPosOffset, topPosOffset, workingAreaWidth, workingAreaHeight, SWP_NOZORDER);
            }

            public void PositionInWorkingArea()
            {
                SetWindowPos(hwnd, IntPtr.Zero, leftPosOffset, topPosOffset, 0, 0, SWP_NOSIZE | SWP_NOZORDER);
            }
        }
    }
}
