/*
 * Handles the ribbon commands that open lane, movement and midblock flow displays for network
 * output. Each Executed handler reads the user's selected displays and classes from
 * UserSettingsManager. When that selection leaves nothing to show, it opens the button's drop-down
 * instead; otherwise it confirms the folder through CheckAndConfirmFolderSelection and opens
 * report tabs inside TabItemsManager.OpenReports. Each CanExecute handler copies
 * CheckNetworkOutputCanExecute onto its button as the enabled state and black or gray text.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.TabItems;
using AlroVex.SI.UI.UserSettings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace AlroVex.SI.UI.Ribbon
{
	/// <summary>
	/// Interaction logic for NetworkOutputRibbonTab.xaml
	/// </summary>
	public partial class NetworkOutputRibbonTab : BaseSIRibbonTab
	{
		#region Dynamic Options

		private void commandNetworkLaneDisplay_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			// This is a deferred query, so it is re-read from settings each time it is enumerated,
			// including inside the report callback.
			var displays = UserSettingsManager.SortedOptions_LaneDisplays_visible.Where(s => s.IsSelected_Network);

			// With no lane display selected, the drop-down is opened so the user can pick one;
			// null is passed for the event args.
			if (!displays.Any()) On_NetworkLaneDisplayDropDownOpen(ribbonButtonNetworkLaneDisplays, null);
			else if (CheckAndConfirmFolderSelection())
			{
				// Captured before OpenReports so the callback opens reports in the tab group that
				// was active when the command ran.
				var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;
				TabItemsManager.OpenReports(() =>
				{
					ShowTabOutputLaneReports(displays, activeTabGroup);
				});
			}
		}

		private void commandNetworkLaneDisplay_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = CheckNetworkOutputCanExecute();
			if (e.CanExecute)
			{
				ribbonButtonNetworkLaneDisplays.Foreground = Brushes.Black;
			}
			else
			{
				ribbonButtonNetworkLaneDisplays.Foreground = Brushes.Gray;
			}

			ribbonButtonNetworkLaneDisplays.IsEnabled = e.CanExecute;
		}

		private void commandNetworkMovementDisplay_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			var displays = UserSettingsManager.SortedOptions_MovementDisplays_visible.Where(s => s.IsSelected_Network);
			var SelectedNetworks = GetSelectedNetworksForOutput();
			// Only classes selected for report 213 are used; each network later gets just those of
			// its own classes that are also selected.
			var selectedMovementClasses = UserSettingsManager.Options_StandardReportMCs.Where(mc => mc.ReportID == 213 && mc.IsSelected).Select(mc => mc.MC_class);

			// The drop-down opens when no selected class occurs in any selected network, or when
			// no display is selected.
			if (!SelectedNetworks.SelectMany(n => n.IncludedMCClassesWithAllMC).Distinct().Intersect(selectedMovementClasses).Any() || !displays.Any())
			{
				On_NetworkMovementDisplayDropDownOpen(ribbonButtonNetworkMovementDisplays, null);
			}
			else if (!selectedMovementClasses.Contains(0) && SelectedNetworks.Count() == 1
				&& (SelectedNetworks.FirstOrDefault().NetworkOutput.GeneratedByVersion.Count() >= 3 ? SelectedNetworks.FirstOrDefault().NetworkOutput.GeneratedByVersion.Substring(0, 3) : SelectedNetworks.FirstOrDefault().NetworkOutput.GeneratedByVersion) == "9.0")
			{
				// Reached with exactly one network, class 0 not selected, and a version whose
				// first three characters are "9.0" (for example "9.0.2"; a string shorter than
				// three characters is compared whole). It warns and opens no reports.
				var msg = TryFindResource("msgboxtextOutputDataVersion") as string + SelectedNetworks.FirstOrDefault()?.NetworkOutput.GeneratedByVersion + "\n" + TryFindResource("msgboxtextOutputVersionReprocessWarning3")?.ToString();

				showWarningMessage(msg);
			}
			else
			{
				// With several networks the warnings only inform: after either message the code
				// still goes on to open reports.
				if (!selectedMovementClasses.Contains(0) && SelectedNetworks.Count() > 1)
				{
					// Tested before the Any check, so the second message appears only when some,
					// but not all, networks report version 9.0.
					if (SelectedNetworks.All(s => (s.NetworkOutput.GeneratedByVersion.Count() >= 3 ? s.NetworkOutput.GeneratedByVersion.Substring(0, 3) : s.NetworkOutput.GeneratedByVersion) == "9.0"))
					{
						var msg = TryFindResource("msgboxtextOutputDataVersion9") as string + "\n" + TryFindResource("msgboxtextOutputVersionReprocessWarning2")?.ToString();

						showWarningMessage(msg);
					}
					else if (SelectedNetworks.Any(s => (s.NetworkOutput.GeneratedByVersion.Count() >= 3 ? s.NetworkOutput.GeneratedByVersion.Substring(0, 3) : s.NetworkOutput.GeneratedByVersion) == "9.0"))
					{
						var msg = TryFindResource("msgboxtextOutputDataVersion8") as string + "\n" + TryFindResource("msgboxtextOutputVersionReprocessWarning2")?.ToString();

						showWarningMessage(msg);
					}
				}

				if (CheckAndConfirmFolderSelection())
				{
					var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;
					TabItemsManager.OpenReports(() =>
					{
						// Opens one tab per network, display and class that is both selected and
						// in the network. The report code is 21300 plus the display id, so id 4
						// gives 21304.
						foreach (var network in SelectedNetworks)
							foreach (var display in displays)
								foreach (var mc in selectedMovementClasses.Intersect(network.IncludedMCClassesWithAllMC))
									TabItemsManager.ShowOrCreate<StandardReportTabItem>(2, 213, network, Project, 21300 + display.MovementDisplay_id, mc, activeTabGroup);
					});
				}
			}
		}

		private void commandNetworkMovementDisplay_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = CheckNetworkOutputCanExecute();
			if (e.CanExecute)
			{
				ribbonButtonNetworkMovementDisplays.Foreground = Brushes.Black;
			}
			else
			{
				ribbonButtonNetworkMovementDisplays.Foreground = Brushes.Gray;
			}

			ribbonButtonNetworkMovementDisplays.IsEnabled = e.CanExecute;
		}
		#endregion

		private void commandNetworkMidblockFlowsDisplay_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			var SelectedNetworks = GetSelectedNetworksForOutput();
			var selectedMovementClasses = UserSettingsManager.Options_StandardReportMCs.Where(mc => mc.ReportID == 208 && mc.IsSelected).Select(mc => mc.MC_class);
			var selectedDisplayTypes = UserSettingsManager.SortedNetworkMidblockFlowDisplayTypeOptions.Where(s => s.IsSelected);
			var displays = UserSettingsManager.SortedNetworkMidblockFlowDisplayOptions.Where(s => s.IsSelected);

			IEnumerable<int> mcClasses = null;
			mcClasses = SelectedNetworks.SelectMany(n => n.IncludedMCClassesWithAllMC).Distinct();
			// All three selections must be non-empty, and at least one selected class must appear
			// in a selected network; otherwise the drop-down opens.
			if (!selectedMovementClasses.Intersect(mcClasses).Any() || !selectedDisplayTypes.Any() || !displays.Any())
			{
				On_NetworkMidblockFlowsDropDownOpen(ribbonButtonNetworkMidblockFlowsDisplay, null);
			}
			else if (CheckAndConfirmFolderSelection())
			{
				var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;
				// A display type whose Option is 4 passes 4 as the first argument, and any other
				// passes 2. The report code is 20800 plus the display's Option, so Option 3 gives
				// 20803.
				TabItemsManager.OpenReports(() =>
				{
					// Each display chosen (the demand flows) opens its page in each display type.
					foreach (var network in SelectedNetworks)
						foreach (var displayType in selectedDisplayTypes)
							foreach (var display in displays)
								foreach (var mc in selectedMovementClasses.Intersect(network.IncludedMCClassesWithAllMC))
									TabItemsManager.ShowOrCreate<StandardReportTabItem>(displayType.Option == 4 ? 4 : 2, 208, network, Project, 20800 + display.Option, mc, activeTabGroup);
				});
			}
		}

		private void commandNetworkMidblockFlowsDisplay_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// Unlike the other two CanExecute handlers, this one sets IsEnabled inside each
			// branch, with the same outcome.
			e.CanExecute = CheckNetworkOutputCanExecute();
			if (e.CanExecute)
			{
				ribbonButtonNetworkMidblockFlowsDisplay.IsEnabled = true;
				ribbonButtonNetworkMidblockFlowsDisplay.Foreground = Brushes.Black;
			}
			else
			{
				ribbonButtonNetworkMidblockFlowsDisplay.IsEnabled = false;
				ribbonButtonNetworkMidblockFlowsDisplay.Foreground = Brushes.Gray;
			}
		}
	}
}
