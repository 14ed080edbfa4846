/*
 * Builds a flow-document report of trip matrix volumes for the current AssignScheme, and rebuilds
 * it each time the scheme changes. CreateDocumentContent fills or clears the assign table and the
 * fixed table according to ShowAssignTrips and ShowFixedTrips. populateTripMatrixTable lays out
 * one of three shapes chosen by TripMatrixType: a full origin-by-destination grid for each class,
 * or long lists grouped by origin or by destination with one column per class. Volumes come from
 * the first sorted volume set of the selected demand scenario. Assign tables sum Volume and fixed
 * tables sum RouteVolume. GetTruncatedID shortens zone IDs so the full-matrix headers fit narrow
 * columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.ReportFragments.AssignReportFragments
{
	/// <summary>
	/// Flow Document for the Trip Matrix report.
	/// </summary>
	public partial class AssignTripMatrixFlowDoc : BaseAssignFlowDocument
	{
		private static SitetypeToImageSourceConverter siteImageConverter = new SitetypeToImageSourceConverter();
		
		#region constructor

		public AssignTripMatrixFlowDoc()
		{
			InitializeComponent();
		}

		#endregion

		#region dependency properties

		/// <summary>
		/// Single class reported when MCClassesForColumnMatrix is null; populateTripMatrixTable
		/// wraps it in a one-item list.
		/// </summary>
		public int MCClass
		{
			get { return (int)GetValue(MCClassProperty); }
			set { SetValue(MCClassProperty, value); }
		}
		public static DependencyProperty MCClassProperty =
			DependencyProperty.Register("MCClass", typeof(int), typeof(AssignTripMatrixFlowDoc), null);

		public bool ShowAssignTrips
		{
			get { return (bool)GetValue(ShowAssignTripsProperty); }
			set { SetValue(ShowAssignTripsProperty, value); }
		}
		public static DependencyProperty ShowAssignTripsProperty =
			DependencyProperty.Register("ShowAssignTrips", typeof(bool), typeof(AssignTripMatrixFlowDoc), null);
		
		public bool ShowFixedTrips
		{
			get { return (bool)GetValue(ShowFixedTripsProperty); }
			set { SetValue(ShowFixedTripsProperty, value); }
		}
		public static DependencyProperty ShowFixedTripsProperty = DependencyProperty.Register("ShowFixedTrips", typeof(bool), typeof(AssignTripMatrixFlowDoc), null);

		/// <summary>
		/// Chooses the table layout; any value other than FullMatrix, ColumnMatrix or RowMatrix
		/// leaves both tables with an empty row group.
		/// </summary>
		public enumSITripMatrixDialogTypes TripMatrixType
		{
			get { return (enumSITripMatrixDialogTypes)GetValue(TripMatrixTypeProperty); }
			set { SetValue(TripMatrixTypeProperty, value); }
		}
		public static DependencyProperty TripMatrixTypeProperty = DependencyProperty.Register("TripMatrixType", typeof(enumSITripMatrixDialogTypes), typeof(AssignTripMatrixFlowDoc), null);

		/// <summary>
		/// When set, these classes replace MCClass in every layout, not only the column matrix;
		/// each class gets its own block or column.
		/// </summary>
		public IEnumerable<int> MCClassesForColumnMatrix
		{
			get { return (IEnumerable<int>)GetValue(MCClassesForColumnMatrixProperty); }
			set { SetValue(MCClassesForColumnMatrixProperty, value); }
		}
		public static DependencyProperty MCClassesForColumnMatrixProperty = DependencyProperty.Register("MCClassesForColumnMatrixProperty", typeof(IEnumerable<int>), typeof(AssignTripMatrixFlowDoc), null);

		#endregion

		#region update functions

		/// <summary>
		/// Callback for when the AssignScheme has changed
		/// </summary>
		protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
		{
			// The base handler runs first, so any state it sets up is ready before the tables are
			// rebuilt.
			base.AssignSchemePropertyChanged(args);

			// With a null scheme nothing is rebuilt, and the tables keep whatever content they
			// already had.
			if (AssignScheme != null)
				CreateDocumentContent();
		}

		/// <summary>
		/// The worker thread only hands the build back to the UI thread with a blocking Invoke at
		/// Render priority, so CreateDocumentContent still runs on the dispatcher. The finally
		/// block resets the wait cursor even when the build throws.
		/// </summary>
		private void CreateDocumentContentInBackground()
		{
			// Queue content creation from a separate thread because it can take a while to update for a big model
			new System.Threading.Thread(() =>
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
						Mouse.OverrideCursor = null;
					}
				}));
			})
			{ Priority = System.Threading.ThreadPriority.Normal }.Start();
		}

		protected override void CreateDocumentContent()
		{
			if (ShowAssignTrips)
			{
				populateTripMatrixTable(TripMatrixType, true);
			}
			else
			{
				// The assign section is emptied and the fixed paragraph's margin is zeroed, so the
				// fixed section starts without the gap left by the hidden assign section.
				paraTripMatrixAssign.Inlines.Clear();
				tableTripMatrixAssign.RowGroups.Clear();

				paraTripMatrixFixed.Margin = new Thickness(0);
			}

			if (ShowFixedTrips)
			{
				populateTripMatrixTable(TripMatrixType, false);
			}
			else
			{
				paraTripMatrixFixed.Inlines.Clear();
				tableTripMatrixFixed.RowGroups.Clear();
			}
		}
		
		/// <summary>
		/// Returns a colored cell for trip totals in the Trip Matrix report
		/// </summary>
		protected TableCell createSpecialValueCell(string text)
		{
			// Builds a centered text cell; if the brush resource is not found, the 'as' cast gives
			// null and the paragraph gets no explicit foreground.
			Paragraph p = new Paragraph(new Run(text));
			p.TextAlignment = TextAlignment.Center;
			p.Foreground = TryFindResource("outputReportBrushSuperscriptFootNoteForeground") as Brush;

			return createCell(p);
		}

		/// <summary>
		/// Returns a cell for the Trip Matrix report
		/// </summary>
		protected TableCell createCell(Paragraph parag)
		{
			// Every report cell gets a half-unit border in the dialog group-box brush, so adjacent
			// cells form a grid.
			TableCell cell = new TableCell()
			{
				BorderThickness = new Thickness(0.5),
				BorderBrush = TryFindResource("brushDialogGroupBoxBorder") as Brush
			};

			cell.Blocks.Add(parag);

			return cell;
		}
		
		private void populateTripMatrixTable(enumSITripMatrixDialogTypes tripMatrixType, bool showAssignTrips)
		{
			// The same routine builds both tables; the flag picks the target table and whether
			// Volume or RouteVolume is summed.
			Table table = showAssignTrips ? tableTripMatrixAssign : tableTripMatrixFixed;
			// Rows and columns are cleared first, so calling this again replaces the content
			// instead of appending to it.
			table.RowGroups.Clear();
			table.Columns.Clear();
			TableRowGroup rows = new TableRowGroup();

			Classes.MCClassAndSitesToNameConverter converter = new Classes.MCClassAndSitesToNameConverter();
			// Shared converter arguments: slot 0 always holds the network sites, and slot 1 is
			// overwritten with the class before each conversion.
			object[] parameter = new object[2];

			IEnumerable<NetworkSite> networkSites = AssignScheme.Network.SortedNetworkSites;

			IEnumerable<int> MCClasses = MCClassesForColumnMatrix ?? new List<int>() { MCClass };

			parameter[0] = networkSites;

			// Re-queried on every call. It flattens the current-version records of every OD pair
			// in the first volume set's trip matrix, then keeps only the requested class.
			IEnumerable<AssignTripMatrixZoneODMC> getMatrixZoneODMCs(int mc)
			{
				IEnumerable<AssignTripMatrixZoneODMC> MatricesODMC = AssignScheme.SelectedSchemeDemandScenario.SortedSchemeVolumeSets.FirstOrDefault().VolumeSet.TripMatrix.MatrixZoneODs.SelectMany(m => m.CurrentVersionMatrixZoneODMCs);

				// Class 0 takes all classes
				if (mc != 0)
				{
					MatricesODMC = MatricesODMC.Where(z => z.MCClass == mc);
				}

				return MatricesODMC;
			}

			// Classes up to 6 take their name from the mc_name_N resource, for example mc 3 gives
			// the mc_name_3 text plus " (veh)". Higher classes are named by the converter from the
			// network sites. A missing resource leaves just " (veh)".
			string getMCClassHeaderText(int mc)
			{
				if (mc <= 6)
				{
					return TryFindResource($"mc_name_{mc.ToString()}")?.ToString() + " (veh)";
				}

				parameter[1] = mc;

				return (string)converter.Convert(parameter, typeof(string), false, System.Globalization.CultureInfo.CurrentCulture) + " (veh)";
			}

			switch (tripMatrixType)
			{
				case enumSITripMatrixDialogTypes.FullMatrix:
				{
					foreach (int mc in MCClasses)
					{
						Thickness margins = new Thickness(0);

						// One label column, one column per zone and one generation column; for
						// example 5 zones give 7 columns.
						int ZoneCol = AssignScheme.SchemeZones.Count + 2;

						TableRow subTotal = new TableRow();

						// Unlike the other layouts, this title uses only the mc_name_N resource,
						// even for classes above 6.
						TableCell subTotalCell = createDividerCell(TryFindResource($"mc_name_{mc.ToString()}")?.ToString() + " (veh)", ZoneCol);

						subTotalCell.FontWeight = FontWeights.Bold;

						subTotal.Cells.Add(subTotalCell);

						rows.Rows.Add(subTotal);

						GridLength colWidthFirst = new GridLength(150);
						GridLength colWidthValue = new GridLength(60);

						// Columns are redefined for every class, but each class defines the same
						// set, so the shared table ends up with one consistent layout.
						table.Columns.Clear();
						table.Columns.Add(new TableColumn() { Width = colWidthFirst });

						for (int i = 0; i < ZoneCol - 2; i++)
						{
							table.Columns.Add(new TableColumn() { Width = colWidthValue });
						}

						table.Columns.Add(new TableColumn() { Width = colWidthFirst });

						// Only ever raises MinPageWidth; for 5 zones the width is 300 + 60 × 5 +
						// 50 = 650.
						MinPageWidth = Math.Max(MinPageWidth, 300 + 60 * (ZoneCol - 2) + 50);

						// Header rows
						TableRow header = new TableRow();

						header.Cells.Add(createRowHeaderCell(TryFindResource("reportAssignNetworkTripMatrixOriginDestinationText") as string, margins, TextAlignment.Center, FontWeights.Bold));

						foreach (AssignSchemeZone zoneSource in AssignScheme.SortedSchemeZones)
						{
							// IDs are shortened so each header fits its 60-unit value column.
							header.Cells.Add(createRowHeaderCell(GetTruncatedID(zoneSource.Zone.ID), margins, TextAlignment.Center, FontWeights.Bold));
						}

						header.Cells.Add(createRowHeaderCell(TryFindResource("reportAssignNetworkTripMatrixGenerationText") as string, margins, TextAlignment.Center, FontWeights.Bold));

						rows.Rows.Add(header);

						IEnumerable<AssignTripMatrixZoneODMC> MatricesODMC = new List<AssignTripMatrixZoneODMC>();

						foreach (AssignSchemeZone zoneOrigin in AssignScheme.SortedSchemeZones)
						{
							TableRow row = new TableRow();

							row.Cells.Add(createBorderedValueCell(zoneOrigin.Zone.ID, FontWeights.Bold));

							MatricesODMC = getMatrixZoneODMCs(mc);

							foreach (AssignSchemeZone zone2 in AssignScheme.SortedSchemeZones)
							{
								// Sums every record for this origin and destination pair; a pair
								// with no records shows 0.
								double totaltrip = MatricesODMC.Where(z => z.MatrixZoneOD.OriginZone == zoneOrigin.Zone && z.MatrixZoneOD.DestinationZone == zone2.Zone).Sum(m => showAssignTrips ? m.Volume : m.RouteVolume);

								row.Cells.Add(createBorderedValueCell(totaltrip.ToString()));
							}

							// Generation sums every record leaving this origin, so destinations
							// outside SortedSchemeZones also count toward it.
							double totalGeneration = MatricesODMC.Where(z => z.MatrixZoneOD.OriginZone == zoneOrigin.Zone).Sum(m => showAssignTrips ? m.Volume : m.RouteVolume);

							row.Cells.Add(createBorderedValueCell(totalGeneration.ToString()));

							rows.Rows.Add(row);
						}

						// The attraction row reuses MatricesODMC from the last origin row; that is
						// the same class query, or an empty list when there are no zones, which
						// gives zeros.
						TableRow attractions = new TableRow();
						double totalAttraction = 0;

						attractions.Cells.Add(createBorderedValueCell(TryFindResource("reportAssignNetworkTripMatrixAttractionText") as string));

						foreach (AssignSchemeZone zone in AssignScheme.SortedSchemeZones)
						{
							double totalTripAttraction = MatricesODMC.Where(z => z.MatrixZoneOD.DestinationZone == zone.Zone).Sum(m => showAssignTrips ? m.Volume : m.RouteVolume);

							// Column totals use F0 and show no decimals, unlike the body cells,
							// which use the default format.
							attractions.Cells.Add(createBorderedValueCell(totalTripAttraction.ToString("F0")));

							totalAttraction += totalTripAttraction;
						}

						// The grand total is the sum of the column attractions shown, not a
						// separate query.
						attractions.Cells.Add(createBorderedValueCell(totalAttraction.ToString("F0")));

						rows.Rows.Add(attractions);
					}

					break;
				}
				case enumSITripMatrixDialogTypes.ColumnMatrix:
				{
					Thickness margins = new Thickness(5, 0, 0, 0);

					// Three columns plus one per class, while each row fills only two plus one per
					// class; for example 2 classes give 5 columns and 4 cells.
					int columnCount = 3 + MCClasses.Count();
					GridLength colWidth = new GridLength(150);

					for (int i = 0; i < columnCount; i++)
					{
						table.Columns.Add(new TableColumn() { Width = colWidth });
					}

					// Header
					TableRow header = new TableRow();

					header.Cells.Add(createRowHeaderCell(TryFindResource("reportAssignNetworkTripMatrixOriginZoneText") as string, margins));
					header.Cells.Add(createRowHeaderCell(TryFindResource("reportAssignNetworkTripMatrixDestinationZoneText") as string, margins));

					foreach (int mc in MCClasses)
					{
						header.Cells.Add(createRowHeaderCell(getMCClassHeaderText(mc), margins));
					}

					rows.Rows.Add(header);

					// Desire Lines
					foreach (AssignZone zoneOrigin in AssignScheme.SortedSchemeZones.Select(a => a.Zone).Where(z => z.CanGenerateDesireLines))
					{	
						// Only zones that can generate are crossed with zones that can attract, so
						// each listed pair gets one row.
						foreach (AssignZone zoneDest in AssignScheme.SortedSchemeZones.Select(a => a.Zone).Where(z => z.CanAttractDesireLines))
						{
							int i = 1;

							TableRow rowVolume = new TableRow();

							foreach (int mc in MCClasses)
							{
								// The flag writes the two zone ID cells only once, before the
								// first class value. With an empty class list, the row has no
								// cells.
								if (i == 1)
								{
									rowVolume.Cells.Add(createBorderedValueCell(zoneOrigin.ID, TextAlignment.Left));
									rowVolume.Cells.Add(createBorderedValueCell(zoneDest.ID, TextAlignment.Left));

									i++;
								} 

								double volume = getMatrixZoneODMCs(mc).Where(e => e.MatrixZoneOD.OriginZone == zoneOrigin && e.MatrixZoneOD.DestinationZone == zoneDest).Sum(m => showAssignTrips ? m.Volume : m.RouteVolume);

								rowVolume.Cells.Add(createBorderedValueCell(volume.ToString(), TextAlignment.Left));
							}

							rows.Rows.Add(rowVolume);
						}

						// Out of total
						TableCell cellTotalGenerated = createBorderedValueCell(string.Format(TryFindResource("reportAssignNetworkTripMatrixTotalGeneratedText") as string, zoneOrigin.ID), TextAlignment.Left);

						// Spanning two columns puts the label under the origin and destination
						// headers, so the class totals line up under their class headers.
						cellTotalGenerated.ColumnSpan = 2;

						TableRow totalGenerated = new TableRow();

						totalGenerated.Cells.Add(cellTotalGenerated);

						foreach (int mc in MCClasses)
						{
							// Counts every record from this origin, including those going to zones
							// that cannot attract.
							double totalGen = getMatrixZoneODMCs(mc).Where(e => e.MatrixZoneOD.OriginZone == zoneOrigin).Sum(m => showAssignTrips ? m.Volume : m.RouteVolume);

							totalGenerated.Cells.Add(createBorderedValueCell(totalGen.ToString(), TextAlignment.Left));
						}

						rows.Rows.Add(totalGenerated);
					}

					TableCell cell = createBorderedValueCell(TryFindResource("reportAssignNetworkTripMatrixTotalTripsText") as string, TextAlignment.Left);

					cell.ColumnSpan = 2;

					TableRow row = new TableRow();

					row.Cells.Add(cell);

					foreach (int mc in MCClasses)
					{
						// The grand total covers every record of the class, not just the pairs
						// listed above.
						double total = getMatrixZoneODMCs(mc).Sum(m => showAssignTrips ? m.Volume : m.RouteVolume);

						row.Cells.Add(createBorderedValueCell(total.ToString(), TextAlignment.Left));
					}

					rows.Rows.Add(row);

					break;
				}
				// Mirrors the column layout, but groups rows by destination and ends each group
				// with that zone's attracted total.
				case enumSITripMatrixDialogTypes.RowMatrix:
				{
					Thickness margins = new Thickness(5, 0, 0, 0);

					int columnCount = 3 + MCClasses.Count();
					GridLength colWidth = new GridLength(150);

					for (int i = 0; i < columnCount; i++)
					{
						table.Columns.Add(new TableColumn() { Width = colWidth });
					}

					// Header
					TableRow header = new TableRow();

					// The header order is swapped to match the destination-first rows.
					header.Cells.Add(createRowHeaderCell(TryFindResource("reportAssignNetworkTripMatrixDestinationZoneText") as string, margins));
					header.Cells.Add(createRowHeaderCell(TryFindResource("reportAssignNetworkTripMatrixOriginZoneText") as string, margins));

					foreach (int mc in MCClasses)
					{
						header.Cells.Add(createRowHeaderCell(getMCClassHeaderText(mc), margins));
					}

					rows.Rows.Add(header);

					// Desire Lines
					foreach (AssignZone zoneDest in AssignScheme.SortedSchemeZones.Select(a => a.Zone).Where(z => z.CanAttractDesireLines))
					{
						// Into each zone
						foreach (AssignZone zoneOrigin in AssignScheme.SortedSchemeZones.Select(a => a.Zone).Where(z => z.CanGenerateDesireLines))
						{
							int i = 1;

							TableRow volumeTripToZone = new TableRow();

							foreach (int mc in MCClasses)
							{
								if (i == 1)
								{
									volumeTripToZone.Cells.Add(createBorderedValueCell(zoneDest.ID, TextAlignment.Left));
									volumeTripToZone.Cells.Add(createBorderedValueCell(zoneOrigin.ID, TextAlignment.Left));

									i++;
								} 

								double volumetripToZone = getMatrixZoneODMCs(mc).Where(e => e.MatrixZoneOD.OriginZone == zoneOrigin && e.MatrixZoneOD.DestinationZone == zoneDest).Sum(m => showAssignTrips ? m.Volume : m.RouteVolume);

								volumeTripToZone.Cells.Add(createBorderedValueCell(volumetripToZone.ToString(), TextAlignment.Left));
							}

							rows.Rows.Add(volumeTripToZone);
						}

						TableCell cellTotalAttracted = createBorderedValueCell(string.Format(TryFindResource("reportAssignNetworkTripMatrixTotalAttractedText") as string, zoneDest.ID), TextAlignment.Left);

						cellTotalAttracted.ColumnSpan = 2;

						TableRow totalAttracted = new TableRow();

						totalAttracted.Cells.Add(cellTotalAttracted);

						foreach (int mc in MCClasses)
						{
							// Counts every record into this destination, whatever its origin.
							double totalAttr = getMatrixZoneODMCs(mc).Where(e => e.MatrixZoneOD.DestinationZone == zoneDest).Sum(m => showAssignTrips ? m.Volume : m.RouteVolume);

							totalAttracted.Cells.Add(createBorderedValueCell(totalAttr.ToString(), TextAlignment.Left));
						}

						rows.Rows.Add(totalAttracted);
					}

					TableCell cellLast = createBorderedValueCell(TryFindResource("reportAssignNetworkTripMatrixTotalTripsText") as string, TextAlignment.Left);

					cellLast.ColumnSpan = 2;

					TableRow rowLast = new TableRow();

					rowLast.Cells.Add(cellLast);

					foreach (int mc in MCClasses)
					{
						double total = getMatrixZoneODMCs(mc).Sum(m => showAssignTrips ? m.Volume : m.RouteVolume);

						rowLast.Cells.Add(createBorderedValueCell(total.ToString(), TextAlignment.Left));
					}

					rows.Rows.Add(rowLast);

					break;
				}
				default:
					break;
			}

			// Rows are built in a single group, and the group is attached only after every row is
			// complete.
			table.RowGroups.Add(rows);
		}

		public string GetTruncatedID(string ID)
		{
			// Measures the ID in bold, using a default TextBlock's font settings. An ID narrower
			// than 60 is returned unchanged.
			const int MaxAllowedWidth = 60;

			System.Windows.Controls.TextBlock tb = new System.Windows.Controls.TextBlock();

			string shortenedString = ID, reference = ID;

			tb.FontWeight = FontWeights.Bold;

			FormattedText formattedText = new FormattedText(ID, System.Globalization.CultureInfo.CurrentCulture, System.Windows.FlowDirection.LeftToRight,
				new Typeface(tb.FontFamily, tb.FontStyle, tb.FontWeight, tb.FontStretch),
				tb.FontSize, Brushes.Black, new NumberSubstitution(), VisualTreeHelper.GetDpi(tb).PixelsPerDip);

			if (formattedText.Width < MaxAllowedWidth)
			{
				return ID;
			}

			// At this point, it means that we need to shorten the string. 
			// The leading part grows one character at a time until the text gets too wide
			int i = 1;

			// Tries longer and longer prefixes plus ".." and the last character. For example,
			// "ABCDEFGH" tries "A..H", then "AB..H", and so on, and keeps the last one that is not
			// wider than 60. IDs of two characters or fewer skip the loop.
			while (i < ID.Length - 1)
			{
				// First portion + ".." + last character
				reference = ID.Substring(0, i) + ".." + ID.Substring(ID.Length - 1);

				FormattedText formattedText2 = new FormattedText(reference, System.Globalization.CultureInfo.CurrentCulture, System.Windows.FlowDirection.LeftToRight,
					new Typeface(tb.FontFamily, tb.FontStyle, tb.FontWeight, tb.FontStretch),
					tb.FontSize, Brushes.Black, VisualTreeHelper.GetDpi(tb).PixelsPerDip);

				if (formattedText2.Width > MaxAllowedWidth)
				{
					break;
				}

				shortenedString = reference;

				i++;
			}

			// A shortened form that fitted is preferred.
			if (ID != shortenedString)
			{
				return shortenedString;
			}

			// If even the one-character prefix was too wide, that first attempt is returned
			// anyway.
			if (ID != reference)
			{
				return reference;
			}

			return ID;
		}

		#endregion
	}
}
