/*
 * Builds the small WPF flow-document pieces that a two-site input comparison report is assembled
 * from. One group of methods returns one-row header tables: a leg orientation, a "from"
 * orientation, a lane label, a movement class, a phase or a message. These tables share zero
 * margin and padding and take their background brush from a resource. The other group returns
 * single cells: plain text, highlighted text, thin separator rules, and numeric values with a
 * trailing superscript run. Label text comes from TryFindResource, using keys built from enum
 * names and format strings with a {0} placeholder; numbers are formatted through SIResourceManager
 * in Report mode.
 */
using System.Linq;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using System.Windows.Documents;
using System.Windows;
using System.Windows.Media;
using AlroVex.SI.Data;
using System.Windows.Controls;

namespace AlroVex.SI.UI.Reports
{
    /// <summary>Table containing Site and Lane input data</summary>
    public partial class InputComparison : BaseSite2FlowDocument
    {
        /// <summary>
        /// Determines whether both sites have a leg with a lane that is not of full configuration.
        /// </summary>
        private bool HasShortOr2SegLanes()
        {
            // Both sides of the && must hold, so if either site has no legs, or no approach or
            // exit lane flagged isShortOrSegmented, the result is false even when the other site
            // has such lanes.
            return _site1.Legs.Any(l => l.ApproachLanes.Any(i => i.isShortOrSegmented) || l.ExitLanes.Any(i => i.isShortOrSegmented))
                && _site2.Legs.Any(l => l.ApproachLanes.Any(i => i.isShortOrSegmented) || l.ExitLanes.Any(i => i.isShortOrSegmented));
        }

        /// <summary>
        /// Returns a one-row, one-column table holding only the localized orientation name of the
        /// leg.
        /// </summary>
        private Table createLegOrientNameTable(Leg leg)
        {
            // Uses the alternate row brush as its background; if the resource is missing or is not
            // a Brush, the as-cast leaves Background null.
            Table table = new Table
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush
            };
            TableColumn tableColumn;
            TableRowGroup tableRowGroup;
            TableRow tableRow;
            TableCell tableCell;

            int colspan = 5;

            // The single column holds the single cell that this table ever gets.
            tableColumn = new TableColumn();
            table.Columns.Add(tableColumn);

            tableRowGroup = new TableRowGroup();
            tableRow = new TableRow();


            // The resource key is "enumLegOrientation_" followed by the enum member name of
            // leg.Orientation, so each orientation value needs a matching string resource; if none
            // is found, the cast gives null text.
            tableCell = new TableCell(new Paragraph(new Run(TryFindResource("enumLegOrientation_" + leg.Orientation.ToString()) as string)));
            tableRow.Cells.Add(tableCell);


            tableRowGroup.Rows.Add(tableRow);
            table.RowGroups.Add(tableRowGroup);

            return table;
        }

        /// <summary>
        /// <para>Creates a new table of windows 
        /// <see cref="Table"/> props<br />
        /// <see cref="TableRowGroup"/> props<br />
        /// <see cref="TableRow"/> props<br />
        /// <see cref="TableCell"/><br />
        /// <see cref="TableColumn"/><br />
        /// </para>
        /// </summary>
        /// <param name="leg"></param>
        private Table createLegFromOrientNameTable(Leg leg)
        {
            // Same shape as createLegOrientNameTable, but the text is the orientation wrapped in
            // the reportInputFromOrientation pattern.
            Table table = new Table
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush
            };
            TableColumn tableColumn;
            TableRowGroup tableRowGroup;
            TableRow tableRow;
            TableCell tableCell;

            int colspan = 13;

            tableColumn = new TableColumn();
            table.Columns.Add(tableColumn);

            tableRowGroup = new TableRowGroup();
            tableRow = new TableRow();

            // Expected to be a composite format string whose {0} receives the orientation name;
            // string.Format throws ArgumentNullException if this lookup yields null.
            string str = TryFindResource("reportInputFromOrientation") as string;

            string orient = TryFindResource("enumLegOrientation_" + leg.Orientation.ToString()) as string;

            tableCell = new TableCell(new Paragraph(new Run(string.Format(str, orient))));

            tableRow.Cells.Add(tableCell);

            tableRowGroup.Rows.Add(tableRow);
            table.RowGroups.Add(tableRowGroup);

            return table;
        }

        /// <summary>
        /// <para>Creates a new table of windows 
        /// <see cref="Table"/> props<br />
        /// <see cref="TableRowGroup"/> props<br />
        /// <see cref="TableRow"/> props<br />
        /// <see cref="TableCell"/><br />
        /// <see cref="TableColumn"/><br />
        /// </para>
        /// </summary>
        /// <param name="Approach_Lane"></param>
        private Table createApproachLaneNameWithFromOriginTable(Lane Approach_Lane)
        {
            // Two-column, one-row table: the "from" orientation in the first cell and the approach
            // lane number in the second.
            Table table = new Table
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush
            };
            TableColumn tableColumn;
            TableColumn tableColumn1;
            TableRowGroup tableRowGroup;
            TableRow tableRow;
            TableCell tableCell;
            TableCell tableCell1;

            int colspan = 1;

            // Only the first column gets the orientation column style, so its width or look can
            // differ from the lane-number column.
            tableColumn = new TableColumn
            {
                Style = TryFindResource("outputReportStyleTableColumnLegFromOrientation") as System.Windows.Style
            };

            tableColumn1 = new TableColumn();
            table.Columns.Add(tableColumn);
            table.Columns.Add(tableColumn1);

            tableRowGroup = new TableRowGroup();
            tableRow = new TableRow();

            string str = TryFindResource("reportInputFromOrientation") as string;

            // The orientation comes from the lane's own Leg, so that leg must be set or the member
            // access throws.
            string orient = TryFindResource("enumLegOrientation_" + Approach_Lane.Leg.Orientation.ToString()) as string;

            tableCell = new TableCell(new Paragraph(new Run(string.Format(str, orient))));

            string str1 = TryFindResource("reportInputApproachLaneNumber") as string;

            // The lane number is shown plus one, so a Laneno of 0 prints as lane 1.
            tableCell1 = new TableCell(new Paragraph(new Run(string.Format(str1, (Approach_Lane.Laneno + 1)))));

            tableRow.Cells.Add(tableCell);
            tableRow.Cells.Add(tableCell1);

            tableRowGroup.Rows.Add(tableRow);
            table.RowGroups.Add(tableRowGroup);

            return table;
        }

        /// <summary>
        /// <para>Creates a new table of windows 
        /// <see cref="Table"/> props<br />
        /// <see cref="TableRowGroup"/> props<br />
        /// <see cref="TableRow"/> props<br />
        /// <see cref="TableCell"/><br />
        /// <see cref="TableColumn"/><br />
        /// </para>
        /// </summary>
        /// <param name="Lane"></param>
        private Table createLaneNameWithOriginAndSegTable(Lane Lane)
        {
            // Two-column, one-row table: the plain leg orientation name, then a lane label that
            // uses the segmented-lane wording.
            Table table = new Table
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush
            };
            TableColumn tableColumn;
            TableColumn tableColumn1;
            TableRowGroup tableRowGroup;
            TableRow tableRow;
            TableCell tableCell;
            TableCell tableCell1;

            int colspan = 3;

            // The first column uses the plain orientation style here, not the "from" orientation
            // style used by the approach-lane header.
            tableColumn = new TableColumn()
            {
                Style = TryFindResource("outputReportStyleTableColumnLegOrientation") as System.Windows.Style
            };

            tableColumn1 = new TableColumn();
            table.Columns.Add(tableColumn);
            table.Columns.Add(tableColumn1);

            tableRowGroup = new TableRowGroup();
            tableRow = new TableRow();

            tableCell = new TableCell(new Paragraph(new Run((TryFindResource("enumLegOrientation_" + Lane.Leg.Orientation.ToString()) as string))));
            tableCell1 = new TableCell();

            // The lane kind picks the format key: approach lanes use
            // reportInputApproachLaneNumber_Seg and all others use reportInputExitLaneNumber_Seg.
            // Both get Laneno plus one, so Laneno 2 is shown as 3.
            if (Lane.IsApproachLane)
            {
                tableCell1 = new TableCell(new Paragraph(new Run(string.Format((TryFindResource("reportInputApproachLaneNumber_Seg") as string), (Lane.Laneno + 1)))));
            }
            else
            {
                tableCell1 = new TableCell(new Paragraph(new Run(string.Format((TryFindResource("reportInputExitLaneNumber_Seg") as string), (Lane.Laneno + 1)))));

            }
            // Cells are added in column order, orientation first and lane label second.
            tableRow.Cells.Add(tableCell);
            tableRow.Cells.Add(tableCell1);

            tableRowGroup.Rows.Add(tableRow);
            table.RowGroups.Add(tableRowGroup);

            return table;
        }

        private Table createMovementClassLongNameTable(Movement_class mc)
        {
            // Unlike the leg and lane headers, this table uses the dark alternate brush, so
            // movement class headings stand out from them.
            Table table = new Table
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                Background = TryFindResource("outputReportBrushTableRowAlternDarkBackground") as Brush
            };
            TableColumn tableColumn;
            TableRowGroup tableRowGroup;
            TableRow tableRow;
            TableCell tableCell;

            int colspan = 19;

            tableColumn = new TableColumn();
            table.Columns.Add(tableColumn);

            tableRowGroup = new TableRowGroup();
            tableRow = new TableRow();
     

            // The text is the movement class's display long name as given, without a resource
            // lookup or formatting.
            tableCell = new TableCell(new Paragraph(new Run(mc.LongName_ForDisplay)));


            tableRow.Cells.Add(tableCell);

            tableRowGroup.Rows.Add(tableRow);
            table.RowGroups.Add(tableRowGroup);

            return table;
        }

        /// <summary>
        /// <para>Creates a new table of windows 
        /// <see cref="Table"/> props<br />
        /// <see cref="TableRowGroup"/> props<br />
        /// <see cref="TableRow"/> props<br />
        /// <see cref="TableCell"/><br />
        /// <see cref="TableColumn"/><br />
        /// </para>
        /// </summary>
        /// <param name="phase"></param>
        private Table createPhaseLongNameTable(Phase phase)
        {
            Table table = new Table
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush
            };
            TableColumn tableColumn;
            TableRowGroup tableRowGroup;
            TableRow tableRow;
            TableCell tableCell;

            int colspan = 15;

            tableColumn = new TableColumn();
            table.Columns.Add(tableColumn);

            tableRowGroup = new TableRowGroup();
            tableRow = new TableRow();

            // The "Phase " prefix is a literal and is not looked up in resources, so it stays the
            // same whatever strings are loaded.
            tableCell = new TableCell(new Paragraph(new Run("Phase "+ phase.Name)));


            tableRow.Cells.Add(tableCell);


            tableRowGroup.Rows.Add(tableRow);
            table.RowGroups.Add(tableRowGroup);

            return table;
        }

        /// <summary>
        /// <para>Creates a new table of windows 
        /// <see cref="Table"/> props<br />
        /// <see cref="TableRowGroup"/> props<br />
        /// <see cref="TableRow"/> props<br />
        /// <see cref="TableCell"/><br />
        /// <see cref="TableColumn"/><br />
        /// </para>
        /// </summary>
        /// <param name="str"></param>
        private Table createMessageCellTable(string str)
        {
            // A one-cell message table on the dark alternate background; the caller supplies the
            // final text.
            Table table = new Table
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                Background = TryFindResource("outputReportBrushTableRowAlternDarkBackground") as Brush
            };
            TableColumn tableColumn;
            TableRowGroup tableRowGroup;
            TableRow tableRow;
            TableCell tableCell;

            int colspan = 17;

            tableColumn = new TableColumn();
            table.Columns.Add(tableColumn);

            tableRowGroup = new TableRowGroup();
            tableRow = new TableRow();
     

            tableCell = new TableCell(new Paragraph(new Run(str)));


            tableRow.Cells.Add(tableCell);

            tableRowGroup.Rows.Add(tableRow);
            table.RowGroups.Add(tableRowGroup);

            return table;
        }

        /// <summary>
        /// Creates a thin dark grey separator cell spanning the given number of columns.
        /// </summary>
        /// <param name="colspan"></param>
        private TableCell createLineCell(int colspan)
        {
            // FontSize 0.75 keeps the empty cell's line height tiny, so only the DarkGray
            // background shows, as a thin rule. ColumnSpan lets one cell stretch across as many
            // columns of the caller's row as it passes.
            TableCell ttt = new TableCell
            {
                Background = Brushes.DarkGray,
                FontSize = 0.75,
                ColumnSpan = colspan
            };
            return ttt;
        }
        
        /// <summary>
        /// Wraps text in a zero-padding paragraph with the given alignment and weight; it builds
        /// the same cell as createNetworkCell.
        /// </summary>
        private TableCell createSiteCell(string text, TextAlignment align, FontWeight weight)
        {
            Paragraph paragraph = new Paragraph(new Run(text))
            {
                TextAlignment = align,
                FontWeight = weight,
                Padding = new  Thickness(0)
            };
                
            TableCell tableCell = new TableCell(paragraph);
            return tableCell;
        }

        private TableCell createNetworkCell(string text, TextAlignment align, FontWeight weight)
        {
            Paragraph paragraph = new Paragraph(new Run(text))
            {
                TextAlignment = align,
                FontWeight = weight,
                Padding = new Thickness(0)
            };

            TableCell tableCell = new TableCell(paragraph);
            return tableCell;
        }

        /// <summary>
        /// The brush colours the text only. The background turns yellow only when
        /// highlightBackground is true, and otherwise stays unset on the cell.
        /// </summary>
        private TableCell createHighLightedCell(string text, TextAlignment align, Brush brush, bool highlightBackground)
        {
            Paragraph paragraph = new Paragraph(new Run(text))
            {
                TextAlignment = align,
                Foreground = brush,
                Padding = new Thickness(0)
            };

            TableCell tableCell = new TableCell(paragraph);

            if (highlightBackground == true)
            {
                tableCell.Background = Brushes.Yellow;
            }

            return tableCell;
        }

        /// <summary>
        /// Formats the value through numericDataToString, then hands it to createValueCell
        /// right-aligned with the Superscript option; the next overload lets the caller choose the
        /// alignment.
        /// </summary>
        private TableCell createNumericValueCell(object data, string dataItemName)
        {
            return createValueCell(numericDataToString(data, dataItemName), TextAlignment.Right, enumSITableCellSuperscript.Superscript);
        }

        private TableCell createNumericValueCell(object data, string dataItemName, TextAlignment align)
        {
            return createValueCell(numericDataToString(data, dataItemName), align, enumSITableCellSuperscript.Superscript);
        }


        /// <summary>
        /// Formats a numeric data item for the report according to the site's model and controller type
        /// </summary>
        /// <param name="data"></param>
        /// <param name="dataItemName"></param>
        private string numericDataToString(object data, string dataItemName)
        {
            // Model id and control type are read from Site, not from _site1 or _site2, so every
            // value formatted here follows Site's settings.
            return SIResourceManager.GetFormattedNumericDataItemString(data, dataItemName, Site.Model.Base_model_id, Site.Sitecontroltype, enumSIDataItemFormattingModes.Report);
        }

        private TableCell createValueSuperscriptCell(string text)
        {
            // Defaults to right alignment, matching the numeric cell helpers.
            return createValueSuperscriptCell(text, TextAlignment.Right);
        }

        private TableCell createValueSuperscriptCell(string text, TextAlignment align)
        {
            Paragraph paragraph = new Paragraph(new Run(text))
            {
                TextAlignment = align
            };
            // A superscript run is appended after the value text; it starts empty, in the smaller
            // raised style.
            paragraph.Inlines.Add(createSuperscriptRun(""));

            return new TableCell(paragraph);
        }

        /// <summary>
        /// Same formatting path as createNumericValueCell, but the cell is built here with a
        /// trailing superscript run instead of going through createValueCell.
        /// </summary>
        private TableCell createNumericValueSuperscriptCell(object data, string dataItemName)
        {
            return createValueSuperscriptCell(numericDataToString(data, dataItemName), TextAlignment.Right);
        }

        private TableCell createNumericValueSuperscriptCell(object data, string dataItemName, TextAlignment align)
        {
            return createValueSuperscriptCell(numericDataToString(data, dataItemName), align);
        }

        private Run createSuperscriptRun(string text)
        {
            // Font size 9 and superscript baseline make the run sit small and raised after the
            // main text; its colour comes from the reportBrushSI5MainColor resource.
            return new Run(text)
            {
                FontSize = 9,
                BaselineAlignment = BaselineAlignment.Superscript,
                Foreground = TryFindResource("reportBrushSI5MainColor") as System.Windows.Media.Brush
            };
        }
    }
}
