/*
 * Opens standard report tabs keyed by project and report ID plus one subject: a volume set with
 * trip matrix settings, a site volume bin, a site, or a network. Each single-subject overload
 * looks in the tab manager for a matching open tab. If one exists it is shown; otherwise a new tab
 * of type T is created, given its keys and localized header titles, asked to build its report and
 * then added. The collection overloads read the active tab group once and pass it to the
 * single-subject overload for every element, so a batch lands in one group.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Mapping;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using System;
using System.Linq;
using System.Windows;
using AlroVex.SI.UI.TabItems;
using System.Collections;
using System.Collections.Generic;

namespace AlroVex.SI.UI.Classes;

public partial class TabItemsManager
{
    /// <summary>
    /// Returns either the reused tab or the newly built one. Reuse requires project, report ID,
    /// volume set, movement class table and trip matrix type to match.
    /// </summary>
    public T ShowOrCreate<T>(int standardReportOption, int reportID, AssignVolumeSet volumeSet, Project project,
        IEnumerable<int> MCClasses, enumSITripMatrixDialogTypes enumSITripMatrixDialogType = enumSITripMatrixDialogTypes.TotalOnly,
            TabGroup tabGroup = null)
        where T : StandardReportTabItem
    {
        // SingleOrDefault returns null when no open tab matches and throws
        // InvalidOperationException when more than one does, so at most one open tab per key
        // combination is expected.
        T tab = Tabmanager.TryGetTabs<T>(item => item.Project == project &&
            item.ReportID == reportID && item.AssignVolumeSet == volumeSet && item.MultipleMCCLassesTableForReport == MCClasses &&
                item.TripMatrixType == enumSITripMatrixDialogType).SingleOrDefault();

        if (tab == null)
        {
            // T carries no new() constraint, so a tab type without a public parameterless
            // constructor fails here at runtime rather than at compile time.
            tab = Activator.CreateInstance<T>();
            tab.Project = project;
            tab.StandardReportOption = standardReportOption;
            tab.ReportID = reportID;
            // Header keys are built from the report ID, so report 12 looks up
            // reportStandardTabHeaderTitle_12. A missing resource or a non-string value leaves the
            // name null.
            tab.TabName = Application.Current.TryFindResource("reportStandardTabHeaderTitle_" + tab.ReportID) as string;
            tab.FullTabName = Application.Current.TryFindResource("reportStandardTabHeaderFullTitle_" + tab.ReportID) as string;
            tab.TripMatrixType = enumSITripMatrixDialogType;
            tab.MultipleMCCLassesTableForReport = MCClasses;
            tab.AssignVolumeSet = volumeSet;
            // volumeSet must not be null, since its VolumeBin is read here and the set itself is
            // also stored on the tab.
            tab.AssignVolumeBin = volumeSet.VolumeBin;

            // All keys and titles are assigned before CreateReport runs and before the tab is
            // added, so the report is created on a fully keyed tab.
            tab.CreateReport();

            if (tabGroup != null)
                Add(tab, tabGroup);
            else
                Add(tab);
        }
        else if (tab != null)
            Show(tab);

        return tab;
    }

    public void ShowOrCreate<T>(int standardReportOption, int reportID, IEnumerable<SiteVolumeBin> volumeBins, Project project)
        where T : StandardReportTabItem
    {
        // The active group is read once before the loop, so each bin's tab is offered the same
        // group. When it is null, each tab falls back to the plain Add.
        TabGroup active = Tabmanager.ActiveTabGroup;

        // An empty sequence opens nothing, and a null one throws when enumerated.
        foreach (SiteVolumeBin volumeBin in volumeBins)
            ShowOrCreate<T>(standardReportOption, reportID, volumeBin, project, active);
    }

    public T ShowOrCreate<T>(int standardReportOption, int reportID, SiteVolumeBin volumeBin, Project project,
        TabGroup tabGroup = null)
        where T : StandardReportTabItem
    {
        // Only project, report ID and volume bin decide reuse here. A call with a different
        // standardReportOption therefore shows the existing tab unchanged.
        T tab = Tabmanager.TryGetTabs<T>(item => item.Project == project &&
            item.ReportID == reportID && item.SiteVolumeBin == volumeBin).SingleOrDefault();

        if (tab == null)
        {
            tab = Activator.CreateInstance<T>();
            tab.Project = project;
            tab.StandardReportOption = standardReportOption;
            tab.ReportID = reportID;
            tab.TabName = Application.Current.TryFindResource("reportStandardTabHeaderTitle_" + tab.ReportID) as string;
            tab.FullTabName = Application.Current.TryFindResource("reportStandardTabHeaderFullTitle_" + tab.ReportID) as string;
            tab.SiteVolumeBin = volumeBin;

            tab.CreateReport();

            if (tabGroup != null)
                Add(tab, tabGroup);
            else
                Add(tab);
        }
        else if (tab != null)
            Show(tab);

        return tab;
    }

    /// <summary>
    /// This method solely exists so that reports with multiple sites per report type can reuse this code
    /// for their own different purposes.
    /// </summary>
    public void ShowOrCreate<T>(int standardReportOption, int reportID, IEnumerable<Site> Sites, Project project,
        int reportOption = 0, int movClass = -3)
        where T : StandardReportTabItem
    {
        // Same batching as the volume bin overload: one active group is used for all sites.
        var active = Tabmanager.ActiveTabGroup;

        foreach (var site in Sites)
            ShowOrCreate<T>(standardReportOption, reportID, site, project,
                reportOption, movClass, active);
    }

    public T ShowOrCreate<T>(int standardReportOption, int reportID, Site Site, Project project,
        int reportOption = 0, int movClass = -3, TabGroup tabGroup = null)
        where T : StandardReportTabItem
    {
        // Besides the site, the report option and movement class must match. standardReportOption
        // is not compared, unlike in the network overload.
        T tab = Tabmanager.TryGetTabs<T>(item => item.Project == project &&
            item.ReportID == reportID && item.Site == Site &&
            item.ReportOption == reportOption && item.MovementClass == movClass).SingleOrDefault();

        if (tab == null)
        {
            tab = Activator.CreateInstance<T>();
            tab.Project = project;
            tab.StandardReportOption = standardReportOption;
            tab.MovementClass = movClass;
            tab.ReportID = reportID;
            tab.ReportOption = reportOption;
            tab.TabName = Application.Current.TryFindResource("reportStandardTabHeaderTitle_" + tab.ReportID) as string;
            tab.FullTabName = Application.Current.TryFindResource("reportStandardTabHeaderFullTitle_" + tab.ReportID) as string;
            tab.Site = Site;

            tab.CreateReport();

            if (tabGroup == null)
                Add(tab);
            else
                Add(tab, tabGroup);
        }
        else if (tab != null)
            Show(tab);

        return tab;
    }

    /// <summary>
    /// This method solely exists so that reports with multiple networks per report type can reuse this code
    /// for their own different purposes.
    /// </summary>
    public void ShowOrCreate<T>(int standardReportOption, int reportID, IEnumerable<Network> networks, Project project,
        int reportOption = 0, int movClass = -3)
        where T : StandardReportTabItem
    {
        var active = Tabmanager.ActiveTabGroup;

        foreach (Network network in networks)
            ShowOrCreate<T>(standardReportOption, reportID, network, project,
                reportOption, movClass, active);
    }

    public T ShowOrCreate<T>(int standardReportOption, int reportID, Network Network, Project project,
        int reportOption = 0, int movClass = -3, TabGroup tabGroup = null)
        where T : StandardReportTabItem
    {
        // This lookup also compares StandardReportOption, so the same network and report with a
        // different standard option opens a second tab.
        T tab = Tabmanager.TryGetTabs<T>(item => item.Project == project &&
            item.ReportID == reportID && item.Network == Network && item.ReportOption == reportOption &&
                item.StandardReportOption == standardReportOption && item.MovementClass == movClass).SingleOrDefault();

        if (tab == null)
        {
            tab = Activator.CreateInstance<T>();
            tab.Project = project;
            tab.StandardReportOption = standardReportOption;
            tab.MovementClass = movClass;
            tab.ReportID = reportID;
            tab.ReportOption = reportOption;
            tab.TabName = Application.Current.TryFindResource("reportStandardTabHeaderTitle_" + tab.ReportID) as string;
            tab.FullTabName = Application.Current.TryFindResource("reportStandardTabHeaderFullTitle_" + tab.ReportID) as string;
            tab.Network = Network;

            tab.CreateReport();

            if (tabGroup == null)
                Add(tab);
            else
                Add(tab, tabGroup);

        }
        else if (tab != null)
            Show(tab);

        return tab;

    }

    /// <summary>
    /// This method solely exists so that reports with multiple schemes per report type can reuse this code
    /// for their own different purposes.
    /// </summary>
    public void ShowOrCreate<T>(int standardReportOption, int reportID, IEnumerable<AssignScheme> schemes, Project project,
        int reportOption = 0, int movClass = -3)
        where T : StandardReportTabItem
    {
        // Each scheme is passed to the single-scheme overload together with the group that was
        // active when the batch began.
        var active = Tabmanager.ActiveTabGroup;

        foreach (AssignScheme scheme in schemes)
            ShowOrCreate<T>(standardReportOption, reportID, scheme, project,
                reportOption, movClass, active);
    }
}
