/*
 * Builds a flow-document report that shows, for each selected sequence of the network's first
 * sorted site, one image per phase position, with each matching site's phase laid out in rows,
 * plus footnotes and a legend. A rebuild is triggered by a NetworkCCG change, that network's
 * ChangesSubmitted event, a MovementClass change or Refresh. Each rebuild runs on a worker thread
 * that takes a lock and then marshals CreateDocumentContent onto the UI dispatcher.
 * AddPhasesParagraph groups sites into rows with ClusterSitesHorizontally. currentPhaseDisplays
 * carries the displays built by one call so that the next call can release their bindings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Threading;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using Application = System.Windows.Application;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteCCGReportFragments {
	public partial class NetworkSiteCCGPhaseSequenceFlowDoc {

		/// <summary>
		/// PhaseDisplay controls created by the latest AddPhasesParagraph call, kept so their
		/// bindings can be cleared before they are discarded.
		/// </summary>
		private List<PhaseDisplay> currentPhaseDisplays;

		/// <summary>
		/// The change callback makes any new movement class trigger a full rebuild; with no default
		/// given in the metadata the value starts at 0.
		/// </summary>
		public static DependencyProperty MovementClassProperty = DependencyProperty.Register("MovementClass", typeof(int), typeof(NetworkSiteCCGPhaseSequenceFlowDoc), new PropertyMetadata((s, e) => ((NetworkSiteCCGPhaseSequenceFlowDoc)s).OnMovementClassChanged(e)));

		// Constructor
		public NetworkSiteCCGPhaseSequenceFlowDoc() {
			currentPhaseDisplays = new List<PhaseDisplay>();
			InitializeComponent();
		}


		// Refresh
		public void Refresh() {
			CreateDocumentContentInBackground();
		}


		// NetworkCCG property changed
		protected override void NetworkCCGPropertyChanged(DependencyPropertyChangedEventArgs args) {
			base.NetworkCCGPropertyChanged(args);

			// Detaching from the previous NetworkCCG stops its submissions from rebuilding this
			// document after it is replaced; a null new value leaves the current content as it is.
			if (args.OldValue is NetworkCCG oldNetworkCCG) oldNetworkCCG.ChangesSubmitted -= NetworkCCG_ChangesSubmitted;
			if (NetworkCCG != null) {
				NetworkCCG.ChangesSubmitted += NetworkCCG_ChangesSubmitted;
				CreateDocumentContentInBackground();
			}
		}


		// Movement class
		public int MovementClass {
			get {
				return (int)GetValue(MovementClassProperty);
			}
			set {
				SetValue(MovementClassProperty, value);
			}
		}

		// Movement class changed
		private void OnMovementClassChanged(DependencyPropertyChangedEventArgs e) {
			Refresh();
		}


		// The lock ensures that rapid redraws don't occur when sites are rapidly changed one after
		// another - this also handles the rapid change of selected sub-network (sometimes happens accidentally) 
		// and avoids rapid triple drawings of the same thing, etc.
		private object createDocumentContent_Lock = new object();

		// Helper method that creates our document content in its own thread
		private void CreateDocumentContentInBackground() {

			// Create thread to create document block and populate it.
			new Thread(() => {

				// First try to get access to the lock
				bool gotLock = false;

				// The lock is held until Dispatcher.Invoke returns, which is after
				// CreateDocumentContent finishes, so rebuild requests arriving meanwhile wait on
				// their own threads and run one after another rather than interleaving.
				try {
					// This should lock the object and cause all other access to be blocked.
					Monitor.Enter(createDocumentContent_Lock, ref gotLock);

					// Invoke is synchronous and runs at Render priority; the document elements
					// belong to the UI thread, so the build itself happens there and not on this
					// worker.
					Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, new Action(() => {
						try {
							//  Show the "waiting" cursor
							Mouse.OverrideCursor = Cursors.Wait;
							CreateDocumentContent();
						}
						finally {
							// Return mouse cursor to it's normal state
							Mouse.OverrideCursor = null;
						}

					}));

				}
				finally {
					// Release lock for this object, unless it was never acquired.
					if (gotLock) Monitor.Exit(createDocumentContent_Lock);
				}

			}) { Priority = ThreadPriority.Normal }.Start();
		}

		private void NetworkCCG_ChangesSubmitted(object sender, EventArgs e) {
			CreateDocumentContentInBackground();
		}

		// Create document content
		protected override void CreateDocumentContent() {
			// With no NetworkCCG the section keeps its previous blocks, but the footnotes and
			// legend below are still rebuilt.
			if (NetworkCCG != null) {

				foreach (NetworkSite ns in NetworkCCG.SortedNetworkSites) {
					// Initialises movement control data only for sites that have none, so existing
					// data is kept.
					if (!ns.Site.IsMovControlDataInitiated) ns.Site.ResetMovControlData();
				}

				// Clear existing content in all sections
				sectionContainer.Blocks.Clear();

				// Add paragraphs
				foreach (var seq in NetworkCCG.SortedNetworkSites.Take(1).SelectMany(ns => ns.SortedSequences).Where(s => s.Is_selected)) {
					// Only the first sorted site's selected sequences drive the report; other
					// sites are matched to each one by Position inside AddPhasesParagraph. Each
					// sequence yields a message paragraph followed by its phase images.
					Paragraph paraSeqMessage = new Paragraph();
					ReportCommon.AddInputSequenceMessageParagraph(seq, paraSeqMessage);
					sectionContainer.Blocks.Add(paraSeqMessage);

					Paragraph paraPhases = new Paragraph();
					AddPhasesParagraph(seq, paraPhases);
					sectionContainer.Blocks.Add(paraPhases);
				}
			}

			populateFootnotes();
			populateLegendImages();
		}

		private void AddPhasesParagraph(Sequence seq, Paragraph para) {

			// Bindings on the displays from the previous call are released before the list is
			// reset.
			foreach (PhaseDisplay pd in currentPhaseDisplays) {
				BindingOperations.ClearAllBindings(pd);
			}

			currentPhaseDisplays.Clear();
			para.Inlines.Clear();

			double scaledPixels = 200;
			var visibleCoverter = new System.Windows.Controls.BooleanToVisibilityConverter();

			int position = 0;

			// One bordered image is produced per phase index of the driving sequence; a sequence
			// with three phases gives three images, positions 0 to 2.
			while (position < seq.SortedPhases.Count()) {
				Dictionary<int, List<PhaseDisplay>> phaseDisplaysByRow = new Dictionary<int, List<PhaseDisplay>>();
				Dictionary<int, List<PhaseDisplay>> phaseDisplaysByCol = new Dictionary<int, List<PhaseDisplay>>();

				// The empty run and line break separate consecutive phase images inside the
				// paragraph.
				para.Inlines.Add(createRun(""));
				para.Inlines.Add(new LineBreak());

				// Initialise the grid that will hold all our canvases for the various phases in this sequence
				Grid grid = new Grid() {
					Margin = new Thickness(5, 5, 5, 5)
				};
				// Row 0 holds the phase name and the VAR/REF labels; each site cluster then takes
				// the next row, starting at 1.
				grid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });

				int grid_row = 0;
				int grid_maxcol = 0;
				int grid_maxrow = 0;
				// Each cluster becomes one horizontal strip of sites ordered by LayoutX; none are
				// produced when the network has fewer than two sites.
				foreach (IEnumerable<NetworkSite> group in ClusterSitesHorizontally(NetworkCCG.SortedNetworkSites, 3)) {


					phaseDisplaysByRow[grid_row] = new List<PhaseDisplay>();

					grid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
					Grid netCentral = new Grid() {
						Margin = new Thickness(0, 0, 0, 0)
					};
					netCentral.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });

					int grid_col = 0;
					foreach (NetworkSite ns in group) {
						// Sites with no sequence at the same Position in this NetworkCCG get no
						// column. A site that has one must hold at least position+1 phases, since
						// ElementAt throws otherwise.
						if (!ns.Site.Sequences.Any(s => s.Position == seq.Position && s.NetworkCCG == NetworkCCG)) continue;

						netCentral.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });

						Phase phase = ns.Site.Sequences.FirstOrDefault(s => s.Position == seq.Position && s.NetworkCCG == NetworkCCG).SortedPhases.ElementAt(position);
						// Falls back to Movement_class.All when the site does not include the
						// requested class.
						Movement_class mc = ns.Site.IncludedMovementClassesWithAllMC.FirstOrDefault(c => c.MC_class == MovementClass);
						if (mc == null) mc = Movement_class.All;

						PhaseDisplay pd = new PhaseDisplay() {
							Phase = phase,
							MovementClass = mc,
							Site = ns.Site,
							ShowIntersectionID = true
						};

						phaseDisplaysByRow[grid_row].Add(pd);

						if (!phaseDisplaysByCol.ContainsKey(grid_col)) {
							phaseDisplaysByCol.Add(grid_col, new List<PhaseDisplay>());
						}
						phaseDisplaysByCol[grid_col].Add(pd);

						pd.Site = ns.Site;
						pd.MovementClass = mc;

						currentPhaseDisplays.Add(pd);

						// The phase name is formatted with a resource string, so its wording comes
						// from the application's resources.
						TextBlock tbl = new TextBlock() {
							Text = string.Format((string)TryFindResource("reportPhaseNameForSequenceDisplayStringFormat"), phase.Name),
							FontFamily = new FontFamily("Arial"),
							FontSize = 10,
							Height = 12,
							Foreground = Brushes.Black,
							FontWeight = FontWeights.Bold
						};

						TextBlock tblVariable = new TextBlock() {
							Text = "VAR",
							FontFamily = new FontFamily("Arial"),
							FontSize = 10,
							Height = 12,
							Foreground = Brushes.Black,
							FontWeight = FontWeights.Bold,
							HorizontalAlignment = HorizontalAlignment.Right,
							Margin = new Thickness(0, 0, 10, 0)
						};
						// Through BooleanToVisibilityConverter, a true Is_variable shows the label
						// and false collapses it; REF below works the same way with
						// IsReferencePhase.
						tblVariable.SetBinding(UIElement.VisibilityProperty, new Binding {
							Source = phase,
							Path = new PropertyPath("Is_variable"),
							Converter = visibleCoverter
						});

						TextBlock tblReference = new TextBlock() {
							Text = "REF",
							FontFamily = new FontFamily("Arial"),
							FontSize = 10,
							Height = 12,
							Foreground = Brushes.Black,
							FontWeight = FontWeights.Bold,
							HorizontalAlignment = HorizontalAlignment.Right,
							Margin = new Thickness(0, 0, 10, 0)
						};
						tblReference.SetBinding(UIElement.VisibilityProperty, new Binding {
							Source = phase,
							Path = new PropertyPath("IsReferencePhase"),
							Converter = visibleCoverter
						});

						// Every site's labels go into the shared row 0, so only the first site of
						// the first cluster shows them. Later ones are set Hidden, and this local
						// value replaces their visibility bindings while keeping their layout
						// space.
						if (grid_row > 0 || grid_col > 0) {
							tbl.Visibility = Visibility.Hidden;
							tblVariable.Visibility = Visibility.Hidden;
							tblReference.Visibility = Visibility.Hidden;
						}

						// The Viewbox scales the display to at most 200 pixels inside a fixed
						// 221-pixel cell; the outer image size below is computed from that 221.
						Viewbox vb = new Viewbox() {
							MaxHeight = scaledPixels,
							MaxWidth = scaledPixels,
							Child = pd
						};
						Border border = new Border() {
							BorderThickness = new Thickness(0),
							BorderBrush = Brushes.DimGray,
							Background = new SolidColorBrush(Color.FromRgb(245, 246, 251)),
							Child = vb,
							Width = 221,
							Height = 221
						};

						Grid.SetRow(tbl, 0);
						Grid.SetRow(tblVariable, 0);
						Grid.SetRow(tblReference, 0);

						// The labels span as many columns as the cluster has sites.
						Grid.SetColumnSpan(tbl, group.Count());
						Grid.SetColumnSpan(tblVariable, group.Count());
						Grid.SetColumnSpan(tblReference, group.Count());

						Grid.SetRow(border, grid_row);
						Grid.SetColumn(border, grid_col);

						netCentral.Children.Add(border);

						grid.Children.Add(tbl);
						grid.Children.Add(tblVariable);
						grid.Children.Add(tblReference);

						grid_col++;

						// Counts the whole group, including sites skipped above, so the image
						// width fits the widest cluster.
						grid_maxcol = Math.Max(grid_maxcol, group.Count());
					}

					// Offset by one because row 0 of the outer grid is the label row.
					Grid.SetRow(netCentral, grid_row + 1);
					grid.Children.Add(netCentral);
					grid_row++;

					grid_maxrow = Math.Max(grid_maxrow, grid_row);
				}

				// For clusters of 2 and 3 sites, grid_maxcol is 3 and grid_maxrow is 2, giving 663
				// wide by 482 high (40 for the label row plus 2 x 221). With no clusters the image
				// is 0 wide and 40 high.
				Border borderGrid = new Border() {
					BorderThickness = new Thickness(0.5),
					BorderBrush = Brushes.DimGray,
					Background = new SolidColorBrush(Color.FromRgb(245, 246, 251)),
					Child = grid,
					Width = 221 * grid_maxcol,
					Height = 40 + 221 * grid_maxrow
				};

				// The copy source is twice the display size in each dimension, while the preferred
				// copy size matches the on-screen size.
				BitmappableInlineUIContainer buic = new BitmappableInlineUIContainer(borderGrid) {
					PreferredCopyMaxWidth = borderGrid.Width,
					PreferredCopyMaxHeight = borderGrid.Height,
					PreferredCopySourceWidth = borderGrid.Width * 2,
					PreferredCopySourceHeight = borderGrid.Height * 2,
					PreferredCopyWidth = borderGrid.Width,
					PreferredCopyHeight = borderGrid.Height
				};

				para.Inlines.Add(buic);
				position++;
			}
		}

		/// <summary>
		/// Splits sites into vertical bands by sorting on LayoutY and cutting at the largest gaps
		/// above 240 between neighbours, at most maxClusters-1 of them. With LayoutY 0, 100, 500,
		/// 600, 1000 and maxClusters 3, the gaps are 100, 400, 100, 400, and the cuts fall after
		/// indices 1 and 3, giving bands {0,100}, {500,600} and {1000}.
		/// </summary>
		private IEnumerable<IEnumerable<NetworkSite>> ClusterSitesHorizontally(IEnumerable<NetworkSite> networkSites, int maxClusters) {

			if (networkSites.Count() < 2) yield break;

			NetworkSite[] c = networkSites.OrderBy(ns => ns.LayoutY).ToArray();
			double[] g = new double[c.Length - 1];
			for (int i = 0; i < c.Length - 1; i++) {
				g[i] = c[i + 1].LayoutY - c[i].LayoutY;
			}

			// Membership is later tested by value, so every gap equal to a chosen value becomes a
			// cut, and tied gaps can yield more than maxClusters bands.
			double[] largestGaps = g.Where(gap => gap > 240).OrderByDescending(gap => gap).Take(maxClusters - 1).ToArray();

			int[] s = g.Select((gap, i) => new { gap, i }).Where(gi => largestGaps.Contains(gi.gap)).Select(gi => gi.i).ToArray();


			int start = 0;
			int li = 0;
			while (li < s.Length) {
				// A cut at gap index i ends the band after c[i], so the band covers indices start
				// to i inclusive.
				int end = s[li] + 1;
				yield return c.Skip(start).Take(end - start).OrderBy(ns => ns.LayoutX);
				start = end;
				li++;
			}

			// The sites after the last cut form the final band; with no qualifying gap this is
			// every site as a single band.
			yield return c.Skip(start).OrderBy(ns => ns.LayoutX);
		}

		private void populateFootnotes() {
			footnoteParagraph.Inlines.Clear();
			footnoteParagraph.Inlines.Add(new Run("REF: Reference Phase"));
			footnoteParagraph.Inlines.Add(new LineBreak());
			footnoteParagraph.Inlines.Add(new Run("VAR: Variable Phase"));
		}

		/// <summary>
		/// Rebuilds each legend cell on every refresh, using the same resource brushes and running
		/// states the phase displays use for each meaning.
		/// </summary>
		public void populateLegendImages() {

			PopulateLegendCellWithArrow(cellLegendImageNormalMov, (Brush)TryFindResource("brushPhaseRunning"), true);
			PopulateLegendCellWithArrow(cellLegendImageOpposed, (Brush)TryFindResource("brushPhaseRunningOpposed"), true);
			PopulateLegendCellWithArrow(cellLegendImageSlipLaneMovement, (Brush)TryFindResource("brushMovementVehicleSlip"), true);
			PopulateLegendCellWithArrow(cellLegendImageOpposedSlipLane, (Brush)TryFindResource("brushMovementVehicleSlipOpposed"), true);
			PopulateLegendCellWithArrow(cellLegendImageStoppedMov, (Brush)TryFindResource("brushPhaseNotRunning"), false);
			PopulateLegendCellWithArrow(cellLegendImageTurnOnRed, (Brush)TryFindResource("brushPhaseNotRunningTurnOnRed"), false);
			PopulateLegendCellWithArrow(cellLegendImageOtherMovRunning, (Brush)TryFindResource("brushPhaseOtherMCRunning"), true);
			PopulateLegendCellWithArrow(cellLegendImageOtherMovStopped, (Brush)TryFindResource("brushPhaseNotEnabled"), false);
			PopulateLegendCellWithArrow(cellLegendImageNotAllMCRunning, (Brush)TryFindResource("brushPhaseNotAllRunning"), true);
			PopulateLegendCellWithArrow(cellLegendImageContinuousMovement, (Brush)TryFindResource("brushMovementVehicleContinuous"), true);

			// The helper returns the arrow so this white, undetected-movement sample can also get
			// its drop shadow.
			PopulateLegendCellWithArrow(cellLegendImageUndetectedMov, Brushes.White, true).ApplyFakeDropShadow();

			Ellipse legendPhaseEllipse = new Ellipse() {
				Stroke = TryFindResource("brushUnSelectedElement") as Brush,
				Fill = Brushes.Red,
				Width = 10,
				Height = 10
			};
			// A small red circle marks the phase-transition-applied legend entry.
			PopulateLegendCell(cellLegendImagePhaseTransApplied, legendPhaseEllipse);
		}

		/// <summary>
		/// Legend arrows all point east as non-selectable through movements at 0.85 scale, so the
		/// cells differ only in fill and running state.
		/// </summary>
		private Arrow PopulateLegendCellWithArrow(System.Windows.Documents.TableCell cell, Brush brushFill, bool running) {
			Arrow arrow = new Arrow {
				UnselectedBrush = brushFill,
				Orientation = enumSILegOrientations.East,
				LocalDestination = enumSILocalTurns.Through,
				IsSelectable = false,
				IsRunning = running,
				Scale = 0.85
			};
			PopulateLegendArrowCell(cell, arrow);
			return arrow;
		}

		private void PopulateLegendArrowCell(TableCell cell, Arrow element) {
			// Clear the current content
			cell.Blocks.Clear();

			// The extra 2 pixels in each dimension leave room for the 1-pixel padding on each
			// side.
			Border border = new Border {
				Width = element.ArrowLength + 2,
				Height = element.ArrowHeadWidth + 2,
				Padding = new Thickness(1),
				Background = Brushes.Transparent,
				Child = element
			};

			Paragraph p = new Paragraph(new BitmappableInlineUIContainer(border) {
				BaselineAlignment = BaselineAlignment.Center,
				PreferredCopyMaxWidth = border.Width,
				PreferredCopyMaxHeight = border.Height,
				PreferredCopyWidth = border.Width,
				PreferredCopyHeight = border.Height,
				PreferredCopySourceWidth = border.Width * 2,
				PreferredCopySourceHeight = border.Height * 2,
			}) {
				TextAlignment = TextAlignment.Right
			};

			// Add a run to that paragraph or the cell will weird vertical padding when exported to word
			p.Inlines.Add(new Run(""));

			// Finally, add our new paragraph to our legend table cell
			cell.Blocks.Add(p);
		}

		private void PopulateLegendCell(TableCell cell, FrameworkElement element) {
			cell.Blocks.Clear();
			// The element must have explicit Width and Height, since the border is sized from
			// them; the 10-pixel ellipse gives a 12-pixel cell.
			Border border = new Border {
				Width = element.Width + 2,
				Height = element.Height + 2,
				Padding = new Thickness(1),
				Background = Brushes.Transparent,
				Child = element
			};
			Paragraph p = new Paragraph(new BitmappableInlineUIContainer(border) {
				BaselineAlignment = BaselineAlignment.Center,
				PreferredCopyMaxWidth = border.Width,
				PreferredCopyMaxHeight = border.Height,
				PreferredCopyWidth = border.Width,
				PreferredCopyHeight = border.Height,
				PreferredCopySourceWidth = border.Width * 2,
				PreferredCopySourceHeight = border.Height * 2,
			}) {
				TextAlignment = TextAlignment.Center
			};
			p.Inlines.Add(new Run(""));
			cell.Blocks.Add(p);
		}

		private Run createRun(string text) {
			return new Run(text);
		}
	}
}
