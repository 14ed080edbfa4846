using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Data;
using AlroVex.SI.UI.TabItems;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace AlroVex.SI.UI.Classes
{
    public partial class TabItemsManager
    {

        #region Assign scheme

        /// <summary>
        /// Gets an assign scheme tab with a particular route
        /// </summary>
        /// <param name="route">The route of an assign scheme tab</param>
        /// <returns>The assign scheme tab with a particular route</returns>
        public AssignSchemeTabItem GetAssignSchemeTab(Route route)
        {
            // Tabs of every project are searched, since the route alone identifies the tab. Null
            // is returned when no assign scheme tab has this route, and the caller then has to
            // open a new one.
            var tab = TabItemsPerProject.Values
                .SelectMany(i => i.TabItems.OfType<AssignSchemeTabItem>())
                .Where(i => i.Route == route)
                .FirstOrDefault();

            // The first match in dictionary enumeration order is returned; if two tabs share a
            // route, which one comes back is not fixed by this code.
            return tab;
        }

        #endregion

        #region User Reports.

        /// <summary>
        /// Gets a User Report tab with particular project/site so it can be retrieved and activated.
        /// </summary>
        public T GetUserReportTab<T>(Project project, NetworkSite NetworkSite, int movClass, int userReportOption, UserReportTemplate template) where T : UserReportTabItem
        {
            // Only tabs with IsAllInOne false are returned, so an all-in-one user report tab is
            // never found here even when every other value matches. NetworkSite only has to be one
            // of the tab's sites, so a tab covering several sites is found by any of them.
            var tab = TabItemsPerProject.Values
                .SelectMany(i => i.TabItems.OfType<T>())
                .Where
                    (
                        t =>
                            t.Project == project &&
                            t.MovementClass == movClass &&
                            t.UserReportOption == userReportOption &&
                            t.SelectedTemplate == template &&
                            t.IsAllInOne == false && // This method is not used for All-in-one?
                            t.NetworkSites.Any(i => i == NetworkSite)
                    )
                .FirstOrDefault();

            // Null means no open user report tab fits, and the caller should open one.
            return tab;
        }

        #endregion

        #region Report tabs

        /// <summary>
        /// Gets a Standard Report tab with particular project/site/scheme so it can be retrieved and activated.
        /// </summary>
        public T GetStandardReportTab<T>(Project project, int reportID, AssignScheme scheme, int reportOption, int standardReportOption, int movClass) where T : StandardReportTabItem
        {
            // Project, scheme and options must all be equal, but OD selection, trip matrix type
            // and node name are not compared here, so a tab that differs only in those is still
            // returned. Callers whose tabs vary by those values need the longer overloads.
            var tab = TabItemsPerProject.Values
                .SelectMany(i => i.TabItems.OfType<T>())
                .Where
                    (
                        t =>
                            t.Project == project &&
                            t.ReportID == reportID &&
                            t.AssignScheme == scheme &&
                            t.ReportOption == reportOption &&
                            t.StandardReportOption == standardReportOption &&
                            t.MovementClass == movClass
                    )
                .FirstOrDefault();

            return tab;
        }

        /// <summary>
        /// Gets a Standard Report tab with particular project/site/scheme so it can be retrieved and activated.
        /// </summary>
        public T GetStandardReportTab<T>(Project project, int reportID, AssignScheme scheme, AssignZoneODSelection odSelection, int reportOption, int standardReportOption, int movClass) where T : StandardReportTabItem
        {
            // The same values in a different parameter order select the overload below; both
            // compare ODSelection as well, so the two find the same tabs.
            var tab = TabItemsPerProject.Values
                .SelectMany(i => i.TabItems.OfType<T>())
                .Where
                    (
                        t =>
                            t.Project == project &&
                            t.ReportID == reportID &&
                            t.AssignScheme == scheme &&
                            t.ODSelection == odSelection &&
                            t.ReportOption == reportOption &&
                            t.StandardReportOption == standardReportOption &&
                            t.MovementClass == movClass
                    )
                .FirstOrDefault();

            return tab;
        }

        /// <summary>
        /// Gets a Standard Report tab with particular project/site/scheme/OD selection so it can be retrieved and activated.
        /// </summary>
        public T GetStandardReportTab<T>(Project project, int reportID, AssignScheme scheme, int reportOption, int standardReportOption, int movClass, AssignZoneODSelection odSelection) where T : StandardReportTabItem
        {
            var tab = TabItemsPerProject.Values
                .SelectMany(i => i.TabItems.OfType<T>())
                .Where
                    (
                        t =>
                            t.Project == project &&
                            t.ReportID == reportID &&
                            t.AssignScheme == scheme &&
                            t.ReportOption == reportOption &&
                            t.StandardReportOption == standardReportOption &&
                            t.MovementClass == movClass &&
                            t.ODSelection == odSelection
                    )
                .FirstOrDefault();

            return tab;
        }

        /// <summary>
        /// Gets a Standard Report tab with particular project/site/scheme/trip matrix type so it can be retrieved and activated.
        /// </summary>
        public T GetStandardReportTab<T>(Project project, int reportID, AssignScheme scheme, int reportOption, int standardReportOption, int movClass, enumSITripMatrixDialogTypes enumSITripMatrixDialogType) where T : StandardReportTabItem
        {
            // TripMatrixType is compared, so one report with several trip matrix types keeps a
            // separate tab for each type.
            var tab = TabItemsPerProject.Values
                .SelectMany(i => i.TabItems.OfType<T>())
                .Where
                    (
                        t =>
                            t.Project == project &&
                            t.ReportID == reportID &&
                            t.AssignScheme == scheme &&
                            t.ReportOption == reportOption &&
                            t.StandardReportOption == standardReportOption &&
                            t.MovementClass == movClass &&
                            t.TripMatrixType == enumSITripMatrixDialogType
                    )
                .FirstOrDefault();

            return tab;
        }

        /// <summary>
        /// Gets a Standard Report tab with particular project/site/scheme so it can be retrieved and activated.
        /// </summary>
        public T GetStandardReportTab<T>(Project project, int reportID, AssignScheme scheme, int reportOption, int standardReportOption, int movClass, string nodeName) where T : StandardReportTabItem
        {
            // The node or arm name is compared with string equality, which is case-sensitive, so
            // names differing only in case give different tabs.
            var tab = TabItemsPerProject.Values
                .SelectMany(i => i.TabItems.OfType<T>())
                .Where
                    (
                        t =>
                            t.Project == project &&
                            t.ReportID == reportID &&
                            t.AssignScheme == scheme &&
                            t.ReportOption == reportOption &&
                            t.StandardReportOption == standardReportOption &&
                            t.MovementClass == movClass &&
                            t.NodeOrArmName == nodeName
                    )
                .FirstOrDefault();

            return tab;
        }

        /// <summary>
        /// Gets a Standard Report tab with particular project/site such that it can be retrieved and activated.
        /// </summary>
        public T GetStandardReportTab<T>(Project project, int reportID, Network Network, int reportOption, int standardReportOption, int movClass) where T : StandardReportTabItem
        {
            // Matched by network instead of assign scheme, so the AssignScheme of the tab is not
            // checked.
            var tab = TabItemsPerProject.Values
                .SelectMany(i => i.TabItems.OfType<T>())
                .Where
                    (
                        t =>
                            t.Project == project &&
                            t.ReportID == reportID &&
                            t.Network == Network &&
                            t.ReportOption == reportOption &&
                            t.StandardReportOption == standardReportOption &&
                            t.MovementClass == movClass
                    )
                .FirstOrDefault();

            return tab;
        }

        /// <summary>
        /// Gets a specific Standard Report tab such that it can be retrieved and activated.
        /// </summary>
        public T GetStandardReportTab<T>(Project project, int reportID, Site Site, int reportOption, int movClass) where T : StandardReportTabItem
        {
            // StandardReportOption is not compared, so site tabs with any standard report option
            // count as the same tab.
            var tab = TabItemsPerProject.Values
                .SelectMany(i => i.TabItems.OfType<T>())
                .Where
                    (
                        t =>
                            t.Project == project &&
                            t.ReportID == reportID &&
                            t.Site == Site &&
                            t.ReportOption == reportOption &&
                            t.MovementClass == movClass
                    )
                .FirstOrDefault();

            return tab;
        }

        /// <summary>
        /// Gets a specific Standard Report tab for a project such that it can be retrieved.
        /// </summary>
        public T GetStandardReportTab<T>(Project project, int reportID, AssignVolumeSet volumeSet, int movClass, enumSITripMatrixDialogTypes enumSITripMatrixDialogType) where T : StandardReportTabItem
        {
            // Scheme and report options are not compared; the volume set, one movement class and
            // trip matrix type decide the tab.
            var tab = TabItemsPerProject.Values
                .SelectMany(i => i.TabItems.OfType<T>())
                .Where
                    (
                        t =>
                            t.Project == project &&
                            t.ReportID == reportID &&
                            t.AssignVolumeSet == volumeSet &&
                            t.MovementClass == movClass &&
                            t.TripMatrixType == enumSITripMatrixDialogType
                    )
                .FirstOrDefault();

            return tab;
        }


        /// <summary>
        /// Gets a specific Standard Report tab for a project such that it can be retrieved.
        /// </summary>
        public T GetStandardReportTab<T>(Project project, int reportID, AssignVolumeSet volumeSet, IEnumerable<int> MCClasses, enumSITripMatrixDialogTypes enumSITripMatrixDialogType) where T : StandardReportTabItem
        {
            // A tab matches when every movement class it already shows is among MCClasses, counted
            // after Intersect drops duplicates; e.g. a tab with {1, 2} matches MCClasses {1, 2, 3}
            // but not {1}. A tab whose class list is empty always matches, and a list holding a
            // repeated class never does, because Count() then exceeds the distinct intersection.
            var tab = TabItemsPerProject.Values
                .SelectMany(i => i.TabItems.OfType<T>())
                .Where
                    (
                        t =>
                            t.Project == project &&
                            t.ReportID == reportID &&
                            t.AssignVolumeSet == volumeSet &&
                            t.MultipleMCCLassesTableForReport.Intersect(MCClasses).Count() == t.MultipleMCCLassesTableForReport.Count() &&
                            t.TripMatrixType == enumSITripMatrixDialogType
                    )
                .FirstOrDefault();

            return tab;
        }


        /// <summary>
        /// Gets a specific Standard Report tab for a project such that it can be retrieved.
        /// </summary>
        public T GetStandardReportTab<T>(Project project, int reportID, SiteVolumeBin volumeBin) where T : StandardReportTabItem
        {
            // Only project, report ID and volume bin are compared, so movement class and report
            // options of the tab play no part.
            var tab = TabItemsPerProject.Values
                .SelectMany(i => i.TabItems.OfType<T>())
                .Where
                    (
                        t =>
                            t.Project == project &&
                            t.ReportID == reportID &&
                            t.SiteVolumeBin == volumeBin
                    )
                .FirstOrDefault();

            return tab;
        }

        #endregion
    }
}
