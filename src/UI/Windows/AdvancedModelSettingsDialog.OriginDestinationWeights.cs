/*
 * Two overloads decide whether a standard or a user report tab enables the checkbox: the tab must
 * share Site's project, show one of the listed report or fragment IDs, and reach Site through a
 * network's or route's sites.
 */
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;

using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Data;
using AlroVex.SI.UI.TabItems;

using Xceed.Wpf.Toolkit;


namespace AlroVex.SI.UI.Windows;

public partial class AdvancedModelSettingsDialog : MasterSiteBasedDialog, IComponentConnector
{
    private bool IsCheckBoxEnabled_OriginDestinationWeights(StandardReportTabItem t)
    {
        // Any report ID other than 202 or 302 rejects the tab before networks or routes are
        // examined.
        if (t.Project != Site.Project || (t.ReportID != 202 && t.ReportID != 302))
            return false;

        // A null Network falls through to the route check rather than returning false.
        if (t.Network != null && t.Network.NetworkSites.Select(s => s.Site).Contains(Site))
            return true;

        return t.Route != null &&
            t.Route.RouteNwSites.Select(s => s.NetworkSite.Site).Contains(Site);
    }

    private bool IsCheckBoxEnabled_OriginDestinationWeights(UserReportTabItem t)
    {
        if (t.Project != Site.Project)
            return false;

        // One fragment carrying any of the four IDs qualifies the template.
        if (!(t.SelectedTemplate.ReportFragments.Select(r => r.ReportFragmentID).Contains(20201) ||
            t.SelectedTemplate.ReportFragments.Select(r => r.ReportFragmentID).Contains(20202) ||
            t.SelectedTemplate.ReportFragments.Select(r => r.ReportFragmentID).Contains(30201) ||
            t.SelectedTemplate.ReportFragments.Select(r => r.ReportFragmentID).Contains(30202)))
            return false;

        // Sites are pooled across all networks, so a single match suffices.
        if (t.Networks != null && t.Networks.SelectMany(n => n.NetworkSites).Select(a => a.Site).ToList().Contains(Site))
            return true;

        return t.Routes != null &&
            t.Routes.SelectMany(r => r.RouteNwSites).Select(s => s.NetworkSite.Site).Contains(Site);
    }
}
