/*
 * Builds a flow-document table of the sites used by network routes that are flagged for the
 * multi-route summary. When the Network property changes to a non-null value, the table is rebuilt
 * at once. CreateDocumentContentInBackground instead starts a thread that sends the rebuild back
 * to the UI dispatcher and shows a wait cursor while it runs. Each rebuild clears siteIDRows, then
 * adds a title row spanning all columns, a header row, and one row per distinct site ordered by
 * site position.
 */
using System;
using System.Linq;
using System.Printing;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.ReportFragments.NetworkRoutesReportFragments
{
    public partial class NetworkRoutesLayoutSitesFlowDoc : BaseNetworkFlowDocument
    {
        /// <summary>
        /// Shared by every instance; turns a site's type and subtype pair into the small icon drawn
        /// before each site ID.
        /// </summary>
        private static SitetypeToImageSourceConverter siteImageConverter = new SitetypeToImageSourceConverter();

        public NetworkRoutesLayoutSitesFlowDoc()
        {
            InitializeComponent();
        }

        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.NetworkPropertyChanged(args);

            // Returning here leaves the rows built for the previous network in the table, since
            // nothing is cleared.
            if (Network == null)
            {
                return;
            }

            CreateDocumentContent();
        }

        private void Network_ChangesSubmitted(object sender, EventArgs e)
        {
            CreateDocumentContentInBackground();
        }

        private void CreateDocumentContentInBackground()
        {
            // The thread does no work of its own: Invoke runs the rebuild on the UI dispatcher at
            // Render priority, because the document elements belong to that thread. Only the
            // caller returns without waiting; the thread stays blocked until the rebuild ends.
            Thread backgroundThread = new Thread(new ThreadStart(() =>
            {
                Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, new Action(() =>
                {
                    try
                    {
                        Mouse.OverrideCursor = Cursors.Wait;

                        CreateDocumentContent();
                    }
                    finally
                    {
                        // Reset in finally so an exception during the rebuild does not leave the
                        // wait cursor showing.
                        Mouse.OverrideCursor = null;
                    }
                }));
            }))
            {
                Priority = System.Threading.ThreadPriority.Normal
            };
            backgroundThread.Start();
        }

        /// <summary>
        /// Single rebuild entry, reached by both the property-change path and the background path.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            PopulateLayoutDisplay();
        }
        
        private void PopulateLayoutDisplay()
        {
            if (Network == null)
            {
                return;
            }

            var routes = Network.Routes.Where(r => r.IsIncludedInMultiRoutesSummary);
            // The query is lazy: routes are filtered and sorted only when the loop below first
            // calls MoveNext. The ordering by Position spans all included routes, and Distinct
            // applies across them, so a site in two routes is listed once.
            var sitesInRoutes = routes.SelectMany(r => r.SortedNwSites_Distinct).Distinct().OrderBy(s => s.Site.Position).GetEnumerator();

            #region ReportNetworkAppendixSiteIDs

            // Cleared first so that repeated rebuilds replace the rows instead of appending a
            // second copy.
            siteIDRows.Rows.Clear();

            var row = new TableRow();
            // ColumnSpan of 3 lets the title cover the three columns added in the header row
            // below: site ID, CCG ID and name.
            row.Cells.Add(new TableCell(new Paragraph(new Run((string)TryFindResource("stringSitesInNetworkRoutes")) { FontWeight = System.Windows.FontWeights.Bold }))
            {
                BorderThickness = new Thickness(0.5d),
                BorderBrush = (System.Windows.Media.Brush)TryFindResource("brushDialogGroupBoxBorder"),
                ColumnSpan = 3,
                Padding = new System.Windows.Thickness(5, 2, 2, 2)
            });
            siteIDRows.Rows.Add(row);

            row = new TableRow();
            // Header cells use the same border, brush and padding as the data cells, so the grid
            // lines line up.
            row.Cells.Add(new TableCell(new Paragraph(new Run((string)TryFindResource("reportNetworkInputSiteID")) { FontWeight = FontWeights.Bold }))
            {
                BorderThickness = new Thickness(0.5d),
                BorderBrush = (System.Windows.Media.Brush)TryFindResource("brushDialogGroupBoxBorder"),
                Padding = new System.Windows.Thickness(5, 2, 2, 2)
            });
            row.Cells.Add(new TableCell(new Paragraph(new Run((string)TryFindResource("reportNetworkInputCCGID")) { FontWeight = FontWeights.Bold }))
            {
                BorderThickness = new Thickness(0.5d),
                BorderBrush = (System.Windows.Media.Brush)TryFindResource("brushDialogGroupBoxBorder"),
                Padding = new System.Windows.Thickness(5, 2, 2, 2)
            });
            row.Cells.Add(new TableCell(new Paragraph(new Run((string)TryFindResource("stringdataitem_site_name")) { FontWeight = FontWeights.Bold }))
            {
                BorderThickness = new Thickness(0.5d),
                BorderBrush = (System.Windows.Media.Brush)TryFindResource("brushDialogGroupBoxBorder"),
                Padding = new System.Windows.Thickness(5, 2, 2, 2)
            });
            siteIDRows.Rows.Add(row);

            // The enumerator is driven by hand rather than by foreach, so the finally block below
            // must dispose it even if building a row throws.
            try
            {
                while (sitesInRoutes.MoveNext())
                {
                    var currSite = sitesInRoutes.Current;
                    var siteRow = new TableRow();

                    Paragraph siteId_para = new Paragraph();
                    {
                        var rect = new Image
                        {
                            Width = 12,
                            Height = 12,
                            Stretch = Stretch.Uniform
                        };

                        // The converter takes type and subtype as one value array. Its result is
                        // cast with as, so anything other than an ImageSource leaves the icon
                        // blank instead of throwing.
                        var args = new object[] { currSite.Site.Sitetype, currSite.Site.Sitesubtype };
                        rect.Source = siteImageConverter.Convert(args, typeof(ImageSource), null, System.Globalization.CultureInfo.CurrentCulture) as ImageSource;
                        siteId_para.Inlines.Add(rect);
                        siteId_para.Inlines.Add(new Run(currSite.Site.Intersectionid));
                    }

                    Paragraph NtwrkCCGID_para = new Paragraph();
                    {
                        // The CCG value is added to the paragraph as an inline as it stands,
                        // without being wrapped in a Run.
                        NtwrkCCGID_para.Inlines.Add(currSite.NetworkCCGID_forUI);                        
                    }

                    siteRow.Cells.Add(new TableCell(siteId_para) { BorderThickness = new Thickness(0.5d), BorderBrush = (System.Windows.Media.Brush)TryFindResource("brushDialogGroupBoxBorder"), Padding = new System.Windows.Thickness(5, 2, 2, 2) });
                    siteRow.Cells.Add(new TableCell(NtwrkCCGID_para) { BorderThickness = new Thickness(0.5d), BorderBrush = (System.Windows.Media.Brush)TryFindResource("brushDialogGroupBoxBorder"), Padding = new System.Windows.Thickness(5, 2, 2, 2) });
                    // Only an empty name is shown as NA; a null name is not equal to "" and is
                    // passed to the Run unchanged.
                    siteRow.Cells.Add(new TableCell(new Paragraph(new Run(currSite.Site.Name == "" ? "NA" : currSite.Site.Name))) { BorderThickness = new Thickness(0.5d), BorderBrush = (System.Windows.Media.Brush)TryFindResource("brushDialogGroupBoxBorder"), Padding = new System.Windows.Thickness(5, 2, 2, 2) });
                    siteIDRows.Rows.Add(siteRow);
                }
            }
            finally
            {
                sitesInRoutes.Dispose();
            }

            #endregion
        }
    }
}
