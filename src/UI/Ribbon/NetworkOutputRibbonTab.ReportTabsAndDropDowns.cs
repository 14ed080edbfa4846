using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.TabItems;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.UI.Windows.NetworkWindows;
using System.Windows.Controls.Ribbon;

namespace AlroVex.SI.UI.Ribbon;

/// <summary>
/// Interaction logic for NetworkOutputRibbonTab.xaml
/// </summary>
public partial class NetworkOutputRibbonTab : BaseSIRibbonTab
{

  #region Output aggregate analysis report

  private void ShowTabOutputAggregateReport(TabGroup activeTabGroup)
  {

    // Only corridor networks (as the command's CanExecute asks) with output-compatible data and
    // at least one site qualify; a network with an AssignScheme opens the scheme report instead of
    // the network one.
    foreach (var n in MainWindow.NetworkProjectPane.SelectedNetworks.Where((AlroVex.SI.Data.Network n) => n.IsOutputDataCompatible && n.NetworkSites.Count > 0 && n.NetworkType == AlroVex.SI.Resources.enumSINetworkTypes.Corridor))
      if (n.AssignScheme is not null) TabItemsManager.ShowOrCreate<StandardReportTabItem>(7, 415, n.AssignScheme, Project, 0, -3, activeTabGroup);
      else TabItemsManager.ShowOrCreate<StandardReportTabItem>(2, 215, n, Project, 0, -3, activeTabGroup);

  }
  #endregion

  #region Output network report

  private void ShowTabOutputNetworkGraphs(TabGroup activeTabGroup)
  {
    // SingleOrDefault throws when more than one selected network is output compatible, and passes
    // null when none is.
    TabItemsManager.ShowOrCreate<StandardReportTabItem>(2, 270, MainWindow.NetworkProjectPane.SelectedNetworks.Where(n => n.IsOutputDataCompatible).SingleOrDefault(), Project, 0, -3, activeTabGroup);
  }

  private void ShowTabOutputNetworkReports(IEnumerable<AlroVex.SI.Data.Network> selectedNetworks, TabGroup activeTabGroup)
  {
    // Returns before any tab opens when the folder check is not confirmed; the variable-run report
    // below has no such check.
    if (!CheckAndConfirmFolderSelection()) return;
    foreach (var n in selectedNetworks)
      if (n.HasNetworkOutput)
      {
        // Only Analysis_method_flag 0 supports this report; any other flag looks up a warning
        // resource whose key ends in the flag value, formatted with the network name as {0}.
        if (n.NetworkOutput.Analysis_method_flag == 0) TabItemsManager.ShowOrCreate<StandardReportTabItem>(2, 210, n, Project, 0, -3, activeTabGroup);
        else ShowWarningMessage(string.Format(TryFindResource("reportNetworkGraphsException_" + n.NetworkOutput.Analysis_method_flag.ToString()) as string, n.Name));
      }
  }
  #endregion

  private void ShowTabOutputVariableStandardNetworkReports(IEnumerable<AlroVex.SI.Data.Network> selectedNetworks, TabGroup activeTabGroup)
  {
    foreach (var n in selectedNetworks)
      if (n.HasNetworkOutput)
      {
        if (n.NetworkOutput.Analysis_method_flag == 0) TabItemsManager.ShowOrCreate<StandardReportTabItem>(2, 211, n, Project, 0, -3, activeTabGroup);
        else ShowWarningMessage(string.Format(TryFindResource("reportNetworkVariableRunException_" + n.NetworkOutput.Analysis_method_flag.ToString()) as string, n.Name));
      }
  }

  #region Output network approach lane report
  private void ShowTabOutputApproachReports(IEnumerable<Options_ApproachDisplay> displays, TabGroup activeTabGroup)
  {
    foreach (var n in GetSelectedNetworksForOutput(null))
      foreach (var d in displays)
        foreach (var s in UserSettingsManager.SortedNetworkApproachDisplayTypeOptions.Where((AlroVex.SI.UI.UserSettings.Options_StandardReport s) => s.IsSelected))
          TabItemsManager.ShowOrCreate<StandardReportTabItem>(s.Option == 4 ? 4 : 2, 203, n, Project, 20300 + d.ApproachDisplay_id, 0, activeTabGroup);
  }

  private void ShowTabOutputLaneReports(IEnumerable<Options_LaneDisplay> displays, TabGroup activeTabGroup)
  {
    foreach (var n in GetSelectedNetworksForOutput(null))
      foreach (var d in displays)
        foreach (var s in UserSettingsManager.SortedNetworkLaneDisplayTypeOptions.Where((AlroVex.SI.UI.UserSettings.Options_StandardReport s) => s.IsSelected))
          TabItemsManager.ShowOrCreate<StandardReportTabItem>(s.Option == 4 ? 4 : 2, 204, n, Project, 20400 + d.LaneDisplay_id, 0, activeTabGroup);
  }
  #endregion

  #region Output classification report
  private void ShowTabOutputMovementClassReports(IEnumerable<AlroVex.SI.Data.Network> SelectedNetworks, IEnumerable<int> selectedMovementClasses, IEnumerable<Options_MovementDisplay> displays, TabGroup activeTabGroup)
  {
    // Each network and movement class opens one tab; repeated displays pass the same
    // ShowOrCreate arguments, so they show the existing tab.
    foreach (var n in SelectedNetworks)
      foreach (var d in displays)
        foreach (var mc in selectedMovementClasses)
          TabItemsManager.ShowOrCreate<StandardReportTabItem>(1, 202, n, Project, 0, mc, activeTabGroup);
  }
  #endregion

  #region Drop-down options dialogs

  /// <summary>
  /// Opening the drop-down opens the summary display types dialog of the networks selected for output; on OK the
  /// reports are opened with the options chosen.
  /// </summary>
  private void On_NetworkSummaryDropDownOpen(object sender, EventArgs e)
  {
    (sender as RibbonSplitButton).IsDropDownOpen = false;

    var dlg = new NetworkSummaryDialog { Networks = GetSelectedNetworksForOutput(), Owner = MainWindow };

    if (dlg.ShowDialog() == true)
    {
      commandNetworkSummary_Executed(sender, null);
    }
  }

  /// <summary>
  /// Opening the drop-down opens the approach displays dialog of the networks selected for output; on OK the
  /// reports are opened with the options chosen.
  /// </summary>
  private void On_NetworkApproachDisplayDropDownOpen(object sender, EventArgs e)
  {
    (sender as RibbonSplitButton).IsDropDownOpen = false;

    var dlg = new NetworkApproachDisplaysDialog { Networks = GetSelectedNetworksForOutput(), Owner = MainWindow };

    if (dlg.ShowDialog() == true)
    {
      commandNetworkApproachDisplay_Executed(sender, null);
    }
  }

  /// <summary>
  /// Opening the drop-down opens the movement displays dialog of the networks selected for output; on OK the
  /// reports are opened with the options chosen.
  /// </summary>
  private void On_NetworkMovementDisplayDropDownOpen(object sender, EventArgs e)
  {
    (sender as RibbonSplitButton).IsDropDownOpen = false;

    var dlg = new NetworkMovementDisplaysDialog { Networks = GetSelectedNetworksForOutput(), Owner = MainWindow };

    if (dlg.ShowDialog() == true)
    {
      commandNetworkMovementDisplay_Executed(sender, null);
    }
  }

  /// <summary>
  /// Opening the drop-down opens the lane displays dialog of the networks selected for output; on OK the
  /// reports are opened with the options chosen.
  /// </summary>
  private void On_NetworkLaneDisplayDropDownOpen(object sender, EventArgs e)
  {
    (sender as RibbonSplitButton).IsDropDownOpen = false;

    var dlg = new NetworkLaneDisplaysDialog { Networks = GetSelectedNetworksForOutput(), Owner = MainWindow };

    if (dlg.ShowDialog() == true)
    {
      commandNetworkLaneDisplay_Executed(sender, null);
    }
  }

  /// <summary>
  /// Opening the drop-down opens the lane utilisation displays dialog of the networks selected for output; on OK the
  /// reports are opened with the options chosen.
  /// </summary>
  private void On_NetworkLaneUtilisationDropDownOpen(object sender, EventArgs e)
  {
    (sender as RibbonSplitButton).IsDropDownOpen = false;

    var dlg = new NetworkLaneUtilisationDialog { Networks = GetSelectedNetworksForOutput(), Owner = MainWindow };

    if (dlg.ShowDialog() == true)
    {
      commandNetworkLaneUtilisationDisplay_Executed(sender, null);
    }
  }

  /// <summary>
  /// Opening the drop-down opens the movement flows dialog of the networks selected for output; on OK the
  /// reports are opened with the options chosen.
  /// </summary>
  private void On_NetworkMovementFlowsDropDownOpen(object sender, EventArgs e)
  {
    (sender as RibbonSplitButton).IsDropDownOpen = false;

    var dlg = new NetworkMovementFlowsDialog { Networks = GetSelectedNetworksForOutput(), Owner = MainWindow };

    if (dlg.ShowDialog() == true)
    {
      commandNetworkFlowsDisplay_Executed(sender, null);
    }
  }

  /// <summary>
  /// Opening the drop-down opens the lane flows dialog of the networks selected for output; on OK the
  /// reports are opened with the options chosen.
  /// </summary>
  private void On_NetworkLaneFlowsDropDownOpen(object sender, EventArgs e)
  {
    (sender as RibbonSplitButton).IsDropDownOpen = false;

    var dlg = new NetworkLaneFlowsDialog { Networks = GetSelectedNetworksForOutput(), Owner = MainWindow };

    if (dlg.ShowDialog() == true)
    {
      commandNetworkApproachLaneFlows_Executed(sender, null);
    }
  }

  /// <summary>
  /// Opening the drop-down opens the midblock flows dialog of the networks selected for output; on OK the
  /// reports are opened with the options chosen.
  /// </summary>
  private void On_NetworkMidblockFlowsDropDownOpen(object sender, EventArgs e)
  {
    (sender as RibbonSplitButton).IsDropDownOpen = false;

    var dlg = new NetworkMidblockFlowsDialog { Networks = GetSelectedNetworksForOutput(), Owner = MainWindow };

    if (dlg.ShowDialog() == true)
    {
      commandNetworkMidblockFlowsDisplay_Executed(sender, null);
    }
  }

  /// <summary>
  /// Opening the drop-down opens the lane changes dialog of the networks selected for output; on OK the
  /// reports are opened with the options chosen.
  /// </summary>
  private void On_NetworkLaneChangesDropDownOpen(object sender, EventArgs e)
  {
    (sender as RibbonSplitButton).IsDropDownOpen = false;

    var dlg = new NetworkLaneChangesDialog { Networks = GetSelectedNetworksForOutput(), Owner = MainWindow };

    if (dlg.ShowDialog() == true)
    {
      commandNetworkLaneChanges_Executed(sender, null);
    }
  }

  /// <summary>
  /// Opening the drop-down opens the user report templates dialog of the networks selected for output; on OK the
  /// reports are opened with the options chosen.
  /// </summary>
  private void On_NetworkUserReportDropDownOpen(object sender, EventArgs e)
  {
    (sender as RibbonSplitButton).IsDropDownOpen = false;

    var dlg = new NetworkUserReportDialog { Networks = GetSelectedNetworksForOutput(), Owner = MainWindow };

    if (dlg.ShowDialog() == true)
    {
      commandApplicationOpenNetworkUserReport_Executed(sender, null);
    }
  }
  #endregion
}
