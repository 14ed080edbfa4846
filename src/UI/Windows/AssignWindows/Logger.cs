using System.Runtime.CompilerServices;
using Serilog;

namespace AlroVex.SI.UI.Windows.AssignWindows
{
    /// <summary>
    /// Traces entry to and exit from a method in the program's log.
    /// </summary>
    internal static class Logger
    {
        internal static void TraceEnter([CallerMemberName] string memberName = "", [CallerFilePath] string filePath = "")
        {
            Log.Verbose("Enter {Member} ({File})", memberName, System.IO.Path.GetFileName(filePath));
        }

        internal static void TraceExit([CallerMemberName] string memberName = "", [CallerFilePath] string filePath = "")
        {
            Log.Verbose("Exit {Member} ({File})", memberName, System.IO.Path.GetFileName(filePath));
        }
    }
}
