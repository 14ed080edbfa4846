/*
 * Builds a table listing the sites on a route, one row per network site, inside the siteIDRows row
 * group. PopulateReport does all the building. It runs when the base class asks for document
 * content, and again whenever the assign scheme changes while both Route and AssignScheme are set.
 * Each run clears the row group, then adds a spanning header row, a column-title row and the site
 * rows, so a rebuild replaces the table instead of adding to it.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace AlroVex.SI.UI.ReportFragments.AssignRouteReportFragments
{
    public partial class AssignRouteLayoutSitesFlowDoc : BaseRouteFlowDocument
    {
        #region Private data

        /// <summary>
        /// Static, so a single converter instance serves every document of this type.
        /// PopulateReport only reads it through Convert.
        /// </summary>
        private static SitetypeToImageSourceConverter siteImageConverter = new SitetypeToImageSourceConverter();

        #endregion Private data

        #region Constructors

        public AssignRouteLayoutSitesFlowDoc()
        {
            InitializeComponent();
        }

        #endregion Constructors

        #region Public methods

        /// <summary>
        /// Handles the Changed event of the AssignScheme control (i.e. if the input Assign Scheme is changed).
        /// </summary>
        /// <param name="args">Args.</param>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.AssignSchemePropertyChanged(args);
            // A rebuild needs both a route and a scheme. If either is missing, the existing rows
            // stay as they are.
            if (Route != null && AssignScheme != null)
            {
                PopulateReport();
            }
        }

        /// <summary>
        /// Creates the content of the document.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            PopulateReport();
        }

        /// <summary>
        /// Populate the report
        /// </summary>
        private void PopulateReport()
        {
            // With no network there is nothing to list, so the table is left untouched, including
            // any rows from an earlier run.
            if (Route.Network == null)
            {
                return;
            }

            // Clearing first stops the table from gaining a duplicate set of rows each time the
            // scheme changes.
            siteIDRows.Rows.Clear();
            TableRow headerRow = new TableRow();
            // The header cell spans three columns to match the three cells of the title row and of
            // each site row. Its text and border brush are looked up as resources when the report
            // is built.
            headerRow.Cells.Add(new TableCell(new Paragraph(new Run((string)TryFindResource("stringSitesInRoute")) { FontWeight = FontWeights.Bold })) { BorderThickness = new Thickness(0.5), BorderBrush = (Brush)TryFindResource("brushDialogGroupBoxBorder"), ColumnSpan = 3, Padding = new Thickness(5, 2, 2, 2) });
            siteIDRows.Rows.Add(headerRow);
            TableRow titleRow = new TableRow();
            titleRow.Cells.Add(new TableCell(new Paragraph(new Run((string)TryFindResource("reportNetworkInputSiteID")) { FontWeight = FontWeights.Bold })) { BorderThickness = new Thickness(0.5), BorderBrush = (Brush)TryFindResource("brushDialogGroupBoxBorder"), Padding = new Thickness(5, 2, 2, 2) });
            titleRow.Cells.Add(new TableCell(new Paragraph(new Run((string)TryFindResource("reportNetworkInputCCGID")) { FontWeight = FontWeights.Bold })) { BorderThickness = new Thickness(0.5), BorderBrush = (Brush)TryFindResource("brushDialogGroupBoxBorder"), Padding = new Thickness(5, 2, 2, 2) });
            titleRow.Cells.Add(new TableCell(new Paragraph(new Run((string)TryFindResource("stringdataitem_site_name")) { FontWeight = FontWeights.Bold })) { BorderThickness = new Thickness(0.5), BorderBrush = (Brush)TryFindResource("brushDialogGroupBoxBorder"), Padding = new Thickness(5, 2, 2, 2) });
            siteIDRows.Rows.Add(titleRow);

            // Rows follow the order of SortedNwSites_Distinct. If that collection is empty, only
            // the header and title rows appear.
            foreach (NetworkSite current in Route.SortedNwSites_Distinct)
            {
                TableRow nwSiteRow = new TableRow();
                Paragraph siteParagraph = new Paragraph();
                Paragraph ccgParagraph = new Paragraph();
                Image siteIcon = new Image
                {
                    Width = 12.0,
                    Height = 12.0,
                    Stretch = Stretch.Uniform,
                };
                // Type and subtype are passed together, in this order, as the values array of a
                // multi-value conversion.
                object[] parameters = new object[2] { current.Site.Sitetype, current.Site.Sitesubtype };
                // The as cast leaves Source null when the result is not an ImageSource. The icon
                // then still takes its 12 by 12 space but shows nothing.
                siteIcon.Source = siteImageConverter.Convert(parameters, typeof(ImageSource), null, System.Globalization.CultureInfo.CurrentCulture) as ImageSource;
                siteParagraph.Inlines.Add(siteIcon);
                // The icon and the intersection id share one paragraph, so they render side by
                // side in the first column.
                siteParagraph.Inlines.Add(new Run(current.Site.Intersectionid));
                ccgParagraph.Inlines.Add(current.NetworkCCGID_forUI);
                nwSiteRow.Cells.Add(new TableCell(siteParagraph) { BorderThickness = new Thickness(0.5), BorderBrush = (Brush)TryFindResource("brushDialogGroupBoxBorder"), Padding = new Thickness(5, 2, 2, 2) });
                nwSiteRow.Cells.Add(new TableCell(ccgParagraph) { BorderThickness = new Thickness(0.5), BorderBrush = (Brush)TryFindResource("brushDialogGroupBoxBorder"), Padding = new Thickness(5, 2, 2, 2) });
                // An empty site name is shown as "NA", so the name column is not left blank for
                // that site.
                nwSiteRow.Cells.Add(new TableCell(new Paragraph(new Run(current.Site.Name == "" ? "NA" : current.Site.Name))) { BorderThickness = new Thickness(0.5), BorderBrush = (Brush)TryFindResource("brushDialogGroupBoxBorder"), Padding = new Thickness(5, 2, 2, 2) });
                siteIDRows.Rows.Add(nwSiteRow);
            }
        }

        #endregion Public methods
    }
}
