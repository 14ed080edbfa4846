using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace AlroVex.SI.UI.Classes
{
    /// <summary>
    /// A static class containing static objects for multiple different databases.
    /// These objects are queried to return sorted data when SelectedIndex is changed
    /// in multiple different ComboBoxes.
    /// </summary>
    public static partial class UserSettingsManager
    {
        #region Variables

        #endregion

        #region Properties

        /// <summary>
        /// Get the Options_StandardReports for NetworkMovementFlow sorted on Option in descending order.
        /// </summary>
        public static IEnumerable<UserSettings.Options_StandardReport> SortedNetworkMovementFlowDisplayOptions
        {
            get
            {
                // The query is deferred, so it reads the live collection each time a combo box
                // enumerates it. Rows added or removed later show up without rebuilding anything.
                // Changing the collection while this result is being enumerated throws
                // InvalidOperationException. The descending sort lists matching options as 5, 2,
                // 1.
                return _context.Options_StandardReports
                    .Where(o => o.ReportID == 207 &&
                               (o.Option == 1 ||
                                o.Option == 2 ||
                                o.Option == 5))
                    .OrderByDescending(o => o.Option);
            }
        }

        /// <summary>
        /// Get the Options_StandardReports for NetworkSiteMovementFlow sorted on Option in descending order.
        /// </summary>
        public static IEnumerable<UserSettings.Options_StandardReport> SortedNetworkSiteMovementFlowDisplayOptions
        {
            get
            {
                // Report 129 with options 1, 2 and 5 is the same filter that
                // SortedSiteMovementFlowDisplayOptions uses. Both lists therefore hold the same
                // rows in the same order. If the filter changes here, check whether that one
                // should change too.
                return _context.Options_StandardReports
                    .Where(o => o.ReportID == 129 &&
                               (o.Option == 1 ||
                                o.Option == 2 ||
                                o.Option == 5))
                    .OrderByDescending(o => o.Option);
            }
        }

        /// <summary>
        /// Get the Options_StandardReports for sitemovements sorted on Option in descending order
        /// </summary>
        public static IEnumerable<UserSettings.Options_StandardReport> SortedSiteMovementFlowDisplayOptions
        {
            get
            {
                // The result is the same as SortedNetworkSiteMovementFlowDisplayOptions. If a
                // matching row is missing, the list is just shorter; it is empty when nothing
                // matches.
                return _context.Options_StandardReports
                    .Where(o => (o.ReportID == 129) && (o.Option == 1 || o.Option == 2 || o.Option == 5))
                    .OrderByDescending(o => o.Option);
            }
        }

        /// <summary>
        /// Get the Options_StandardReports for NetworkMovementFlowDisplayType sorted on Option in ascending order.
        /// </summary>
        public static IEnumerable<UserSettings.Options_StandardReport> SortedNetworkMovementFlowDisplayTypeOptions
        {
            get
            {
                // Only options 3 and 4 of report 207 are included, listed as 3 then 4. Options 1,
                // 2 and 5 of the same report go to the display list, so each row appears in only
                // one of the two.
                return _context.Options_StandardReports
                    .Where(o => o.ReportID == 207 &&
                                (o.Option == 3 || o.Option == 4))
                    .OrderBy(o => o.Option);
            }
        }

        /// <summary>
        /// Get the Options_StandardReports for NetworkSiteFlows sorted on Position in ascending order.
        /// </summary>
        public static IEnumerable<UserSettings.Options_StandardReport> SortedNetworkSiteFlowsDisplayOptions
        {
            get
            {
                // All options of report 102 are included, with no option filter. OrderBy is a
                // stable sort, so rows that share a Position keep their order from the collection.
                return _context.Options_StandardReports
                    .Where(o => (o.ReportID == 102))
                    .OrderBy(o => o.Position);
            }
        }

        /// <summary>
        /// Get the Options_StandardReports for SiteFlows sorted on Position in ascending order.
        /// </summary>
        public static IEnumerable<UserSettings.Options_StandardReport> SortedSiteFlowsDisplayOptions
        {
            get
            {
                // This gives the same rows and order as SortedNetworkSiteFlowsDisplayOptions.
                return _context.Options_StandardReports
                    .Where(o => (o.ReportID == 102))
                    .OrderBy(o => o.Position);
            }
        }

        /// <summary>
        /// Get the Options_UserReports for NetworkUserReportDisplayType sorted on Option in ascending order
        /// </summary>
        public static IEnumerable<UserSettings.Options_UserReport> SortedNetworkUserReportDisplayTypeOptions
        {
            get
            {
                // This filters on UserReportOptionID rather than ReportID, because user report
                // options are kept in their own collection.
                return _context.Options_UserReports
                    .Where(o => o.UserReportOptionID == 2 &&
                                (o.Option == 3 || o.Option == 4))
                    .OrderBy(o => o.Option);
            }
        }

        /// <summary>
        /// Get the Options_StandardReports for RouteMidblockFlow sorted on Option in descending order
        /// </summary>
        public static IEnumerable<UserSettings.Options_StandardReport> SortedRouteMidblockFlowDisplayOptions
        {
            get
            {
                // Only option 2 passes the filter, so the descending sort only decides the order
                // of duplicate option 2 rows for report 308.
                return _context.Options_StandardReports
                    .Where(o => o.ReportID == 308 && o.Option == 2)
                    .OrderByDescending(o => o.Option);
            }
        }

        /// <summary>
        /// Get the Options_StandardReports for RouteMovementFlowDisplay sorted on Option in descending order
        /// </summary>
        public static IEnumerable<UserSettings.Options_StandardReport> SortedRouteMovementFlowDisplayOptions
        {
            get
            {
                // Report 307 uses the same option set as the movement flow lists, ordered 5, 2, 1.
                return _context.Options_StandardReports
                    .Where(o => o.ReportID == 307 &&
                                (o.Option == 1 || o.Option == 2 || o.Option == 5))
                    .OrderByDescending(o => o.Option);
            }
        }

        /// <summary>
        /// Get the Options_OutputGraphs from the UserSettingsModel
        /// </summary>
        public static IEnumerable<UserSettings.Options_OutputGraph> Options_OutputGraphs
        {
            get
            {
                // The collection is returned as is, unfiltered and unsorted. Callers see it in
                // stored order.
                return _context.Options_OutputGraphs;
            }
        }

        /// <summary>
        /// Get the Options_VariableRuns from the UserSettingsModel
        /// </summary>
        public static IEnumerable<UserSettings.Options_VariableRun> Options_VariableRuns
        {
            get
            {
                return _context.Options_VariableRuns;
            }
        }

        /// <summary>
        /// Get the AssignODsPerformance from the UserSettingsModel
        /// </summary>
        public static IEnumerable<UserSettings.Options_AssignODsPerformance> Options_AssignODsPerformance
        {
            get
            {
                return _context.Options_AssignODsPerformance;
            }
        }

        /// <summary>
        /// Get the AssignODPresetReports from the UserSettingsModel
        /// </summary>
        public static IEnumerable<UserSettings.Options_AssignODPresetReports> Options_AssignODPresetReports
        {
            get
            {
                return _context.Options_AssignODPresetReports;
            }
        }

        /// <summary>
        /// Get the Options_AssignODTripDisplay from the UserSettingsModel
        /// </summary>
        public static IEnumerable<UserSettings.Options_AssignODTripDisplay> Options_AssignODTripDisplay
        {
            get
            {
                return _context.Options_AssignODTripDisplay;
            }
        }

        /// <summary>
        /// Get the Options_AssignODTripDisplay from the UserSettingsModel sorted by Position
        /// </summary>
        public static IEnumerable<UserSettings.Options_AssignODTripDisplay> SortedOptions_AssignODTripDisplay
        {
            get
            {
                // Sorting by Position makes the display order independent of stored order. Ties
                // keep their stored order because OrderBy is stable.
                return _context.Options_AssignODTripDisplay.OrderBy(t => t.Position);
            }
        }
        #endregion


    }
}
