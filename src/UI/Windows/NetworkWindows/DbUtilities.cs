using System;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    /// <summary>
    /// Checks on values read from the project database.
    /// </summary>
    internal static class DbUtilities
    {
        /// <summary>
        /// A value is empty when it is null or the database null.
        /// </summary>
        internal static bool DbNull(object value) => value == null || value is DBNull;
    }
}
