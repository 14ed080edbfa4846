using System.Diagnostics;
using System.Linq;

namespace EVMEVIK
{
    internal static partial class SIApp
    {
        /// <summary>
        /// True when another copy of the program runs on this machine for this user's session (a
        /// process of the same name besides this one).
        /// </summary>
        internal static bool IsAnotherInstanceRunning()
        {
            using (Process current = Process.GetCurrentProcess())
            {
                Process[] others = Process.GetProcessesByName(current.ProcessName);
                bool running = others.Any(p => p.Id != current.Id && p.SessionId == current.SessionId);
                foreach (Process p in others)
                    p.Dispose();
                return running;
            }
        }
    }
}
