/*
 * Opens a standard report tab for the given sites by passing the current project, the selected
 * sites and their report identifiers to the tab items manager.
 */
using Microsoft.Extensions.Logging;
using Serilog;
using Serilog.Extensions.Logging;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.TabItems;
using AlroVex.SI.UI.Windows;
using System.Collections.Generic;
using System.Windows;

namespace AlroVex.SI.UI.Ribbon
{
  /// <summary>
  /// Interaction logic for SiteSetupRibbonTab.xaml
  /// </summary>
  public partial class SiteSetupRibbonTab : BaseSIRibbonTab
  {
    private void ShowNetworkSiteProperties(IEnumerable<Site> SelectedSites)
    {
      // Each enum value is cast to int, placing the tab in the main category, with the
      // network-site report category and the sites report type.
      TabItemsManager.ShowOrCreate<StandardReportTabItem>(
        (int)SITabCategory.Main,
        (int)MainTabType.ReportResults,
        SelectedSites,
        Project,
        (int)MainReportCategoryType.ReportResultsNetworkSite,
        (int)StandardReportType.ReportResultsSites);
    }
  }
}
