/*
 * Fills two tables of a flow document that compares the CCG setup of two networks. The first table
 * is rebuilt with one row per network: the network name, then the current CCG's ID and name, or
 * the N/A string twice when no current CCG is set. The second table is rebuilt as two blocks,
 * Network 1 then Network 2. Each block has a full-width header row, then one row per site assigned
 * to that network's current CCG, or a single row of N/A cells. Both row groups are emptied first,
 * so calling the method again replaces the content instead of appending to it.
 */
using AlroVex.SI.Data;
using System.Linq;
using System.Windows;
using System.Windows.Documents;

namespace AlroVex.SI.UI.Reports
{
    public partial class NetworkInputComparison : Controls.BaseNetwork2FlowDocument
    {
        #region Network CCGs

        /// <summary>
        /// Reads only _Network1, _Network2 and _valueNAStr, so it reflects whatever those hold at
        /// the moment it is called.
        /// </summary>
        void populateNetworkCCGSTable()
        {
            // The as-casts are not null-checked, so each name passed to FindName must resolve to
            // an element of the expected type, or the next member access throws.
            TableRowGroup rowGroup = FindName("tableCCGRowGroup") as TableRowGroup;
            if (rowGroup.Rows.Any())
            {
                rowGroup.Rows.Clear();
            }

            // The column count of the first table sets how wide the header rows in the sites table
            // span.
            int cols = (FindName("tableCCGs") as Table).Columns.Count;

            // Network 1 CCG row
            var row = new TableRow();
            row.Cells.Add(createValueCell(_Network1.Name, enumSITableCellSuperscript.Superscript));
            // Both branches add exactly two cells after the name, so each row has three cells
            // whether or not a CCG is set.
            if (_Network1.CurrentNetworkCCG != null)
            {
                row.Cells.Add(createValueCell(_Network1.CurrentNetworkCCG.NetworkCCGID, enumSITableCellSuperscript.Superscript));
                row.Cells.Add(createValueCell(_Network1.CurrentNetworkCCG.Name, enumSITableCellSuperscript.Superscript));
            }
            else
            {
                row.Cells.Add(createValueCell(_valueNAStr, enumSITableCellSuperscript.Superscript));
                row.Cells.Add(createValueCell(_valueNAStr, enumSITableCellSuperscript.Superscript));
            }
            rowGroup.Rows.Add(row);

            // Network 2 CCG row
            row = new TableRow();
            row.Cells.Add(createValueCell(_Network2.Name, enumSITableCellSuperscript.Superscript));
            if (_Network2.CurrentNetworkCCG != null)
            {
                row.Cells.Add(createValueCell(_Network2.CurrentNetworkCCG.NetworkCCGID, enumSITableCellSuperscript.Superscript));
                row.Cells.Add(createValueCell(_Network2.CurrentNetworkCCG.Name, enumSITableCellSuperscript.Superscript));
            }
            else
            {
                row.Cells.Add(createValueCell(_valueNAStr, enumSITableCellSuperscript.Superscript));
                row.Cells.Add(createValueCell(_valueNAStr, enumSITableCellSuperscript.Superscript));
            }
            rowGroup.Rows.Add(row);

            // This second row group is cleared independently, so stale site rows from an earlier
            // call are removed even if the first table was empty.
            TableRowGroup rowGroupSites = FindName("tableSitesCCGsRowGroup") as TableRowGroup;
            if (rowGroupSites.Rows.Any())
            {
                rowGroupSites.Rows.Clear();
            }

            #region Network 1

            // Network 1 header row
            row = new TableRow();
            {
                // Header text is the prefix resource, a space, the NetworkID, then the formatted
                // name. An empty name is shown as "NA". The format resource must exist, because
                // string.Format throws on a null format string.
                TableCell cell = new TableCell(this.createMessageCellTable(
                    this.TryFindResource("reportHeaderNetwork1Prefix") as string + " " +
                    this._Network1.NetworkID +
                    string.Format(TryFindResource("stringReportNameStringFormat") as string,
                        this._Network1.Name == "" ? "NA" : this._Network1.Name)));
                // Spanning every column lets the header sit as a single band above the site rows.
                cell.ColumnSpan = cols;
                cell.Style = this.TryFindResource("outputReportStyleTableCellLeg") as Style;
                cell.Padding = new Thickness(0);
                row.Cells.Add(cell);
                // Sets the foreground explicitly on the header row, in addition to the cell style.
                row.Foreground = System.Windows.Media.Brushes.Black;
            }
            rowGroupSites.Rows.Add(row);

            // The Any check sends a network with no current CCG, or with no site matching it, to
            // the single N/A row instead of adding nothing.
            if (_Network1.CurrentNetworkCCG != null
                && _Network1.SortedSignalNetworkSitesByCCGs.Any(s => s.NetworkCCG == _Network1.CurrentNetworkCCG))
            {
                // Where keeps the order of SortedSignalNetworkSitesByCCGs, so sites appear in that
                // property's sort order.
                foreach (var sitesCCG
                    in _Network1.SortedSignalNetworkSitesByCCGs.Where(s => s.NetworkCCG == _Network1.CurrentNetworkCCG))
                {
                    row = new TableRow();
                    {
                        row.Cells.Add(createValueCell(sitesCCG.NetworkCCGID_forUI, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(sitesCCG.Site.Intersectionid, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(sitesCCG.Site.Name, enumSITableCellSuperscript.Superscript));
                        // The resource key is built from the site type's integer value. For
                        // example, a value of 2 gives "enumIntersectionType_2". A missing key
                        // yields null text for the cell.
                        row.Cells.Add(createValueCell(
                            TryFindResource("enumIntersectionType_" + (int)sitesCCG.Site.Sitetype) as string,
                            enumSITableCellSuperscript.Superscript));
                    }
                    rowGroupSites.Rows.Add(row);
                }
            }
            else
            {
                // Adds four N/A cells, one for each cell of a site row: CCG ID, intersection ID,
                // name and type.
                row = new TableRow();
                {
                    row.Cells.Add(createValueCell(_valueNAStr, enumSITableCellSuperscript.Superscript));
                    row.Cells.Add(createValueCell(_valueNAStr, enumSITableCellSuperscript.Superscript));
                    row.Cells.Add(createValueCell(_valueNAStr, enumSITableCellSuperscript.Superscript));
                    row.Cells.Add(createValueCell(_valueNAStr, enumSITableCellSuperscript.Superscript));
                }
                rowGroupSites.Rows.Add(row);
            }

            #endregion

            #region Network 2

            // Network 2 header row
            row = new TableRow();
            {
                // Mirrors the Network 1 header, but with the Network 2 prefix resource. Changes to
                // one block have to be repeated in the other to keep the two sections consistent.
                TableCell cell = new TableCell(this.createMessageCellTable(
                    this.TryFindResource("reportHeaderNetwork2Prefix") as string + " " +
                    this._Network2.NetworkID +
                    string.Format(TryFindResource("stringReportNameStringFormat") as string,
                        this._Network2.Name == "" ? "NA" : this._Network2.Name)));
                cell.ColumnSpan = cols;
                cell.Style = this.TryFindResource("outputReportStyleTableCellLeg") as Style;
                cell.Padding = new Thickness(0);
                row.Cells.Add(cell);
                row.Foreground = System.Windows.Media.Brushes.Black;
            }
            rowGroupSites.Rows.Add(row);

            // Uses the same no-CCG or no-matching-site test as Network 1. The result is evaluated
            // per network, so one side can list sites while the other shows N/A.
            if (_Network2.CurrentNetworkCCG != null
                && _Network2.SortedSignalNetworkSitesByCCGs.Any(s => s.NetworkCCG == _Network2.CurrentNetworkCCG))
            {
                foreach (var sitesCCG
                    in _Network2.SortedSignalNetworkSitesByCCGs.Where(s => s.NetworkCCG == _Network2.CurrentNetworkCCG))
                {
                    row = new TableRow();
                    {
                        row.Cells.Add(createValueCell(sitesCCG.NetworkCCGID_forUI, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(sitesCCG.Site.Intersectionid, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(sitesCCG.Site.Name, enumSITableCellSuperscript.Superscript));
                        // Uses the same integer-keyed resource lookup for the site type as the
                        // Network 1 rows.
                        row.Cells.Add(createValueCell(
                            TryFindResource("enumIntersectionType_" + (int)sitesCCG.Site.Sitetype) as string,
                            enumSITableCellSuperscript.Superscript));
                    }
                    rowGroupSites.Rows.Add(row);
                }
            }
            else
            {
                // The placeholder row keeps the four-cell layout, so the Network 2 section lines
                // up with the columns above it.
                row = new TableRow();
                {
                    row.Cells.Add(createValueCell(_valueNAStr, enumSITableCellSuperscript.Superscript));
                    row.Cells.Add(createValueCell(_valueNAStr, enumSITableCellSuperscript.Superscript));
                    row.Cells.Add(createValueCell(_valueNAStr, enumSITableCellSuperscript.Superscript));
                    row.Cells.Add(createValueCell(_valueNAStr, enumSITableCellSuperscript.Superscript));
                }
                rowGroupSites.Rows.Add(row);
            }

            #endregion
        }

        #endregion
    }
}
