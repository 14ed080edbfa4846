using System.Collections.Generic;

using AlroVex.SI.UI.ReportFragments;

namespace AlroVex.SI.UI.Reports.Builder
{
    /// <summary>
    /// Defines report templates.
    /// </summary>
    public static class ReportDefinitions
    {
        /// <summary>
        /// Starts as an empty list from the static constructor, so callers get an empty sequence,
        /// not null, when no templates are registered.
        /// </summary>
        private static IEnumerable<ReportDefinition> _allReportDefinitions;

        /// <summary>
        /// Gets all report definitions.
        /// </summary>
        public static IEnumerable<ReportDefinition> AllReportDefinitions
        {
            get { return _allReportDefinitions; }
            // Only code in this class can replace the whole collection.
            private set { _allReportDefinitions = value; }
        }

        /// <summary>
        /// Initialises variables.
        /// </summary>
        static ReportDefinitions()
        {
            _allReportDefinitions = new List<ReportDefinition>();
        }
    }
}
