/*
 * Builds a WPF flow-document report fragment that shows network signal phase timings for the
 * current AssignScheme. It starts with a message paragraph on the offset definition and reference
 * site, then adds one block for each CCG and for each remaining signalised site: a timing bar
 * image, header rows for cycle time, sequence, reference phase and offset, and a phase timing
 * table. Legend and footnotes follow. CreateDocumentContent drives this and rebuilds the tables on
 * each call. PopulateMessageParagraph sets _refSiteNA, which addFootnote reads afterwards, so that
 * call order matters; bar segments come from GetDisplayedBarSegments and AddInterGreenSegments.
 */
using System;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.UserSettings;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using AlroVex.SI.UI.Classes;
using AlroVex.GUIResources.Classes;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkReportFragments;

public partial class AssignNetworkSignalPhaseTimeDisplayFlowDoc : BaseNetworkOutputFlowDocument
{
	/// <summary>
	/// Numeric format string read once in the constructor and used for every cycle time and phase
	/// timing value in this fragment.
	/// </summary>
	private string _formatTimingResults;

	/// <summary>
	/// Set to true by PopulateMessageParagraph when the reference site cannot serve the offset
	/// calculation; addFootnote reads it to choose the "B" footnote variant.
	/// </summary>
	private bool _refSiteNA;

	public AssignNetworkSignalPhaseTimeDisplayFlowDoc()
	{
		// The format is captured before InitializeComponent, so it is already set if content is
		// built during initialisation.
		_formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;

		InitializeComponent();
	}

	/// <summary>
	/// Rebuilds the whole fragment whenever standard report fragment settings change, so legend and
	/// footnote visibility follow the new settings.
	/// </summary>
	private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
	{
		CreateDocumentContent();
	}

	protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
	{
		var oldValue = args.OldValue as AssignScheme;
	
		base.AssignSchemePropertyChanged(args);
	
		var newValue = args.NewValue as AssignScheme;
	}


	/// <summary>
	/// Lets the base class store the new template fragment first, then rebuilds so the legend and
	/// footnote flags are read from that template.
	/// </summary>
	protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
	{
		base.UserReportTemplateReportFragmentPropertyChanged(args);
		
		CreateDocumentContent();
	}


	/// <summary>
	/// Rebuilds the report body and returns early without touching the tables when the scheme has
	/// no network output or no network.
	/// </summary>
	protected override void CreateDocumentContent()
	{
		var network = AssignScheme.Network;

		if (!AssignScheme.HasNetworkOutput)
		{
			return;
		}

		if (network == null)
		{
			return;
		}

		// These values are passed to populateTimingBar as its image width and height, so each bar
		// is laid out at 1240 by 160 units.
		double siteTimingBarSegWSeconds = 1240;
		double siteTimingBarSegWpixels = 160;

		// footnotes
		SortedDictionary<string, string> fnDict = new SortedDictionary<string, string>();

		// Must run before addFootnote, because it sets _refSiteNA; it also clears the footnote
		// rows.
		PopulateMessageParagraph(network);

		var tableRowGroup = new TableRowGroup();

		// Columns and row groups are cleared first so a rebuild replaces the previous content
		// instead of appending to it.
		tableTimingDiagrams.Columns.Clear();
		tableTimingDiagrams.RowGroups.Clear();

		tableTimingDiagrams.Columns.Add(new () {Width = new GridLength(1, GridUnitType.Star)});

		var networkTRow = new TableRow ();
		var networkTitle = new Paragraph(new Run((string)TryFindResource("reportNetworkSignalPhaseTimingsPhaseTimesDisplay")));
		networkTitle.FontWeight = FontWeights.Bold;
		networkTitle.Style = TryFindResource("outputReportStyleParagraphTitleNetwork") as Style;

		TableCell networkTCell = createCell(networkTitle);
		networkTRow.Cells.Add(networkTCell);
		tableRowGroup.Rows.Add(networkTRow);

		// networkccg timings
		var ccgEnum = network.SortedNetworkCCGs;
		var sitesPopulated = new List<NetworkSite>();
		foreach (var ccg in ccgEnum)
		{
			foreach (var nsite in ccg.SortedNetworkSites)
			{
				sitesPopulated.Add(nsite);
			}
		}

		// The CCG section, with its title, is emitted only when the network has at least one CCG.
		if (ccgEnum.Any())
		{
			var ccgTRow = new TableRow ( );
			var ccgTitle = new Paragraph (
			                              new Run ( "Network CCGs" ) );
			ccgTitle.FontSize = 15;
			ccgTitle.FontWeight = FontWeights.Bold;
			ccgTitle.Padding = new Thickness(5, 3, 0, 3);

			var ccgTCell = createCell ( ccgTitle );
			ccgTRow.Cells.Add ( ccgTCell );
			tableRowGroup.Rows.Add ( ccgTRow );

			foreach (var ccg in ccgEnum)
			{
				var rNccg = new TableRow ( );
				var rNccgCell = createCell ( AddCCGInfo ( ccg, new Paragraph ( ) ) );
				rNccg.Cells.Add ( rNccgCell );
				tableRowGroup.Rows.Add ( rNccg );

				if (ccg.IsReference)
				{
					var refCcgRow = new TableRow ( );
					var refCcgText = new Paragraph (
					                                new Run ( "Reference CCG" ) );
					refCcgText.FontWeight = FontWeights.Bold;
					TableCell refCcgCell = createCell ( refCcgText );
					refCcgRow.Cells.Add ( refCcgCell );
					tableRowGroup.Rows.Add ( refCcgRow );
				}

				// A CCG's timing is shown from its first sorted member site; a CCG with no sites
				// keeps its title rows but gets no bar or table.
				var ccgSite = ccg.SortedNetworkSites.FirstOrDefault ( );
				if (ccgSite == null)
				{
					continue;
				}

				populateTimingBar(ccgSite, siteTimingBarSegWSeconds, siteTimingBarSegWpixels, tableRowGroup);

				var netTable = new Table ( );
				netTable.Margin = new Thickness(5, 0, 0, 0);
				netTable.Padding = new Thickness(5, 5, 15, 0);
				netTable.CellSpacing = 0;
				netTable.BorderThickness = new Thickness(1);
				netTable.BorderBrush = TryFindResource ( "brushDialogGroupBoxBorder" ) as System.Windows.Media.Brush;

				var textBlock = new TextBlock ( );
				// Offsets and sequence data for the CCG come from the output set of that first
				// site.
				var siteOutputset = AssignScheme.GetNetworkSiteOutputset ( ccgSite );
				var ctStr = "Cycle Time = " + siteOutputset.CurrentOutputSequence.Cycle_time.ToString ( _formatTimingResults ) + " seconds " + getCycleTimeOptionStr ( ccgSite, AssignScheme );
				// Measures the cycle time line in 12 pt Arial at the current DPI, so the table can
				// be widened to fit it.
				var ctText = new FormattedText ( ctStr, System.Globalization.CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, new Typeface ( "Arial" ), 12, System.Windows.Media.Brushes.Black, VisualTreeHelper.GetDpi ( textBlock ).PixelsPerDip );

				var phaseLen = siteOutputset.CurrentOutputSequence.Output_phases.Where ( p => p.Phase != null ).Count ( );
				// Matches the timing table layout of a 150 unit header column plus 50 per phase,
				// with a small allowance added; for 4 phases this gives 200 + 150 + 4 + 5 = 359.
				var tableWidth = phaseLen * 50d + 150 + phaseLen + 5;
				// When the measured cycle time text is wider, the table width becomes exactly that
				// text width.
				if (tableWidth < ctText.Width)
				{
					tableWidth += ctText.Width - tableWidth;
				}

				netTable.Columns.Add ( new TableColumn { Width = new GridLength ( tableWidth ) } );

				var newRowGroup = new TableRowGroup ( );
				var ctUserTextRow = new TableRow ( );
				var ctUserText = new Paragraph (
				                                new Run ( ctStr ) );

				ctUserText.FontWeight = FontWeights.Bold;

				TableCell tCell = createCell ( ctUserText );
				ctUserTextRow.Cells.Add ( tCell );
				newRowGroup.Rows.Add ( ctUserTextRow );

				var pSequence = new TableRow ( );
				var phaseSequenceParag = new Paragraph (
				                                        new Run ( "Phase Sequence: " + siteOutputset.CurrentOutputSequence.Sequence.Name ) );
				phaseSequenceParag.FontWeight = FontWeights.Bold;

				TableCell pSequenceCell = createCell ( phaseSequenceParag );
				pSequence.Cells.Add ( pSequenceCell );
				newRowGroup.Rows.Add ( pSequence );

				var refPhaseRow = new TableRow ( );
				var refPhaseText = new Paragraph (
				                                  new Run ( "Reference Phase: " + siteOutputset.CurrentOutputSequence.Output_phases.FirstOrDefault ( p => p.IsReferencePhase ).Phase.Name ) );
				refPhaseText.FontWeight = FontWeights.Bold;
				TableCell refPhaseCell = createCell ( refPhaseText );
				refPhaseRow.Cells.Add ( refPhaseCell );
				newRowGroup.Rows.Add ( refPhaseRow );

				var offsetRow = new TableRow ( );
				var offsetText = new Paragraph (
				                                new Run ( "Offset: " + siteOutputset.NwSiteOffset.ToString ( ) ) );
				offsetText.FontWeight = FontWeights.Bold;
				offsetText.Padding = new Thickness(0, 0, 0, 5);
				TableCell offsetCell = createCell ( offsetText );
				offsetRow.Cells.Add ( offsetCell );
				newRowGroup.Rows.Add ( offsetRow );

				// Appends the five-row phase table and a blank spacer row to this inner row group,
				// below the header rows.
				populateTimingTable ( ccgSite, newRowGroup );
				netTable.RowGroups.Add ( newRowGroup );
				var timingTableRow = new TableRow ( );

				var timingTableCell = createCell ( netTable );
				timingTableRow.Cells.Add ( timingTableCell );
				tableRowGroup.Rows.Add ( timingTableRow );

				// Empty bold row that acts as vertical spacing between consecutive CCG blocks.
				var notesTimingBarRow = new TableRow ( );
				var notesTimingBarRowCell = new Paragraph (
				                                           new Run ( "" ) );
				notesTimingBarRowCell.FontSize = 12;
				notesTimingBarRowCell.FontWeight = FontWeights.Bold;
				notesTimingBarRowCell.Padding = new Thickness(5, 3, 0, 3);
				TableCell notesTimingBarRowCellC = createCell ( notesTimingBarRowCell );
				notesTimingBarRow.Cells.Add ( notesTimingBarRowCellC );
				tableRowGroup.Rows.Add ( notesTimingBarRow );
			}
		}

		// Only needed when some network sites are outside every CCG; if all sites are CCG members
		// the section and its title are omitted.
		if (sitesPopulated.Count() < network.NetworkSites.Count)
		{
			var sitesTRow = new TableRow ( );
			var sitesTitle = new Paragraph (
			                                new Run ( "Network Sites" ) );
			sitesTitle.FontSize = 15;
			sitesTitle.FontWeight = FontWeights.Bold;
			sitesTitle.Padding = new Thickness(5, 3, 0, 3);

			var sitesTCell = createCell ( sitesTitle );
			sitesTRow.Cells.Add ( sitesTCell );
			tableRowGroup.Rows.Add ( sitesTRow );

			foreach (var nsite in network.SortedNetworkSites)
			{
				// CCG members were already drawn in the CCG section above.
				if (sitesPopulated.Contains(nsite))
				{
					continue;
				}

				// Sites without signals have no timing output to show, so they are skipped.
				if (!nsite.Site.IsSignals)
				{
					continue;
				}

				var siteOutputset = AssignScheme.GetNetworkSiteOutputset ( nsite );

				var rNsite = new TableRow ( );
				var rNsiteCell = createCell ( AddNetworkSiteInfo ( nsite, new Paragraph ( ) ) );
				rNsite.Cells.Add ( rNsiteCell );
				tableRowGroup.Rows.Add ( rNsite );

				// The "Reference Site" row follows the site title, like the "Reference CCG" row
				// does for a CCG.
				if (nsite.IsReference)
				{
					var refSiteRow = new TableRow ( );
					var refSiteText = new Paragraph (
					                                 new Run ( "Reference Site" ) );
					refSiteText.FontWeight = FontWeights.Bold;
					TableCell refSiteCell = createCell ( refSiteText );
					refSiteRow.Cells.Add ( refSiteCell );
					tableRowGroup.Rows.Add ( refSiteRow );
				}

				populateTimingBar(nsite, siteTimingBarSegWSeconds, siteTimingBarSegWpixels, tableRowGroup);

				var netTable = new Table ( );
				netTable.Margin = new Thickness(5, 0, 0, 0);
				netTable.Padding = new Thickness(5, 5, 15, 0);
				netTable.CellSpacing = 0;
				netTable.BorderThickness = new Thickness(1);
				netTable.BorderBrush = TryFindResource ( "brushDialogGroupBoxBorder" ) as System.Windows.Media.Brush;

				var textBlock = new TextBlock ( );
				var ctStr = "Cycle Time = " + siteOutputset.CurrentOutputSequence.Cycle_time.ToString ( _formatTimingResults ) + " seconds " + getCycleTimeOptionStr ( nsite, AssignScheme );
				var ctText = new FormattedText ( ctStr, System.Globalization.CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, new Typeface ( "Arial" ), 12, System.Windows.Media.Brushes.Black, VisualTreeHelper.GetDpi ( textBlock ).PixelsPerDip );

				var phaseLen = siteOutputset.CurrentOutputSequence.Output_phases.Where ( p => p.Phase != null ).Count ( );
				var tableWidth = phaseLen * 50d + 150 + phaseLen + 5;
				if (tableWidth < ctText.Width)
				{
					tableWidth += ctText.Width - tableWidth;
				}

				netTable.Columns.Add ( new TableColumn { Width = new GridLength ( tableWidth ) } );

				var newRowGroup = new TableRowGroup ( );
				var ctUserTextRow = new TableRow ( );
				var ctUserText = new Paragraph (
				                                new Run ( ctStr ) );

				ctUserText.FontWeight = FontWeights.Bold;

				TableCell tCell = createCell ( ctUserText );
				ctUserTextRow.Cells.Add ( tCell );
				newRowGroup.Rows.Add ( ctUserTextRow );

				var pSequence = new TableRow ( );
				var phaseSequenceParag = new Paragraph (
				                                        new Run ( "Phase Sequence: " + siteOutputset.CurrentOutputSequence.Sequence.Name ) );
				phaseSequenceParag.FontWeight = FontWeights.Bold;

				TableCell pSequenceCell = createCell ( phaseSequenceParag );
				pSequence.Cells.Add ( pSequenceCell );
				newRowGroup.Rows.Add ( pSequence );

				var refPhaseRow = new TableRow ( );
				var refPhaseText = new Paragraph (
				                                  new Run ( "Reference Phase: " + siteOutputset.CurrentOutputSequence.Output_phases.FirstOrDefault ( p => p.IsReferencePhase ).Phase.Name ) );
				refPhaseText.FontWeight = FontWeights.Bold;
				TableCell refPhaseCell = createCell ( refPhaseText );
				refPhaseRow.Cells.Add ( refPhaseCell );
				newRowGroup.Rows.Add ( refPhaseRow );

				var offsetRow = new TableRow ( );
				var offsetText = new Paragraph (
				                                new Run ( "Offset: " + siteOutputset.NwSiteOffset.ToString ( "F0" ) ) );
				offsetText.FontWeight = FontWeights.Bold;
				offsetText.Padding = new Thickness(0, 0, 0, 5);
				TableCell offsetCell = createCell ( offsetText );
				offsetRow.Cells.Add ( offsetCell );
				newRowGroup.Rows.Add ( offsetRow );

				populateTimingTable ( nsite, newRowGroup );
				netTable.RowGroups.Add ( newRowGroup );
				var timingTableRow = new TableRow ( );

				var timingTableCell = createCell ( netTable );
				timingTableRow.Cells.Add ( timingTableCell );
				tableRowGroup.Rows.Add ( timingTableRow );

				var notesTimingBarRow = new TableRow ( );
				var notesTimingBarRowCell = new Paragraph (
				                                           new Run ( "" ) );
				notesTimingBarRowCell.FontSize = 12;
				notesTimingBarRowCell.FontWeight = FontWeights.Bold;
				notesTimingBarRowCell.Padding = new Thickness(5, 3, 0, 3);
				TableCell notesTimingBarRowCellC = createCell ( notesTimingBarRowCell );
				notesTimingBarRow.Cells.Add ( notesTimingBarRowCellC );
				tableRowGroup.Rows.Add ( notesTimingBarRow );
			}
		}

		// The single row group holds every title, bar, table and spacer row built above, in
		// display order.
		tableTimingDiagrams.RowGroups.Add ( tableRowGroup );

		// footnotes
		addFootnote ( fnDict, "1" );

		// Legend and footnote visibility come from the user report template fragment when one is
		// set; otherwise they come from the standard report settings entry found by report ID and
		// fragment ID.
		if (UserRepTemplateReportFragment != null)
		{
			if (UserRepTemplateReportFragment.LegendVisible.Value)
			{
				// Draws the signal timing legend into tableLegend; when it is hidden, tableLegend
				// is cleared so no stale legend remains.
				ReportCommon.CreateSignalTimingLegend(tableLegend, true, false, true, false);
			}
			else
			{
				tableLegend.Columns.Clear();
				tableLegend.RowGroups.Clear();
			}

			if (!UserRepTemplateReportFragment.FootnotesVisible.Value)
			{
				// Footnotes are hidden, so the footnote rows are cleared and the method ends
				// before PopulateFootnotes.
				tablerowgroupFootnote.Rows.Clear();
				return;
			}
		}
		else
		{
			if (UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 214).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 21401).LegendVisible)
			{
				ReportCommon.CreateSignalTimingLegend(tableLegend, true, false, true, false);
			}
			else
			{
				tableLegend.Columns.Clear();
				tableLegend.RowGroups.Clear();
			}

			if (!UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 214).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 21401).FootnotesVisible)
			{
				tablerowgroupFootnote.Rows.Clear();
				return;
			}
		}

		// Cleared again before populating, so footnotes are never duplicated across rebuilds.
		tablerowgroupFootnote.Rows.Clear();
		PopulateFootnotes(tablerowgroupFootnote, fnDict);
	}

	/// <summary>
	/// Fills paragMessage with two bold lines: the offset definition, then the reference site with
	/// superscript footnote marker "1". For calculated offsets it also checks whether the reference
	/// site can take part in the calculation and may set _refSiteNA.
	/// </summary>
	private void PopulateMessageParagraph(Network network)
	{
		paragMessage.Inlines.Clear();

		var offsetDefRun = new Run();
		offsetDefRun.FontWeight = FontWeights.Bold;

		// The offset definition wording depends on whether offsets are measured from the start of
		// the phase or from the start of green.
		var offsetDefStr = network.OffsetDefinition == (int)Network.enumOffsetDefinition.StartOfPhase
			                   ? TryFindResource ( "reportNetworkSignalOffsetsOffsetDefPhaseStart" ) as string
			                   : TryFindResource ( "reportNetworkSignalOffsetsOffsetDefGreenStart" ) as string;
		offsetDefRun.Text = string.Format ( TryFindResource ( "reportNetworkSignalOffsetsOffsetDefinition" ) as string, offsetDefStr );
		paragMessage.Inlines.Add ( offsetDefRun );
		paragMessage.Inlines.Add ( new LineBreak ( ) );

		var messageRun = new Run();
		messageRun.FontWeight = FontWeights.Bold;

		// The reference site check only applies when offsets are calculated, and only the first
		// sorted route used for offsets is inspected.
		if (network.SignalOffsetOption == NetworkSignalOffsetOption.Calculated)
		{
			var firstRoute = network.SortedRoutesForOffsetsCalc.FirstOrDefault();
			if (firstRoute != null)
			{
				// A route with no active reference site flags the reference as not applicable.
				var rnwSite = firstRoute.SortedRouteNwSites.Where(s => s.NetworkSite.IsReference_active).FirstOrDefault();
				if (rnwSite == null)
				{
					_refSiteNA = true;
				}
				else
				{
					var nwSite = rnwSite.NetworkSite;
					var nwSiteOutputset = AssignScheme.GetNetworkSiteOutputset(nwSite);
					// Finds the vehicle movement on the route's origin and destination at the
					// reference site, then its entry for the route's offset calculation class; its
					// Effective_control value is tested below.
					var mcv = nwSiteOutputset.Output_movement_vehicle_ods_exists
						.Where(m => m.Origin == rnwSite.Origin && m.Destination == rnwSite.Destination).FirstOrDefault()
						.CurrentVersionOutputMovementVehicleODMCs
						.Where(c => c.MC_class == firstRoute.SignalOffsetCalMCClass).FirstOrDefault();
					// reference site output has no route for the offset calculation
					if (nwSiteOutputset.Output_site_routes.Where(r => r.Route_id == firstRoute.Route_id).FirstOrDefault() == null)
					{
						// When the reference site's output has no entry for the route, it is
						// flagged not applicable if the site is sign controlled or the movement's
						// Effective_control equals 4.
						if (nwSite.Site.IsSignControlled || mcv.Effective_control == 4)
						{
							_refSiteNA = true;
						}
					}
				}
			}
		}

		// The reference shown is the active reference among signalised sites, falling back to the
		// first signalised site; with no signalised sites the message text stays empty.
		var refSite = network.SortedSignalNetworkSites.Where ( s => s.IsReference_active ).FirstOrDefault ( );
		if (refSite == null)
		{
			refSite = network.SortedSignalNetworkSites.FirstOrDefault ( );
		}

		if (refSite != null)
		{
			// A site in a CCG is reported by its CCG ID and name, otherwise by its intersection ID
			// and site name; an empty name is shown as "NA".
			messageRun.Text = string.Format ( TryFindResource ( "reportNetworkSignalOffsetsRefSite" ) as string, 
				refSite.NetworkCCG == null ? refSite.Site.Intersectionid : refSite.NetworkCCG.NetworkCCGID, 
				refSite.NetworkCCG == null ? ( refSite.Site.Name == "" ? "NA" : refSite.Site.Name ) :(refSite.NetworkCCG.Name =="" ? "NA" : refSite.NetworkCCG.Name ));
		}
		paragMessage.Inlines.Add ( messageRun );

		var refFootnoteRun = new Run ( "1" );
		refFootnoteRun.Style = TryFindResource ( "outputReportStyleRunSuperscriptNetwork" ) as Style;
		paragMessage.Inlines.Add ( refFootnoteRun );
		paragMessage.Inlines.Add ( new LineBreak ( ) );

		tablerowgroupFootnote.Rows.Clear();
	}

	/// <summary>
	/// Renders one site's phase timing bar and adds it as a single borderless row to the given row
	/// group. The bar is laid out at imageWidth by imageHeight (1240 by 160 from the caller),
	/// scaled down into a half-size Viewbox, and given a double-size copy source for bitmap copies.
	/// </summary>
	private void populateTimingBar(NetworkSite ns, double imageWidth, double imageHeight, TableRowGroup tableRowGroup)
	{

		var outputset = AssignScheme.GetNetworkSiteOutputset(ns);

		double cycleTime = outputset.CurrentOutputSequence.Cycle_time;
		double extraTime = 15; // networkoutput graph bars should all have same 15 sec beyond extratime

		// Phases without a Phase object are excluded here, in populateTimingTable and in the table
		// width count, so bar, table and width use the same phase list.
		var outputSequencePhases = outputset.CurrentOutputSequence.SortedOutputPhases
		                                                          .Where ( p => p.Phase != null )
		                                                          .ToList ( );

		var segments = GetDisplayedBarSegments ( ns, cycleTime, extraTime, outputSequencePhases );

		// Timing bar

		var newTblRow = new TableRow ( );

		// Width 620 doubled by the 2x layout transform below gives 1240, the width it is measured
		// and arranged to.
		var timingBar = new SignalTimingBar ( )
		{
			ShowTitle = false, ShowSegmentTitles = true, ShowSegmentDurationLabels = false, ReferencePhaseDrawn = true,
			CycleTime = cycleTime, ExtraTime = extraTime,
			Segments = segments, Width = 620
		};


		timingBar.LayoutTransform = new ScaleTransform ( 2, 2 );
		// Measure, Arrange and UpdateLayout are done here because the bar is not yet part of a
		// visible tree, and it needs its layout before being wrapped for display and copying.
		timingBar.Measure ( new System.Windows.Size ( imageWidth, imageHeight ) );
		timingBar.Arrange ( new Rect ( 0, 0, imageWidth, imageHeight ) );
		timingBar.UpdateLayout ( );

		// Half of the layout size, 620 by 80 for the caller's values, so the doubled bar is shown
		// at a normal size.
		var wrap = new Viewbox ( )
		{
			Width = imageWidth / 2,
			Height = imageHeight / 2,
			Margin = new Thickness ( 5, 0, 0, 0 ),
			Child = timingBar
		};

		var adf = new BitmappableInlineUIContainer ( wrap )
		{
			PreferredCopySourceWidth = imageWidth * 2, PreferredCopySourceHeight = imageHeight * 2
		};

		var newParag = new Paragraph ( adf );
		var newTblCell = createCell ( newParag );
		newTblCell.BorderThickness = new Thickness(0);

		newTblRow.Cells.Add ( newTblCell );

		tableRowGroup.Rows.Add ( newTblRow );

	}

	/// <summary>
	/// Builds a table for one site with five rows (phase name, change time, green time, phase time,
	/// split) and one column per phase, then appends it and an empty spacer row to the given row
	/// group.
	/// </summary>
	private void populateTimingTable(NetworkSite ns, TableRowGroup tableRowGroup)
	{
		var outputset = AssignScheme.GetNetworkSiteOutputset(ns);

		var outputSequencePhases = outputset.CurrentOutputSequence.SortedOutputPhases
		                                                          .Where ( p => p.Phase != null )
		                                                          .ToList ( );


		var siteMargin = new Thickness(5, 0, 0, 0);

		var siteTable = new Table ( );
		siteTable.Margin = new Thickness(5, 0, 0, 0); //  left
		siteTable.CellSpacing = 0;
		siteTable.BorderThickness = new Thickness(0.5);
		siteTable.BorderBrush = TryFindResource ( "brushDialogGroupBoxBorder" ) as System.Windows.Media.Brush;
		siteTable.Style = TryFindResource ( "outputReportStyleTable" ) as Style;

		// columns
		var numColumns = outputSequencePhases.Count + 1;
		var firstColumnWidth = new GridLength ( 150 );
		var colWidth = new GridLength ( 50 );

		siteTable.Columns.Add (
		                       new TableColumn
		                       {
			                       Width = firstColumnWidth
		                       } );

		// Starts at 1 because column 0 is the 150 unit header column added above.
		for (var i = 1; i < numColumns; ++i)
		{
			siteTable.Columns.Add (
			                       new TableColumn
			                       {
				                       Width = colWidth
			                       } );
		}

		var trows = new []
		            {
			            new TableRow ( ),
			            new TableRow ( ),
			            new TableRow ( ),
			            new TableRow ( ),
			            new TableRow ( )
		            };


		trows[0].Cells.Add ( createRowHeaderCell ( TryFindResource ( "reportNetworkSignalPhaseTimingsPhase" ) as string, siteMargin ) );
		trows[1].Cells.Add ( createRowHeaderCell ( TryFindResource ( "reportNetworkSignalPhaseTimingsPhaseChangeTime" ) as string, siteMargin ) );
		trows[2].Cells.Add ( createRowHeaderCell ( TryFindResource ( "reportNetworkSignalPhaseTimingsGreenTime" ) as string, siteMargin ) );
		trows[3].Cells.Add ( createRowHeaderCell ( TryFindResource ( "reportNetworkSignalPhaseTimingsPhaseTime" ) as string, siteMargin ) );
		trows[4].Cells.Add ( createRowHeaderCell ( TryFindResource ( "reportNetworkSignalPhaseTimingsPhaseSplit" ) as string, siteMargin ) );

		foreach (var phase in outputSequencePhases)
		{
			trows[0].Cells.Add ( createBorderedValueCell ( phase.Phase.Name ) );
			trows[1].Cells.Add ( createBorderedValueCell ( phase.Change_time.ToString ( _formatTimingResults ) ) );
			trows[2].Cells.Add ( createBorderedValueCell ( phase.Displayed_green_time.ToString ( _formatTimingResults ) ) );
			trows[3].Cells.Add ( createBorderedValueCell ( phase.Phase_time.ToString ( _formatTimingResults ) ) );
			// The split value gets the percentage unit appended; if that resource is missing, the
			// null-conditional yields null and only the number is shown.
			trows[4].Cells.Add ( createBorderedValueCell ( phase.Phase_split_percent.ToString ( _formatTimingResults ) + ( TryFindResource ( "unitstring_Percentage" ) )
				                                               ?.ToString ( ) ) );
		}

		var trGroup = new TableRowGroup ( );
		trGroup.Rows.Add ( trows[0] );
		trGroup.Rows.Add ( trows[1] );
		trGroup.Rows.Add ( trows[2] );
		trGroup.Rows.Add ( trows[3] );
		trGroup.Rows.Add ( trows[4] );

		siteTable.RowGroups.Add ( trGroup );
		tableRowGroup.Rows.Add ( new TableRow ( ) );

		// The site table is nested in a Section inside a cell of the last row just added, so it
		// sits in the caller's outer table.
		tableRowGroup.Rows.Last ( ).Cells.Add ( new TableCell ( new Section ( siteTable ) ) );

		tableRowGroup.Rows.Add ( new TableRow ( ) );
		tableRowGroup.Rows.Last ( ).Cells.Add ( new TableCell ( new Paragraph ( new Run ( "" ) ) ) );
	}

    /// <summary>
    /// Lazily produces copies of a collection of inlines. A Run is copied by its text only. A Span
    /// is recreated as the same runtime type through its parameterless constructor and refilled
    /// with recursive clones of its children. Any other inline type yields nothing.
    /// </summary>
    private static IEnumerable<Inline> CloneInlines(InlineCollection inlines) 
    {
        foreach (var inline in inlines) 
        {
            Inline newInline = null;

            if (inline is Run runInline)
            {
                newInline = new Run(runInline.Text);
            }
            else if (inline is Span spanInline)
            {
                var newSpan = (Span)Activator.CreateInstance(inline.GetType());

                // Recursively clone and add inlines
                foreach (var newSpanSubInline in CloneInlines(spanInline.Inlines)) 
                {
                    newSpan.Inlines.Add(newSpanSubInline);
                }

                newInline = newSpan;
            }

            // Yield the inline
            if (newInline != null)
            {
                yield return newInline;
            }
        }
    }
    
	/// <summary>
	/// Builds the bar segments for one site. Each phase's green becomes a segment, with its start
	/// wrapped into the cycle. Intergreen segments from AddInterGreenSegments are then inserted
	/// between each pair of consecutive greens, and across the cycle boundary from the last green
	/// to the first. The result is ordered by start time.
	/// </summary>
	private List<SignalTimingBarSegment> GetDisplayedBarSegments(
		NetworkSite ns,
		double cycleTime,
		double extraTime,
		IEnumerable<Output_phase> phases)
	{

		var outputset = AssignScheme.GetNetworkSiteOutputset(ns);

		// Start is reduced modulo the cycle while End is kept as given, so a green crossing the
		// cycle boundary can end beyond cycleTime.
		var allSegments = phases.Select(
			p => new SignalTimingBarSegment(cycleTime, extraTime)
			{
				Start = p.Green_start % cycleTime,
				End = p.Green_end,
				Type = SignalTimingBarSegmentType.Green,
				Title = p.Phase.Name,
				Phase = p
			}).OrderBy(s => s.Start).ToList();

		// Add intergreens
		var segments = allSegments.OrderBy(s => s.Start).ToList();
		var phasesCount = allSegments.Count;
		if (phasesCount > 0)
		{
			// A wrap-around intergreen is added unless the last green runs straight into the
			// first; with cycle 90, a last green ending at 95 and a first green starting at 5, 95
			// - 90 = 5 and no intergreen is added.
			if (allSegments.Last().End - cycleTime != allSegments.First().Start)
			{
				var segment = allSegments.Last();
				var nextSegment = allSegments.First();
				// Takes the phase just before the segment's phase in sorted output order, matched
				// by name; if the segment's phase is first, the result is empty and the last phase
				// is used instead.
				var nextOutputPhase = outputset.CurrentOutputSequence.SortedOutputPhases.Where(p => p.Phase != null).TakeWhile(
					p => p.Phase.Name != segment.Phase.Phase.Name).LastOrDefault();
				if (nextOutputPhase == null)
				{
					nextOutputPhase = outputset.CurrentOutputSequence.SortedOutputPhases.Where(p => p.Phase != null).Last();
				}
				segments.AddRange(AddInterGreenSegments(segment, nextSegment, nextOutputPhase, cycleTime, extraTime));
			}

			// Pairs consecutive greens in start order; the phase for the intergreen timings is
			// chosen by the same preceding-phase rule as above.
			for (int i = 1; i < phasesCount; i++)
			{
				var segment = allSegments[i - 1];
				var nextSegment = allSegments[i];
				var nextOutputPhase = outputset.CurrentOutputSequence.SortedOutputPhases.Where(p => p.Phase != null).TakeWhile(
					p => p.Phase.Name != segment.Phase.Phase.Name).LastOrDefault();
				if (nextOutputPhase == null)
				{
					nextOutputPhase = outputset.CurrentOutputSequence.SortedOutputPhases.Where(p => p.Phase != null).Last();
				}
				segments.AddRange(AddInterGreenSegments(segment, nextSegment, nextOutputPhase, cycleTime, extraTime));
			}
		}

		return segments.OrderBy(s => s.Start).ToList();
	}

	/// <summary>
	/// Returns the intergreen segments between one green segment and the next, and can adjust the
	/// green segments themselves. Yellow and all-red times come from nextOutputPhase. When those do
	/// not add up to the segment phase's Start_intergreen, a single averaged intergreen block is
	/// returned instead of yellow and red.
	/// </summary>
	private List<SignalTimingBarSegment> AddInterGreenSegments(
		SignalTimingBarSegment segment,
		SignalTimingBarSegment nextSegment,
		Output_phase nextOutputPhase,
		double cycleTime,
		double extraTime)
	{
		var phaseTime = segment.Phase.Phase_time;
		double phaseAllRedTime = nextOutputPhase.Phase.All_red_time;

		double displayedGreen = segment.Phase.Displayed_green_time;
		double phaseYellowTime = nextOutputPhase.Phase.Yellow_time;

		double segChangeTime = segment.Phase.Change_time;

		// mapped to cycle time range to prevent -ve duration
		double nextSegChangeTime = nextSegment.Phase.Change_time;
		var duration = SignalTimingBar.MakeInRange(nextSegChangeTime - segChangeTime, 0 , cycleTime, cycleTime);

		if (nextSegChangeTime == 0)
		{
			nextSegChangeTime = cycleTime;
		}

		var segments = new List<SignalTimingBarSegment>();

		// Example: yellow 3 plus all-red 2 against a Start_intergreen of 6 gives one averaged
		// block from the change time to change time + 6, wrapped into the cycle; the green segment
		// is left unchanged.
		if (phaseYellowTime + phaseAllRedTime != segment.Phase.Start_intergreen)
		{
			double intergreenDuration = segment.Phase.Start_intergreen;
			var intergreenEnd = segChangeTime + intergreenDuration;

			// A zero Start_intergreen yields an empty list.
			if (intergreenDuration > 0)
			{
				segments.Add(
					new SignalTimingBarSegment(cycleTime, extraTime)
					{
						Start = segChangeTime % cycleTime,
						End = intergreenEnd % cycleTime,
						Type = SignalTimingBarSegmentType.AveragedIntergreen,
						Phase = segment.Phase
					});
			}

			return segments;
		}

		double yellowDuration;
		double redDuration;
		double greenDuration;

		// If green, yellow and all-red exactly fill the gap between the two change times, all
		// three are used as they are.
		if (displayedGreen + phaseYellowTime + phaseAllRedTime == duration)
		{
			yellowDuration = phaseYellowTime;
			redDuration = phaseAllRedTime;
			greenDuration = displayedGreen;
		}
		else
		{
			// Otherwise each part is clamped in the order yellow, red, green to what remains; with
			// duration 4, yellow 3, all-red 2 and green 10 this gives yellow 3, red 1 and green 0.
			yellowDuration = Math.Min(duration, phaseYellowTime);

			redDuration = Math.Min(duration - yellowDuration, phaseAllRedTime);

			greenDuration = Math.Min(duration - (yellowDuration + redDuration), displayedGreen);
		}

		// Intergreen starts at the segment's change time, with yellow first, then red, then green.
		var startOfYellow = segChangeTime;
		var startOfRed = startOfYellow + yellowDuration;
		var startOfGreen = startOfRed + redDuration;

		// The current green segment is moved to run from the end of red to the next segment's
		// change time, both wrapped into the cycle.
		segment.Start = startOfGreen % cycleTime;
		segment.End = nextSegChangeTime % cycleTime;

		if (yellowDuration > 0)
		{
			segments.Add(
				new SignalTimingBarSegment(cycleTime, extraTime)
				{
					Start = startOfYellow % cycleTime,
					End = startOfRed % cycleTime,
					Type = SignalTimingBarSegmentType.Yellow,
					Phase = segment.Phase
				});
		}

		// The red segment hides its start label.
		if (redDuration > 0)
		{
			segments.Add(
				new SignalTimingBarSegment(cycleTime, extraTime)
				{
					ShowStartLabel = false,
					Start = startOfRed % cycleTime,
					End = startOfGreen % cycleTime,
					Type = SignalTimingBarSegmentType.Red,
					Phase = segment.Phase
				});
		}

		// With no green time and a zero phase time for the next phase, both phase names are put on
		// the next segment and this segment's title is cleared, so a single combined label is
		// drawn.
		if (greenDuration == 0 && nextSegment.Phase.Phase_time == 0)
		{
			nextSegment.Title = segment.Title + " " + nextSegment.Title;
			segment.Title = "";
		}

		return segments;
	}

	/// <summary>
	/// Adds the footnote text for key once; a key already present is left as it is. The resource
	/// name gets a "C" suffix when offsets are not calculated, a "B" suffix when _refSiteNA is set,
	/// and no suffix otherwise.
	/// </summary>
	private void addFootnote(SortedDictionary<string, string> fnDict, string key)
	{
		if (fnDict.ContainsKey(key))
		{
			return;
		}

		if (Network.SignalOffsetOption == NetworkSignalOffsetOption.NotCalculated)
		{
			fnDict.Add(key, TryFindResource($"reportNetworkSignalOffsetsFootnote_{key}C") as string);
			return;
		}

		if (_refSiteNA)
		{
			fnDict.Add(key, TryFindResource($"reportNetworkSignalOffsetsFootnote_{key}B") as string);
		}
		else
		{
			fnDict.Add(key, TryFindResource($"reportNetworkSignalOffsetsFootnote_{key}") as string);
		}
	}

	/// <summary>
	/// Clears the given paragraph and fills it with a site icon and a "prefix, intersection ID,
	/// name and folder" label, showing "NA" for an empty site or folder name, then returns the same
	/// paragraph.
	/// </summary>
	public static Paragraph AddNetworkSiteInfo(NetworkSite nsite, Paragraph parag)
	{
		parag.Inlines.Clear();

		var tmpImage = new Image();
		tmpImage.Width = 19;
		tmpImage.Height = 19;
		tmpImage.Stretch = Stretch.None;
		tmpImage.VerticalAlignment = VerticalAlignment.Center;
		// The icon is always the one for the default intersection type, whatever the site's type.
		tmpImage.Source = SvgHelper.GetSiteTypeIcon(default(enumSIIntersectionTypes));
		tmpImage.SnapsToDevicePixels = true;

		var siteImage = new BitmappableInlineUIContainer(tmpImage);
		siteImage.PreferredCopyHeight = tmpImage.Height;
		siteImage.PreferredCopySourceHeight = tmpImage.Height;
		siteImage.PreferredCopyMaxHeight = tmpImage.Height;

		// Signalised sites that are neither pedestrian crossings nor SPUI get a copy width of 9
		// instead of the full 19.
		if (nsite.Site.IsSignals && !nsite.Site.IsPedCrossing && !nsite.Site.IsSPUI)
		{
			siteImage.PreferredCopyWidth = 9;
			siteImage.PreferredCopySourceWidth = 9;
			siteImage.PreferredCopyMaxWidth = 9;
		}
		else
		{
			siteImage.PreferredCopyWidth = tmpImage.Width;
			siteImage.PreferredCopySourceWidth = tmpImage.Width;
			siteImage.PreferredCopyMaxWidth = tmpImage.Width;
		}

		parag.Inlines.Add(siteImage);
		parag.Inlines.Add(" ");
		var siteNameRun = new Run
		{
			BaselineAlignment = BaselineAlignment.Center,
			Text = Application.Current.TryFindResource("reportHeaderSitePrefix") as string + " " + nsite.Site.Intersectionid +
			       string.Format(
				       Application.Current.TryFindResource("stringReportNameStringFormatSiteFolders") as string,
				       nsite.Site.Name == "" ? "NA" : nsite.Site.Name, nsite.Site.SiteFolder.Name == "" ? "NA" : nsite.Site.SiteFolder.Name)
		};
		parag.Inlines.Add(siteNameRun);
		parag.Style = (Style)Application.Current.TryFindResource("outputReportStyleParagraphSiteNameNetwork2");
		parag.TextAlignment = TextAlignment.Left;
		return parag;
	}

	/// <summary>
	/// Clears the given paragraph and fills it with a 14 unit CCG icon from the packaged
	/// application images and a "prefix, CCG ID and name" label, with "NA" for an empty name, then
	/// returns the paragraph.
	/// </summary>
	public static Paragraph AddCCGInfo(NetworkCCG ccg, Paragraph parag)
	{
		parag.Inlines.Clear();
		var img = new System.Windows.Controls.Image();
		img.Width = 14;
		img.Height = 14;
		img.Stretch = Stretch.Uniform;
		img.Source = new BitmapImage(new Uri("pack://application:,,,/images/NETWORKINPUT_CommonControlPhasing_19.png"));
		img.SnapsToDevicePixels = true;
		var siteImage = new InlineUIContainer(img);
		parag.Inlines.Add(siteImage);
		parag.Inlines.Add(" ");
		var siteNameRun = new Run ( );
		siteNameRun.Text = Application.Current.TryFindResource ( "reportHeaderCCGPrefix" )?.ToString() + " " + ccg.NetworkCCGID + string.Format(
			                   Application.Current.TryFindResource ( "stringReportNameStringFormat" ) as string, ccg.Name == "" ? "NA" : ccg.Name );
		parag.Inlines.Add(siteNameRun);
		parag.Style = (Style) Application.Current.TryFindResource("outputReportStyleParagraphSiteNameNetwork2");
		parag.TextAlignment = TextAlignment.Left;
		return parag;
	}
	
	    /// <summary>
	    /// Describes how a site's cycle time was chosen, using resource format strings. It returns
	    /// an empty string when the site or its output set is null, or when no branch matches the
	    /// option values. A nonzero minimum cycle time flag takes precedence over every other
	    /// option.
	    /// </summary>
	    private static string getCycleTimeOptionStr(NetworkSite nsite, AssignScheme scheme)
    {
        var site = nsite.Site;
        var ccg = nsite.NetworkCCG;
        var outputSet = scheme.GetNetworkSiteOutputset(nsite);
        var output = scheme.NetworkOutput;
        var cycleTimeOptionStr = string.Empty;

        if (site == null || outputSet == null)
        {
            return cycleTimeOptionStr;
        }

        if (outputSet.CurrentOutputSequence.Cycle_time_minimum_flag != 0)
        {
            cycleTimeOptionStr = string.Format(
                Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string,
                Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_MinCycleTime") as string);
            return cycleTimeOptionStr;
        }

        if (ccg != null)
        {
            // CCG members are described from the sequence of the CCG's first sorted site, so every
            // member gets the same wording.
            var ccgSequence = scheme.GetNetworkSiteOutputset(ccg.SortedNetworkSites.First()).CurrentOutputSequence;

            if (ccg.CoordinatedOption == NetworkSignalisedSiteCoordinationOption.NotCoordinated)
            {
                var ccgCycleTimeOption = ccgSequence.Cycle_time_option;
                // Options 0, 2 and 3 use the plain format with the option's dialog text prefixed
                // by "CCG ". Options 1 and 4 use the optimum format, which also names the
                // network's performance measure objective.
                switch (ccgCycleTimeOption)
                {
                    case 0:
                    case 2:
                    case 3:
                        cycleTimeOptionStr = string.Format(
                            Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as
                                string, "CCG " + Application.Current.TryFindResource
                            ("dialogtextSequenceDataCycleTimeOption_" + ccgCycleTimeOption)?.ToString());
                        break;
                    case 1:
                    case 4:
                        cycleTimeOptionStr = string.Format(
                            Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionOptimumStr") as
                                string, "CCG " + Application.Current.TryFindResource
                            ("dialogtextSequenceDataCycleTimeOption_" + ccgCycleTimeOption)?.ToString(),
                            Application.Current.TryFindResource("reportOptimumCycleTimeObjective_" + nsite.Network.Performance_measure));
                        break;
                }

                // Option 4 adds a second line with the max green percent, formatted to one decimal
                // place.
                if (ccgCycleTimeOption == 4)
                {
                    var ctOptStr = ccgSequence.Max_green_percent.ToString("F1");
                    cycleTimeOptionStr = cycleTimeOptionStr + Environment.NewLine +
                                         string.Format(
                                             Application.Current.TryFindResource(
                                                 "reportHeaderOutputOptMaxGreenSettings") as string, ctOptStr);
                }
            }
            else if (ccg.CoordinatedOption == NetworkSignalisedSiteCoordinationOption.Coordinated)
            {
                if (output.Cycle_time_option == 0)
                {
                    cycleTimeOptionStr += string.Format(
                        Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as
                            string,
                        Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_NwCycleTimeProg") as string);
                }
                else if (output.Cycle_time_option == 1)
                {
                    cycleTimeOptionStr += string.Format(
                        Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionOptimumStr") as
                            string,
                        Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_NwCycleTimeOpt"),
                        Application.Current.TryFindResource("reportOptimumCycleTimeObjective_" + nsite.Network.Performance_measure));
                }
                else if (output.Cycle_time_option == 2)
                {
                    // With network option 2, a CCG sequence option of 3 is described with the
                    // CCG's own option text instead of the network user wording.
                    if (ccgSequence.Cycle_time_option == 3)
                    {
                        cycleTimeOptionStr += string.Format(
                            Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as
                                string,
                            "CCG " + Application.Current.TryFindResource
                            ("dialogtextSequenceDataCycleTimeOption_" + ccgSequence.Cycle_time_option)?.ToString());
                    }
                    else
                    {
                        cycleTimeOptionStr += string.Format(
                            Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as
                                string,
                            Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_NwCycleTimeUser") as string);
                    }
                }
            }
        }
        else
        {
            // Sites outside a CCG use their own output sequence for the checks below.
            var siteSequence = outputSet.CurrentOutputSequence;

            if (nsite.CoordinatedOption == NetworkSignalisedSiteCoordinationOption.NotCoordinated)
            {
                var siteCycleTimeOption = siteSequence.Cycle_time_option;
                switch (siteCycleTimeOption)
                {
                    case 0:
                    case 2:
                    case 3:
                        cycleTimeOptionStr = string.Format(
                            Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as
                                string, "Site " + Application.Current.TryFindResource
                            ("dialogtextSequenceDataCycleTimeOption_" + siteCycleTimeOption)?.ToString());
                        break;
                    case 1:
                    case 4:
                        cycleTimeOptionStr = string.Format(
                            Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionOptimumStr") as
                                string, "Site " + Application.Current.TryFindResource
                            ("dialogtextSequenceDataCycleTimeOption_" + siteCycleTimeOption)?.ToString(),
                            Application.Current.TryFindResource("reportOptimumCycleTimeObjective_" + site.ModelSetting.Performance_measure));
                        break;
                }

                if (siteCycleTimeOption == 4)
                {
                    var ctOptStr2 = siteSequence.Max_green_percent.ToString("F1");
                    cycleTimeOptionStr = cycleTimeOptionStr + Environment.NewLine +
                                         string.Format(
                                             Application.Current.TryFindResource(
                                                 "reportHeaderOutputOptMaxGreenSettings") as string, ctOptStr2);
                }
            }
            else if (nsite.CoordinatedOption == NetworkSignalisedSiteCoordinationOption.Coordinated)
            {
                if (output.Cycle_time_option == 0)
                {
                    cycleTimeOptionStr = string.Format(
                        Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as
                            string,
                        Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_NwCycleTimeProg") as string);
                }
                else if (output.Cycle_time_option == 1)
                {
                    cycleTimeOptionStr = string.Format(
                        Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionOptimumStr") as
                            string,
                        Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_NwCycleTimeOpt"),
                        Application.Current.TryFindResource("reportOptimumCycleTimeObjective_" + nsite.Network.Performance_measure));
                }
                else if (output.Cycle_time_option == 2)
                {
                    // Coordinated standalone sites with network option 2 get the "user phases"
                    // wording when their sequence option is 3, and the plain network user wording
                    // otherwise.
                    if (siteSequence.Cycle_time_option != 3)
                    {
                        cycleTimeOptionStr = string.Format(
                            Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as
                                string,
                            Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_NwCycleTimeUser") as string);
                    }
                    else
                    {
                        cycleTimeOptionStr = string.Format(
                            Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as
                                string,
                            Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_NwCycleTimeUserPhases") as string);
                    }
                }
            }
        }

        return cycleTimeOptionStr;
    }
}
