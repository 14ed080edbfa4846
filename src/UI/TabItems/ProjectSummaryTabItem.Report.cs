using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.TabItems
{
    public partial class ProjectSummaryTabItem : ProjectBasedTabItem
    {
        /// <summary>
        /// The variable runs whose values are totals over the hour (or the year in the annual
        /// tables); only these are added up in the category totals.
        /// </summary>
        private static readonly HashSet<int> _totalVariableRuns = new HashSet<int> { 10, 11, 12, 13, 14, 15, 16, 19, 22, 23, 24, 25 };

        /// <summary>
        /// Builds the report of the summary option (network sites, networks, routes or sites): the
        /// hourly table and the annual table as the include flags ask, each with one column per
        /// variable run shown in the general list, in the order of their positions, and its rows
        /// in the order of the table's sort setting; then the fixed footnotes.
        /// </summary>
        internal void CreateReport()
        {
            RemoveAllTables();
            if (Project == null)
                return;

            var lambdas = new SummaryLambdas();
            List<Options_VariableRun> variableRuns = UserSettingsManager.Options_VariableRuns
                .Where(lambdas.IsVisibleGeneralItem).OrderBy(lambdas.GetPosition).ToList();

            switch ((enumSIProjectSummaryOptions)ProjectSummaryOption)
            {
                case enumSIProjectSummaryOptions.Sites_Summary:
                    AddSummaryTables(Sites, "Site", sectionHourlyTable_Sites, sectionAnnualTable_Sites, variableRuns,
                        new[] { ("reportNetworkInputSiteID", -1), ("reportNetworkInputSiteName", -2) },
                        getSortFieldBySite, s => s.Category_ForDisplay);
                    break;
                case enumSIProjectSummaryOptions.Networks_Summary:
                    AddSummaryTables(Networks, "Network", sectionHourlyTable_Networks, sectionAnnualTable_Networks, variableRuns,
                        new[] { ("dialogtextNetworkDataNetworkID", -3), ("reportProjectSummaryNetworkName", -2) },
                        getSortFieldByNetwork, n => n.Category_ForDisplay);
                    break;
                case enumSIProjectSummaryOptions.Routes_Summary:
                    AddSummaryTables(Routes, "Route", sectionHourlyTable_Routes, sectionAnnualTable_Routes, variableRuns,
                        new[] { ("dialogtextNetworkDataNetworkID", -3), ("reportNetworkRouteSummaryRouteID", -1), ("reportNetworkRouteSummaryRouteName", -2) },
                        getSortFieldByRoute, r => r.Network.Category_ForDisplay);
                    break;
                case enumSIProjectSummaryOptions.Network_Sites_Summary:
                    AddSummaryTables(NetworkSites, "NetworkSite", sectionHourlyTable_NetworkSites, sectionAnnualTable_NetworkSites, variableRuns,
                        new[] { ("dialogtextNetworkDataNetworkID", -3), ("reportNetworkInputSiteID", -1), ("reportNetworkInputSiteName", -2) },
                        getSortFieldByNetworkSite, ns => ns.Site.Category_ForDisplay);
                    break;
            }

            document.Blocks.Add(sectionFixedFootnotes);
        }

        /// <summary>
        /// Adds the hourly table (sort setting sortName) and the annual table (sort setting
        /// sortName + "Annual") of the items, as IncludeHourlyValues and IncludeAnnualValues ask.
        /// </summary>
        private void AddSummaryTables<T>(IEnumerable<T> items, string sortName, Section sectionHourly, Section sectionAnnual,
            IList<Options_VariableRun> variableRuns, (string headerKey, int field)[] idColumns,
            Func<T, int, bool, object> getField, Func<T, string> getCategory)
        {
            if (items == null)
                return;

            if (IncludeHourlyValues)
                AddSummaryTable(items, sortName, sectionHourly, variableRuns, idColumns, getField, getCategory, false);
            if (IncludeAnnualValues)
                AddSummaryTable(items, sortName + "Annual", sectionAnnual, variableRuns, idColumns, getField, getCategory, true);
        }

        /// <summary>
        /// One table: the heading row and the sorting arrow row (both sort the column clicked), the
        /// unit row, a row per item, and in the annual table, when IncludeAnnualCategoryTotals is
        /// set, a row per category adding up the totals of its items.
        /// </summary>
        private void AddSummaryTable<T>(IEnumerable<T> items, string sortName, Section section,
            IList<Options_VariableRun> variableRuns, (string headerKey, int field)[] idColumns,
            Func<T, int, bool, object> getField, Func<T, string> getCategory, bool annual)
        {
            SortingSetting sorting = sortingSettings[sortName];
            var table = new Table();
            for (int i = 0; i < idColumns.Length + variableRuns.Count; i++)
                table.Columns.Add(new TableColumn());

            var headerRow = new TableRow();
            var arrowRow = new TableRow();
            var unitRow = new TableRow();
            foreach (var (headerKey, field) in idColumns)
            {
                headerRow.Cells.Add(createTableHeaderCell(TryFindResource(headerKey) as string, TextAlignment.Left, sortName, field));
                arrowRow.Cells.Add(createSortingArrowCell(sorting.isAscending, HorizontalAlignment.Left, sortName, field));
                unitRow.Cells.Add(createUnitCell(""));
            }
            foreach (Options_VariableRun variableRun in variableRuns)
            {
                string tableName = "table_name_" + variableRun.VariableRun_id;
                headerRow.Cells.Add(createTableHeaderCell(TryFindResource(tableName) as string, TextAlignment.Right, sortName, variableRun.VariableRun_id));
                arrowRow.Cells.Add(createSortingArrowCell(sorting.isAscending, HorizontalAlignment.Right, sortName, variableRun.VariableRun_id));
                unitRow.Cells.Add(createUnitCell(annual ? GetUnitForVehParameterAnnual(tableName) : GetUnitForVehParameter(tableName)));
            }
            var headerGroup = new TableRowGroup();
            headerGroup.Rows.Add(headerRow);
            headerGroup.Rows.Add(arrowRow);
            headerGroup.Rows.Add(unitRow);
            table.RowGroups.Add(headerGroup);

            var comparer = new AlphanumericComparer();
            List<T> sorted = (sorting.isAscending
                ? items.OrderBy(i => getField(i, sorting.sortingField, annual), comparer)
                : items.OrderByDescending(i => getField(i, sorting.sortingField, annual), comparer)).ToList();

            var rowGroup = new TableRowGroup();
            foreach (T item in sorted)
            {
                var row = new TableRow();
                foreach (var (_, field) in idColumns)
                    row.Cells.Add(createValueCell(FormatSummaryValue(getField(item, field, annual)), TextAlignment.Left));
                foreach (Options_VariableRun variableRun in variableRuns)
                    row.Cells.Add(createValueCell(FormatSummaryValue(getField(item, variableRun.VariableRun_id, annual)), TextAlignment.Right));
                rowGroup.Rows.Add(row);
            }

            if (annual && IncludeAnnualCategoryTotals)
            {
                foreach (var category in sorted.GroupBy(getCategory).OrderBy(g => g.Key, comparer))
                {
                    var row = new TableRow();
                    row.Cells.Add(createCategoryValueCell(category.Key, TextAlignment.Left));
                    for (int i = 1; i < idColumns.Length; i++)
                        row.Cells.Add(createTotalValueCell("", TextAlignment.Left));
                    foreach (Options_VariableRun variableRun in variableRuns)
                    {
                        string total = "";
                        if (_totalVariableRuns.Contains(variableRun.VariableRun_id))
                            total = FormatSummaryValue(category.Sum(i => System.Convert.ToDouble(getField(i, variableRun.VariableRun_id, true) ?? 0.0, CultureInfo.InvariantCulture)));
                        row.Cells.Add(createTotalValueCell(total, TextAlignment.Right));
                    }
                    rowGroup.Rows.Add(row);
                }
            }

            applyRowLeftRightPadding(rowGroup);
            table.RowGroups.Add(rowGroup);

            section.Blocks.Clear();
            section.Blocks.Add(table);
            document.Blocks.Add(section);
        }

        /// <summary>
        /// A number with thousands separators and up to two decimals; an item without outputs
        /// (null) shows empty.
        /// </summary>
        private static string FormatSummaryValue(object value)
        {
            switch (value)
            {
                case null: return "";
                case float f: return f.ToString("#,##0.##", CultureInfo.CurrentCulture);
                case double d: return d.ToString("#,##0.##", CultureInfo.CurrentCulture);
                default: return System.Convert.ToString(value, CultureInfo.CurrentCulture);
            }
        }
    }
}
