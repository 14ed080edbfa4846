/*
 * Equality predicates that test whether an existing tab item's stored fields match a requested set
 * of values, each returning true only when every compared field is equal. Overloads differ in
 * which fields they include, so a field omitted from an overload is ignored by it. Class-typed
 * fields are compared with ==, which means reference equality unless the type overloads the
 * operator.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.TabItems;
using AlroVex.SI.UI.UserSettings;

#nullable disable

namespace AlroVex.SI.UI.Classes
{
    public partial class TabItemsManager
    {
        /// <summary>
        /// Matches a standard report setting by its report ID alone.
        /// </summary>
        private bool StandardReportOptionSelected(StandardReportSetting r, int reportID)
        {
            return r.ReportID == reportID;
        }

        private bool ObjectEquals<T>(T t, Project project) where T : ProjectBasedTabItem
        {
            return t.Project == project;
        }

        private bool ObjectEquals<T>(T t, Project project, int reportID, AssignScheme scheme, int reportOption, int standardReportOption) where T : StandardReportTabItem
        {
            return t.Project == project && t.ReportID == reportID && t.AssignScheme == scheme
                && t.ReportOption == reportOption && t.StandardReportOption == standardReportOption;
        }

        private bool ObjectEquals<T>(T t, Project project, int reportID, AssignScheme scheme, int reportOption, int standardReportOption, AlroVex.SI.Resources.enumSITripMatrixDialogTypes enumSITripMatrixDialogType) where T : StandardReportTabItem
        {
            // Reuses the five-field overload and additionally requires the trip matrix dialog type
            // to match.
            return ObjectEquals(t, project, reportID, scheme, reportOption, standardReportOption) && t.TripMatrixType == enumSITripMatrixDialogType;
        }

        private bool ObjectEquals<T>(T t, Project project, int reportID, AssignScheme scheme, int reportOption, int standardReportOption, int movClass, AlroVex.SI.Resources.enumSITripMatrixDialogTypes enumSITripMatrixDialogType) where T : StandardReportTabItem
        {
            // Same as the trip matrix overload plus a movement class check, so two items differing
            // only in movement class are treated as different.
            return ObjectEquals(t, project, reportID, scheme, reportOption, standardReportOption) && t.MovementClass == movClass && t.TripMatrixType == enumSITripMatrixDialogType;
        }

        /// <summary>
        /// Compares origin and destination zones alongside the scheme, but ignores the trip matrix
        /// type.
        /// </summary>
        private bool ObjectEquals<T>(T t, Project project, int reportID, AssignScheme scheme, AssignSchemeZone origin, AssignSchemeZone destination, int reportOption, int standardReportOption, int movClass) where T : StandardReportTabItem
        {
            return t.Project == project && t.ReportID == reportID && t.AssignScheme == scheme
                && t.AssignSchemeZoneOrigin == origin && t.AssignSchemeZoneDestination == destination
                && t.ReportOption == reportOption && t.StandardReportOption == standardReportOption && t.MovementClass == movClass;
        }

        /// <summary>
        /// Route-based match that ignores the assign scheme and the standard report option.
        /// </summary>
        private bool ObjectEquals<T>(T t, Project project, int reportID, Route Route, int reportOption, int movClass) where T : StandardReportTabItem
        {
            return t.Project == project && t.ReportID == reportID && t.Route == Route
                && t.ReportOption == reportOption && t.MovementClass == movClass;
        }

        /// <summary>
        /// Sites match by their NetworkCCG value rather than by identity, so two distinct
        /// NetworkSite objects with the same NetworkCCG count as equal; both t.NetworkSite and the
        /// argument must be non-null or a NullReferenceException is thrown.
        /// </summary>
        private bool ObjectEquals<T>(T t, Project project, int reportID, int standardReportOption, NetworkSite NetworkSite, int reportOption, int movClass) where T : StandardReportTabItem
        {
            return t.Project == project && t.ReportID == reportID && t.StandardReportOption == standardReportOption
                && t.NetworkSite.NetworkCCG == NetworkSite.NetworkCCG

                && t.ReportOption == reportOption

                && t.MovementClass == movClass;
        }

        /// <summary>
        /// Unlike the overload above, compares the NetworkSite objects themselves with ==.
        /// </summary>
        private bool ObjectEqualsNetworkSite<T>(T t, Project project, int reportID, int standardReportOption, NetworkSite NetworkSite, int reportOption, int movClass) where T : StandardReportTabItem
        {
            return t.Project == project && t.ReportID == reportID && t.StandardReportOption == standardReportOption
                && t.NetworkSite == NetworkSite
                && t.ReportOption == reportOption
                && t.MovementClass == movClass;
        }

        /// <summary>
        /// Order matters: a pair passed as (B, A) does not match an item holding (A, B).
        /// </summary>
        private bool ObjectEquals<T>(T t, Site site1, Site site2) where T : TwoSiteBasedTabItem
        {
            return t.Site == site1 && t.Site2 == site2;
        }

        private bool ObjectEquals<T>(T t, Site site1, Site site2, int compareOption) where T : InputComparisonTabItem
        {
            // Requires t.report to be non-null before its CompareOption is read.
            return t.Site == site1 && t.Site2 == site2 && t.report.CompareOption == compareOption;
        }
    }
}
