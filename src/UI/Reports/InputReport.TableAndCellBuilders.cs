/*
 * Builds the small WPF flow-document pieces an input report is assembled from: one-row tables that
 * label lanes, movement classes, phases and messages, value cells for numbers and colour swatches,
 * and header/value rows. Label text comes from resource lookups through TryFindResource, sometimes
 * with the key built from an enum value, and is then filled in with string.Format. Numeric cells
 * pass each value through SIResourceManager with the site's base model id and control type, then
 * hand the text to createValueCell. Colour cells wrap a bordered swatch in a Viewbox, render it to
 * an Image with GenerateLegendImage, and place that image inline in a paragraph.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Reports
{
    public partial class InputReport : BaseSiteFlowDocument
    {
        /// <summary>
        /// Sets the placeholder texts this report uses for not-applicable, none, true and false
        /// values.
        /// </summary>
        public InputReport()
        {
            _valueNAStr = "–";
            _valueNone = "None";
            _valueTrueStr = "Yes";
            _valueFalseStr = "No";
        }

        #region createTablesAndRows

        /// <summary>
        /// Returns a two-column, one-row table: the first cell is the "from" orientation text in
        /// the leg-orientation column style, and the second is the approach lane number.
        /// </summary>
        private Table createApproachLaneNameWithFromOriginTable(Lane Approach_Lane)
        {
            Table table = new Table();
            table.Margin = new Thickness(0);
            table.Padding = new Thickness(0);
            table.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

            TableColumn col1 = new TableColumn();
            col1.Style = TryFindResource("outputReportStyleTableColumnLegFromOrientation") as Style;
            TableColumn col2 = new TableColumn();

            table.Columns.Add(col1);
            table.Columns.Add(col2);

            TableRowGroup RowGroup = new TableRowGroup();

            TableRow row = new TableRow();

            // The orientation name is looked up under "enumLegOrientation_" plus the orientation's
            // enum name; if the outer format resource is missing, the null format makes
            // string.Format throw ArgumentNullException.
            TableCell cell = new TableCell(new Paragraph(new Run(string.Format(TryFindResource("reportInputFromOrientation") as string, TryFindResource("enumLegOrientation_" + Approach_Lane.Leg.Orientation) as string))));
            // Laneno is zero-based, so adding 1 gives the number shown to users; Laneno 0 shows as
            // lane 1.
            TableCell cell2 = new TableCell(new Paragraph(new Run(string.Format(TryFindResource("reportInputApproachLaneNumber") as string, Approach_Lane.Laneno + 1))));

            row.Cells.Add(cell);
            row.Cells.Add(cell2);

            RowGroup.Rows.Add(row);
            table.RowGroups.Add(RowGroup);

            return table;
        }
        /// <summary>
        /// Same two-column layout as the approach-lane table, but the first cell holds only the
        /// orientation name, and the second cell's format depends on whether the lane is an
        /// approach or an exit lane.
        /// </summary>
        private Table createLaneNameWithOriginAndSegTable(Lane Lane)
        {
            Table table = new Table();
            table.Margin = new Thickness(0);
            table.Padding = new Thickness(0);
            table.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

            TableColumn col1 = new TableColumn();
            col1.Style = TryFindResource("outputReportStyleTableColumnLegOrientation") as Style;
            TableColumn col2 = new TableColumn();

            table.Columns.Add(col1);
            table.Columns.Add(col2);

            TableRowGroup RowGroup = new TableRowGroup();

            TableRow row = new TableRow();

            TableCell cell = new TableCell(new Paragraph(new Run(TryFindResource("enumLegOrientation_" + Lane.Leg.Orientation) as string)));
            TableCell cell2 = new TableCell();
            // Approach lanes use the "_Seg" approach-lane format and all other lanes use the
            // exit-lane format, each with the one-based lane number.
            if (Lane.IsApproachLane)
            {
                cell2 = new TableCell(new Paragraph(new Run(string.Format(TryFindResource("reportInputApproachLaneNumber_Seg") as string, Lane.Laneno + 1))));
            }
            else
            {
                cell2 = new TableCell(new Paragraph(new Run(string.Format(TryFindResource("reportInputExitLaneNumber_Seg") as string, Lane.Laneno + 1))));
            }

            row.Cells.Add(cell);
            row.Cells.Add(cell2);

            RowGroup.Rows.Add(row);
            table.RowGroups.Add(RowGroup);

            return table;
        }
        /// <summary>
        /// Single-cell table holding the movement class's display long name, on the darker
        /// alternating background.
        /// </summary>
        private Table createMovementClassLongNameTable(Movement_class mc)
        {
            Table table = new Table();
            table.Margin = new Thickness(0);
            table.Padding = new Thickness(0);
            table.Background = TryFindResource("outputReportBrushTableRowAlternDarkBackground") as Brush;

            TableColumn col1 = new TableColumn();
            table.Columns.Add(col1);

            TableRowGroup RowGroup = new TableRowGroup();

            TableRow row = new TableRow();
            TableCell cella = new TableCell(new Paragraph(new Run(mc.LongName_ForDisplay)));
            row.Cells.Add(cella);

            RowGroup.Rows.Add(row);

            table.RowGroups.Add(RowGroup);

            return table;
        }
        private Table createPhaseLongNameTable(Phase phase)
        {
            Table table = new Table();
            table.Margin = new Thickness(0);
            table.Padding = new Thickness(0);
            table.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

            TableColumn col1 = new TableColumn();
            table.Columns.Add(col1);

            TableRowGroup RowGroup = new TableRowGroup();

            TableRow row = new TableRow();
            // The label is built in code rather than from resources; for example, a variable phase
            // named "A" reads "Phase A (Variable)", and a fixed one reads "Phase A".
            TableCell cella = new TableCell(new Paragraph(new Run("Phase " + phase.Name + (phase.Is_variable? " (Variable)" : ""))));
            row.Cells.Add(cella);

            RowGroup.Rows.Add(row);

            table.RowGroups.Add(RowGroup);

            return table;
        }
        /// <summary>
        /// Wraps any given text in a single-cell table on the darker alternating background, using
        /// the same margin and padding as the other label tables.
        /// </summary>
        private Table createMessageCellTable(string str)
        {
            Table table = new Table();
            table.Margin = new Thickness(0);
            table.Padding = new Thickness(0);
            table.Background = TryFindResource("outputReportBrushTableRowAlternDarkBackground") as Brush;

            TableColumn col1 = new TableColumn();
            table.Columns.Add(col1);

            TableRowGroup RowGroup = new TableRowGroup();

            TableRow row = new TableRow();
            TableCell cella = new TableCell(new Paragraph(new Run(str)));
            row.Cells.Add(cella);

            RowGroup.Rows.Add(row);

            table.RowGroups.Add(RowGroup);

            return table;
        }
        /// <summary>
        /// Builds a 30 by 10 swatch filled with the given brush and bordered in light grey, then
        /// puts it into a centred paragraph as a rendered image instead of a live element.
        /// </summary>
        private TableCell createValueCellColor(Brush color)
        {
            var element = new Border
            {
                Width = 30,
                Height = 10,
                Padding = new Thickness(1),
                Background = color,
                BorderBrush = Brushes.LightGray,
                BorderThickness = new Thickness(1),
                VerticalAlignment = System.Windows.VerticalAlignment.Center,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
                SnapsToDevicePixels = true,
            };

            // Display size and render size are both the swatch's own 30 by 10, so the bitmap is
            // neither scaled up nor down.
            InlineUIContainer uiContainer = new InlineUIContainer(GenerateLegendImage(element, new System.Windows.Size(element.Width, element.Height), new System.Windows.Size(element.Width, element.Height)));
            uiContainer.BaselineAlignment = System.Windows.BaselineAlignment.Center; 

            Paragraph paragraph = new Paragraph(uiContainer);
            paragraph.TextAlignment = System.Windows.TextAlignment.Center;

            paragraph.Inlines.Add(new Run(""));

            return new TableCell(paragraph);
        }
        /// <summary>
        /// Right-aligned numeric cell: the value is formatted with the rounding mode in
        /// numericDataToString and passed to createValueCell with superscript enabled.
        /// </summary>
        private TableCell createNumericValueCell(object data, string dataItemName)
        {
            return createValueCell(numericDataToString(data, dataItemName), System.Windows.TextAlignment.Right, enumSITableCellSuperscript.Superscript);
        }
        /// <summary>
        /// Same as createNumericValueCell, but formats with numericDataToStringMinPrecision, which
        /// uses no rounding.
        /// </summary>
        private TableCell createNumericValueCellMinPrecision(object data, string dataItemName)
        {
            return createValueCell(numericDataToStringMinPrecision(data, dataItemName), System.Windows.TextAlignment.Right, enumSITableCellSuperscript.Superscript);
        }
        /// <summary>
        /// Overload that lets the caller choose the text alignment instead of right alignment.
        /// </summary>
        private TableCell createNumericValueCell(object data, string dataItemName, System.Windows.TextAlignment align)
        {

            return createValueCell(numericDataToString(data, dataItemName), align, enumSITableCellSuperscript.Superscript);
        }
        /// <summary>
        /// Formatting depends on the data item name, the site's base model id and its control type;
        /// this mode rounds to a minimum number only when needed.
        /// </summary>
        private string numericDataToString(object data, string dataItemName)
        {
            return SIResourceManager.GetFormattedNumericDataItemString(data, dataItemName, Site.Model.Base_model_id, Site.Sitecontroltype, enumSIDataItemFormattingModes.RoundedToMinimumNumberIfNecessaryNoFormatting);
        }
        /// <summary>
        /// Uses the NoRoundingFormatting mode, so the value keeps the precision the resource
        /// manager gives it.
        /// </summary>
        private string numericDataToStringMinPrecision(object data, string dataItemName)
        {
            return SIResourceManager.GetFormattedNumericDataItemString(data, dataItemName, Site.Model.Base_model_id, Site.Sitecontroltype, enumSIDataItemFormattingModes.NoRoundingFormatting);
        }
        /// <summary>
        /// Builds a cell from the text followed by an empty superscript run made by
        /// createSuperscriptRun, aligned as requested.
        /// </summary>
        private TableCell createValueSuperscriptCell(string text, System.Windows.TextAlignment align)
        {
            Paragraph paragraph = new Paragraph(new Run(text));
            paragraph.TextAlignment = align;

            paragraph.Inlines.Add(createSuperscriptRun(""));

            return new TableCell(paragraph);
        }
        private TableCell createNumericValueSuperscriptCell(object data, string dataItemName)
        {
            return createValueSuperscriptCell(numericDataToString(data, dataItemName), System.Windows.TextAlignment.Right);
        }
        /// <summary>
        /// Superscript runs are 9-point, raised to the superscript baseline, and coloured with the
        /// report's main-colour brush when that resource exists.
        /// </summary>
        private Run createSuperscriptRun(string text)
        {
            Run run = new Run(text);
            run.FontSize = 9.0;
            run.BaselineAlignment = BaselineAlignment.Superscript;
            run.Foreground = TryFindResource("reportBrushSI5MainColor") as Brush;
            return run;
        }
        /// <summary>
        /// Builds a two-cell row with a styled header on the left and a styled value on the right;
        /// header padding is replaced only when paddingHeader has a value.
        /// </summary>
        private TableRow createVerticalHeaderRow(string header, Thickness? paddingHeader, string value, string unit)
        {
            Style styleParagraphVerticalHeader = TryFindResource("styleParagraphVerticalHeader") as Style;
            Style styleParagraphVerticalValue = TryFindResource("styleParagraphVerticalValue") as Style;
            Brush unitForeground = TryFindResource("outputReportBrushUnitForeground") as Brush;

            TableRow Row = new TableRow();
            Paragraph paraHeader = new Paragraph(new Run(header));
            paraHeader.Style = styleParagraphVerticalHeader;
            if (paddingHeader != null)
                paraHeader.Padding = (Thickness)paddingHeader;
            Row.Cells.Add(new TableCell(paraHeader));

            Paragraph para = new Paragraph(new Run(value));
            para.Style = styleParagraphVerticalValue;
            // A unit is added only when it is non-empty, after a space and in the unit brush;
            // value "12" with unit "s" reads "12 s".
            if (!string.IsNullOrEmpty(unit))
            {
                para.Inlines.Add(new Run(" "));
                Run run1 = new Run(unit);
                run1.Foreground = unitForeground;
                para.Inlines.Add(run1);
            }
            Row.Cells.Add(new TableCell(para));

            return Row;
        }

        /// <summary>
        /// The int's bytes, in BitConverter order, become alpha, red, green and blue. On a
        /// little-endian machine, 0x01020304 gives A=4, R=3, G=2, B=1.
        /// </summary>
        private SolidColorBrush ConvertIntToColor(int color_int)
        {
            byte[] data = BitConverter.GetBytes(color_int);

            return new SolidColorBrush(Color.FromArgb(data[0], data[1], data[2], data[3]));
        }
        /// <summary>
        /// The element is not in any visual tree, so the Viewbox is measured, arranged and updated
        /// by hand here; this gives it a size and layout before its bitmap is taken.
        /// </summary>
        private Image GenerateLegendImage(FrameworkElement element, System.Windows.Size imageSize, System.Windows.Size imageSourceSize)
        {
            Viewbox container = new Viewbox { Width = element.Width, Height = element.Height, Child = element };
            container.Measure(new System.Windows.Size(container.Width, container.Height));
            container.Arrange(new System.Windows.Rect(0, 0, container.Width, container.Height));
            container.UpdateLayout();
            // The Image shows the bitmap from the element's GetRenderTargetBitmap at
            // imageSourceSize, scaled uniformly into imageSize.
            return new Image
            {
                Width = imageSize.Width,
                Height = imageSize.Height,
                Stretch = System.Windows.Media.Stretch.Uniform,
                Source = element.GetRenderTargetBitmap(imageSourceSize)
            };
        }
        #endregion
    }
}
