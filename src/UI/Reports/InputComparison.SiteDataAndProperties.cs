/*
 * Fills two tables of a site-comparison flow document, one for intersection site data and one for
 * site properties. It finds the named row groups and header runs, clears old rows, then tries one
 * row per property of _site1 and _site2. Each row starts with a label cell styled as a vertical
 * header and goes to CreateRowWithProperties with a property spec, and the row is kept only when
 * that call returns true. A footer run under each table reports when no row was added. When
 * _compareUnderlyingModel is set, neither table gets rows, but the two footers read differently.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace AlroVex.SI.UI.Reports
{
    public partial class InputComparison : BaseSite2FlowDocument
    {
        /// <summary>
        /// Rebuilds the intersection site data table on every call. The rows it may add are site
        /// ID, category, title and, when a freeway is present, freeway orientation, in that order.
        /// </summary>
        private void populateIntersectionSiteDataTable()
        {
            // Set when at least one row is added, so the footer at the end shows an empty string,
            // and otherwise "No Difference". With _compareUnderlyingModel set no row is tried, so
            // this footer reads "No Difference" where the site properties table reads "NA".
            bool dataDifferent = false;

            // FindName with an as-cast yields null when the element is missing or of another type.
            // The markup must therefore define rowGroupIntSiteData as a TableRowGroup, and the Run
            // elements named below as Runs, or the next access throws.
            TableRowGroup rowGroupIntSiteDataRows = FindName("rowGroupIntSiteData") as TableRowGroup;
            // Clearing first keeps rows from an earlier call from piling up when the table is
            // filled again.
            rowGroupIntSiteDataRows.Rows.Clear();

            (FindName("runSite1") as Run).Text = _site1.Name;
            (FindName("runSite2") as Run).Text = _site2.Name;

            // Rows are tried only when the underlying model is not being compared; the site name
            // runs above are filled in either way.
            if (!_compareUnderlyingModel)
            {
                // The same row object is passed as both row arguments to CreateRowWithProperties,
                // so any cells that call adds follow the label cell in this one row.
                TableRow rowToCompare = new();
                // The label comes from a resource key. TryFindResource gives null rather than
                // throwing when the key is absent, and the as-cast also gives null if the resource
                // is not a string.
                TableCell newCell = createValueCell(TryFindResource("stringdataitem_site_id") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                newCell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                rowToCompare.Cells.Add(newCell);

                // The spec is a one-element array holding a property name. The row joins the table
                // only when the call returns true, so a property that produces false leaves no row
                // in the report.
                if (CreateRowWithProperties(_site1, _site2, rowToCompare, rowToCompare, new string[] { @"Intersectionid" }))
                {
                    dataDifferent = true;
                    rowGroupIntSiteDataRows.Rows.Add(rowToCompare);
                }

                // A fresh row for each property, since the previous one may already sit in the row
                // group and must not be filled again.
                rowToCompare = new();
                newCell = createValueCell(TryFindResource("dialogtextIntersectionSiteCategory") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                newCell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                rowToCompare.Cells.Add(newCell);

                if (CreateRowWithProperties(_site1, _site2, rowToCompare, rowToCompare, new string[] { @"Category_ForDisplay" }))
                {
                    dataDifferent = true;
                    rowGroupIntSiteDataRows.Rows.Add(rowToCompare);
                }

                rowToCompare = new();
                newCell = createValueCell(TryFindResource("stringdataitem_title_site") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                newCell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                rowToCompare.Cells.Add(newCell);

                if (CreateRowWithProperties(_site1, _site2, rowToCompare, rowToCompare, new string[] { @"Title" }))
                {
                    dataDifferent = true;
                    rowGroupIntSiteDataRows.Rows.Add(rowToCompare);
                }

                // Reads the Site property rather than _site1 or _site2, so whether the freeway row
                // is tried depends on that one object alone.
                if (Site.HasFreeway)
                {
                    rowToCompare = new();
                    newCell = createValueCell(TryFindResource("stringFreewayOrientation") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                    newCell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                    rowToCompare.Cells.Add(newCell);

                    // This spec, like several below, joins a property name and a second token with
                    // a pipe in one string, which is passed unchanged.
                    if (CreateRowWithProperties(_site1, _site2, rowToCompare, rowToCompare, new string[] { @"Freeway_orientation|enumLegOrientation" }))
                    {
                        dataDifferent = true;
                        rowGroupIntSiteDataRows.Rows.Add(rowToCompare);
                    }
                }
            }

            (FindName("runIntSiteDataFooter") as Run).Text = dataDifferent ? "" : "No Difference";
        }

        /// <summary>
        /// Rebuilds the site properties table from Sitetype, ModelName, Base_model_id, Driveonleft,
        /// Hcm and Units, followed by the created and modified date, user, organisation and version
        /// fields. Each row is added only when CreateRowWithProperties returns true.
        /// </summary>
        void populateSitePropertiesTable()
        {
            bool dataDifferent = false;

            TableRowGroup rowGroupSitePropRows = FindName("rowGroupSiteProp") as TableRowGroup;
            rowGroupSitePropRows.Rows.Clear();

            (FindName("runSiteProp1") as Run).Text = _site1.Name;
            (FindName("runSiteProp2") as Run).Text = _site2.Name;

            // When the underlying model is compared, this table is skipped. dataDifferent is still
            // false at this point, so the footer always reads "NA" on this path.
            if (_compareUnderlyingModel)
            {
                (FindName("runSitePropFooter") as Run).Text = dataDifferent ? "" : "NA";
                // Returning here leaves the row group empty after the Clear above, while the site
                // name runs are already filled in.
                return;
            }

            TableRow rowToCompare = new();
            TableCell newCell = createValueCell(TryFindResource("reportInputIntersectionType") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            newCell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            rowToCompare.Cells.Add(newCell);

            // The fourteen property rows that follow appear in the table in the same order as in
            // this method.
            if (CreateRowWithProperties(_site1, _site2, rowToCompare, rowToCompare, new string[] { @"Sitetype|enumIntersectionType" }))
            {
                dataDifferent = true;
                rowGroupSitePropRows.Rows.Add(rowToCompare);
            }

            rowToCompare = new();
            newCell = createValueCell(TryFindResource("reportInputModelName") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            newCell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            rowToCompare.Cells.Add(newCell);

            if (CreateRowWithProperties(_site1, _site2, rowToCompare, rowToCompare, new string[] { @"ModelName" }))
            {
                dataDifferent = true;
                rowGroupSitePropRows.Rows.Add(rowToCompare);
            }

            rowToCompare = new();
            newCell = createValueCell(TryFindResource("reportInputBaseModelName") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            newCell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            rowToCompare.Cells.Add(newCell);

            // A site's Model is compared only if its Usermodel flag is set, and null goes in its
            // place otherwise. When neither model has the flag, both arguments are null.
            // _site1.Model and _site2.Model must not be null, since Usermodel is read on each.
            if (CreateRowWithProperties(_site1.Model.Usermodel ? _site1.Model : null, _site2.Model.Usermodel ? _site2.Model : null, rowToCompare, rowToCompare, new string[] { @"Base_model_id|base_model_name" }))
            {
                dataDifferent = true;
                rowGroupSitePropRows.Rows.Add(rowToCompare);
            }

            rowToCompare = new();
            newCell = createValueCell(TryFindResource("reportInputDriveRule") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            newCell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            rowToCompare.Cells.Add(newCell);

            if (CreateRowWithProperties(_site1, _site2, rowToCompare, rowToCompare, new string[] { @"Driveonleft" }))
            {
                dataDifferent = true;
                rowGroupSitePropRows.Rows.Add(rowToCompare);
            }

            rowToCompare = new();
            newCell = createValueCell(TryFindResource("reportInputHCMVersion") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            newCell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            rowToCompare.Cells.Add(newCell);

            if (CreateRowWithProperties(_site1, _site2, rowToCompare, rowToCompare, new string[] { @"Hcm" }))
            {
                dataDifferent = true;
                rowGroupSitePropRows.Rows.Add(rowToCompare);
            }

            rowToCompare = new();
            newCell = createValueCell(TryFindResource("reportInputUnits") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            newCell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            rowToCompare.Cells.Add(newCell);

            if (CreateRowWithProperties(_site1, _site2, rowToCompare, rowToCompare, new string[] { @"Units|enumTextUnits" }))
            {
                dataDifferent = true;
                rowGroupSitePropRows.Rows.Add(rowToCompare);
            }

            rowToCompare = new();
            // From here on the labels are literal English strings rather than resource lookups, so
            // resource dictionaries do not change them.
            newCell = createValueCell("First Created Date", TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            newCell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            rowToCompare.Cells.Add(newCell);

            // The Created_* and Modified_* fields fill the last eight rows, with the four created
            // fields before the four modified fields, matching their labels.
            if (CreateRowWithProperties(_site1, _site2, rowToCompare, rowToCompare, new string[] { @"Created_date_localtime" }))
            {
                dataDifferent = true;
                rowGroupSitePropRows.Rows.Add(rowToCompare);
            }

            rowToCompare = new();
            newCell = createValueCell("First Created By", TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            newCell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            rowToCompare.Cells.Add(newCell);

            if (CreateRowWithProperties(_site1, _site2, rowToCompare, rowToCompare, new string[] { @"Created_by" }))
            {
                dataDifferent = true;
                rowGroupSitePropRows.Rows.Add(rowToCompare);
            }

            rowToCompare = new();
            newCell = createValueCell("First Created Organistion", TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            newCell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            rowToCompare.Cells.Add(newCell);

            if (CreateRowWithProperties(_site1, _site2, rowToCompare, rowToCompare, new string[] { @"Created_by_company" }))
            {
                dataDifferent = true;
                rowGroupSitePropRows.Rows.Add(rowToCompare);
            }

            rowToCompare = new();
            newCell = createValueCell("First Created Version", TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            newCell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            rowToCompare.Cells.Add(newCell);

            if (CreateRowWithProperties(_site1, _site2, rowToCompare, rowToCompare, new string[] { @"Created_version" }))
            {
                dataDifferent = true;
                rowGroupSitePropRows.Rows.Add(rowToCompare);
            }

            rowToCompare = new();
            newCell = createValueCell("Last Modified Date", TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            newCell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            rowToCompare.Cells.Add(newCell);

            if (CreateRowWithProperties(_site1, _site2, rowToCompare, rowToCompare, new string[] { @"Modified_date_localtime" }))
            {
                dataDifferent = true;
                rowGroupSitePropRows.Rows.Add(rowToCompare);
            }

            rowToCompare = new();
            newCell = createValueCell("Last Modified By", TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            newCell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            rowToCompare.Cells.Add(newCell);

            if (CreateRowWithProperties(_site1, _site2, rowToCompare, rowToCompare, new string[] { @"Modified_by" }))
            {
                dataDifferent = true;
                rowGroupSitePropRows.Rows.Add(rowToCompare);
            }

            rowToCompare = new();
            newCell = createValueCell("Last Modified Organisation", TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            newCell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            rowToCompare.Cells.Add(newCell);

            if (CreateRowWithProperties(_site1, _site2, rowToCompare, rowToCompare, new string[] { @"Modified_by_company" }))
            {
                dataDifferent = true;
                rowGroupSitePropRows.Rows.Add(rowToCompare);
            }

            rowToCompare = new();
            newCell = createValueCell("Last Modified Version", TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            newCell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            rowToCompare.Cells.Add(newCell);

            // This is the last comparison. The footer after it shows "No Difference" only if none
            // of the fourteen calls returned true.
            if (CreateRowWithProperties(_site1, _site2, rowToCompare, rowToCompare, new string[] { @"Modified_version" }))
            {
                dataDifferent = true;
                rowGroupSitePropRows.Rows.Add(rowToCompare);
            }

            (FindName("runSitePropFooter") as Run).Text = dataDifferent ? "" : "No Difference";
        }
    }
}
