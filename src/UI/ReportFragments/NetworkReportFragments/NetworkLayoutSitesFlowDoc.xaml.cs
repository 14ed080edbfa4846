/*
 * Builds a table in a WPF flow document that lists the sites of the current Network. When the
 * Network property changes to a non-null value, the table is rebuilt at once. The
 * Network_ChangesSubmitted handler rebuilds it through a new thread that hands the work straight
 * back to the application dispatcher, and shows a wait cursor while it runs. Each rebuild clears
 * siteIDRows and then adds a title row spanning all columns, a three-column header row, and one
 * row per site in SortedNetworkSites order. All instances share one static converter that picks
 * each site's icon.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.ReportFragments.NetworkReportFragments
{
    public partial class NetworkLayoutSitesFlowDoc
    {
        /// <summary>
        /// Created once in the static constructor and shared by every instance, since it only maps
        /// a site's type and subtype to an image.
        /// </summary>
        private static readonly SitetypeToImageSourceConverter siteImageConverter;

        static NetworkLayoutSitesFlowDoc()
        {
            siteImageConverter = new();
        }

        public NetworkLayoutSitesFlowDoc()
        {
            InitializeComponent();
        }

        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.NetworkPropertyChanged(args);

            // A null Network leaves any earlier rows in place instead of clearing them.
            if (Network != null)
            {
                CreateDocumentContent();
            }
        }

        private void Network_ChangesSubmitted(object sender, EventArgs e)
        {
            CreateDocumentContentInBackground();
        }

        private void CreateDocumentContentInBackground()
        {
            var thread = new Thread(() =>
            {
                // The new thread does no building itself. Invoke blocks it until the delegate has
                // run on the UI thread, which owns the table, the cursor and the resources, so the
                // rebuild always happens there at Render priority.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Render, new Action(() =>
                {
                    try
                    {
                        Mouse.OverrideCursor = Cursors.Wait;
                        CreateDocumentContent();
                    }
                    finally
                    {
                        // Resetting the cursor in finally keeps a failed build from leaving the
                        // wait cursor stuck on screen.
                        Mouse.OverrideCursor = null;
                    }
                }));
            })
            {
                Priority = ThreadPriority.Normal
            };
            thread.Start();
        }

        protected override void CreateDocumentContent()
        {
            PopulateLayoutDisplay();
        }

        private void PopulateLayoutDisplay()
        {
            // The background path reaches this without the null check done in
            // NetworkPropertyChanged, so the guard is repeated here.
            if (Network == null)
            {
                return;
            }

            // Clearing first stops repeated rebuilds from piling up duplicate rows.
            siteIDRows.Rows.Clear();

            //
            // Header row
            //
            var tableRow = new TableRow();
            // ColumnSpan 3 lets this title cell stretch across the three data columns defined by
            // the header row below.
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run((string)TryFindResource("stringSitesInNetwork")) { FontWeight = FontWeights.Bold }))
            {
                BorderThickness = new Thickness(0.5),
                BorderBrush = (Brush)TryFindResource("brushDialogGroupBoxBorder"),
                ColumnSpan = 3,
                Padding = new Thickness(5, 2, 2, 2)
            });
            siteIDRows.Rows.Add(tableRow);

            //
            // Header row
            //
            var tableHeaderRow = new TableRow();
            tableHeaderRow.Cells.Add(new TableCell(new Paragraph(new Run((string)TryFindResource("reportNetworkInputSiteID")) { FontWeight = FontWeights.Bold }))
            {
                BorderThickness = new Thickness(0.5),
                BorderBrush = (Brush)TryFindResource("brushDialogGroupBoxBorder"),
                Padding = new Thickness(5, 2, 2, 2)
            });
            tableHeaderRow.Cells.Add(new TableCell(new Paragraph(new Run((string)TryFindResource("reportNetworkInputCCGID")) { FontWeight = FontWeights.Bold }))
            {
                BorderThickness = new Thickness(0.5),
                BorderBrush = (Brush)TryFindResource("brushDialogGroupBoxBorder"),
                Padding = new Thickness(5, 2, 2, 2)
            });
            tableHeaderRow.Cells.Add(new TableCell(new Paragraph(new Run((string)TryFindResource("stringdataitem_site_name")) { FontWeight = FontWeights.Bold }))
            {
                BorderThickness = new Thickness(0.5),
                BorderBrush = (Brush)TryFindResource("brushDialogGroupBoxBorder"),
                Padding = new Thickness(5, 2, 2, 2)
            });
            siteIDRows.Rows.Add(tableHeaderRow);

            //
            // One row per site in network
            //
            using IEnumerator<AlroVex.SI.Data.NetworkSite> networkSitesSorted = Network.SortedNetworkSites.GetEnumerator();
            // Each site yields three cells in header order: the icon followed by the intersection
            // id, then the CCG id, then the name.
            while (networkSitesSorted.MoveNext())
            {
                AlroVex.SI.Data.NetworkSite networkSite = networkSitesSorted.Current;
                tableRow = new TableRow();

                var paragraph = new Paragraph();
                var image = new System.Windows.Controls.Image
                {
                    Width = 12,
                    Height = 12,
                    Stretch = System.Windows.Media.Stretch.Uniform
                };
                // The converter gets a two-element array, with the type first and the subtype
                // second. If its result is not an ImageSource, the image source stays null and no
                // icon is drawn.
                object[] values = { networkSite.Site.Sitetype, networkSite.Site.Sitesubtype };
                image.Source = siteImageConverter.Convert(values, typeof(System.Windows.Media.ImageSource), null, System.Globalization.CultureInfo.CurrentCulture) as System.Windows.Media.ImageSource;
                paragraph.Inlines.Add(image);
                // TextBottom aligns the id text with the bottom of the 12 by 12 icon beside it.
                paragraph.Inlines.Add(new Run(networkSite.Site.Intersectionid) { BaselineAlignment = BaselineAlignment.TextBottom });

                var paragraph2 = new Paragraph();
                // Adding a string to Inlines wraps it in a Run.
                paragraph2.Inlines.Add(networkSite.NetworkCCGID_forUI);

                tableRow.Cells.Add(new TableCell(paragraph)
                {
                    BorderThickness = new Thickness(0.5),
                    BorderBrush = (Brush)TryFindResource("brushDialogGroupBoxBorder"),
                    Padding = new Thickness(5, 2, 2, 2)
                });

                tableRow.Cells.Add(new TableCell(paragraph2)
                {
                    BorderThickness = new Thickness(0.5),
                    BorderBrush = (Brush)TryFindResource("brushDialogGroupBoxBorder"),
                    Padding = new Thickness(5, 2, 2, 2)
                });

                // An empty name is shown as "NA". A null name does not equal "", so it is passed
                // to the Run unchanged.
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run(networkSite.Site.Name == "" ? "NA" : networkSite.Site.Name)))
                {
                    BorderThickness = new Thickness(0.5),
                    BorderBrush = (Brush)TryFindResource("brushDialogGroupBoxBorder"),
                    Padding = new Thickness(5, 2, 2, 2)
                });
                siteIDRows.Rows.Add(tableRow);
            }
        }
    }
}
