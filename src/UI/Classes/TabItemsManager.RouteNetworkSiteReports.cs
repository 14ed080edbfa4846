/*
 * Finds or opens report and project tabs through the tab manager. Each ShowOrCreate overload
 * searches the existing tabs of type T for one whose key properties equal the arguments and brings
 * it forward with Show. If none matches, it creates a T, copies the keys onto it, takes its header
 * texts from application resources by report ID, builds its report and then adds it, to the given
 * tab group when there is one. The collection overloads read the active tab group once and open
 * one tab per route or network site in it. The Create methods never search and always add a new
 * tab.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.TabItems;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Classes
{
    public partial class TabItemsManager
    {
        /// <summary>
        /// The match key is project, standard report option, movement class, report ID, report
        /// option, both zones and the scheme; mcClasses is not part of it, so an existing tab with
        /// equal keys is shown unchanged even if it was built for other movement classes.
        /// </summary>
        public T ShowOrCreate<T>(int standardReportOption, int reportID, AssignScheme scheme, AssignSchemeZone origin,
            AssignSchemeZone destination, IEnumerable<int> mcClasses, Project project, int reportOption = 0,
            int movClass = -3, TabGroup tabGroup = null) where T : StandardReportTabItem
        {
            // SingleOrDefault gives null when no tab matches and throws when two or more do, so at
            // most one tab of type T may exist for any key combination.
            var returnVal = Tabmanager.TryGetTabs<T>(tab => (tab.Project == project)
                    && tab.StandardReportOption == standardReportOption &&
                    (tab.MovementClass == movClass) &&
                        tab.ReportID == reportID
                        && tab.ReportOption == reportOption
                        && tab.AssignSchemeZoneOrigin == origin
                        && tab.AssignSchemeZoneDestination == destination
                        && tab.AssignScheme == scheme).SingleOrDefault();

            if (returnVal == null)
            {
                // Activator.CreateInstance<T> needs a public parameterless constructor on T and
                // throws if there is none.
                returnVal = Activator.CreateInstance<T>();
                returnVal.Project = project;
                returnVal.StandardReportOption = standardReportOption;
                returnVal.MovementClass = movClass;
                returnVal.ReportID = reportID;
                returnVal.ReportOption = reportOption;
                // The resource key is built from the report ID; for report 105 it is
                // "reportStandardTabHeaderTitle_105". A missing or non-string resource leaves the
                // name null rather than throwing.
                returnVal.TabName = Application.Current.TryFindResource($"reportStandardTabHeaderTitle_{returnVal.ReportID}") as string;
                returnVal.FullTabName = Application.Current.TryFindResource($"reportStandardTabHeaderFullTitle_{returnVal.ReportID}") as string;
                returnVal.AssignSchemeZoneOrigin = origin;
                returnVal.AssignSchemeZoneDestination = destination;
                returnVal.MultipleMCCLassesTableForReport = mcClasses;
                returnVal.AssignScheme = scheme;

                // CreateReport runs only after every key and input property has been assigned, and
                // the tab is added only after its report exists.
                returnVal.CreateReport();

                // With no tab group passed, the one-argument Add overload decides where the tab
                // goes.
                if (tabGroup != null)
                {
                    Add(returnVal, tabGroup);
                }
                else
                {
                    Add(returnVal);
                }
            }
            else
            {
                // A found tab is only shown; none of its properties are updated from the
                // arguments.
                Show(returnVal);
            }

            return returnVal;
        }


        /// <summary>
        /// Same lookup and key as the overload above, but MultipleMCCLassesTableForReport is left
        /// at whatever the new tab's constructor set.
        /// </summary>
        public T ShowOrCreate<T>(int standardReportOption, int reportID, AssignScheme scheme,
            AssignSchemeZone origin,
            AssignSchemeZone destination, Project project, int reportOption = 0,
            int movClass = -3, TabGroup tabGroup = null) where T : StandardReportTabItem
        {
            var returnVal = Tabmanager.TryGetTabs<T>(tab => tab.Project == project
                    && tab.StandardReportOption == standardReportOption &&
                    (tab.MovementClass == movClass) &&
                        tab.ReportID == reportID
                        && tab.ReportOption == reportOption
                        && tab.AssignSchemeZoneOrigin == origin
                        && tab.AssignSchemeZoneDestination == destination
                        && tab.AssignScheme == scheme).SingleOrDefault();

            if (returnVal == null)
            {
                returnVal = Activator.CreateInstance<T>();
                returnVal.Project = project;
                returnVal.StandardReportOption = standardReportOption;
                returnVal.MovementClass = movClass;
                returnVal.ReportID = reportID;
                returnVal.ReportOption = reportOption;
                returnVal.TabName = Application.Current.TryFindResource($"reportStandardTabHeaderTitle_{returnVal.ReportID}") as string;
                returnVal.FullTabName = Application.Current.TryFindResource($"reportStandardTabHeaderFullTitle_{returnVal.ReportID}") as string;
                returnVal.AssignSchemeZoneOrigin = origin;
                returnVal.AssignSchemeZoneDestination = destination;
                returnVal.AssignScheme = scheme;

                returnVal.CreateReport();

                if (tabGroup != null)
                {
                    Add(returnVal, tabGroup);
                }
                else
                {
                    Add(returnVal);
                }
            }
            else
            {
                Show(returnVal);
            }

            return returnVal;
        }

        public void ShowOrCreate<T>(int standardReportOption, int reportID, IEnumerable<Route> routes, Project project,
            int reportOption = 0, int movClass = -3) where T : StandardReportTabItem
        {
            // The active group is read once, so the tab for every route is placed in the group
            // that was active when the call began. An empty sequence opens nothing; a null one
            // throws in the foreach.
            var tabGroup = Tabmanager.ActiveTabGroup;
            foreach (var route in routes)
            {
                // The search here is on T, so only tabs of type T with matching keys are found and
                // new tabs are of type T.
                this.ShowOrCreate<T>(standardReportOption, reportID, route, project, reportOption,
                    movClass, tabGroup);
            }
        }

        /// <summary>
        /// Routes are matched on their own, with no zones or scheme in the key, so one tab per
        /// route, type and report settings is kept.
        /// </summary>
        public T ShowOrCreate<T>(int standardReportOption, int reportID, Route Route, Project project,
            int reportOption = 0, int movClass = -3, TabGroup tabGroup = null) where T : StandardReportTabItem
        {
            var returnVal = Tabmanager.TryGetTabs<T>(tab => tab.Project == project
                    && tab.StandardReportOption == standardReportOption &&
                    (tab.MovementClass == movClass) &&
                        tab.ReportID == reportID
                        && tab.ReportOption == reportOption
                        && tab.Route == Route).SingleOrDefault();

            if (returnVal == null)
            {
                returnVal = Activator.CreateInstance<T>();
                returnVal.Project = project;
                returnVal.StandardReportOption = standardReportOption;
                returnVal.MovementClass = movClass;
                returnVal.ReportID = reportID;
                returnVal.ReportOption = reportOption;
                returnVal.TabName =
                    Application.Current.TryFindResource($"reportStandardTabHeaderTitle_{returnVal.ReportID}") as string;
                returnVal.FullTabName =
                    Application.Current.TryFindResource($"reportStandardTabHeaderFullTitle_{returnVal.ReportID}") as
                        string;
                returnVal.Route = Route;

                returnVal.CreateReport();

                if (tabGroup != null)
                {
                    Add(returnVal, tabGroup);
                }
                else
                {
                    Add(returnVal);
                }
            }
            else
            {
                Show(returnVal);
            }

            return returnVal;
        }

        public void ShowOrCreate<T>(int standardReportOption, int reportID, IEnumerable<NetworkSite> nSites, Project project,
            int reportOption = 0, int movClass = -3) where T : StandardReportTabItem
        {
            // As with routes, one group is read up front and passed to every per-site call.
            var tabGroup = Tabmanager.ActiveTabGroup;
            foreach (var nSite in nSites)
            {
                this.ShowOrCreate<T>(standardReportOption, reportID, nSite, project, reportOption,
                    movClass, tabGroup);
            }
        }

        public T ShowOrCreate<T>(int standardReportOption, int reportID, NetworkSite NetworkSite, Project project,
            int reportOption = 0, int movClass = -3, TabGroup tabGroup = null) where T : StandardReportTabItem
        {
            T returnVal;

            // A site counts as CCG-locked only if it has a NetworkCCG and the report's settings
            // entry is CCG compatible. Sites without a CCG skip the settings lookup; for sites
            // with one, a settings entry for reportID must exist, since CCGCompatible is read from
            // the FirstOrDefault result.
            var ccgLocked = NetworkSite.NetworkCCG != null
                && UserSettingsManager.StandardReportSettings
                    .FirstOrDefault(setting => setting.ReportID == reportID)
                    .CCGCompatible;

            // Report 105 is CCG-locked only when the classic movement display option is off.
            // Example: a site with a CCG, report 105 and classic format on gives false here, so
            // the search below is per site; any other CCG-compatible report ID goes to the CCG
            // search whatever that option is.
            if (ccgLocked && (reportID != 105 || !UserSettingsManager.UserOptions.Is_movement_display_in_classic_format))
            {
                // Matching on the CCG lets all sites of one CCG share a single tab, so the tab
                // found may hold a different site than the one requested and is shown as it is.
                returnVal = Tabmanager.TryGetTabs<T>(tab => tab.Project == project
                        && tab.StandardReportOption == standardReportOption
                        && tab.MovementClass == movClass &&
                        tab.ReportID == reportID
                        && tab.ReportOption == reportOption
                        && tab.NetworkSite.NetworkCCG == NetworkSite.NetworkCCG).SingleOrDefault();
            }
            else
            {
                // Outside the CCG case the key is the site itself.
                returnVal = Tabmanager.TryGetTabs<T>(tab => tab.Project == project
                        && tab.StandardReportOption == standardReportOption
                            && (tab.MovementClass == movClass) &&
                            tab.ReportID == reportID
                            && tab.ReportOption == reportOption
                            && tab.NetworkSite == NetworkSite).SingleOrDefault();
            }

            if (returnVal == null)
            {
                returnVal = Activator.CreateInstance<T>();
                returnVal.Project = project;
                returnVal.StandardReportOption = standardReportOption;
                returnVal.MovementClass = movClass;
                returnVal.ReportID = reportID;
                returnVal.ReportOption = reportOption;
                returnVal.TabName =
                    Application.Current.TryFindResource($"reportStandardTabHeaderTitle_{returnVal.ReportID}") as string;
                returnVal.FullTabName =
                    Application.Current.TryFindResource($"reportStandardTabHeaderFullTitle_{returnVal.ReportID}") as
                        string;
                // The new tab keeps the requested site even when it was searched for by CCG, and
                // later sites of that CCG will find it.
                returnVal.NetworkSite = NetworkSite;

                returnVal.CreateReport();

                if (tabGroup != null)
                {
                    Add(returnVal, tabGroup);
                }
                else
                {
                    Add(returnVal);
                }
            }
            else
            {
                Show(returnVal);
            }

            return returnVal;
        }

        /// <summary>
        /// Keeps at most one tab of type T per project; the new tab gets only its project and no
        /// report is built here.
        /// </summary>
        public T ShowOrCreate<T>(Project project) where T : ProjectBasedTabItem
        {
            var returnVal = Tabmanager.TryGetTabs<T>(tab => tab.Project == project).SingleOrDefault();

            if (returnVal == null)
            {
                returnVal = Activator.CreateInstance<T>();
                returnVal.Project = project;
                Add(returnVal);
            }
            else
            {
                Show(returnVal);
            }

            return returnVal;
        }

        /// <summary>
        /// ctorArgs select the T constructor to call, and the legs are set after construction, so
        /// that constructor cannot read Leg1 or Leg2. No search is done, so repeated calls add
        /// duplicate tabs.
        /// </summary>
        public T Create<T>(NetworkLeg leg1, NetworkLeg leg2, params object[] ctorArgs) where T : NetworkLegConnectionBasedTabItem
        {
            var tab = (T)Activator.CreateInstance(typeof(T), ctorArgs);

            tab.Leg1 = leg1;
            tab.Leg2 = leg2;

            Add(tab);
            return tab;
        }

        /// <summary>
        /// Always adds a new tab for the network, without looking for an existing one.
        /// </summary>
        public T Create<T>(Network network) where T : NetworkBasedTabItem
        {
            var tab = Activator.CreateInstance<T>();

            tab.Network = network;

            Add(tab);
            return tab;
        }

        /// <summary>
        /// Always adds a new tab for the CCG, without looking for an existing one.
        /// </summary>
        public T Create<T>(NetworkCCG ccg) where T : NetworkCCGBasedTabItem
        {
            var tab = Activator.CreateInstance<T>();
            tab.NetworkCCG = ccg;
            Add(tab);
            return tab;
        }

        /// <summary>
        /// Any exception from construction, from setting Network or from Add is caught and shown as
        /// a warning instead of being rethrown. The result is null when construction failed and the
        /// built tab when a later step failed, so callers must check for null.
        /// </summary>
        public T Create<T>(Network network, params object[] ctorArgs) where T : NetworkBasedTabItem
        {
            var tab = default(T);

            try
            {
                // Activator wraps exceptions thrown by the constructor in a
                // TargetInvocationException, which the catch below also takes.
                tab = (T)Activator.CreateInstance(typeof(T), ctorArgs);
                tab.Network = network;

                Add(tab);

            }
            catch (Exception ex)
            {
                // The message text is fixed, while the caption comes from the
                // msgboxtextWarningCaption resource; the exception's details are not shown.
                MessageBox.Show(Application.Current.MainWindow,
                    "The Network Displays picture could not be drawn.",
                    Application.Current.TryFindResource("msgboxtextWarningCaption") as string,
                    MessageBoxButton.OK, MessageBoxImage.Warning);
            }

            return tab;
        }

    }
}
