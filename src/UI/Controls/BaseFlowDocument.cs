/*
 * Builds the WPF table cells for report documents and tracks which column a report is sorted by.
 * Most builders put one or more Runs in a Paragraph and wrap it in a TableCell. Wrapper overloads
 * then apply a divider, sum (intersection), approach or header style, looked up by resource key.
 * Sort state is kept in the SortField and SortAscending dependency properties. Header cells from
 * createSortableTableHeaderCell and createSortingArrowCell carry their column's sort field in Tag.
 * Clicking one updates those properties, and the change callbacks call virtual hooks that derived
 * documents can override. Hover handlers find the matching cells in the first three header rows by
 * Tag and recolour their borders, and PopulateFootnotes appends key/text rows with numeric keys
 * first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using System.Windows.Controls;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.Data;


namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Abstract, so each report document derives from it and inherits the cell builders, the sort
    /// state and the header event handlers.
    /// </summary>
    public abstract class BaseFlowDocument : FlowDocument
    {
        /// <summary>
        /// Registered with no explicit default, so a nullable bool starts as null. The callback
        /// casts the sender to BaseFlowDocument and forwards to the virtual
        /// SortAscendingPropertyChanged hook. WPF only raises it when the stored value actually
        /// changes, so setting the same value again does not call the hook.
        /// </summary>
        public static DependencyProperty SortAscendingProperty = DependencyProperty.Register("SortAscending", typeof(bool?), typeof(BaseFlowDocument),
                                                                 new PropertyMetadata(new PropertyChangedCallback((s, e) =>
                                                                                     { ((BaseFlowDocument)s).SortAscendingPropertyChanged(e); })));
        /// <summary>
        /// With no default given, the int starts at 0. A header column tagged 0 therefore shows the
        /// sort arrow before any click. Changes are forwarded to the virtual
        /// SortFieldPropertyChanged hook.
        /// </summary>
        public static DependencyProperty SortFieldProperty = DependencyProperty.Register("SortField", typeof(int), typeof(BaseFlowDocument),
                                                             new PropertyMetadata(new PropertyChangedCallback((s, e) =>
                                                                                 { ((BaseFlowDocument)s).SortFieldPropertyChanged(e); })));

//Constructor

        protected BaseFlowDocument()
        {
        }

//Public properties
        public bool? SortAscending
        {
            // Reads and writes go through the dependency property, so setting this from code or a
            // binding runs the change callback above.
            get { return (bool?)GetValue(SortAscendingProperty); }
            set { SetValue(SortAscendingProperty, value); }
        }

        public int SortField
        {
            get { return (int)GetValue(SortFieldProperty); }
            set { SetValue(SortFieldProperty, value); }
        }

//Public methods

        public TableCell createSortableTableHeaderCell(string text, TextAlignment align, int sortField, bool isUnit = false)
        {
            // Builds the top cell of a sortable column header: a bold paragraph with the header
            // style, in a cell tagged with the sort field and wired for click sorting and hover
            // highlighting. The border, margin and padding set below are local values. Local
            // values take precedence over any setters in the paragraph style, so the header text
            // sits with no spacing whatever the style says.
            Paragraph Para = new Paragraph(new Run(text));
            Para.Style = Application.Current.TryFindResource("outputReportStyleParagraphHeader") as Style;
            Para.TextAlignment = align;
            Para.FontWeight = FontWeights.Bold;

            Para.BorderBrush = null;
            Para.BorderThickness = new Thickness(0);
            Para.Margin = new Thickness(0);
            Para.Padding = new Thickness(0);

            TableCell cell = new TableCell();
            cell.Blocks.Add(Para);
            cell.ColumnSpan = 1;
            cell.Padding = new Thickness(0, 0, 0, 0);
            // A local null brush cannot be replaced by a style setter, so this cell's edges stay
            // invisible until the hover handlers assign a brush.
            cell.BorderBrush = null;

            // The border thicknesses form one box around a column's stacked header cells. This top
            // cell has left, top and right edges, a unit cell (isUnit) only the two sides, and the
            // arrow cell from createSortingArrowCell adds the bottom edge.
            if (isUnit)
            {
                cell.BorderThickness = new Thickness(2, 0, 2, 0);
            }
            else
            {
                cell.BorderThickness = new Thickness(2, 2, 2, 0);
            }

            // The sort field is stored as a boxed int. SortTableMouseDown and both hover handlers
            // unbox it, so every cell they examine must carry an int Tag.
            cell.Tag = sortField;
            cell.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(SortTableMouseDown);

            cell.MouseEnter += new MouseEventHandler(TableCell_HighlightHeaderCells);
            cell.MouseLeave += new MouseEventHandler(TableCell_UnHighlightHeaderCells);

            // Assigned after the local values, but order does not change precedence: the values
            // set above still win, and the style only fills properties left unset. If the key is
            // missing, TryFindResource returns null and the cell gets no style.
            cell.Style = Application.Current.TryFindResource("outputReportStyleSortedHeader") as Style;

            return (cell);
        }

        /// <summary>
        /// Builds the bottom cell of a sortable header column. Only the column whose sortField
        /// equals the current SortField gets a 16 by 16 arrow image. Every other column gets an
        /// empty container that still carries the Tag, border and the same click and hover handlers
        /// as the top cell.
        /// </summary>
        public TableCell createSortingArrowCell(int columnSortField, HorizontalAlignment align = HorizontalAlignment.Right)
        {
            Image img = null;
            if (SortField == columnSortField)
            {
                img = new Image();
                img.Width = 16;
                img.Height = 16;
                img.HorizontalAlignment = align;
                // A null SortAscending reads as false, so before a direction is chosen the current
                // column shows the down arrow. Both images are loaded from the application's own
                // resources through pack URIs.
                img.Source = SortAscending.GetValueOrDefault() ? new BitmapImage(new Uri("pack://application:,,,/images/SortArrowUp.png")) :
                                                    new BitmapImage(new Uri("pack://application:,,,/images/SortArrowDown.png"));
            }

            BlockUIContainer _BlockUIContainer = new BlockUIContainer();
            if (img != null)
            {
                _BlockUIContainer.Child = img;
            }
            _BlockUIContainer.BorderBrush = null;
            _BlockUIContainer.BorderThickness = new Thickness(0);
            _BlockUIContainer.Margin = new Thickness(0);
            _BlockUIContainer.Padding = new Thickness(0);

            // The style comes first, and the local Padding and BorderThickness set next override
            // it. The 2-unit bottom edge closes the box begun by the top header cell.
            TableCell tableCell = new TableCell(_BlockUIContainer);
            tableCell.Style = Application.Current.TryFindResource("outputReportStyleSortedHeader") as Style;
            tableCell.Tag = columnSortField;
            tableCell.Padding = new Thickness(2, 0, 2, 2);
            tableCell.BorderThickness = new Thickness(2, 0, 2, 2);

            tableCell.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(SortTableMouseDown);
            tableCell.MouseEnter += new MouseEventHandler(TableCell_HighlightHeaderCells);
            tableCell.MouseLeave += new MouseEventHandler(TableCell_UnHighlightHeaderCells);

            return (tableCell);
        }

        /// <summary>
        /// Left-pads the trailing run of digits with zeros up to length, so strings with the same
        /// prefix compare in numeric order. padNumbers("Lane7", 3) gives "Lane007", which sorts
        /// before "Lane012" from "Lane12". Digits that are not at the end are left alone, so "7a"
        /// is unchanged. A number already longer than length is not truncated, because PadLeft
        /// never shortens.
        /// </summary>
        public string padNumbers(string input, int length)
        {
            return Regex.Replace(input, "[0-9]+$", match => (match.Value.PadLeft(length, '0')));
        }

        /// <summary>
        /// Click handler for both header cell kinds. It expects the sender to be a TableCell whose
        /// Tag holds a boxed int. Clicking the column already sorted flips the direction; clicking
        /// another column only moves SortField. Example: with SortField 3 and ascending, a click on
        /// tag 5 gives SortField 5, still ascending.
        /// </summary>
        public void SortTableMouseDown(object sender, MouseButtonEventArgs e)
        {
            var sourceCell = sender as TableCell;

            if (this.SortField == (int)sourceCell.Tag)
            {
                // A null SortAscending counts as descending, so the first click on the current
                // column makes it ascending.
                SortAscending = !SortAscending.GetValueOrDefault();
            }
            else
            {
                // SortAscending keeps its previous value here, including null.
                SortField = (int)sourceCell.Tag;
            }
        }

        /// <summary>
        /// Hover handler: finds the row group that holds the hovered cell's row. It sets a yellow
        /// border on the cell with the same Tag in each of the group's first three rows, which
        /// lights the whole boxed column at once.
        /// </summary>
        public void TableCell_HighlightHeaderCells(object sender, MouseEventArgs e)
        {
            var sourceCell = sender as TableCell;

            var row = sourceCell.Parent as TableRow;
            // A cell not yet placed in a row, or a row not yet in a row group, has nothing to
            // search, so the handler returns without change.
            if (row == null)
            {
                return;
            }

            TableRowGroup headerRowGroup = row.Parent as TableRowGroup;
            if (headerRowGroup == null)
            {
                return;
            }

            // Precondition: the row group needs at least three rows, or Rows[2] throws. Every cell
            // checked before the match must have an int Tag, because the cast in the predicate
            // throws on a null or non-int Tag.
            TableCell[] headerCells =
            {
                headerRowGroup.Rows[0].Cells.FirstOrDefault(c => (int)c.Tag == (int)sourceCell.Tag),
                headerRowGroup.Rows[1].Cells.FirstOrDefault(c => (int)c.Tag == (int)sourceCell.Tag),
                headerRowGroup.Rows[2].Cells.FirstOrDefault(c => (int)c.Tag == (int)sourceCell.Tag)
            };

            for (int i = 0; i < headerCells.Length; ++i)
            {
                var cell = headerCells[i];
                // A row with no cell for this column gives null from FirstOrDefault and is
                // skipped.
                if (cell == null)
                {
                    continue;
                }
                cell.BorderBrush = Brushes.Yellow;
            }
        }

        /// <summary>
        /// Reverse of the highlight handler: the same lookup over the first three header rows, with
        /// the same preconditions. It then restores each matching cell's border brush.
        /// </summary>
        public void TableCell_UnHighlightHeaderCells(object sender, MouseEventArgs e)
        {
            var sourceCell = sender as TableCell;

            var row = sourceCell.Parent as TableRow;
            if (row == null)
            {
                return;
            }

            TableRowGroup headerRowGroup = row.Parent as TableRowGroup;
            if (headerRowGroup == null)
            {
                return;
            }

            TableCell[] headerCells =
            {
                headerRowGroup.Rows[0].Cells.FirstOrDefault(c => (int)c.Tag == (int)sourceCell.Tag),
                headerRowGroup.Rows[1].Cells.FirstOrDefault(c => (int)c.Tag == (int)sourceCell.Tag),
                headerRowGroup.Rows[2].Cells.FirstOrDefault(c => (int)c.Tag == (int)sourceCell.Tag)
            };

            for (int i = 0; i < headerCells.Length; ++i)
            {
                var cell = headerCells[i];
                if (cell == null)
                {
                    continue;
                }
                // If outputReportBrushTableHeaderBackground cannot be found, TryFindResource
                // returns null and the box edges stop drawing.
                cell.BorderBrush = Application.Current.TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
            }
        }

        /// <summary>
        /// Adds 5 units of inner padding on the left of the first block in each row's first cell,
        /// and on the right of the last block in each row's last cell. A one-cell row gets both on
        /// the same cell, and rows with no cells are skipped. The block's existing top and bottom
        /// padding are kept.
        /// </summary>
        protected void applyRowLeftRightPadding(TableRowGroup rowgroup)
        {
            foreach (TableRow row in rowgroup.Rows)
            {
                if (row.Cells.Count > 0)
                {
                    TableCell cell = row.Cells[0];
                    if (cell.Blocks != null && cell.Blocks.FirstBlock != null)
                    {
                        Block firstBlock = cell.Blocks.FirstBlock;
                        // Thickness is a struct, so the padding is copied, changed and assigned
                        // back. Changing a field directly on the property's result would not
                        // compile.
                        Thickness p = firstBlock.Padding;
                        p.Left = 5;
                        firstBlock.Padding = p;
                    }

                    cell = row.Cells[row.Cells.Count - 1];
                    if (cell.Blocks != null && cell.Blocks.LastBlock != null)
                    {
                        Block lastBlock = cell.Blocks.LastBlock;
                        Thickness p = lastBlock.Padding;
                        p.Right = 5;
                        lastBlock.Padding = p;
                    }
                }
            }
        }

        /// <summary>
        /// Each approach overload builds a value cell through the matching createValueCell or
        /// createValueCellWithSuperScript overload, then applies the
        /// outputReportStyleTableCellApproach style. This one defaults to right alignment, with a
        /// highlight-free text run.
        /// </summary>
        protected TableCell createApproachCell(string text)
        {
            return createApproachCell(text, TextAlignment.Right);
        }

        protected TableCell createApproachCell(string text, TextAlignment align)
        {
            TableCell cell = createValueCell(text, align, enumSITableCellSuperscript.Superscript);
            // base.TryFindResource searches this document's logical tree and then the application
            // resources. It returns null instead of throwing when the key is missing.
            cell.Style = base.TryFindResource("outputReportStyleTableCellApproach") as Style;
            return cell;
        }

        protected TableCell createApproachCell(string text, bool isHighlighted)
        {
            TableCell cell = createValueCell(text, isHighlighted);
            cell.Style = base.TryFindResource("outputReportStyleTableCellApproach") as Style;
            return cell;
        }

        protected TableCell createApproachCell(string text, TextAlignment align, bool isHighlighted)
        {
            TableCell cell = createValueCell(text, align, isHighlighted);
            cell.Style = base.TryFindResource("outputReportStyleTableCellApproach") as Style;
            return cell;
        }

        protected TableCell createApproachCell(string text, TextAlignment align, bool isHighlighted, Thickness margin)
        {
            TableCell cell = createValueCell(text, align, isHighlighted, margin);
            cell.Style = base.TryFindResource("outputReportStyleTableCellApproach") as Style;
            return cell;
        }

        protected TableCell createApproachCellWithSuperScript(string text, string superScript, TextAlignment align)
        {
            // FontWeights.Normal selects the FontWeight overload. That overload uses the plain
            // superscript style and adds 3 units of left padding when align is Left.
            TableCell cell = createValueCellWithSuperScript(text, superScript, align, FontWeights.Normal);
            cell.Style = base.TryFindResource("outputReportStyleTableCellApproach") as Style;
            return cell;
        }

        protected TableCell createApproachCellWithSuperScript(string text, string superScript, TextAlignment align, bool isHighlighted)
        {
            Brush background;
            switch (isHighlighted)
            {
                case true: background = Brushes.Yellow; break;
                default: background = null; break;
            }

            // With four arguments this resolves to the Brush overload that has no column span,
            // which styles the superscript with outputReportStyleRunSuperscriptNetwork. The
            // five-argument call in createApproachValueSuperscriptCell uses
            // outputReportStyleRunSuperscript instead.
            TableCell cell = createValueCellWithSuperScript(text, superScript, align, background);
            cell.Style = base.TryFindResource("outputReportStyleTableCellApproach") as Style;
            return cell;
        }

        protected TableCell createApproachSuperscriptCell(string superscript)
        {
            TableCell cell = createSuperscriptCell(superscript);
            cell.Style = base.TryFindResource("outputReportStyleTableCellApproach") as Style;
            return cell;
        }

        protected TableCell createApproachValueSuperscriptCell(string text, string superScript, TextAlignment align, bool isHighlighted)
        {
            // Passing the column span of 1 explicitly selects the Brush overload with the plain
            // superscript style.
            TableCell output = createValueCellWithSuperScript(text, superScript, align, isHighlighted ? Brushes.Yellow : null, 1);
            output.Style = base.TryFindResource("outputReportStyleTableCellApproach") as Style;
            return output;
        }

        /// <summary>
        /// Bordered value cell: centred text followed by an empty run carrying the superscript
        /// style, in a cell with a 0.5 border brush from brushDialogGroupBoxBorder. The two
        /// overloads below differ only in font weight, or in alignment plus a left margin.
        /// </summary>
        protected TableCell createBorderedValueCell(string text)
        {
            Run run;
            Paragraph para = new Paragraph();
            // Adding text to run may cause loss of background colour.
            // Adding a Run with "" text to a Paragraph allows the particular Paragraph/Run to show background colour as expected.
            run = new Run(text) { Background = null };
            para.Inlines.Add(run);
            para.TextAlignment = TextAlignment.Center;

            run = new Run("");
            run.Style = base.TryFindResource("outputReportStyleRunSuperscript") as Style;
            para.Inlines.Add(run);

            // Border thickness and brush are local values on the cell, so a style applied to it
            // later cannot replace them.
            return new TableCell(para) { BorderThickness = new Thickness(0.5), BorderBrush = base.TryFindResource("brushDialogGroupBoxBorder") as Brush };
        }

        protected TableCell createBorderedValueCell(string text, FontWeight weight)
        {
            Run run;
            Paragraph para = new Paragraph();
            // Adding text to run may cause loss of background colour.
            // Adding a Run with "" text to a Paragraph allows the particular Paragraph/Run to show background colour as expected.
            run = new Run(text) { Background = null };
            para.Inlines.Add(run);
            para.TextAlignment = TextAlignment.Center;
            para.FontWeight = weight;

            run = new Run("");
            run.Style = base.TryFindResource("outputReportStyleRunSuperscript") as Style;
            para.Inlines.Add(run);

            return new TableCell(para) { BorderThickness = new Thickness(0.5), BorderBrush = base.TryFindResource("brushDialogGroupBoxBorder") as Brush };
        }

        protected TableCell createBorderedValueCell(string text, TextAlignment textAlignment)
        {
            Run run;
            Paragraph para = new Paragraph();
            // Adding text to run may cause loss of background colour.
            // Adding a Run with "" text to a Paragraph allows the particular Paragraph/Run to show background colour as expected.
            run = new Run(text) { Background = null };
            para.Inlines.Add(run);
            para.TextAlignment = textAlignment;
            // Moves the text 5 units in from the cell's left edge. This matters mostly when
            // textAlignment is Left.
            para.Margin = new Thickness(5, 0, 0, 0);

            run = new Run("");
            run.Style = base.TryFindResource("outputReportStyleRunSuperscript") as Style;
            para.Inlines.Add(run);

            return new TableCell(para) { BorderThickness = new Thickness(0.5), BorderBrush = base.TryFindResource("brushDialogGroupBoxBorder") as Brush };
        }

        /// <summary>
        /// Adds no border. A caller passing a Paragraph-typed value gets the bordered overload
        /// below, because C# picks the more specific parameter type. The same paragraph passed
        /// through a Block-typed variable comes here instead.
        /// </summary>
        protected TableCell createCell(Block block)
        {
            TableCell output = new TableCell();
            output.Blocks.Add(block);
            return output;
        }

        /// <summary>
        /// Bordered with the same 0.5 brush as createBorderedValueCell.
        /// </summary>
        protected TableCell createCell(Paragraph parag)
        {
            TableCell output = new TableCell() { BorderThickness = new Thickness(0.5), BorderBrush = base.TryFindResource("brushDialogGroupBoxBorder") as Brush };
            output.Blocks.Add(parag);
            return output;
        }

        /// <summary>
        /// Divider overloads build a value or superscript cell, then apply the
        /// outputReportStyleTableCellDivider style. Highlighting colours only the text run's
        /// background yellow, not the whole cell.
        /// </summary>
        protected TableCell createDividerCell(string text, bool isHighlighted)
        {
            Brush background;
            switch (isHighlighted)
            {
                case true: background = Brushes.Yellow; break;
                default: background = null; break;
            }

            TableCell cell = createValueCell(text, TextAlignment.Right, background, enumSITableCellSuperscript.Superscript);
            cell.Style = base.TryFindResource("outputReportStyleTableCellDivider") as Style;
            return cell;
        }

        /// <summary>
        /// A call with text only resolves here through the enum default, giving a right-aligned
        /// divider cell.
        /// </summary>
        protected TableCell createDividerCell(string text, enumSITableCellSuperscript superscript = enumSITableCellSuperscript.Superscript)
        {
            return createDividerCell(text, TextAlignment.Right, superscript);
        }

        protected TableCell createDividerCell(string text, TextAlignment align, enumSITableCellSuperscript superscript = enumSITableCellSuperscript.Superscript)
        {
            TableCell cell = createValueCell(text, align, superscript);
            cell.Style = base.TryFindResource("outputReportStyleTableCellDivider") as Style;
            return cell;
        }

        protected TableCell createDividerCell(string text, TextAlignment align, bool isHighlighted)
        {
            TableCell cell = createValueCell(text, align, isHighlighted);
            cell.Style = base.TryFindResource("outputReportStyleTableCellDivider") as Style;
            return cell;
        }

        /// <summary>
        /// Centred text spanning columnSpan columns, with an empty superscript-styled run after it.
        /// </summary>
        protected TableCell createDividerCell(string text, int columnSpan)
        {
            TableCell cell = createValueCell(text, TextAlignment.Center, null, columnSpan);
            cell.Style = base.TryFindResource("outputReportStyleTableCellDivider") as Style;
            return cell;
        }

        /// <summary>
        /// The footnote key is drawn before the value text, both right aligned, with the divider
        /// style on the cell.
        /// </summary>
        protected TableCell createDividerCellWithFootnote(string text, bool isHighlighted, string fnKey)
        {
            TableCell cell = createValueCellWithFootnote(text, isHighlighted, fnKey);
            cell.Style = base.TryFindResource("outputReportStyleTableCellDivider") as Style;
            return cell;
        }

        /// <summary>
        /// The explicit span of 1 selects the Brush overload with the plain superscript style.
        /// </summary>
        protected TableCell createDividerCellWithSuperScript(string text, string superScript, TextAlignment align, bool isHighlighted)
        {
            TableCell cell = createValueCellWithSuperScript(text, superScript, align, isHighlighted ? Brushes.Yellow : null, 1);
            cell.Style = base.TryFindResource("outputReportStyleTableCellDivider") as Style;
            return cell;
        }

        /// <summary>
        /// The value comes first, then the superscript run, under the divider style.
        /// </summary>
        protected TableCell createDividerRightSuperscriptCell(string superscript, string value, TextAlignment align)
        {
            TableCell output = createRightSuperscriptCell(superscript, value, align);
            output.Style = base.TryFindResource("outputReportStyleTableCellDivider") as Style;
            return output;
        }

        protected TableCell createDividerSuperscriptCell(string superscript, TextAlignment align)
        {
            TableCell output = createSuperscriptCell(superscript);
            output.Style = base.TryFindResource("outputReportStyleTableCellDivider") as Style;
            output.TextAlignment = align;
            return output;
        }

        /// <summary>
        /// Differs from createDividerSuperscriptCell only by its capital S and takes no alignment,
        /// so the paragraph keeps createSuperscriptCell's default left alignment.
        /// </summary>
        protected TableCell createDividerSuperScriptCell(string superscript)
        {
            TableCell output = createSuperscriptCell(superscript);
            output.Style = base.TryFindResource("outputReportStyleTableCellDivider") as Style;
            return output;
        }

        /// <summary>
        /// Left-aligned footnote number in the footnote foreground brush, with no border.
        /// </summary>
        protected TableCell createFootNoteNumCell(string text)
        {
            Paragraph para = new Paragraph(new Run(text));
            para.Foreground = base.TryFindResource("outputReportBrushSuperscriptFootNoteForeground") as Brush;
            para.TextAlignment = TextAlignment.Left;
            return new TableCell(para);
        }

        /// <summary>
        /// Applies the outputReportStyleParagraphHeader resource to the cell itself, after the
        /// value cell has been built.
        /// </summary>
        protected TableCell createHeaderCell(string text, TextAlignment align)
        {
            TableCell output = createValueCell(text, align, enumSITableCellSuperscript.Superscript);
            output.Style = base.TryFindResource("outputReportStyleParagraphHeader") as Style;
            return output;
        }

        /// <summary>
        /// Intersection cells use the outputReportStyleTableCellSum style, the same resource as the
        /// sum cells further down. This overload defaults to right alignment.
        /// </summary>
        protected TableCell createIntersectionCell(string text)
        {
            return createIntersectionCell(text, TextAlignment.Right);
        }

        /// <summary>
        /// Only the text run gets the yellow background; the sum style is applied to the cell
        /// afterwards.
        /// </summary>
        protected TableCell createIntersectionCell(string text, bool isHighlighted)
        {
            Brush background;
            switch (isHighlighted)
            {
                case true: background = Brushes.Yellow; break;
                default: background = null; break;
            }

            TableCell cell = createValueCell(text, TextAlignment.Right, background, enumSITableCellSuperscript.Superscript);
            cell.Style = base.TryFindResource("outputReportStyleTableCellSum") as Style;
            return cell;
        }

        protected TableCell createIntersectionCell(string text, TextAlignment align)
        {
            TableCell cell = createValueCell(text, align, enumSITableCellSuperscript.Superscript);
            cell.Style = base.TryFindResource("outputReportStyleTableCellSum") as Style;
            return cell;
        }

        protected TableCell createIntersectionCell(string text, TextAlignment align, bool isHighlighted)
        {
            Brush background;
            switch (isHighlighted)
            {
                case true: background = Brushes.Yellow; break;
                default: background = null; break;
            }

            TableCell cell = createValueCell(text, align, background, enumSITableCellSuperscript.Superscript);
            cell.Style = base.TryFindResource("outputReportStyleTableCellSum") as Style;
            return cell;
        }

        /// <summary>
        /// The margin goes on the paragraph, inside the sum-styled cell.
        /// </summary>
        protected TableCell createIntersectionCell(string text, TextAlignment align, bool isHighlighted, Thickness margin)
        {
            TableCell cell = createValueCell(text, align, isHighlighted, margin);
            cell.Style = base.TryFindResource("outputReportStyleTableCellSum") as Style;
            return cell;
        }

        /// <summary>
        /// FontWeights.Normal selects the FontWeight overload, so left alignment also gets 3 units
        /// of left padding.
        /// </summary>
        protected TableCell createIntersectionCellWithSuperScript(string text, string superScript, TextAlignment align)
        {
            TableCell cell = createValueCellWithSuperScript(text, superScript, align, FontWeights.Normal);
            cell.Style = base.TryFindResource("outputReportStyleTableCellSum") as Style;
            return cell;
        }

        /// <summary>
        /// The four-argument Brush call uses the network superscript style.
        /// </summary>
        protected TableCell createIntersectionCellWithSuperScript(string text, string superScript, TextAlignment align, bool isHighlighted)
        {
            Brush background;
            switch (isHighlighted)
            {
                case true: background = Brushes.Yellow; break;
                default: background = null; break;
            }

            TableCell cell = createValueCellWithSuperScript(text, superScript, align, background);
            cell.Style = base.TryFindResource("outputReportStyleTableCellSum") as Style;
            return cell;
        }

        protected TableCell createIntersectionSuperscriptCell(string superscript)
        {
            TableCell output = createSuperscriptCell(superscript);
            output.Style = base.TryFindResource("outputReportStyleTableCellSum") as Style;
            return output;
        }

        /// <summary>
        /// The superscript run is placed before the value and uses the left-superscript run style.
        /// </summary>
        protected TableCell createLeftSuperscriptCell(string superscript, string value, TextAlignment align)
        {
            Run run;
            Paragraph para = new Paragraph();
            run = new Run(superscript);
            run.Style = base.TryFindResource("outputReportStyleRunLeftSuperscript") as Style;
            para.Inlines.Add(run);
            run = new Run(value);
            para.Inlines.Add(run);
            para.TextAlignment = align;
            return new TableCell(para);
        }

        protected TableCell createLeftSuperscriptWithDividerCell(string superscript, string value, TextAlignment align)
        {
            // The divider style is applied to the finished cell; the paragraph's alignment is
            // kept.
            TableCell cell = createLeftSuperscriptCell(superscript, value, align);
            cell.Style = base.TryFindResource("outputReportStyleTableCellDivider") as Style;
            return cell;
        }

        /// <summary>
        /// Unlike the other builders, this uses FindResource, which throws if
        /// outputReportBrushTableRowAlternBackground cannot be found instead of returning null. The
        /// cell gets 6 units of padding above and below the message.
        /// </summary>
        protected TableCell createMessageCell(string str)
        {
            TableCell output = new TableCell(new Paragraph(new Run(str)));
            output.Padding = new Thickness(0, 6, 0, 6);
            output.Background = (Brush)base.FindResource("outputReportBrushTableRowAlternBackground");
            return output;
        }

        /// <summary>
        /// A single run in the outputReportStyleRunLeftNormalFlag style, with no explicit
        /// alignment.
        /// </summary>
        protected TableCell createNormalFlagCell(string flag)
        {
            Paragraph para = new Paragraph();
            Run run = new Run(flag);
            run.Style = base.TryFindResource("outputReportStyleRunLeftNormalFlag") as Style;
            para.Inlines.Add(run);
            return new TableCell(para);
        }

        protected TableCell createNormalFlagWithDividerCell(string flag)
        {
            TableCell cell = createNormalFlagCell(flag);
            cell.Style = base.TryFindResource("outputReportStyleTableCellDivider") as Style;
            return cell;
        }

        /// <summary>
        /// Bold, centred header text followed by an empty superscript-styled run, in a bordered
        /// cell like createBorderedValueCell.
        /// </summary>
        protected TableCell createPhaseNameHeaderCell(string text)
        {
            Paragraph para = new Paragraph(new Run(text));
            para.TextAlignment = TextAlignment.Center;
            para.FontWeight = FontWeights.Bold;
            Run run = new Run("");
            run.Style = base.TryFindResource("outputReportStyleRunSuperscript") as Style;
            para.Inlines.Add(run);

            TableCell output = new TableCell() { BorderThickness = new Thickness(0.5), BorderBrush = base.TryFindResource("brushDialogGroupBoxBorder") as Brush };
            output.Blocks.Add(para);
            return output;
        }

        /// <summary>
        /// The value comes first and the superscript run follows it, the mirror of
        /// createLeftSuperscriptCell.
        /// </summary>
        protected TableCell createRightSuperscriptCell(string superscript, string value, TextAlignment align)
        {
            Run run;
            Paragraph para = new Paragraph();
            run = new Run(value);
            para.Inlines.Add(run);
            run = new Run(superscript);
            run.Style = base.TryFindResource("outputReportStyleRunSuperscript") as Style;
            para.Inlines.Add(run);
            para.TextAlignment = align;
            return new TableCell(para);
        }

        /// <summary>
        /// new Thickness() is zero on all sides, so the row header has no padding.
        /// </summary>
        protected TableCell createRowHeaderCell(string text)
        {
            return createRowHeaderCell(text, new Thickness());
        }

        protected TableCell createRowHeaderCell(string text, Thickness padding)
        {
            Run superscriptText = new Run(text);
            // The text sits on the baseline, unlike createValueCell's runs, which are centred
            // vertically.
            superscriptText.BaselineAlignment = BaselineAlignment.Baseline;
            Paragraph para = new Paragraph(superscriptText);

            para.TextAlignment = TextAlignment.Left;
            para.Padding = padding;
            Run run = new Run("");
            run.Style = base.TryFindResource("outputReportStyleRunSuperscript") as Style;
            para.Inlines.Add(run);
            return new TableCell(para) { BorderThickness = new Thickness(0.5), BorderBrush = base.TryFindResource("brushDialogGroupBoxBorder") as Brush };
        }

        /// <summary>
        /// Adds explicit alignment and weight. The text run keeps the default baseline, with an
        /// empty superscript-styled run after it.
        /// </summary>
        protected TableCell createRowHeaderCell(string text, Thickness padding, TextAlignment textAlignment, FontWeight weight)
        {
            Run run;
            Paragraph para = new Paragraph(new Run(text));
            para.TextAlignment = textAlignment;
            para.Padding = padding;
            para.FontWeight = weight;
            run = new Run("");
            run.Style = base.TryFindResource("outputReportStyleRunSuperscript") as Style;
            para.Inlines.Add(run);
            return new TableCell(para) { BorderThickness = new Thickness(0.5), BorderBrush = base.TryFindResource("brushDialogGroupBoxBorder") as Brush };
        }

        /// <summary>
        /// Because para is typed Paragraph, createCell resolves to the bordered overload.
        /// </summary>
        protected TableCell createSpecialValueCell(string text)
        {
            Paragraph para = new Paragraph(new Run(text));
            para.TextAlignment = TextAlignment.Center;
            para.Foreground = base.TryFindResource("outputReportBrushSuperscriptFootNoteForeground") as Brush;
            return createCell(para);
        }

        /// <summary>
        /// Sum cells use the outputReportStyleTableCellSum resource on top of a value or
        /// superscript cell.
        /// </summary>
        protected TableCell createSumSuperscriptCell(string superscript)
        {
            TableCell output = createSuperscriptCell(superscript);
            output.Style = base.TryFindResource("outputReportStyleTableCellSum") as Style;
            return output;
        }

        protected TableCell createSumValueCell(string text, TextAlignment align, bool isHighlighted)
        {
            // Built by createValueCell(string, bool), which right-aligns the paragraph and colours
            // only the text run.
            TableCell output = createValueCell(text, isHighlighted);
            output.Style = base.TryFindResource("outputReportStyleTableCellSum") as Style;
            output.TextAlignment = align;
            return output;
        }

        protected TableCell createSumValueCell(string text, bool isHighlighted)
        {
            TableCell output = createValueCell(text, isHighlighted);
            output.Style = base.TryFindResource("outputReportStyleTableCellSum") as Style;
            return output;
        }

        protected TableCell createSumValueCell(string text)
        {
            // Resolves to the (string, TextAlignment) overload below.
            return createSumValueCell(text, TextAlignment.Right);
        }

        protected TableCell createSumValueCell(string text, TextAlignment align)
        {
            // A null brush leaves the text unhighlighted.
            TableCell cell = createValueCell(text, align, null, enumSITableCellSuperscript.Superscript);
            cell.Style = base.TryFindResource("outputReportStyleTableCellSum") as Style;
            return cell;
        }

        protected TableCell createSumValueCell(string text, string superscript, bool isHighlighted, TextAlignment align)
        {
            // Uses the overload that takes the highlight flag and alignment together. It puts the
            // superscript run after the text and highlights only the text.
            TableCell output = createValueCell(text, superscript, isHighlighted, align);
            output.Style = base.TryFindResource("outputReportStyleTableCellSum") as Style;
            return output;
        }

        protected TableCell createSumValueSuperscriptCell(string text, string superScript, TextAlignment align, bool isHighlighted)
        {
            // The explicit span of 1 selects the Brush overload with the plain superscript style.
            TableCell output = createValueCellWithSuperScript(text, superScript, align, isHighlighted ? Brushes.Yellow : null, 1);
            output.Style = base.TryFindResource("outputReportStyleTableCellSum") as Style;
            return output;
        }

        /// <summary>
        /// A paragraph with just one run in the superscript style and no value text.
        /// </summary>
        protected TableCell createSuperscriptCell(string superscript, TextAlignment align = TextAlignment.Left)
        {
            Run run;
            Paragraph para = new Paragraph();
            run = new Run(superscript);
            run.Style = base.TryFindResource("outputReportStyleRunSuperscript") as Style;
            para.Inlines.Add(run);
            para.TextAlignment = align;
            return new TableCell(para);
        }

        protected TableCell createSuperscriptWithDividerCell(string superscript, TextAlignment align = TextAlignment.Left)
        {
            TableCell output = createSuperscriptCell(superscript, align);
            output.Style = base.TryFindResource("outputReportStyleTableCellDivider") as Style;
            return output;
        }

        /// <summary>
        /// The three createTableHeaderCell overloads resolve as follows. A call with text only
        /// picks this one, because C# prefers a candidate with no omitted optional arguments; it
        /// gives a centred header spanning 2 columns. A TextAlignment second argument picks the
        /// next overload, with one column and 5 units of side padding. An int second argument picks
        /// the third.
        /// </summary>
        protected TableCell createTableHeaderCell(string text)
        {
            Paragraph para = new Paragraph(new Run(text));
            para.Style = base.TryFindResource("outputReportStyleParagraphHeader") as Style;
            para.TextAlignment = TextAlignment.Center;
            para.FontWeight = FontWeights.Bold;

            TableCell output = new TableCell(para);
            output.ColumnSpan = 2;
            output.Padding = new Thickness(0, 2, 0, 2);
            return output;
        }

        protected TableCell createTableHeaderCell(string text, TextAlignment align = TextAlignment.Right)
        {
            Paragraph para = new Paragraph(new Run(text));
            para.Style = base.TryFindResource("outputReportStyleParagraphHeader") as Style;
            para.TextAlignment = align;
            para.FontWeight = FontWeights.Bold;

            TableCell output = new TableCell(para);
            output.ColumnSpan = 1;
            output.Padding = new Thickness(5, 2, 5, 2);
            return output;
        }

        /// <summary>
        /// hasExtraPadding adds 5 units on the left only; the right padding stays 0 in both
        /// branches.
        /// </summary>
        protected TableCell createTableHeaderCell(string text, int columnspan = 2, TextAlignment align = TextAlignment.Center, bool hasExtraPadding = false)
        {
            Paragraph para = new Paragraph(new Run(text));
            para.Style = base.TryFindResource("outputReportStyleParagraphHeader") as Style;
            para.TextAlignment = align;
            para.FontWeight = FontWeights.Bold;

            TableCell output = new TableCell(para);
            output.ColumnSpan = columnspan;
            if (hasExtraPadding)
            {
                output.Padding = new Thickness(5, 2, 0, 2);
            }
            else
            {
                output.Padding = new Thickness(0, 2, 0, 2);
            }
            return output;
        }

        /// <summary>
        /// Same as the one-column overload above, but with no right padding.
        /// </summary>
        protected TableCell createTableHeaderCellNoRightPadding(string text, TextAlignment align = TextAlignment.Right)
        {
            Paragraph para = new Paragraph(new Run(text));
            para.Style = base.TryFindResource("outputReportStyleParagraphHeader") as Style;
            para.TextAlignment = align;
            para.FontWeight = FontWeights.Bold;

            TableCell output = new TableCell(para);
            output.ColumnSpan = 1;
            output.Padding = new Thickness(5, 2, 0, 2);
            return output;
        }

        /// <summary>
        /// createUnitCell("x") resolves here rather than to the optional-parameter overload, so its
        /// run is centred vertically. createUnitCell() with no arguments, or a call with a column
        /// span, goes to the next overload, whose run keeps the default baseline.
        /// </summary>
        protected TableCell createUnitCell(string text)
        {
            Run superscriptText = new Run(text);
            superscriptText.BaselineAlignment = BaselineAlignment.Center;
            Paragraph para = new Paragraph(superscriptText);

            para.Style = base.TryFindResource("styleBlockUnit") as Style;
            return new TableCell(para);
        }

        /// <summary>
        /// The columnspan argument sets how many columns the cell spans.
        /// </summary>
        protected TableCell createUnitCell(string text = "", int columnspan = 1)
        {
            // The span is set on the cell; the unit text uses the styleBlockUnit paragraph style.
            Paragraph para = new Paragraph(new Run(text));
            para.Style = base.TryFindResource("styleBlockUnit") as Style;
            return new TableCell(para) { ColumnSpan = columnspan };
        }

        /// <summary>
        /// The trailing empty superscript-styled run follows the unit text.
        /// </summary>
        protected TableCell createUnitCellWithEmptySuperscript(string text)
        {
            Run run;
            Paragraph para = new Paragraph(new Run(text));
            para.Style = base.TryFindResource("styleBlockUnit") as Style;
            run = new Run("");
            run.Style = base.TryFindResource("outputReportStyleRunSuperscript") as Style;
            para.Inlines.Add(run);
            return new TableCell(para);
        }

        /// <summary>
        /// Builds the same cell as createValueAlMCWithDividerCell.
        /// </summary>
        protected TableCell createValueAllMCWithDividerCell(string text, TextAlignment align)
        {
            TableCell output = createValueAlMCCell(text, align);
            output.Style = base.TryFindResource("outputReportStyleTableCellDivider") as Style;
            return output;
        }

        /// <summary>
        /// The text uses the left-superscript run style, followed by an empty run in the normal
        /// superscript style.
        /// </summary>
        protected TableCell createValueAlMCCell(string text, TextAlignment align)
        {
            Run run;
            Paragraph para = new Paragraph();
            run = new Run(text);
            run.Style = base.TryFindResource("outputReportStyleRunLeftSuperscript") as Style;
            para.Inlines.Add(run);
            run = new Run("");
            run.Style = base.TryFindResource("outputReportStyleRunSuperscript") as Style;
            para.Inlines.Add(run);
            para.TextAlignment = align;
            return new TableCell(para);
        }

        protected TableCell createValueAlMCWithDividerCell(string text, TextAlignment align)
        {
            TableCell output = createValueAlMCCell(text, align);
            output.Style = base.TryFindResource("outputReportStyleTableCellDivider") as Style;
            return output;
        }

        /// <summary>
        /// Three arguments resolve to the (string, string, TextAlignment) overload, which uses the
        /// plain superscript style.
        /// </summary>
        protected TableCell createValueAndSuperscriptWithDividerCell(string text, string superScript, TextAlignment align)
        {
            TableCell output = createValueCellWithSuperScript(text, superScript, align);
            output.Style = base.TryFindResource("outputReportStyleTableCellDivider") as Style;
            return output;
        }

        /// <summary>
        /// In the createValueCell chain, the bool overloads map true to a yellow text background
        /// and false to none. Every overload without a superscript string or column span ends in
        /// the margin overload, which builds one vertically centred run. This one is right aligned
        /// with no highlight.
        /// </summary>
        protected TableCell createValueCell(string text, enumSITableCellSuperscript superscript = enumSITableCellSuperscript.Superscript)
        {
            return createValueCell(text, TextAlignment.Right, null, superscript);
        }

        protected TableCell createValueCell(string text, bool isHighlighted)
        {
            Brush background;
            switch (isHighlighted)
            {
                case true: background = Brushes.Yellow; break;
                default: background = null; break;
            }
            // Delegates with right alignment, adding no margin.
            return createValueCell(text, TextAlignment.Right, background, enumSITableCellSuperscript.Superscript);
        }

        protected TableCell createValueCell(string text, Thickness margin)
        {
            return createValueCell(text, TextAlignment.Right, null, margin);
        }

        protected TableCell createValueCell(string text, TextAlignment align, enumSITableCellSuperscript superscript = enumSITableCellSuperscript.Superscript)
        {
            return createValueCell(text, align, null, superscript);
        }

        protected TableCell createValueCell(string text, TextAlignment align, bool isHighlighted)
        {
            Brush background;
            switch (isHighlighted)
            {
                case true: background = Brushes.Yellow; break;
                default: background = null; break;
            }
            return createValueCell(text, align, background, enumSITableCellSuperscript.Superscript);
        }

        protected TableCell createValueCell(string text, TextAlignment align, bool isHighlighted, Thickness margin)
        {
            Brush background;
            switch (isHighlighted)
            {
                case true: background = Brushes.Yellow; break;
                default: background = null; break;
            }
            return createValueCell(text, align, background, margin);
        }

        /// <summary>
        /// Passes a zero margin to the margin overload.
        /// </summary>
        protected TableCell createValueCell(string text, TextAlignment align, Brush background, enumSITableCellSuperscript superscript = enumSITableCellSuperscript.Superscript)
        {
            return createValueCell(text, align, background, new Thickness(0));
        }

        /// <summary>
        /// Core builder: one run with an optional background and a centred baseline, plus the given
        /// alignment and paragraph margin. It adds no superscript run, border or column span.
        /// </summary>
        protected TableCell createValueCell(string text, TextAlignment align, Brush background, Thickness margin)
        {
            Run run;
            Paragraph para = new Paragraph();

            run = new Run(text);
            run.Background = background;
            run.BaselineAlignment = BaselineAlignment.Center;
            para.Inlines.Add(run);
            para.TextAlignment = align;
            para.Margin = margin;
            return new TableCell(para);
        }

        /// <summary>
        /// Routes to the (string, string, Brush) overload, which uses the styleBlockValue paragraph
        /// style instead of an explicit alignment.
        /// </summary>
        protected TableCell createValueCell(string text, string superscript, bool isHighlighted)
        {
            Brush background;
            switch (isHighlighted)
            {
                case true: background = Brushes.Yellow; break;
                default: background = null; break;
            }
            return createValueCell(text, superscript, background);
        }

        /// <summary>
        /// Builds the paragraph directly: the yellow background goes on the text run only, and the
        /// superscript run follows it.
        /// </summary>
        protected TableCell createValueCell(string text, string superscript, bool isHighlighted, TextAlignment align)
        {
            Paragraph para = new Paragraph();
            para.Inlines.Add(new Run(text) { Background = isHighlighted ? Brushes.Yellow : null });
            Run run = new Run(superscript);
            run.Style = base.TryFindResource("outputReportStyleRunSuperscript") as Style;
            para.Inlines.Add(run);
            para.TextAlignment = align;
            return new TableCell(para);
        }

        protected TableCell createValueCell(string text, string superscript, Brush background)
        {
            Run run;
            Paragraph para = new Paragraph();
            run = new Run(text);
            run.Background = background;
            para.Inlines.Add(run);
            run = new Run(superscript);
            run.Style = base.TryFindResource("outputReportStyleRunSuperscript") as Style;
            para.Inlines.Add(run);
            // Alignment here comes only from whatever styleBlockValue provides.
            para.Style = base.TryFindResource("styleBlockValue") as Style;
            return new TableCell(para);
        }

        protected TableCell createValueCell(string text, int columnSpan)
        {
            // createValueCell("x", 3) centres the text across three columns.
            return createValueCell(text, TextAlignment.Center, null, columnSpan);
        }

        /// <summary>
        /// Adds an empty superscript-styled run after the text and sets the cell's column span.
        /// </summary>
        protected TableCell createValueCell(string text, TextAlignment align, Brush background, int columnSpan)
        {
            Run run;
            Paragraph para = new Paragraph();

            run = new Run(text);
            run.Background = background;
            para.Inlines.Add(run);
            run = new Run("");
            run.Style = base.TryFindResource("outputReportStyleRunSuperscript") as Style;
            para.Inlines.Add(run);
            para.TextAlignment = align;
            return new TableCell(para) { ColumnSpan = columnSpan };

        }

        protected TableCell createValueCellAnnualFooter()
        {
            // With empty text the cell is just a spanning blank footer.
            return createValueCellAnnualFooter("");
        }

        /// <summary>
        /// Footer cell whose span is one more than the number of visible entries in
        /// UserSettingsManager.Options_VariableRuns with one of the twelve VariableRun_id values
        /// listed below. For example, if only ids 10, 12 and 22 are visible, the span is 3 + 1 = 4.
        /// With none visible, it is 1. No other id affects the count.
        /// </summary>
        protected TableCell createValueCellAnnualFooter(string text)
        {
            Paragraph para = new Paragraph(new Run(text));
            para.Style = base.TryFindResource("styleBlockValue") as Style;

            //For columnspan, get number of visible MOE columns

            return new TableCell(para) { ColumnSpan = UserSettingsManager.Options_VariableRuns.Where(
                i => i.Visible
                && (i.VariableRun_id == 10
                ||  i.VariableRun_id == 19
                ||  i.VariableRun_id == 11
                ||  i.VariableRun_id == 12
                ||  i.VariableRun_id == 13
                ||  i.VariableRun_id == 14
                ||  i.VariableRun_id == 15
                ||  i.VariableRun_id == 16
                ||  i.VariableRun_id == 22
                ||  i.VariableRun_id == 23
                ||  i.VariableRun_id == 24
                ||  i.VariableRun_id == 25)).Count() + 1 };
        }

        protected TableCell createValueCellHourlyFooter(NetworkOutput nwOutput, Output_sequence ccgSiteOutputSeq)
        {
            return createValueCellHourlyFooter("", nwOutput, ccgSiteOutputSeq);
        }

        /// <summary>
        /// Footer whose span is one more than the number of visible variable runs. Ids 8 and 9 are
        /// always left out, and 17 is left out too except in one case.
        /// </summary>
        protected TableCell createValueCellHourlyFooter(string text, NetworkOutput nwOutput, Output_sequence ccgSiteOutputSeq)
        {
            Paragraph para = new Paragraph(new Run(text));
            para.Style = base.TryFindResource("styleBlockValue") as Style;

            TableCell output = new TableCell(para);
            switch (nwOutput.Analysis_method)
            {
                case 0:
                    // Id 17 counts only when Analysis_method is 0, Single_ccg is 1 and the
                    // sequence is non-null with Cycle_time_option 4; a null sequence falls to the
                    // else branch. Example: visible ids 8, 12, 17 and 20 give 3 + 1 = 4 here, and
                    // 2 + 1 = 3 in the else branch.
                    if (nwOutput.Single_ccg == 1 && ccgSiteOutputSeq != null && ccgSiteOutputSeq.Cycle_time_option == 4)
                    {
                        output.ColumnSpan = UserSettingsManager.Options_VariableRuns.Where(
                                                i => i.Visible &&
                                                    i.VariableRun_id != 8 &&
                                                    i.VariableRun_id != 9)
                                                .Count() + 1;
                    }
                    else
                    {
                        output.ColumnSpan = UserSettingsManager.Options_VariableRuns.Where(
                                                i => i.Visible &&
                                                    i.VariableRun_id != 8 &&
                                                    i.VariableRun_id != 9 &&
                                                    i.VariableRun_id != 17)
                                                .Count() + 1;
                    }
                    break;
                default:
                    // For any other Analysis_method, a visible id 17 is counted as well.
                    output.ColumnSpan = UserSettingsManager.Options_VariableRuns.Where(
                                            i => i.Visible &&
                                                i.VariableRun_id != 8 &&
                                                i.VariableRun_id != 9)
                                            .Count() + 1;
                    break;
            };
            return output;
        }

        protected TableCell createValueCellHourlyFooter(NetworkOutput nwOutput, Network network, AssignScheme scheme)
        {
            return createValueCellHourlyFooter("", nwOutput, network, scheme);
        }

        /// <summary>
        /// Gives the same spans as the Output_sequence overload. Here the sequence is taken from
        /// the scheme, for the first sorted site of the network's first CCG.
        /// </summary>
        protected TableCell createValueCellHourlyFooter(string text, NetworkOutput nwOutput, Network network, AssignScheme scheme)
        {
            Paragraph para = new Paragraph(new Run(text));
            para.Style = base.TryFindResource("styleBlockValue") as Style;
            TableCell output = new TableCell(para);

            switch (nwOutput.Analysis_method)
            {
                case 0:
                    // Because && short-circuits, the site lookup runs only when Single_ccg is 1.
                    // In that case the network needs at least one CCG with at least one sorted
                    // site, and a current sequence. FirstOrDefault gives null with no CCGs and
                    // First throws with no sites, so either way the chain throws.
                    if (nwOutput.Single_ccg == 1 && // Single CCG
                        scheme.GetNetworkSiteOutputset(network.NetworkCCGs.FirstOrDefault().SortedNetworkSites.First()).CurrentOutputSequence.Cycle_time_option == 4)
                    {
                        output.ColumnSpan = (UserSettingsManager.Options_VariableRuns.Where(
                                                i => i.Visible &&
                                                    i.VariableRun_id != 8 &&
                                                    i.VariableRun_id != 9).Count() + 1);
                    }
                    else
                    {
                        output.ColumnSpan = (UserSettingsManager.Options_VariableRuns.Where(
                                                i => i.Visible &&
                                                    i.VariableRun_id != 8 &&
                                                    i.VariableRun_id != 9 &&
                                                    i.VariableRun_id != 17).Count() + 1);
                    }
                    break;
                default:
                    output.ColumnSpan = (UserSettingsManager.Options_VariableRuns.Where(
                                            i => i.Visible &&
                                                i.VariableRun_id != 8 &&
                                                i.VariableRun_id != 9).Count() + 1);
                    break;
            };
            return output;
        }

        /// <summary>
        /// The footnote key run comes first in the footnote brush, then the text with an optional
        /// yellow background, then an empty superscript-styled run. All are right aligned.
        /// </summary>
        protected TableCell createValueCellWithFootnote(string text, bool isHighlighted, string fnKey)
        {
            Brush background;
            switch (isHighlighted)
            {
                case true: background = Brushes.Yellow; break;
                default: background = null; break;
            }

            Paragraph para = new Paragraph();
            Run run = new Run(fnKey);
            run.Foreground = base.TryFindResource("outputReportBrushSuperscriptFootNoteForeground") as Brush;
            para.Inlines.Add(run);
            run = new Run(text);
            run.Background = background;
            para.Inlines.Add(run);
            run = new Run("");
            run.Style = base.TryFindResource("outputReportStyleRunSuperscript") as Style;
            para.Inlines.Add(run);
            para.TextAlignment = TextAlignment.Right;
            return new TableCell(para);
        }

        /// <summary>
        /// The padding variants put 5 or 10 units of bottom padding on the cell, around a value
        /// cell from the margin overload.
        /// </summary>
        protected TableCell createValueCellWithPadding(string text, TextAlignment alignment)
        {
            TableCell output = createValueCell(text, alignment, null, new Thickness(0, 0, 0, 0));
            output.Padding = new Thickness(0, 0, 0, 5);
            return output;
        }

        protected TableCell createValueCellWithPadding(string text, Thickness margin)
        {
            TableCell output = createValueCell(text, TextAlignment.Right, null, margin);
            output.Padding = new Thickness(0, 0, 0, 10);
            return output;
        }

        protected TableCell createValueCellWithPadding(string text, TextAlignment align, bool isHighlighted, Thickness margin)
        {
            Brush background;
            switch (isHighlighted)
            {
                case true: background = Brushes.Yellow; break;
                default: background = null; break;
            }
            TableCell output = createValueCell(text, align, background, margin);
            output.Padding = new Thickness(0, 0, 0, 10);
            return output;
        }

        protected TableCell createValueCellWithPadding(string text)
        {
            TableCell output = createValueCell(text, TextAlignment.Right, null, new Thickness(0, 0, 0, 0));
            output.Padding = new Thickness(0, 0, 0, 5);
            return output;
        }

        protected TableCell createValueCellWithPaddingSuperScript(string text, string superScript, TextAlignment align, bool isHighlighted)
        {
            Brush background;
            switch (isHighlighted)
            {
                case true: background = Brushes.Yellow; break;
                default: background = null; break;
            }

            // Four arguments resolve to the Brush overload with the network superscript style.
            TableCell output = createValueCellWithSuperScript(text, superScript, align, background);
            output.Padding = new Thickness(0, 0, 0, 5);
            return output;
        }

        /// <summary>
        /// Bordered and centred, with the superscript in the outputReportStyleRunSuperscriptNetwork
        /// style.
        /// </summary>
        protected TableCell createValueCellWithSuperScript(string text, string superScript)
        {
            Run run;
            Paragraph para = new Paragraph();
            run = new Run(text);
            para.Inlines.Add(run);
            run = new Run(superScript);
            run.Style = base.TryFindResource("outputReportStyleRunSuperscriptNetwork") as Style;
            para.Inlines.Add(run);
            para.TextAlignment = TextAlignment.Center;
            return new TableCell(para) { BorderThickness = new Thickness(0.5), BorderBrush = base.TryFindResource("brushDialogGroupBoxBorder") as Brush };
        }

        /// <summary>
        /// Here the bool means bold, not highlight: createValueCellWithSuperScript(t, s, a, true)
        /// gives bold text with no background. createApproachCellWithSuperScript instead maps its
        /// bool to a yellow brush.
        /// </summary>
        protected TableCell createValueCellWithSuperScript(string text, string superScript, TextAlignment align, bool isBold)
        {
            FontWeight fontWeight;
            switch (isBold)
            {
                case true: fontWeight = FontWeights.Bold; break;
                default: fontWeight = FontWeights.Normal; break;
            }
            return createValueCellWithSuperScript(text, superScript, align, fontWeight);
        }

        protected TableCell createValueCellWithSuperScript(string text, string superScript, TextAlignment align, FontWeight fontWeight)
        {
            Run run;
            Paragraph para = new Paragraph();
            run = new Run(text);
            run.FontWeight = fontWeight;
            para.Inlines.Add(run);
            run = new Run(superScript);
            run.Style = base.TryFindResource("outputReportStyleRunSuperscript") as Style;
            para.Inlines.Add(run);
            para.TextAlignment = align;

            // Only Left alignment gets 3 units of left padding; other alignments get none.
            switch (align)
            {
                case TextAlignment.Left:
                    para.Padding = new Thickness(3, 0, 0, 0);
                    break;
            }

            return new TableCell(para);
        }

        /// <summary>
        /// Four-argument calls with a Brush resolve here, not to the overload with the optional
        /// columnspan. They therefore use the network superscript style.
        /// </summary>
        protected TableCell createValueCellWithSuperScript(string text, string superScript, TextAlignment align, Brush background)
        {
            Run run;
            Paragraph para = new Paragraph();
            run = new Run(text);
            run.Background = background;
            para.Inlines.Add(run);
            run = new Run(superScript);
            run.Style = base.TryFindResource("outputReportStyleRunSuperscriptNetwork") as Style;
            para.Inlines.Add(run);
            para.TextAlignment = align;
            return new TableCell(para);
        }

        protected TableCell createValueCellWithSuperScript(string text, string superScript, TextAlignment align)
        {
            Run run;
            Paragraph para = new Paragraph();
            run = new Run(text);
            para.Inlines.Add(run);
            run = new Run(superScript);
            run.Style = base.TryFindResource("outputReportStyleRunSuperscript") as Style;
            para.Inlines.Add(run);
            para.TextAlignment = align;
            return new TableCell(para);
        }

        /// <summary>
        /// Right aligned and routed through the four-argument Brush overload, so it uses the
        /// network style.
        /// </summary>
        protected TableCell createValueCellWithSuperScript(string text, string superScript, bool isHighlighted)
        {
            Brush background;
            switch (isHighlighted)
            {
                case true: background = Brushes.Yellow; break;
                default: background = null; break;
            }
            return createValueCellWithSuperScript(text, superScript, TextAlignment.Right, background);
        }

        /// <summary>
        /// Reached only when a column span is passed explicitly as the fifth argument. It uses the
        /// plain superscript style and sets the span.
        /// </summary>
        protected TableCell createValueCellWithSuperScript(string text, string superScript, TextAlignment align, Brush background, int columnspan = 1)
        {
            Run run;
            Paragraph para = new Paragraph();
            run = new Run(text);
            run.Background = background;
            para.Inlines.Add(run);
            run = new Run(superScript);
            run.Style = base.TryFindResource("outputReportStyleRunSuperscript") as Style;
            para.Inlines.Add(run);
            para.TextAlignment = align;
            return new TableCell(para) { ColumnSpan = columnspan };
        }

        /// <summary>
        /// This will return a UI string from the resource dictionary
        /// </summary>
        /// <param name="los"> The Level of service represented as an int</param>
        /// <returns>Retuns the text from the UI resource dictionary</returns>
        protected string LOStoStr(int los)
        {
            // Builds the key from the number, so 3 looks up "enumLOS_3". The result is null when
            // the key is missing or the resource is not a string.
            return base.TryFindResource($"enumLOS_{los}") as String;
        }

        protected string LOStoStr_Lane(int los)
        {
            // Same lookup as LOStoStr.
            return base.TryFindResource($"enumLOS_{los}") as String;
        }

        protected string LOStoStr_Site(int los)
        {
            // Same lookup again; lowercase string and String are the same type.
            return base.TryFindResource($"enumLOS_{los}") as string;
        }

        /// <summary>
        /// Appends one row per footnote after any rows already in the group: all-digit keys first,
        /// then the rest.
        /// </summary>
        protected void PopulateFootnotes(TableRowGroup rowgroup, SortedDictionary<string, string> fnDict)
        {
            // The second OrderBy becomes the primary sort, and LINQ's stable sort keeps the key
            // order among equal lengths. Keys therefore sort by length, then as strings. Example:
            // keys "10", "2", "b" and "1" give rows 1, 2 and 10, then b. Numeric keys without
            // leading zeros come out in numeric order.
            foreach (var kvp in fnDict.OrderBy(i => i.Key).OrderBy(i => i.Key.Length))
            {
                // Every character must pass char.IsDigit for the key to count as numeric.
                if (kvp.Key.All(char.IsDigit))
                {
                    AddNewFootNoteRow(kvp, rowgroup);
                };
            }
            foreach (var kvp in fnDict.OrderBy(i => i.Key).OrderBy(i => i.Key.Length))
            {
                // The same ordering is applied again, and only keys with a non-digit character are
                // added.
                if (!kvp.Key.All(char.IsDigit))
                {
                    AddNewFootNoteRow(kvp, rowgroup);
                };
            }
        }

//Protected methods

        protected virtual void SortAscendingPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Both hooks are empty in the base. Sort clicks change the properties, but this class
        /// itself rebuilds nothing; a derived document must override these to react.
        /// </summary>
        protected virtual void SortFieldPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
        }

//Private methods

        private void AddNewFootNoteRow(KeyValuePair<string, string> kvp, TableRowGroup rowgroup)
        {
            // A two-cell row: the key in the footnote brush, then its text, both left aligned with
            // no borders.
            TableRow row = new TableRow();
            Paragraph para = new Paragraph(new Run(kvp.Key));
            para.Foreground = base.TryFindResource("outputReportBrushSuperscriptFootNoteForeground") as Brush;
            para.TextAlignment = TextAlignment.Left;
            row.Cells.Add(new TableCell(para));

            para = new Paragraph(new Run(kvp.Value));
            para.TextAlignment = TextAlignment.Left;
            row.Cells.Add(new TableCell(para));

            rowgroup.Rows.Add(row);
        }
    }
}
