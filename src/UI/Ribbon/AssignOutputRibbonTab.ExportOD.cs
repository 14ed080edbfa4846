/*
 * Opens standard report 412 in a tab for each qualifying combination of network, movement class
 * and trip display. A network qualifies only if its scheme has an output scheme and at least one
 * route is included in reports. A class qualifies only if it is selected in the settings and
 * appears in both the scheme's volume bin and the network's included classes.
 */
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Resources;
using AlroVex.SI.UI.TabItems;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace AlroVex.SI.UI.Ribbon
{
  /// <summary>
  /// Interaction logic for AssignOutputRibbonTab.xaml
  /// </summary>
  public partial class AssignOutputRibbonTab : BaseSIRibbonTab
  {
    private void ExportOD_Click(object sender, RoutedEventArgs e)
    {
      // This query is deferred, so it is re-evaluated against the settings for each network.
      var selectedMovementClasses = UserSettingsManager.Options_StandardReportMCs.Where(mc => mc.ReportID == 412 && mc.IsSelected).Select(mc => mc.MC_class);

      var displays = UserSettingsManager.SortedOptions_AssignODTripDisplay_visible.Where(d => d.IsSelected);

      Action export = () =>
      {
        foreach (var assignNetwork in MainWindow.NetworkProjectPane.SelectedAssignNetworks.Where(n => n.AssignScheme?.HasOutputAssignScheme == true && n.SortedRoutes.Any(r => r.IsIncludedInAssignReports)))
        {
          var scheme = assignNetwork.AssignScheme;

          var mcsInScheme = scheme.VolumeBin.SortedIncludedVolumeMCs.Select(m => m.MCClass).Distinct().ToList();

          // The intersection yields distinct classes present in both lists.
          var selectedMCsInScheme = mcsInScheme.Intersect(assignNetwork.IncludedMCClasses.Distinct().ToList()).ToList();

          foreach (var mc in selectedMovementClasses.Where(mc => selectedMCsInScheme.Contains(mc)).ToList())
          {
            foreach (var display in displays)
            {
              // The fourth argument is 41200 plus the display's id, so id 3 gives 41203.
              TabItemsManager.ShowOrCreate<StandardReportTabItem>(9, 412, scheme, Project, 41200 + display.ODPerformance_id, mc, null);
            }
          }
        }
      };

      export();
    }
  }
}
