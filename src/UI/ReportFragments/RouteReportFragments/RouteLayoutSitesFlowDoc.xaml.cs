/*
 * Builds a three-column table listing the route's distinct sites inside a WPF flow document. The
 * table is rebuilt when the Route property changes to a non-null value or when the base class asks
 * for document content. PopulateReport clears the siteIDRows table and adds a title row and a
 * header row, using labels and the border brush looked up by resource key. It then adds one row
 * per site holding an icon with the intersection ID, the CCG ID and the site name.
 */
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Controls;


namespace AlroVex.SI.UI.ReportFragments.RouteReportFragments
{
	public partial class RouteLayoutSitesFlowDoc : BaseRouteFlowDocument
	{
		/// <summary>
		/// One static converter serves every instance, because it is called directly rather than
		/// through a binding.
		/// </summary>
		private static SitetypeToImageSourceConverter siteImageConverter = new SitetypeToImageSourceConverter();

		public RouteLayoutSitesFlowDoc()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The base handler runs first, and only a non-null route triggers a rebuild.
		/// </summary>
		protected override void RoutePropertyChanged(DependencyPropertyChangedEventArgs args)
		{
			base.RoutePropertyChanged(args);

			if (Route != null)
			{
				PopulateReport();
			}
		}

		protected override void CreateDocumentContent()
		{
			PopulateReport();
		}

		/// <summary>
		/// Dereferences Route without a check, so callers must ensure it is set.
		/// </summary>
		private void PopulateReport()
		{
			// Without a network the table is left untouched, including any rows from an earlier
			// build.
			if (Route.Network == null)
			{
				return;
			}

			// Clearing first stops repeated calls from stacking duplicate rows.
			siteIDRows.Rows.Clear();

			TableRow tableRowTitle = new TableRow();
			// ColumnSpan 3 stretches the title across the three columns below it.
			tableRowTitle.Cells.Add(new TableCell(new Paragraph(new Run((string)TryFindResource("stringSitesInRoute")) { FontWeight = FontWeights.Bold }))
			{
				BorderThickness = new Thickness(0.5),
				BorderBrush = (Brush)TryFindResource("brushDialogGroupBoxBorder"),
				ColumnSpan = 3,
				Padding = new Thickness(5, 2, 2, 2),
			});
			siteIDRows.Rows.Add(tableRowTitle);

			TableRow tableRowHeaders = new TableRow();
			tableRowHeaders.Cells.Add(new TableCell(new Paragraph(new Run((string)TryFindResource("reportNetworkInputSiteID")) { FontWeight = FontWeights.Bold }))
			{
				BorderThickness = new Thickness(0.5),
				BorderBrush = (Brush)TryFindResource("brushDialogGroupBoxBorder"),
				Padding = new Thickness(5, 2, 2, 2),
			});
			tableRowHeaders.Cells.Add(new TableCell(new Paragraph(new Run((string)TryFindResource("reportNetworkInputCCGID")) { FontWeight = FontWeights.Bold }))
			{
				BorderThickness = new Thickness(0.5),
				BorderBrush = (Brush)TryFindResource("brushDialogGroupBoxBorder"),
				Padding = new Thickness(5, 2, 2, 2),
			});
			tableRowHeaders.Cells.Add(new TableCell(new Paragraph(new Run((string)TryFindResource("stringdataitem_site_name")) { FontWeight = FontWeights.Bold }))
			{
				BorderThickness = new Thickness(0.5),
				BorderBrush = (Brush)TryFindResource("brushDialogGroupBoxBorder"),
				Padding = new Thickness(5, 2, 2, 2),
			});
			siteIDRows.Rows.Add(tableRowHeaders);

			foreach (var item in Route.SortedNwSites_Distinct)
			{
				TableRow tableRowDataItems = new TableRow();
				
				Paragraph intersectionNameParagraph = new();
                Paragraph ccgIDparagraph = new();


                Image siteImage = new Image()
                {
                    Width = 12,
                    Height = 12,
                    Stretch = Stretch.Fill,
                };

				// Supplies the values in multi-binding style, type first and then subtype.
				object[] imageBindingValues = new object[] { item.Site.Sitetype, item.Site.Sitesubtype };
				// With "as", the Source is null when the converter returns anything other than an
				// ImageSource, so the icon stays blank.
				siteImage.Source = siteImageConverter.Convert(imageBindingValues, typeof(ImageSource), null, System.Threading.Thread.CurrentThread.CurrentCulture) as ImageSource;

				intersectionNameParagraph.Inlines.Add(siteImage);
				intersectionNameParagraph.Inlines.Add(new Run(item.Site.Intersectionid));

				ccgIDparagraph.Inlines.Add(new Run(item.NetworkCCGID_forUI));


				siteIDRows.Rows.Add(tableRowDataItems);

				tableRowDataItems.Cells.Add(new TableCell(intersectionNameParagraph)
				{
					BorderThickness = new Thickness(0.5),
					BorderBrush = (Brush)TryFindResource("brushDialogGroupBoxBorder"),
					Padding = new Thickness(5, 2, 2, 2),
				});

				tableRowDataItems.Cells.Add(new TableCell(ccgIDparagraph)
				{
					BorderThickness = new Thickness(0.5),
					BorderBrush = (Brush)TryFindResource("brushDialogGroupBoxBorder"),
					Padding = new Thickness(5, 2, 2, 2),
				});

				// An empty name is shown as "NA", while a null name is not equal to "" and passes
				// through unchanged.
				tableRowDataItems.Cells.Add(new TableCell(new Paragraph(new Run((item.Site.Name == "" ? "NA" : item.Site.Name))))
				{
					BorderThickness = new Thickness(0.5),
					BorderBrush = (Brush)TryFindResource("brushDialogGroupBoxBorder"),
					Padding = new Thickness(5, 2, 2, 2),
				});
	
			}

		}

	}
}
