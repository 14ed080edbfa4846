using System.Linq;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Data;
using AlroVex.SI.Data;
using System.Collections.Generic;
using AlroVex.SI.UI.TabItems;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Classes
{
    /// <summary>
    /// Class to manage the tab items in a project
    /// </summary>
    public partial class TabItemsManager
    {
        /// <summary>
        /// Create a project based tab in the current project
        /// </summary>
        /// <typeparam name="T">The type of tab item to create</typeparam>
        /// <param name="project">Current project</param>
        /// <returns>A project based tab - T</returns>
        public T Create<T>(Project project) where T : ProjectBasedTabItem, new()
        {
            // Unlike ShowOrCreate, this never looks for an existing tab, so calling it twice for
            // the same project adds two tabs.
            T tab = new();

            // The project is set before Add so the tab already has its project when it joins the
            // manager.
            tab.Project = project;
            Add(tab);

            return tab;
        }

        /// <summary>
        /// Show or create a <see cref="ProjectSummaryTabItem"/>
        /// </summary>
        /// <typeparam name="T">The type of tab item to create or show</typeparam>
        /// <param name="project">Current project</param>
        /// <param name="projectSummaryOption">Indicator of the type of summary shown</param>
        /// <param name="tabGroup">Preferred tab group if it needs to be created from scratch</param>
        /// <returns>The tab item of type T</returns>
        public T ShowOrCreate<T>(Project project, int projectSummaryOption, TabGroup tabGroup = null) where T : ProjectSummaryTabItem, new()
        {
            // A tab is identified by its project together with the summary option, so each project
            // can have one open tab per option. SingleOrDefault throws if two tabs match, which is
            // why tabs of this kind should only be opened through this method.
            var tab = Tabmanager.TryGetTabs<T>(item => item.Project == project && item.ProjectSummaryOption == projectSummaryOption).SingleOrDefault();

            if (tab is null)
            {
                T item = new()
                {
                    Project = project,
                    ProjectSummaryOption = projectSummaryOption
                };

                // A null tab group means no group was preferred, so the tab goes wherever Add
                // without a group puts it.
                if (tabGroup is null)
                {
                    Add(item);
                }
                else
                {
                    Add(item, tabGroup);
                }

                return item;
            }
            else
            {
                // An existing tab is only brought forward. The tabGroup argument is ignored in
                // this case and the tab stays in its current group.
                Show(tab);

                return tab;
            }
        }

        /// <summary>
        /// Show or create a <see cref="UserReportTabItem"/> - overload for reports based on node time fields
        /// </summary>
        /// <typeparam name="T">The type of item to create or show</typeparam>
        /// <param name="template">The report template</param>
        /// <param name="project">Current project</param>
        /// <param name="movClass">Movement classification that the report contains</param>
        /// <param name="IsAllInOne">True if the report is for all movements; false, otherwise (ie, it is by movement classification)</param>
        /// <param name="tabGroup">Preferred tab group if it needs to be created from scratch</param>
        /// <returns>The tab item of type T</returns>
        public T ShowOrCreate<T>(UserReportTemplate template, int userReportOption, Project project, int movClass = -3, bool IsAllInOne = false, TabGroup tabGroup = null) where T : UserReportTabItem, new()
        {
            // The key includes the movement class and IsAllInOne. A request that differs only in
            // either of these opens a separate tab instead of reusing the existing one.
            var tab = Tabmanager.TryGetTabs<T>(item => item.SelectedTemplate == template && item.Project == project && item.UserReportOption == userReportOption && item.MovementClass == movClass && item.IsAllInOne == IsAllInOne).SingleOrDefault();

            if (tab is null)
            {
                // Each property compared in the lookup is copied onto the new tab, so a later call
                // with the same arguments finds this tab again.
                T item = new()
                {
                    SelectedTemplate = template,
                    Project = project,
                    UserReportOption = userReportOption,
                    MovementClass = movClass,
                    IsAllInOne = IsAllInOne
                };

                if (tabGroup is null)
                {
                    Add(item);
                }
                else
                {
                    Add(item, tabGroup);
                }

                return item;
            }
            else
            {
                Show(tab);

                return tab;
            }
        }

        /// <summary>
        /// Show or create a <see cref="UserReportTabItem"/> - overload for reports based on a <see cref="Site"/>
        /// </summary>
        /// <typeparam name="T">The type of item to create or show</typeparam>
        /// <param name="template">The report template</param>
        /// <param name="Site">Current <see cref="Site"/></param>
        /// <param name="project">Current project</param>
        /// <param name="movClass">Movement classification that the report contains</param>
        /// <param name="tabGroup">Preferred tab group if it needs to be created from scratch</param>
        /// <returns>The tab item of type T</returns>
        public T ShowOrCreate<T>(UserReportTemplate template, int userReportOption, Site Site, Project project, int movClass = -3, TabGroup tabGroup = null) where T : UserReportTabItem, new()
        {
            // The match includes the Site, so the same template for two sites gives two tabs. At
            // most one tab may match, or SingleOrDefault throws.
            var tab = Tabmanager.TryGetTabs<T>(item => item.SelectedTemplate == template && item.Sites?.SequenceEqual(new[] { Site }) == true && item.Project == project && item.UserReportOption == userReportOption && item.MovementClass == movClass).SingleOrDefault();

            if (tab is null)
            {
                T item = new()
                {
                    SelectedTemplate = template,
                    Sites = new[] { Site },
                    Project = project,
                    UserReportOption = userReportOption,
                    MovementClass = movClass
                };

                if (tabGroup is null)
                {
                    Add(item);
                }
                else
                {
                    Add(item, tabGroup);
                }

                return item;
            }
            else
            {
                Show(tab);

                return tab;
            }
        }

        /// <summary>
        /// Show or create a <see cref="UserReportTabItem"/> - overload for reports based on a <see cref="Network"/>
        /// </summary>
        /// <typeparam name="T">The type of item to create or show</typeparam>
        /// <param name="template">The report template</param>
        /// <param name="Network">Current <see cref="Network"/></param>
        /// <param name="project">Current project</param>
        /// <param name="movClass">Movement classification that the report contains</param>
        /// <param name="tabGroup">Preferred tab group if it needs to be created from scratch</param>
        /// <returns>The tab item of type T</returns>
        public T ShowOrCreate<T>(UserReportTemplate template, int userReportOption, Network Network, Project project, int movClass = -3, TabGroup tabGroup = null) where T : UserReportTabItem, new()
        {
            // The match includes the Network, so the same template for two networks gives two
            // tabs. At most one tab may match, or SingleOrDefault throws.
            var tab = Tabmanager.TryGetTabs<T>(item => item.SelectedTemplate == template && item.Networks?.SequenceEqual(new[] { Network }) == true && item.Project == project && item.UserReportOption == userReportOption && item.MovementClass == movClass).SingleOrDefault();

            if (tab is null)
            {
                T item = new()
                {
                    SelectedTemplate = template,
                    Project = project,
                    UserReportOption = userReportOption,
                    MovementClass = movClass,
                    Networks = new[] { Network }
                };

                if (tabGroup is null)
                {
                    Add(item);
                }
                else
                {
                    Add(item, tabGroup);
                }

                return item;
            }
            else
            {
                Show(tab);

                return tab;
            }
        }

        /// <summary>
        /// Show or create a <see cref="UserReportTabItem"/> - overload for reports based on a <see cref="Route"/>
        /// </summary>
        /// <typeparam name="T">The type of item to create or show</typeparam>
        /// <param name="template">The report template</param>
        /// <param name="Route">Current <see cref="Route"/></param>
        /// <param name="project">Current project</param>
        /// <param name="movClass">Movement classification that the report contains</param>
        /// <param name="tabGroup">Preferred tab group if it needs to be created from scratch</param>
        /// <returns>The tab item of type T</returns>
        public T ShowOrCreate<T>(UserReportTemplate template, int userReportOption, Route Route, Project project, int movClass = -3, TabGroup tabGroup = null) where T : UserReportTabItem, new()
        {
            // The match includes the Route, so the same template for two routes gives two tabs. At
            // most one tab may match, or SingleOrDefault throws.
            var tab = Tabmanager.TryGetTabs<T>(item => item.SelectedTemplate == template &&item.Routes?.SequenceEqual(new[] { Route }) == true && item.Project == project && item.UserReportOption == userReportOption && item.MovementClass == movClass).SingleOrDefault();

            if (tab is null)
            {
                T item = new()
                {
                    SelectedTemplate = template,
                    Project = project,
                    UserReportOption = userReportOption,
                    MovementClass = movClass,
                    Routes = new[] { Route }
                };

                if (tabGroup is null)
                {
                    Add(item);
                }
                else
                {
                    Add(item, tabGroup);
                }

                return item;
            }
            else
            {
                Show(tab);

                return tab;
            }
        }

        /// <summary>
        /// Show or create a <see cref="UserReportTabItem"/> - overload for reports based on a Network-&gt;Site pair
        /// </summary>
        /// <typeparam name="T">The type of item to create or show</typeparam>
        /// <param name="template">The report template</param>
        /// <param name="NetworkSite">The <see cref="NetworkSite"/> pair</param>
        /// <param name="project">Current project</param>
        /// <param name="movClass">Movement classification that the report contains</param>
        /// <param name="tabGroup">Preferred tab group if it needs to be created from scratch</param>
        /// <returns>The tab item of type T</returns>
        public T ShowOrCreate<T>(UserReportTemplate template, int userReportOption, NetworkSite NetworkSite, Project project, int movClass = -3, TabGroup tabGroup = null) where T : UserReportTabItem, new()
        {
            // The match includes the NetworkSite pair, so each pair gets its own tab. At most one
            // tab may match, or SingleOrDefault throws.
            var tab = Tabmanager.TryGetTabs<T>(item => item.SelectedTemplate == template && item.NetworkSites?.SequenceEqual(new[] { NetworkSite }) == true && item.Project == project && item.UserReportOption == userReportOption && item.MovementClass == movClass).SingleOrDefault();

            if (tab is null)
            {
                T item = new()
                {
                    SelectedTemplate = template,
                    Project = project,
                    UserReportOption = userReportOption,
                    MovementClass = movClass,
                    NetworkSites = new[] { NetworkSite }
                };

                if (tabGroup is null)
                {
                    Add(item);
                }
                else
                {
                    Add(item, tabGroup);
                }

                return item;
            }
            else
            {
                Show(tab);

                return tab;
            }
        }

        /// <summary>
        /// Show or create a standard report template from among a list of volume sets, by "unrolling" the list into a series of <see cref="ShowOrCreate"/>'s
        /// </summary>
        /// <typeparam name="T">The type of item to create or show</typeparam>
        /// <param name="reportID">The report id</param>
        /// <param name="volumeSets">The ist of volume sets to create or show</param>
        /// <param name="project">The current project</param>
        /// <param name="movClass">The movement classification to create or show</param>
        public void ShowOrCreate<T>(int standardReportOption, int reportID, IEnumerable<AssignVolumeSet> volumeSets, Project project, int movClass = -3, enumSITripMatrixDialogTypes enumSITripMatrixDialogType = enumSITripMatrixDialogTypes.Default) where T : StandardReportTabItem, new()
        {
            // The active group is read once, before any tab is added. Every report in the loop
            // then goes to the group that was active when the call began, whatever adding a tab
            // does to the active group.
            var tabGroup = Tabmanager.ActiveTabGroup;
            // An empty sequence opens and shows nothing. Each volume set is handled on its own:
            // existing tabs are shown, and missing tabs are created in the captured group.
            foreach (var volumeSet in volumeSets)
            {
                ShowOrCreate<T>(standardReportOption, reportID, volumeSet, project, movClass, enumSITripMatrixDialogType, tabGroup);
            }
        }

        /// <summary>
        /// Show or create a standard report template from among a list of movement classifications, by "unrolling" the list into a series of <see cref="ShowOrCreate"/>'s
        /// </summary>
        /// <typeparam name="T">The type of item to create or show</typeparam>
        /// <param name="reportID">The report id</param>
        /// <param name="volumeSets">The volume set to create or show</param>
        /// <param name="project">The current project</param>
        /// <param name="MCClasses">The movement classifications to unroll and create or show</param>
        public void ShowOrCreate<T>(int standardReportOption, int reportID, IEnumerable<AssignVolumeSet> volumeSets, Project project, IEnumerable<int> MCClasses, enumSITripMatrixDialogTypes enumSITripMatrixDialogType = enumSITripMatrixDialogTypes.Default) where T : StandardReportTabItem
        {
            // The active group is read once, before the loop, so all tabs opened here share the
            // group that was active at the start of the call.
            var tabGroup = Tabmanager.ActiveTabGroup;
            // Each volume set is passed on with the whole set of movement classifications. An
            // empty volumeSets sequence does nothing.
            foreach (var volumeSet in volumeSets)
            {
                ShowOrCreate<T>(standardReportOption, reportID, volumeSet, project, MCClasses, enumSITripMatrixDialogType, tabGroup);
            }
        }

        /// <summary>
        /// Show or create a standard report template
        /// </summary>
        /// <typeparam name="T">The type of tab item to create or show</typeparam>
        /// <param name="reportID">The report id</param>
        /// <param name="volumeSet">The volume set to create or show</param>
        /// <param name="project">The current project</param>
        /// <param name="movClass">The movement classification to create or show</param>
        /// <param name="tabGroup">Preferred tab group if it needs to be created from scratch</param>
        /// <returns>The tab item of type T</returns>
        public T ShowOrCreate<T>(int standardReportOption, int reportID, AssignVolumeSet volumeSet, Project project, int movClass = -3, enumSITripMatrixDialogTypes enumSITripMatrixDialogType = enumSITripMatrixDialogTypes.Default, TabGroup tabGroup = null) where T : StandardReportTabItem, new()
        {
            // A standard report tab is keyed by report id, volume set, project, movement class and
            // trip matrix type. The standardReportOption value is not part of the key, so a
            // request that differs only in that option shows the existing tab.
            var tab = Tabmanager.TryGetTabs<T>(item => item.ReportID == reportID && item.AssignVolumeSet == volumeSet && item.Project == project && item.MovementClass == movClass && item.TripMatrixType == enumSITripMatrixDialogType).SingleOrDefault();
            
            if (tab is null)
            {
                // volumeSet must not be null, because its VolumeBin is read while the tab is being
                // built.
                T item = new()
                {
                    Project = project,
                    StandardReportOption = standardReportOption,
                    ReportID = reportID,
                    TabName = System.Windows.Application.Current.TryFindResource("reportStandardTabHeaderTitle_" + reportID) as string,
                    FullTabName = System.Windows.Application.Current.TryFindResource("reportStandardTabHeaderFullTitle_" + reportID) as string,
                    TripMatrixType = enumSITripMatrixDialogType,
                    MovementClass = movClass,
                    AssignVolumeSet = volumeSet,
                    AssignVolumeBin = volumeSet.VolumeBin
                };
                // The report is built before the tab is added, so the tab has its content when it
                // is first shown.
                item.CreateReport();

                // Creation is the only path where tabGroup is used. The multi-set overloads pass
                // the captured active group here so their tabs stay together.
                if (tabGroup is null)
                {
                    Add(item);
                }
                else
                {
                    Add(item, tabGroup);
                }

                return item;
            }
            else
            {
                // An existing tab is shown as it is. CreateReport is not run again, and its names
                // and volume bin are not re-read.
                Show(tab);

                return tab;
            }
        }
    }
}
