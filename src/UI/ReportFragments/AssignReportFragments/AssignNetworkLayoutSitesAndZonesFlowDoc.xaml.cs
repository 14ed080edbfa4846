/*
 * Builds a report table listing the zones of the assign scheme's volume bin: a bold header row
 * spanning two columns, a subheading row, then one row per zone with an icon and the zone ID in
 * the first cell and the zone name in the second. Content is rebuilt when the AssignScheme
 * property changes to a non-null value, or when the network change-submitted event fires. That
 * second path hands the rebuild to the application dispatcher at Render priority and shows a wait
 * cursor while it runs. Each rebuild clears the site and zone row groups first, so repeated calls
 * replace the rows rather than append them.
 */
using AlroVex.SI.UI.Classes;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media.Effects;
using System.Linq;

namespace AlroVex.SI.UI.ReportFragments.AssignReportFragments
{
    /// <summary>
    /// Interaction logic for AssignNetworkLayoutSitesAndZonesFlowDoc.xaml
    /// </summary>
    public partial class AssignNetworkLayoutSitesAndZonesFlowDoc : Controls.BaseAssignFlowDocument, IComponentConnector
    {
        private static SitetypeToImageSourceConverter siteImageConverter = new();

        public AssignNetworkLayoutSitesAndZonesFlowDoc()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs the base handling first, then rebuilds only for a non-null scheme, so setting the
        /// scheme to null leaves the previous rows in place.
        /// </summary>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.AssignSchemePropertyChanged(args);
            if (AssignScheme != null)
            {
                CreateDocumentContent();
            }
        }

        /// <summary>
        /// Goes through the dispatcher path rather than calling CreateDocumentContent directly, so
        /// the wait cursor is shown during the rebuild.
        /// </summary>
        private void Network_ChangesSubmitted(object sender, System.EventArgs e)
        {
            CreateDocumentContentInBackground();
        }

        private void CreateDocumentContentInBackground()
        {
            new Thread(() =>
            {
                // The worker thread only posts the work: Invoke blocks that thread until the UI
                // thread has run the delegate, so the document elements are created and changed on
                // the UI thread.
                Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, new System.Action(() =>
                {
                    try
                    {
                        Mouse.OverrideCursor = Cursors.Wait;
                        CreateDocumentContent();
                    }
                    finally
                    {
                        // Sits in finally so the default cursor comes back even when building the
                        // content throws; otherwise the wait cursor would stay.
                        Mouse.OverrideCursor = null;
                    }
                }));
            }) { Priority = System.Threading.ThreadPriority.Normal }.Start();
        }

        /// <summary>
        /// Called through the base class as its content-building step; here it only fills the zone
        /// layout.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            PopulateLayoutDisplay();
        }

        private void PopulateLayoutDisplay()
        {
            if (AssignScheme != null)
            {
                // Clearing both row groups before adding anything is what lets each rebuild
                // replace the earlier rows instead of duplicating them.
                siteIDRows.Rows.Clear();
                zoneIDRows.Rows.Clear();

                // Add zones table header
                TableRow zoneTableHeaderRow = new TableRow();
                // ColumnSpan 2 makes the title cell cover both the ID and name columns defined by
                // the subheading row below.
                zoneTableHeaderRow.Cells.Add(new TableCell(new Paragraph(new Run((string)TryFindResource("stringZonesInAssignNetwork")) { FontWeight = FontWeights.Bold }))
                {
                    BorderThickness = new System.Windows.Thickness(0.5),
                    BorderBrush = (System.Windows.Media.Brush)TryFindResource("brushDialogGroupBoxBorder"),
                    ColumnSpan = 2,
                    Padding = new System.Windows.Thickness(5.0, 2, 2, 2)
                });
                this.zoneIDRows.Rows.Add(zoneTableHeaderRow);

                // Add subheadings
                TableRow zoneTableSubheadingsRow = new TableRow();
                zoneTableSubheadingsRow.Cells.Add(new TableCell(new Paragraph(new Run((string)TryFindResource("reportAssignNetworkInputZoneID")) { FontWeight = FontWeights.Bold }))
                {
                    BorderThickness = new System.Windows.Thickness(0.5),
                    BorderBrush = (System.Windows.Media.Brush)TryFindResource("brushDialogGroupBoxBorder"),
                    Padding = new System.Windows.Thickness(5.0, 2, 2, 2)
                });
                zoneTableSubheadingsRow.Cells.Add(new TableCell(new Paragraph(new Run((string)TryFindResource("stringdataitem_zone_name")) { FontWeight = FontWeights.Bold }))
                {
                    BorderThickness = new System.Windows.Thickness(0.5),
                    BorderBrush = (System.Windows.Media.Brush)TryFindResource("brushDialogGroupBoxBorder"),
                    Padding = new System.Windows.Thickness(5.0, 2, 2, 2)
                });
                this.zoneIDRows.Rows.Add(zoneTableSubheadingsRow);


                //Add zones from VolumeBins
                foreach (var zone in AssignScheme.VolumeBin.Zones)
                {
                    TableRow row = new TableRow();
                    var zoneCell = new Paragraph();
                    Paragraph zoneTypeCell = new Paragraph();
                    Image zoneImage = new Image
                    {
                        Width = 12,
                        Height = 12,
                        Stretch = System.Windows.Media.Stretch.Uniform,
                    };

                    zoneImage.Source = AlroVex.GUIResources.Classes.SvgHelper.GetAssignZoneIcon();
                    zoneCell.Inlines.Add(zoneImage);
                    // The icon and the ID share one paragraph, so a zone with ID 7 shows the 12×12
                    // icon followed by "7" in the first cell.
                    zoneCell.Inlines.Add(new Run($"{zone.ID}"));
                    zoneTypeCell.Inlines.Add(zone.Type.ToString());

                    row.Cells.Add(new TableCell(zoneCell)
                    {
                        BorderThickness = new System.Windows.Thickness(0.5),
                        BorderBrush = (System.Windows.Media.Brush)TryFindResource("brushDialogGroupBoxBorder"),
                        Padding = new System.Windows.Thickness(5.0, 2, 2, 2)
                    });
                    // A zone whose name is the empty string is shown as "NA", so the name cell
                    // never renders blank for it.
                    row.Cells.Add(new TableCell(new Paragraph(new Run(zone.Name == "" ? "NA" : zone.Name)))
                    {
                        BorderThickness = new System.Windows.Thickness(0.5),
                        BorderBrush = (System.Windows.Media.Brush)TryFindResource("brushDialogGroupBoxBorder"),
                        Padding = new System.Windows.Thickness(5.0, 2, 2, 2)
                    });
                    this.zoneIDRows.Rows.Add(row);
                }
            }
        }
    }
}
