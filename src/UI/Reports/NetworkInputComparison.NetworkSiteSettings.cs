/*
 * Fills the site settings table of a report that compares two networks, writing both networks into
 * one row group. Each network gets a header row whose single cell spans every column of the sites
 * table and shows the network's ID and name. The header is followed by one nine-cell row per site
 * in sorted order, or by one row of dashes when the network has no sites. Both networks use the
 * same cell helpers and resource lookups, so their columns line up.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Reports
{
    public partial class NetworkInputComparison : BaseNetwork2FlowDocument
    {
        /// <summary>
        /// Clears the row group and rebuilds it on each call, so calling it again replaces the
        /// earlier output instead of appending to it. Network 1 rows always come before Network 2
        /// rows.
        /// </summary>
        private void populateNetworkSiteSettingsTable()
        {
            var tableRowGroup = FindName("tableNetworkSiteSettingsRowGroup") as TableRowGroup;

            // reset rows
            tableRowGroup.Rows.Clear();

            // The header span is taken from the column count of the separate "tableNetworkSites"
            // table, while each data row below adds exactly nine cells.
            var tableColumnsCount = (FindName("tableNetworkSites") as Table).Columns.Count;
            var rowSite = new TableRow();
            var rowAlt = new TableRow();

            // One enumerator variable is reused for both networks. Each use is disposed in its own
            // finally block before the variable is assigned again.
            IEnumerator<Site> enumerateNetworkSites;

            // Network 1
            // Add Network1 Name
            var networkNameCell = new TableCell(createMessageCellTable(
                $"{TryFindResource("reportHeaderNetwork1Prefix") as string} {Network.NetworkID}" +
                string.Format(TryFindResource("stringReportNameStringFormat") as string, Network.Name == "" ? "NA" : Network.Name))) {ColumnSpan = tableColumnsCount, Style = TryFindResource("outputReportStyleTableCellLeg") as Style, Padding = new Thickness(0)};
            // The header text is the prefix resource, a space, the network ID, and then the name
            // placed into the format resource. An empty name is shown as NA.
            rowSite.Cells.Add(networkNameCell);
            rowSite.Foreground = Brushes.Black;
            tableRowGroup.Rows.Add(rowSite);

            // Any() on NetworkSites chooses between site rows and the placeholder row. The rows
            // themselves come from SortedNetworkSites, with each entry mapped to its Site.
            if (_Network1.NetworkSites.Any())
            {
                // loop through sites
                enumerateNetworkSites = _Network1.SortedNetworkSites.Select(nws => nws.Site).GetEnumerator();
                try
                {
                    while (enumerateNetworkSites.MoveNext())
                    {
                        // apply the network
                        var network_site = enumerateNetworkSites.Current;

                        rowSite = new TableRow();
                        rowSite.Cells.Add(createValueCell(network_site.Intersectionid,TextAlignment.Left,false,new Thickness(5, 0, 0, 0)));
                        rowSite.Cells.Add(createValueCellName(network_site));
                        rowSite.Cells.Add(createValueCell(network_site.ModelName,TextAlignment.Left,false));
                        // For a user model, the base model column looks up "base_model_name_" plus
                        // the base model ID in the string resources, so ID 4 gives
                        // "base_model_name_4". Other models show the NA dialog text.
                        rowSite.Cells.Add(createValueCell(network_site.Model.Usermodel ? 
                            AlroVex.SI.Resources.SIResourceManager.GetStringResource($"base_model_name_{network_site.Model.Base_model_id}") : TryFindResource("dialogtextNA") as string,
                            TextAlignment.Left, false));
                        rowSite.Cells.Add(createValueCell(network_site.Driveonleft ? "Left":"Right",TextAlignment.Left,false));
                        // Units is compared with the integer value of the Metric enum member, and
                        // any other value prints "US".
                        rowSite.Cells.Add(createValueCell(network_site.Units == (int)SI.Resources.enumSIUnits.Metric ? "Metric" : "US",TextAlignment.Left,false));
                        // Hours per year come from the site's model setting when local volumes are
                        // selected. Otherwise they come from the selected volume bin of the site's
                        // selected scenario.
                        rowSite.Cells.Add(createValueCell(network_site.AreLocalVolumesSelected ? network_site.ModelSetting.Hours_per_year.ToString() : network_site.SelectedSiteScenario.SelectedVolumeBin.HoursPerYear.ToString(),TextAlignment.Left,false));
                        rowSite.Cells.Add(createValueCell(network_site.Costunit,TextAlignment.Left,false));
                        // Roundabout sites show the application resource whose key is
                        // "enumSIRoundaboutCapacityMethod_" followed by the capacity model value.
                        // Other sites show the literal "NA", not the NA resource text used in the
                        // base model column.
                        rowSite.Cells.Add(createValueCell(network_site.IsRoundabout ? Application.Current.TryFindResource($"enumSIRoundaboutCapacityMethod_{network_site.ModelSetting.Rou_capacity_model}") as string : "NA",TextAlignment.Left,false));
                        
                        tableRowGroup.Rows.Add(rowSite);
                    }
                }
                finally
                {
                    // Disposes the enumerator even when building a row throws.
                    enumerateNetworkSites?.Dispose();
                }
            }
            else
            {
                // The placeholder keeps the table's shape with one dash per data column, nine in
                // all, matching the cells of a site row.
                rowSite = new TableRow();
                rowSite.Cells.Add(createValueCell("-",TextAlignment.Left,false));
                rowSite.Cells.Add(createValueCell("-",TextAlignment.Left,false));
                rowSite.Cells.Add(createValueCell("-",TextAlignment.Left,false));
                rowSite.Cells.Add(createValueCell("-",TextAlignment.Left,false));
                rowSite.Cells.Add(createValueCell("-",TextAlignment.Left,false));
                rowSite.Cells.Add(createValueCell("-",TextAlignment.Left,false));
                rowSite.Cells.Add(createValueCell("-",TextAlignment.Left,false));
                rowSite.Cells.Add(createValueCell("-",TextAlignment.Left,false));
                rowSite.Cells.Add(createValueCell("-",TextAlignment.Left,false));
                tableRowGroup.Rows.Add(rowSite);
            }

            // Network 2
            rowAlt = new TableRow();
            // Uses the same header layout as Network 1, built from Network2's ID and name. Unlike
            // the Network 1 header, the padding here is left to the style.
            var network2NameCell = new TableCell(createMessageCellTable(
                $"{TryFindResource("reportHeaderNetwork2Prefix") as string} {Network2.NetworkID}" +
                string.Format(TryFindResource("stringReportNameStringFormat") as string, Network2.Name == "" ? "NA" : Network2.Name))) {ColumnSpan = tableColumnsCount, Style = TryFindResource("outputReportStyleTableCellLeg") as Style};
            rowAlt.Cells.Add(network2NameCell);
            rowAlt.Foreground = Brushes.Black;
            tableRowGroup.Rows.Add(rowAlt);

            if (_Network2.NetworkSites.Any())
            {
                // Enumerate new  networksites
                enumerateNetworkSites = _Network2.SortedNetworkSites.Select(nws => nws.Site).GetEnumerator();

                // loop through sites
                try
                {
                    while (enumerateNetworkSites.MoveNext())
                    {
                        // apply the network2
                        var network_site = enumerateNetworkSites.Current;

                        rowAlt = new TableRow();
                        rowAlt.Cells.Add(createValueCell(network_site.Intersectionid,TextAlignment.Left,false,new Thickness(5, 0, 0, 0)));
                        rowAlt.Cells.Add(createValueCellName(network_site));
                        rowAlt.Cells.Add(createValueCell(network_site.ModelName,TextAlignment.Left,false));
                        // These cells mirror the Network 1 row cell for cell, so changing a column
                        // means editing both loops and both placeholder rows.
                        rowAlt.Cells.Add(createValueCell(network_site.Model.Usermodel ? 
                            AlroVex.SI.Resources.SIResourceManager.GetStringResource($"base_model_name_{network_site.Model.Base_model_id}") : TryFindResource("dialogtextNA") as string,
                            TextAlignment.Left, false));
                        rowAlt.Cells.Add(createValueCell(network_site.Driveonleft ? "Left":"Right",TextAlignment.Left,false));
                        rowAlt.Cells.Add(createValueCell(network_site.Units == (int)SI.Resources.enumSIUnits.Metric ? "Metric" : "US",TextAlignment.Left,false));
                        rowAlt.Cells.Add(createValueCell(network_site.AreLocalVolumesSelected ? network_site.ModelSetting.Hours_per_year.ToString() : network_site.SelectedSiteScenario.SelectedVolumeBin.HoursPerYear.ToString(),TextAlignment.Left,false));
                        rowAlt.Cells.Add(createValueCell(network_site.Costunit,TextAlignment.Left,false));
                        rowAlt.Cells.Add(createValueCell(network_site.IsRoundabout ? Application.Current.TryFindResource($"enumSIRoundaboutCapacityMethod_{network_site.ModelSetting.Rou_capacity_model}") as string : "NA",TextAlignment.Left,false));
                        
                        tableRowGroup.Rows.Add(rowAlt);
                    }
                }
                finally
                {
                    enumerateNetworkSites?.Dispose();
                }
            }
            else
            {
                rowAlt = new TableRow();
                rowAlt.Cells.Add(createValueCell("-",TextAlignment.Left,false));
                rowAlt.Cells.Add(createValueCell("-",TextAlignment.Left,false));
                rowAlt.Cells.Add(createValueCell("-",TextAlignment.Left,false));
                rowAlt.Cells.Add(createValueCell("-",TextAlignment.Left,false));
                rowAlt.Cells.Add(createValueCell("-",TextAlignment.Left,false));
                rowAlt.Cells.Add(createValueCell("-",TextAlignment.Left,false));
                rowAlt.Cells.Add(createValueCell("-",TextAlignment.Left,false));
                rowAlt.Cells.Add(createValueCell("-",TextAlignment.Left,false));
                rowAlt.Cells.Add(createValueCell("-",TextAlignment.Left,false));
                tableRowGroup.Rows.Add(rowAlt);
            }
        }

    }
}
