/*
 * Builds and refreshes the header of a tab whose content belongs to a Project. Assigning the
 * Project dependency property always runs UpdateHeader through the change callback. UpdateHeader
 * picks one of three paths by the tab's runtime type: UserReportTabItem, StandardReportTabItem, or
 * any other subclass. Each path looks up tooltip, type and icon strings in application resources,
 * loads the SVG icon, attaches it with SetIcon and replaces Header with a new TabHeaderViewModel.
 * A null Project stops the rebuild, so the header keeps its last state.
 */
using System;
using System.Linq;
using System.Windows;

using AlroVex.GUIResources.Classes;
using AlroVex.SI.UI.Windows;
using AlroVex.SI.UI.TabItems;
using AlroVex.SI.Graphics.Layout;
using AlroVex.GUIResources.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.Controls
{
    using System = global::System;

    /// <summary>
    ///     Base class for tab items that contained Projects
    /// </summary>
    public class ProjectBasedTabItem : TabItemBase
    {

        #region Properties

        /// <summary>
        ///     Project data item
        /// </summary>
        public static readonly DependencyProperty ProjectProperty =
          DependencyProperty.Register(
            "Project",
            typeof(Project),
            typeof(ProjectBasedTabItem),
            new UIPropertyMetadata((s, e) =>
            {
                (s as ProjectBasedTabItem).ProjectPropertyChanged(e);
            }
          )
        );

        /// <summary>
        /// Project data item
        /// </summary>
        public Project Project
        {
            get
            {
                return (Project)GetValue(ProjectProperty);
            }
            set
            {
                SetValue(ProjectProperty, value);
            }
        }

        #endregion

        #region Cleanup

        /// <summary>
        /// Cleanup the view model explicitly
        /// </summary>
        public override void Dispose()
        {
            // Base cleanup runs first; clearing Project afterwards raises the change callback when
            // Project was set, and UpdateHeader then returns at once because Project is null.
            base.Dispose();
            Project = null;
        }
        #endregion

        #region Tab Creation

        /// <summary>
        /// Update the Project report tabs
        /// </summary>
        /// <param name="args">Property change event arguments</param>
        protected virtual void ProjectPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Runs on every change of Project, including a change to null. Subclasses that
            // override this must call it to keep the header current.
            UpdateHeader();
        }

        /// <summary>
        /// Builds the header for user report tabs, for standard report tabs and for all other
        /// subclasses, in that order of checks; each path ends by assigning a new Header.
        /// </summary>
        internal override void UpdateHeader()
        {
            // Without a Project nothing is rebuilt and the current Header is kept.
            if (Project == null) return;

            var this_ = this as UserReportTabItem;

            #region USER TAB

            if (this_ != null)
            {
                // The full name comes from the chosen template, so SelectedTemplate has to be set
                // before this runs.
                FullTabName = this_.SelectedTemplate.Name;

                // The short name keeps at most nine characters; for example "NetworkSummary" (14
                // characters) becomes "NetworkSu", while "Routes" stays as it is.
                if (FullTabName.Length > 9)
                {
                    TabName = FullTabName.Substring(0, 9);
                }
                else
                {
                    TabName = FullTabName;
                }

                // These starting values stay in place when UserReportOption matches no case below:
                // site type text, an empty icon path, no data item and a Normal multi type.
                string type = Application.Current.TryFindResource("tabTypeUserSite") as string;
                string typeIcon = "";
                string toolTip = Application.Current.TryFindResource("stringTabTooltipNotByMC") as string;
                // obj2 is never assigned on this path, so DataItem2 is always null for user tabs.
                object obj1 = null, obj2 = null;
                bool IsNetworkRoutesReport = false;
                MultiDataItemReportType multi = MultiDataItemReportType.Normal;
                // Pairs of option codes share a branch: 2 and 8, 3 and 11, 4 and 9, 5 and 10.
                int subTabType = this_.UserReportOption;

                switch (subTabType)
                {
                    #region SITE USER

                    case 1:

                        // With more than one site the header is marked multi-site and carries no
                        // single data item; with one site that site is the data item; with none
                        // FirstOrDefault yields null.
                        if (this_.Sites.Count() > 1)
                        {
                            multi = MultiDataItemReportType.MultiSite;
                        }
                        else
                        {
                            obj1 = this_.Sites.FirstOrDefault();
                        }

                        type = Application.Current.TryFindResource("tabTypeUserSite") as string;
                        typeIcon = "pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Ribbon/SITE REPORTS_Site User Report 16.svg";

                        break;

                    #endregion

                    #region NETWORK USER

                    case 2:
                    case 8:

                        if (this_.Networks.Count() > 1)
                        {
                            multi = MultiDataItemReportType.MultiNetwork;
                        }
                        else
                        {
                            obj1 = this_.Networks.FirstOrDefault();
                        }

                        type = Application.Current.TryFindResource("tabTypeUserNetwork") as string;
                        typeIcon = "pack://application:,,,/AlroVex.GUIResources;component/Vectors/Network Ribbon/NETWORK OUTPUT_User Report 16.svg";

                        break;

                    #endregion

                    #region ROUTES USER

                    case 3:
                    case 11:

                        if (this_.Routes.Count() > 1)
                        {
                            multi = MultiDataItemReportType.MultiRoute;
                        }
                        else
                        {
                            obj1 = this_.Routes.FirstOrDefault();
                        }

                        type = Application.Current.TryFindResource("tabTypeUserRoute") as string;
                        typeIcon = "pack://application:,,,/AlroVex.GUIResources;component/Vectors/Route Ribbon/ROUTE OUTPUT_User Report 16.svg";

                        break;

                    #endregion

                    #region NETWORK ROUTES USER

                    // Uses the network selection like options 2 and 8, but with the route type
                    // text and route icon, and it flags the header as a network routes report.
                    case 4:
                    case 9:

                        if (this_.Networks.Count() > 1)
                        {
                            multi = MultiDataItemReportType.MultiNetwork;
                        }
                        else
                        {
                            obj1 = this_.Networks.FirstOrDefault();
                        }

                        IsNetworkRoutesReport = true;
                        type = Application.Current.TryFindResource("tabTypeUserNetworkRoute") as string;
                        typeIcon = "pack://application:,,,/AlroVex.GUIResources;component/Vectors/Route Ribbon/ROUTE OUTPUT_User Report 16.svg";

                        break;

                    #endregion

                    #region NETWORK SITES USER

                    // Several network sites are marked MultiSite, the same value used for plain
                    // site reports, while the type text is the network one.
                    case 5:
                    case 10:

                        if (this_.NetworkSites.Count() > 1)
                        {
                            multi = MultiDataItemReportType.MultiSite;
                        }
                        else
                        {
                            obj1 = this_.NetworkSites.FirstOrDefault();
                        }

                        type = Application.Current.TryFindResource("tabTypeUserNetwork") as string;
                        typeIcon = "pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Ribbon/SITE REPORTS_Site User Report 16.svg";

                        break;

                    #endregion
                }

                TabType = type;

                // The same loaded image is attached to the tab and also stored in the header.
                var typeImage = SvgHelper.LoadSvgImage(typeIcon);

                SetIcon(this, typeImage);

                Header = new TabHeaderViewModel
                {
                    ShortTabName = TabName,
                    FullTabName = FullTabName,
                    IsNetworkRoutesReport = IsNetworkRoutesReport,
                    Icon = typeImage,
                    McName = toolTip,
                    DataItem1 = obj1,
                    DataItem2 = obj2,
                    MultiDataItemTab = multi
                };

                // Returning here keeps the standard-tab logic below from overwriting the user-tab
                // header.
                return;
            }

            #endregion

            #region STANDARD TAB

            // Tabs that are neither user nor standard tabs get a plain header that reuses the
            // current names and the icon already attached, with Project as the data item.
            var std = this as StandardReportTabItem;

            if (std == null)
            {
                Header = new TabHeaderViewModel
                {
                    ShortTabName = TabName,
                    FullTabName = FullTabName,
                    Icon = GetIcon(this),
                    McName = Application.Current.TryFindResource("stringTabTooltipNotByMC") as string,
                    DataItem1 = Project
                };

                return;
            }

            // Options that match no case below, such as 6, keep an empty icon path, the not-by-MC
            // tooltip and no data items.
            string icon = "";
            string mcName = Application.Current.TryFindResource("stringTabTooltipNotByMC") as string;
            object dataItem1 = null, dataItem2 = null;
            bool isNetworkRoutesReport = false;

            // Icon keys join a letter prefix with ReportID; option 2 with ReportID 40 looks up
            // "reportStandardTabIconN_40". The tooltip key is "mc_name_" plus MovementClass. A
            // missing resource, or one that is not a string, gives null.
            switch (std.StandardReportOption)
            {
                case 1:

                    dataItem1 = std.Site;
                    icon = Application.Current.TryFindResource($"reportStandardTabIconS_{std.ReportID}") as string;
                    mcName = Application.Current.TryFindResource($"mc_name_{std.MovementClass}") as string;

                    break;

                case 2:

                    dataItem1 = std.Network;
                    icon = Application.Current.TryFindResource($"reportStandardTabIconN_{std.ReportID}") as string;
                    mcName = Application.Current.TryFindResource($"mc_name_{std.MovementClass}") as string;

                    break;

                case 3:

                    dataItem1 = std.Route;
                    icon = Application.Current.TryFindResource($"reportStandardTabIconR_{std.ReportID}") as string;
                    mcName = Application.Current.TryFindResource($"mc_name_{std.MovementClass}") as string;

                    break;

                // Takes the network as data but the route icon prefix, and flags the header as a
                // network routes report.
                case 4:

                    dataItem1 = std.Network;
                    isNetworkRoutesReport = true;
                    icon = Application.Current.TryFindResource($"reportStandardTabIconR_{std.ReportID}") as string;
                    mcName = Application.Current.TryFindResource($"mc_name_{std.MovementClass}") as string;

                    break;

                case 5:

                    dataItem1 = std.NetworkSite;
                    icon = Application.Current.TryFindResource($"reportStandardTabIconN_{std.ReportID}") as string;
                    mcName = Application.Current.TryFindResource($"mc_name_{std.MovementClass}") as string;

                    break;

                case 7:
                case 8:
                case 9:
                case 10:
                case 11:

                    // Options 7 to 11 all take the assignment scheme's network and the OD
                    // selection as the two data items; only the icon prefix differs between them.
                    dataItem1 = std.AssignScheme.Network;
                    dataItem2 = std.ODSelection;

                    switch (std.StandardReportOption)
                    {
                        case 8:
                        case 11:
                            icon = Application.Current.TryFindResource($"reportStandardTabIconN_{std.ReportID}") as string;
                            break;

                        case 9:
                        case 10:
                            icon = Application.Current.TryFindResource($"reportStandardTabIconR_{std.ReportID}") as string;
                            break;

                        // Inside this group only option 7 reaches the default, which picks the A
                        // prefix.
                        default:
                            icon = Application.Current.TryFindResource($"reportStandardTabIconA_{std.ReportID}") as string;
                            break;
                    }

                    mcName = Application.Current.TryFindResource($"mc_name_{std.MovementClass}") as string;

                    break;

                case 12:

                    dataItem1 = std.SiteVolumeBin;
                    icon = Application.Current.TryFindResource($"reportStandardTabIconV_{std.ReportID}") as string;
                    mcName = Application.Current.TryFindResource($"mc_name_{std.MovementClass}") as string;

                    break;

                case 13:

                    dataItem1 = std.AssignVolumeBin;
                    icon = Application.Current.TryFindResource($"reportStandardTabIconA_{std.ReportID}") as string;
                    mcName = Application.Current.TryFindResource($"mc_name_{std.MovementClass}") as string;

                    break;
            }

            var iconImage = SvgHelper.LoadSvgImage(icon);

            SetIcon(this, iconImage);

            // These three report IDs always get the not-by-MC tooltip whatever their
            // MovementClass; the check runs after the switch, so it overrides the value set there.
            if (std.ReportID == 133 || std.ReportID == 217 || std.ReportID == 312)
            {
                mcName = Application.Current.TryFindResource("stringTabTooltipNotByMC") as string;
            }

            // TabName and FullTabName are used as they already stand, since this path never sets
            // them; MultiDataItemTab is left at its default.
            Header = new TabHeaderViewModel
            {
                ShortTabName = TabName,
                FullTabName = FullTabName,
                Icon = iconImage,
                IsNetworkRoutesReport = isNetworkRoutesReport,
                McName = mcName,
                DataItem1 = dataItem1,
                DataItem2 = dataItem2
            };

            #endregion
        }
        #endregion

    }
}
