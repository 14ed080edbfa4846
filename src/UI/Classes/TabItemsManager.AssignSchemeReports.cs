/*
 * Six overloads of ShowOrCreate either bring forward an open standard report tab of type T that
 * matches a set of keys, or build, configure and add a new one. Each passes a predicate to
 * Tabmanager.TryGetTabs and takes SingleOrDefault of the result. If nothing matches, T is created
 * with its parameterless constructor. Its project, report identifiers, movement class and any OD
 * selection, class list or trip matrix type are then set, and header texts are looked up from
 * application resources keyed by report ID. The scheme is assigned, CreateReport runs, and the tab
 * is added to the given group or the default place. The overloads differ only in which properties
 * form the match key and which are assigned.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.TabItems;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace AlroVex.SI.UI.Classes
{
    public partial class TabItemsManager
    {
        /// <summary>
        /// Matches on option, report ID, report option, scheme ID, OD selection, movement class and
        /// project. movClass defaults to -3 and is part of the key, so a tab created with the
        /// default is found again only by calls that also leave the default or pass -3.
        /// </summary>
        public T ShowOrCreate<T>(int standardReportOption, int reportID, AssignScheme scheme, AssignZoneODSelection odSelection, Project project, int reportOption = 0, int movClass = -3, TabGroup tabGroup = null) where T : StandardReportTabItem
        {
            // SingleOrDefault throws InvalidOperationException if two open tabs satisfy the
            // predicate, so the key fields must stay unique per open tab. scheme must be non-null,
            // as its AssignScheme_id is read for every tab checked.
            var selected = Tabmanager.TryGetTabs<T>(tab => tab.StandardReportOption == standardReportOption && tab.ReportID == reportID && tab.ReportOption == reportOption && tab.AssignScheme.AssignScheme_id == scheme.AssignScheme_id && tab.ODSelection == odSelection && tab.MovementClass == movClass && tab.Project == project).SingleOrDefault();
            if (selected is null)
            {
                // Activator.CreateInstance<T> needs T to have a public parameterless constructor
                // and throws MissingMethodException otherwise.
                selected = Activator.CreateInstance<T>();

                selected.Project = project;
                selected.StandardReportOption = standardReportOption;
                selected.ODSelection = odSelection;
                selected.MovementClass = movClass;
                selected.ReportID = reportID;
                selected.ReportOption = reportOption;
                // The resource key is the prefix plus the report ID, e.g. ReportID 12 gives
                // "reportStandardTabHeaderTitle_12". TryFindResource returns null for a missing
                // key and the as-cast gives null for a non-string resource, so TabName and
                // FullTabName can be null.
                selected.TabName = Application.Current.TryFindResource("reportStandardTabHeaderTitle_" + selected.ReportID) as string;
                selected.FullTabName = Application.Current.TryFindResource("reportStandardTabHeaderFullTitle_" + selected.ReportID) as string;
                selected.AssignScheme = scheme;
                // CreateReport is called once, after every property above is assigned and before
                // the tab is added.
                selected.CreateReport();

                // A null tabGroup falls back to the single-argument Add.
                if (tabGroup != null)
                    Add(selected, tabGroup);
                else
                    Add(selected);
            }
            else
                Show(selected);

            return selected;
        }

        /// <summary>
        /// mcClasses is stored on a new tab but is not part of the match key. A later call with the
        /// same other keys but a different class list shows the old tab with its original list.
        /// </summary>
        public T ShowOrCreate<T>(int standardReportOption, int reportID, AssignScheme scheme, AssignZoneODSelection odSelection, IEnumerable<int> mcClasses, Project project, int reportOption = 0, int movClass = -3, TabGroup tabGroup = null) where T : StandardReportTabItem
        {
            var selected = Tabmanager.TryGetTabs<T>(tab => tab.StandardReportOption == standardReportOption && tab.ReportID == reportID && tab.ReportOption == reportOption && tab.AssignScheme.AssignScheme_id == scheme.AssignScheme_id && tab.ODSelection == odSelection && tab.MovementClass == movClass && tab.Project == project).SingleOrDefault();

            if (selected is null)
            {
                selected = Activator.CreateInstance<T>();

                selected.Project = project;
                selected.StandardReportOption = standardReportOption;
                selected.MovementClass = movClass;
                selected.ReportID = reportID;
                selected.ReportOption = reportOption;
                selected.TabName = Application.Current.TryFindResource("reportStandardTabHeaderTitle_" + selected.ReportID) as string;
                selected.FullTabName = Application.Current.TryFindResource("reportStandardTabHeaderFullTitle_" + selected.ReportID) as string;
                selected.ODSelection = odSelection;
                selected.MultipleMCCLassesTableForReport = mcClasses;
                selected.AssignScheme = scheme;
                selected.CreateReport();

                if (tabGroup != null)
                    Add(selected, tabGroup);
                else
                    Add(selected);
            }
            else
                Show(selected);

            return selected;
        }

        /// <summary>
        /// No OD selection is matched or assigned here, so a new tab keeps whatever ODSelection T's
        /// constructor leaves.
        /// </summary>
        public T ShowOrCreate<T>(int standardReportOption, int reportID, AssignScheme scheme, Project project, int reportOption = 0, int movClass = -3, TabGroup tabGroup = null) where T : StandardReportTabItem
        {
            var selected = Tabmanager.TryGetTabs<T>(tab => tab.StandardReportOption == standardReportOption && tab.ReportID == reportID && tab.ReportOption == reportOption && tab.AssignScheme.AssignScheme_id == scheme.AssignScheme_id && tab.MovementClass == movClass && tab.Project == project).SingleOrDefault();
            if (selected is null)
            {
                selected = Activator.CreateInstance<T>();

                selected.Project = project;
                selected.StandardReportOption = standardReportOption;
                selected.MovementClass = movClass;
                selected.ReportID = reportID;
                selected.ReportOption = reportOption;
                selected.TabName = Application.Current.TryFindResource("reportStandardTabHeaderTitle_" + selected.ReportID) as string;
                selected.FullTabName = Application.Current.TryFindResource("reportStandardTabHeaderFullTitle_" + selected.ReportID) as string;
                selected.AssignScheme = scheme;
                selected.CreateReport();

                if (tabGroup != null)
                    Add(selected, tabGroup);
                else
                    Add(selected);
            }
            else
                Show(selected);

            return selected;
        }

        /// <summary>
        /// The trip matrix type joins the match key, so the same report on the same scheme can be
        /// open once per trip matrix type.
        /// </summary>
        public T ShowOrCreate<T>(int standardReportOption, int reportID, AssignScheme scheme, Project project, enumSITripMatrixDialogTypes enumSITripMatrixDialogType, int reportOption = 0, int movClass = -3, TabGroup tabGroup = null) where T : StandardReportTabItem
        {
            var selected = Tabmanager.TryGetTabs<T>(tab => tab.StandardReportOption == standardReportOption && tab.ReportID == reportID && tab.ReportOption == reportOption && tab.AssignScheme.AssignScheme_id == scheme.AssignScheme_id && tab.MovementClass == movClass && tab.TripMatrixType == enumSITripMatrixDialogType && tab.Project == project).SingleOrDefault();
            if (selected is null)
            {
                selected = Activator.CreateInstance<T>();

                selected.Project = project;
                selected.StandardReportOption = standardReportOption;
                selected.TripMatrixType = enumSITripMatrixDialogType;
                selected.MovementClass = movClass;
                selected.ReportID = reportID;
                selected.ReportOption = reportOption;
                selected.TabName = Application.Current.TryFindResource("reportStandardTabHeaderTitle_" + selected.ReportID) as string;
                selected.FullTabName = Application.Current.TryFindResource("reportStandardTabHeaderFullTitle_" + selected.ReportID) as string;
                selected.AssignScheme = scheme;
                selected.CreateReport();

                if (tabGroup != null)
                    Add(selected, tabGroup);
                else
                    Add(selected);
            }
            else
                Show(selected);

            return selected;
        }

        /// <summary>
        /// There is no movClass parameter and MovementClass is left out of the match key. Calls
        /// with classes {4, 7} and then {5} reach the same tab when the other keys agree.
        /// </summary>
        public T ShowOrCreate<T>(int standardReportOption, int reportID, AssignScheme scheme, Project project, IEnumerable<int> MCClasses, int reportOption = 0, TabGroup tabGroup = null) where T : StandardReportTabItem
        {
            var selected = Tabmanager.TryGetTabs<T>(tab => tab.StandardReportOption == standardReportOption && tab.ReportID == reportID && tab.ReportOption == reportOption && tab.AssignScheme.AssignScheme_id == scheme.AssignScheme_id && tab.Project == project).SingleOrDefault();

            if (selected is null)
            {
                selected = Activator.CreateInstance<T>();

                selected.Project = project;
                selected.StandardReportOption = standardReportOption;
                // FirstOrDefault on an int sequence gives 0 for an empty list, e.g. an empty
                // MCClasses sets MovementClass to 0. A null MCClasses throws ArgumentNullException
                // here.
                selected.MovementClass = MCClasses.FirstOrDefault();
                selected.MultipleMCCLassesTableForReport = MCClasses;
                selected.ReportID = reportID;
                selected.ReportOption = reportOption;
                selected.TabName = Application.Current.TryFindResource("reportStandardTabHeaderTitle_" + selected.ReportID) as string;
                selected.FullTabName = Application.Current.TryFindResource("reportStandardTabHeaderFullTitle_" + selected.ReportID) as string;
                selected.AssignScheme = scheme;
                selected.CreateReport();

                if (tabGroup != null)
                    Add(selected, tabGroup);
                else
                    Add(selected);
            }
            else
                Show(selected);

            return selected;
        }

        /// <summary>
        /// Like the overload taking a class list, with the trip matrix type added to the match key
        /// and assigned to new tabs.
        /// </summary>
        public T ShowOrCreate<T>(int standardReportOption, int reportID, AssignScheme scheme, Project project, IEnumerable<int> MCClasses, enumSITripMatrixDialogTypes enumSITripMatrixDialogType, int reportOption = 0, TabGroup tabGroup = null) where T : StandardReportTabItem
        {
            var selected = Tabmanager.TryGetTabs<T>(tab => tab.StandardReportOption == standardReportOption && tab.ReportID == reportID && tab.ReportOption == reportOption && tab.AssignScheme.AssignScheme_id == scheme.AssignScheme_id && tab.TripMatrixType == enumSITripMatrixDialogType && tab.Project == project).SingleOrDefault();

            if (selected is null)
            {
                selected = Activator.CreateInstance<T>();

                selected.Project = project;
                selected.StandardReportOption = standardReportOption;
                // As above, the first class, or 0 when the list is empty, becomes MovementClass,
                // and the whole list is kept on the tab.
                selected.MovementClass = MCClasses.FirstOrDefault();
                selected.MultipleMCCLassesTableForReport = MCClasses;
                selected.TripMatrixType = enumSITripMatrixDialogType;
                selected.ReportID = reportID;
                selected.ReportOption = reportOption;
                selected.TabName = Application.Current.TryFindResource("reportStandardTabHeaderTitle_" + selected.ReportID) as string;
                selected.FullTabName = Application.Current.TryFindResource("reportStandardTabHeaderFullTitle_" + selected.ReportID) as string;
                selected.AssignScheme = scheme;
                selected.CreateReport();

                if (tabGroup != null)
                    Add(selected, tabGroup);
                else
                    Add(selected);
            }
            else
                Show(selected);

            // Returns the matched tab or the newly added one; callers get the same instance the
            // manager holds.
            return selected;
        }
    }
}
