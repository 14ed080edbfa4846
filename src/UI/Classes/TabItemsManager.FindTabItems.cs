/*
 * Finds the open tabs in the shared document pane that refer to a given network, network site,
 * route or CCG, and answers two questions about standard report tabs. Each finder filters
 * DocumentPane.Documents by tab type and then by that type's reference properties, compared with
 * ==. The results come from a lazy Where, so the pane is read when the caller enumerates them, not
 * when the method is called.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.TabItems;
using AlroVex.SI.UI.TabItems.Network;
using AlroVex.SI.UI.UserSettings;
using System.Collections;
using System.Linq;

namespace AlroVex.SI.UI.Classes;

public partial class TabItemsManager
{
    public static IEnumerable FindTabItems(Network network)
    {
        // A standard report matches on its own Network or on the network of its Route, so a report
        // tied only to a route of this network is found too.
        return DocumentPane.Documents.Where(x =>
            (x is NetworkInputTabItem &&
                ((NetworkInputTabItem)x).Network == network) ||
            (x is StandardReportTabItem && 
                (((StandardReportTabItem)x).Network == network || 
                (((StandardReportTabItem)x).Route != null &&
                ((StandardReportTabItem)x).Route.Network == network))));
    }

    public static IEnumerable FindTabItems(NetworkSite nsite)
    {
        // A leg connection tab matches if the site is at either end. Project summaries with a null
        // NetworkSites list are skipped rather than searched.
        return DocumentPane.Documents.Where(t =>
            (t is NetworkSiteOutputBasedTabItem && 
                    ((NetworkSiteOutputBasedTabItem)t).NetworkSite == nsite) ||
                (t is NetworkLegConnectionBasedTabItem &&                         
                    (((NetworkLegConnectionBasedTabItem)t).NetworkSite1 == nsite || 
                    ((NetworkLegConnectionBasedTabItem)t).NetworkSite2 == nsite)) ||
                (t is StandardReportTabItem &&
                    ((StandardReportTabItem)t).NetworkSite == nsite) ||                
                (t is ProjectSummaryTabItem &&
                    ((ProjectSummaryTabItem)t).NetworkSites != null &&
                    ((ProjectSummaryTabItem)t).NetworkSites.Contains(nsite))
        );
    }

    public static IEnumerable FindTabItems(Route route)
    {
        // Two-route tabs match when the route is either their first or their second route.
        return DocumentPane.Documents.Where(t =>
            (t is NetworkBasedTabItem && ((NetworkBasedTabItem)t).Route == route) ||
            (t is RouteBasedTabItem && ((RouteBasedTabItem)t).Route == route) ||
            (t is TwoRouteOutputBasedTabItem &&
                (((TwoRouteOutputBasedTabItem)t).Route == route ||
                    ((TwoRouteOutputBasedTabItem)t).Route2 == route)) ||                                      
            (t is StandardReportTabItem && ((StandardReportTabItem)t).Route == route) ||            
            (t is ProjectSummaryTabItem && 
                ((ProjectSummaryTabItem)t).Routes != null &&
                    ((ProjectSummaryTabItem)t).Routes.Contains(route))
            );
    }

    public static IEnumerable FindTabItems(NetworkCCG ccg)
    {
        return DocumentPane.Documents.Where(t => 
            t is NetworkCCGBasedTabItem && ((NetworkCCGBasedTabItem)t).NetworkCCG == ccg);
    }

    public static bool IsCCGCompatible(TabItemBase t)
    {
        var s = t as StandardReportTabItem;
        // Finds the user setting whose ReportID equals this report tab's ReportID, and returns
        // that setting's CCGCompatible flag.
        StandardReportSetting rs = UserSettingsManager.StandardReportSettings.FirstOrDefault(r => r.ReportID == (s).ReportID);
        return rs.CCGCompatible;        
    }

    public static bool IsAllNetworksReport(TabItemBase tabItem)
    {
        // Both && operands must hold: the tab is a standard report whose option is one of the
        // seven listed values, and it is an output report.
        return tabItem is StandardReportTabItem t && t.StandardReportOption is StandardReportToRun.IntersectionPriorityNetworkSummaryData or
    StandardReportToRun.IntersectionPriorityNetworkCosts or
    StandardReportToRun.IntersectionPriorityNetworkCBAnalysis or
    StandardReportToRun.IntersectionPriorityNetworkRAGData or
    StandardReportToRun.IntersectionPriorityNetworkOutputData or
    StandardReportToRun.IntersectionPriorityNetworkMovementData or
    StandardReportToRun.RABProjectComparison && t.IsOutputReport;
    }
}
