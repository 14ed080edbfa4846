/*
 * Walks the viewer's FlowDocument to find elements such as named report sections and tables,
 * switches table column widths between two stored widths, and handles routed commands that select
 * a table or open and close popups in embedded controls. FindDocumentElements is the shared
 * recursive walk that GetReportSections, FindDocumentTables and the width switch build on. The
 * select-table command reads the selectedTable field and is enabled only for tables whose style
 * matches one of two report style resources. The popup commands take their enabled state from the
 * enclosing report tab item.
 */
using Serilog;
using AlroVex.SI.UI.Extension;
using AlroVex.SI.UI.Reports.Builder;
using AlroVex.SI.UI.TabItems;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace AlroVex.SI.UI.Controls
{
    using Graphics.Layout.Network;

    public partial class FlowDocumentScrollViewerEnhanced : FlowDocumentScrollViewer
    {
        /// <summary>
        /// Keys each element that has a report component name by that name. ToDictionary throws
        /// ArgumentException if two elements share a name. Unnamed elements are filtered out, so no
        /// key is null.
        /// </summary>
        public IDictionary<string, TextElement> GetReportSections()
        {
            return FindDocumentElements<TextElement>(Document, e => ReportBuilder.GetReportComponentName(e) != null)
                .ToDictionary(e => ReportBuilder.GetReportComponentName(e), e => e);
        }

        /// <summary>
        /// Every table is visited, including tables nested in cells, because the walk descends
        /// through cells.
        /// </summary>
        public void TryChangeAllTableColumnWidthState(bool isFixed)
        {
            foreach (var table in FindDocumentTables(Document))
                TryChangeTableColumnWidthState(table, isFixed);
        }

        /// <summary>
        /// The criterion accepts everything, so each Table at any depth is returned, including the
        /// element itself when it is a Table.
        /// </summary>
        public IEnumerable<Table> FindDocumentTables(FrameworkContentElement element)
        {
            return FindDocumentElements<Table>(element, element => true);
        }

        /// <summary>
        /// Lazy pre-order walk: nothing is searched until the result is enumerated. An element is
        /// tested before its children, so a parent comes out before its descendants. Types not
        /// handled below, such as Paragraph or BlockUIContainer, are leaves, so inline content is
        /// never searched.
        /// </summary>
        public IEnumerable<T> FindDocumentElements<T>(FrameworkContentElement element, Func<T, bool> criteria)
        {
            if (element is T typedElement && criteria(typedElement))
                yield return typedElement;

            switch (element)
            {
                case FlowDocument doc:
                    foreach (Block block in doc.Blocks)
                        foreach (T child in FindDocumentElements(block, criteria))
                            yield return child;

                    break;

                case Section section:
                    foreach (Block block in section.Blocks)
                        foreach (T child in FindDocumentElements(block, criteria))
                            yield return child;

                    break;

                case List list:
                    foreach (ListItem listItem in list.ListItems)
                        foreach (T child in FindDocumentElements(listItem, criteria))
                            yield return child;

                    break;

                case ListItem listItem:
                    foreach (Block block in listItem.Blocks)
                        foreach (T child in FindDocumentElements(block, criteria))
                            yield return child;

                    break;

                case Table table:
                    if (table.RowGroups != null)
                        foreach (TableRowGroup rowGroup in table.RowGroups)
                            foreach (T child in FindDocumentElements(rowGroup, criteria))
                                yield return child;

                    break;

                case TableRowGroup trg:
                    if (trg.Rows != null)
                        foreach (TableRow row in trg.Rows)
                            foreach (T child in FindDocumentElements(row, criteria))
                                yield return child;

                    break;

                case TableRow row:
                    if (row.Cells != null)
                        foreach (TableCell cell in row.Cells)
                            foreach (T child in FindDocumentElements(cell, criteria))
                                yield return child;

                    break;

                case TableCell cell:
                    if (cell.Blocks != null)
                        foreach (Block block in cell.Blocks)
                            foreach (T child in FindDocumentElements<T>(block, criteria))
                                yield return child;

                    break;
            }
        }

        /// <summary>
        /// Only TableColumnEnhanced columns change; a plain TableColumn keeps its width. For
        /// example, isFixed true sets Width to PreferredFixedWidth.
        /// </summary>
        void TryChangeTableColumnWidthState(Table table, bool isFixed)
        {
            foreach (TableColumn column in table.Columns)
                if (column is TableColumnEnhanced correctedColumn)
                    correctedColumn.Width = isFixed ? correctedColumn.PreferredFixedWidth : correctedColumn.PreferredWidth;
        }

        /// <summary>
        /// Does nothing when no table is tracked.
        /// </summary>
        private void commandSelectTable_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (selectedTable == null)
                return;

            // Selects from the table's first line to two positions past its end.
            // GetPositionAtOffset returns null when the offset runs past the document, as when the
            // table is the last block. The code then falls back to one position past, and finally
            // to the table end itself.
            if (selectedTable.ElementEnd.GetPositionAtOffset(2, LogicalDirection.Forward) != null)
                Selection.Select(selectedTable.ContentStart.GetLineStartPosition(0), selectedTable.ElementEnd.GetPositionAtOffset(2, LogicalDirection.Forward));

            else if (selectedTable.ElementEnd.GetPositionAtOffset(1, LogicalDirection.Forward) != null)
                Selection.Select(selectedTable.ElementStart.GetLineStartPosition(0), selectedTable.ElementEnd.GetPositionAtOffset(1, LogicalDirection.Forward));

            else
                Selection.Select(selectedTable.ElementStart.GetLineStartPosition(0), selectedTable.ElementEnd);
        }

        /// <summary>
        /// CanExecute keeps its default false unless the tracked table has one of the two report
        /// styles. If a resource is not found, TryFindResource returns null, and Equals(null) on
        /// the non-null style is false.
        /// </summary>
        private void commandSelectTable_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            switch (selectedTable)
            {
                case Table tbl when tbl.Style != null &&
                                    (tbl.Style.Equals(TryFindResource("outputReportStyleTable2")) ||
                                     tbl.Style.Equals(TryFindResource("outputReportStyleTable"))):
                    e.CanExecute = true;
                    break;
            }
        }

        /// <summary>
        /// Looks only at blocks directly inside top-level Sections. A container placed straight in
        /// the document or nested deeper is skipped. A network layout is toggled to open; a simple
        /// display is given itself and true.
        /// </summary>
        private void commandOpenPopups_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            foreach (Block block in Document.Blocks)
            {
                if (block is Section section)
                    foreach (Block block2 in section.Blocks)
                        if (block2 is BlockUIContainer container)
                        {
                            if (container.Child is NetworkLayout network)
                                network.TogglePopups(true);

                            else if (container.Child is SimpleDisplay display)
                                display.OpenPopups(display, true);
                        }
            }
        }

        /// <summary>
        /// With no ancestor tab item, or a tab type other than these two, CanExecute stays false.
        /// </summary>
        private void commandOpenPopups_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            switch (this.FindAncestor<TabItemBase>())
            {
                case StandardReportTabItem stri:
                    e.CanExecute = stri.CanOpenPopups;
                    break;
                case UserReportTabItem uri:
                    e.CanExecute = uri.CanOpenPopups;
                    break;
            }
        }

        /// <summary>
        /// Mirrors the open command with false, over the same top-level Section children only.
        /// </summary>
        private void commandClosePopups_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            foreach (Block block in Document.Blocks)
            {
                if (block is Section section)
                    foreach (Block block2 in section.Blocks)
                        if (block2 is BlockUIContainer container)
                        {
                            if (container.Child is NetworkLayout network)
                                network.TogglePopups(false);
                            else if (container.Child is SimpleDisplay display)
                                display.OpenPopups(display, false);
                        }
            }
        }

        /// <summary>
        /// Same tab lookup as the open check, but it reads each tab's close flag, so opening and
        /// closing can be enabled independently.
        /// </summary>
        private void commandClosePopups_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            switch (this.FindAncestor<TabItemBase>())
            {
                case StandardReportTabItem stri:
                    e.CanExecute = stri.CanClosePopups;
                    break;
                case UserReportTabItem uri:
                    e.CanExecute = uri.CanClosePopups;
                    break;
            }
        }

    }
}
