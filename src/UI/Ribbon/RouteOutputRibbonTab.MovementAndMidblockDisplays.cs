/*
 * Opens the movement-class and mid-block flow reports for the routes chosen for output, from two
 * route output ribbon commands. Each Executed handler reads the user's selected display options
 * and report movement classes from UserSettingsManager. If nothing usable is selected, it reopens
 * the button's drop-down instead. Otherwise it confirms the folder selection and, inside
 * TabItemsManager.OpenReports, shows or creates one StandardReportTabItem for each route, display
 * option and movement class the route includes. The CanExecute handlers copy
 * CheckRouteOutputCanExecute onto their button's enabled state and text colour.
 */
using System.Linq;
using System.Windows.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.TabItems;
using AlroVex.SI.UI.UserSettings;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace AlroVex.SI.UI.Ribbon
{
	public partial class RouteOutputRibbonTab : BaseSIRibbonTab
	{
		#region RoutesOutputTab command execution methods
		#region Movement Class displays output command execution

		private void commandRouteMovementDisplay_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			// Returns the first three characters of the route's GeneratedByVersion, so "9.0.12"
			// becomes "9.0"; a shorter string is returned whole.
			string ShortVersion(Route route)
			{
				var version = route.RouteOutput.GeneratedByVersion;
				return version.Count() >= 3 ? version.Substring(0, 3) : version;
			}

			// Both queries are deferred, so they are re-evaluated each time they are enumerated,
			// including inside the OpenReports callback; only movement classes set up for report
			// 309 are considered.
			var selectedDisplays = UserSettingsManager.SortedOptions_MovementDisplays_visible.Where(s => s.IsSelected_Route);
			var selectedMovementClasses = UserSettingsManager.Options_StandardReportMCs.Where(mc => mc.ReportID == 309
				&& mc.IsSelected == true).Select(mc => mc.MC_class);

			if (!selectedDisplays.Any() || !selectedMovementClasses.Any())
			{
				// Opening the drop-down lets the user choose displays or classes; no report is
				// opened on this click.
				On_RouteMovementDisplayDropDownOpen(ribbonButtonRouteMovementDisplays, null);
				return;
			}

			var SelectedRoutes = GetSelectedRoutesForOutput();

			// The version checks run only when movement class 0 is not selected. With a single
			// "9.0" route, the warning ends the command, but with several routes the warnings
			// below are shown and execution continues.
			if (!selectedMovementClasses.Contains(0) && SelectedRoutes.Count() == 1)
			{
				var generatedByVersion = ShortVersion(SelectedRoutes.FirstOrDefault());
				if (generatedByVersion == "9.0")
				{
					var msg = TryFindResource("msgboxtextOutputDataVersion") + SelectedRoutes.FirstOrDefault().RouteOutput.GeneratedByVersion + "\n" + TryFindResource("msgboxtextOutputVersionReprocessWarning3")?.ToString();
					showWarningMessage(msg);
					return;
				}
			}

			if (!selectedMovementClasses.Contains(0) && SelectedRoutes.Count() > 1)
			{
				if (SelectedRoutes.All(s => ShortVersion(s) == "9.0"))
				{
					var msg = TryFindResource("msgboxtextOutputDataVersion7") + "\n" + TryFindResource("msgboxtextOutputVersionReprocessWarning2")?.ToString();
					showWarningMessage(msg);
				}
				else if (SelectedRoutes.Any(s => ShortVersion(s) == "9.0"))
				{
					var msg = TryFindResource("msgboxtextOutputDataVersion6") + "\n" + TryFindResource("msgboxtextOutputVersionReprocessWarning2")?.ToString();
					showWarningMessage(msg);
				}
			}

			if (!CheckAndConfirmFolderSelection()) return;

			// Captured before queuing so every report from this click goes into the same tab
			// group.
			var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;
			TabItemsManager.OpenReports(() =>
			{
				// Each report id is 30900 plus the display id, so display 4 gives 30904; a route
				// gets only the selected classes it includes.
				foreach (var route in SelectedRoutes)
					foreach (var display in selectedDisplays)
						foreach (var mc in selectedMovementClasses.Intersect(route.IncludedMCClassesWithAllMC))
							TabItemsManager.ShowOrCreate<StandardReportTabItem>(3, 309, route, Project, 30900 + display.MovementDisplay_id, mc, activeTabGroup);
			});
		}

		private void commandRouteMovementDisplay_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = CheckRouteOutputCanExecute();
			ribbonButtonRouteMovementDisplays.IsEnabled = e.CanExecute;
			ribbonButtonRouteMovementDisplays.Foreground = e.CanExecute ? Brushes.Black : Brushes.Gray;
		}

		#endregion

		#region Mid-block Flows output command execution

		private void commandRouteMidblockFlowsDisplay_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			var SelectedRoutes = this.GetSelectedRoutesForOutput();
			var selectedMovementClasses = UserSettingsManager.Options_StandardReportMCs.Where(mc => mc.ReportID == 308 && mc.IsSelected).Select(mc => mc.MC_class);
			var SelectedMidblockFlowsOutputs = UserSettingsManager.SortedRouteMidblockFlowDisplayOptions.Where(s => s.IsSelected == true);
			// Starts as the union of all routes' classes and is replaced by the approach or site
			// lists only when every route has summary option 2 or 3; mixed options keep this
			// default.
			var routeMovementClasses = SelectedRoutes.SelectMany(n => n.IncludedMCClassesWithAllMC).Distinct();

			if (SelectedRoutes.All(r => r.RouteSummaryOption == 2))
			{
				routeMovementClasses = SelectedRoutes.SelectMany(n => n.IncludedMCClassesWithAllMC_OutputOptionApproach).Distinct();
			}
			else if (SelectedRoutes.All(r => r.RouteSummaryOption == 3))
			{
				routeMovementClasses = SelectedRoutes.SelectMany(n => n.IncludedMCClassesWithAllMC_OutputOptionSite).Distinct();
			}

			// The check uses the combined class list, while the loop below intersects with each
			// route's own IncludedMCClassesWithAllMC.
			if (!selectedMovementClasses.Intersect(routeMovementClasses).Any() || !SelectedMidblockFlowsOutputs.Any())
			{
				On_RouteMidblockFlowsDropDownOpen(ribbonButtonRouteMidblockFlowsDisplay, null);
				return;
			}

			if (!CheckAndConfirmFolderSelection()) return;

			var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;
			TabItemsManager.OpenReports(() =>
			{
				// The report id is 30800 plus the option number, so option 2 gives 30802.
				foreach (var route in SelectedRoutes)
					foreach (var option in SelectedMidblockFlowsOutputs)
						foreach (var mc in selectedMovementClasses.Intersect(route.IncludedMCClassesWithAllMC))
							TabItemsManager.ShowOrCreate<StandardReportTabItem>(3, 308, route, Project, 30800 + option.Option, mc, activeTabGroup);
			});
		}

		private void commandRouteMidblockFlowsDisplay_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = CheckRouteOutputCanExecute();
			ribbonButtonRouteMidblockFlowsDisplay.IsEnabled = e.CanExecute;
			ribbonButtonRouteMidblockFlowsDisplay.Foreground = e.CanExecute ? Brushes.Black : Brushes.Gray;
		}
		#endregion

		#endregion
	}
}
