using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace EVMEVIK
{
    /// <summary>
    /// What the program says about itself (product, version, copyright), where it logs, and how
    /// it words errors.
    /// </summary>
    internal static partial class SIApp
    {
        private static Assembly Program
        {
            get { return typeof(SIApp).Assembly; }
        }

        /// <summary>
        /// The product name, e.g. for window titles and report footers.
        /// </summary>
        internal static string ProductString
        {
            get { return Program.GetCustomAttribute<AssemblyProductAttribute>()?.Product ?? string.Empty; }
        }

        internal static string CopyrightString
        {
            get { return Program.GetCustomAttribute<AssemblyCopyrightAttribute>()?.Copyright ?? string.Empty; }
        }

        /// <summary>
        /// The version shown to the user.
        /// </summary>
        internal static string VersionString
        {
            get { return Program.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion ?? CurrentVersion; }
        }

        /// <summary>
        /// The program's version, as outputs record the version that generated them.
        /// </summary>
        internal static string CurrentVersion
        {
            get { return Program.GetName().Version.ToString(); }
        }

        /// <summary>
        /// The folder of the program's log files.
        /// </summary>
        internal static string LogPath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "RALTELOR", "Logs"); }
        }

        /// <summary>
        /// The messages of all the exceptions an aggregate holds, one a line.
        /// </summary>
        internal static string GetAggregateExceptionMessage(AggregateException exception)
        {
            return string.Join(Environment.NewLine, exception.Flatten().InnerExceptions.Select(inner => inner.Message));
        }
    }
}
