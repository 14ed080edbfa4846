using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Base for report documents built around one common control group (CCG) of a network;
    /// subclasses override NetworkCCGPropertyChanged and CreateDocumentContent to build their content.
    /// </summary>
    public abstract class BaseNetworkCCGFlowDocument : BaseNetworkFlowDocument
    {
        /// <summary>
        /// Whether the page is one of the assignment scheme editor's pages, as the page's XAML sets it.
        /// </summary>
        public bool AppliesToSchemeEditor { get; set; }

        public static DependencyProperty NetworkCCGProperty = DependencyProperty.Register("NetworkCCG", typeof(NetworkCCG), typeof(BaseNetworkCCGFlowDocument), new PropertyMetadata((s, e) => ((BaseNetworkCCGFlowDocument)s).NetworkCCGPropertyChanged(e)));

        public NetworkCCG NetworkCCG
        {
            get { return (NetworkCCG)GetValue(NetworkCCGProperty); }
            set { SetValue(NetworkCCGProperty, value); }
        }

        protected virtual void NetworkCCGPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Clearing the group raises its change callback with a null new value, so subclass
        /// handlers detach from the group they were following.
        /// </summary>
        public override void Dispose()
        {
            NetworkCCG = null;
            base.Dispose();
        }

        /// <summary>
        /// Adds the shared title table to the section with one title row that spans both columns;
        /// rows beyond the table's two fixed header rows, left from an earlier build, are removed
        /// first.
        /// </summary>
        internal void AddReportHeaderTable(Section section)
        {
            Table table = (Table)TryFindResource("NetworkCCGBasedTabItem_reportTitleTable");
            if (table == null)
                return;

            section.Blocks.Add(table);
            TableRow tableRow = new TableRow();
            Paragraph titleParagraph = new Paragraph();
            titleParagraph.Style = (Style)FindResource("outputReportStyleParagraphSite_Title_Type");
            TableCell tableCell = new TableCell(titleParagraph);
            tableCell.ColumnSpan = 2;
            tableCell.BorderBrush = (Brush)FindResource("outputReportBrushTableHeaderLine");
            tableCell.BorderThickness = new Thickness(0.0, 0.5, 0.0, 0.0);
            tableRow.Cells.Add(tableCell);
            TableRowGroup tableRowGroup = table.RowGroups.First();
            int headerRowCount = 2;
            if (tableRowGroup.Rows.Count > headerRowCount)
                tableRowGroup.Rows.RemoveRange(headerRowCount, tableRowGroup.Rows.Count - headerRowCount);
            tableRowGroup.Rows.Add(tableRow);
            AddCCGDetails(titleParagraph);
        }

        /// <summary>
        /// Writes the group's ID and name into the paragraph, clearing it first.
        /// </summary>
        protected virtual void AddCCGDetails(Paragraph ccgDetailsParagraph)
        {
            ccgDetailsParagraph.Inlines.Clear();
            if (NetworkCCG == null)
                return;

            ccgDetailsParagraph.Inlines.Add(new Run(string.Format(TryFindResource("reportHeaderSiteNetworkCCG") as string, NetworkCCG.NetworkCCGID, NetworkCCG.Name)));
        }
    }
}
