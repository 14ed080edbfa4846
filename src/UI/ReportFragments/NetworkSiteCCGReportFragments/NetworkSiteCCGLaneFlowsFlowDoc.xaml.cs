/*
 * Builds a per-site lane-flow table in a WPF flow document. For each network site it adds a name
 * row. For each leg that has approach lanes it adds a title row, a two-row header and one value
 * row per lane, then an approach totals row. Each site with vehicle output ends with an
 * all-vehicles pair of rows. Footnote keys are gathered in one sorted dictionary while lane rows
 * are built and are rendered once at the end. The whole table is rebuilt from scratch whenever the
 * network, the template fragment or the subscribed user options change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;

// MIMEVIA INTERSECTION Class Library
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteCCGReportFragments
{
	/// <summary>
	/// Interaction logic for NetworkSiteCCGLaneFlowsFlowDoc.xaml
	/// </summary>
	public partial class NetworkSiteCCGLaneFlowsFlowDoc : BaseNetworkCCGOutputFlowDocument
	{

		#region XAML Constructor

		/// <summary>
		/// XAML constructor
		/// </summary>
		public NetworkSiteCCGLaneFlowsFlowDoc() : base()
		{
			this.InitializeComponent();
		}

		#endregion


		#region Event Handlers

		/// <summary>
		/// Moves the two option subscriptions from the old network to the new one: they are removed
		/// before the base handling and added after it. Setting the network to null therefore
		/// leaves this document deaf to option changes, and replacing it keeps a single
		/// subscription.
		/// </summary>
		protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
		{
			if (args.OldValue != null)
			{
				// Removal with a freshly created delegate works because delegate equality compares
				// target and method, not the delegate instance.
				UserSettingsManager.Options_Highlight_Special_Results_Changed -=
					new EventHandler(UserSettingsManager_Show_Road_Names_Changed);
				UserSettingsManager.Options_LegOrder_Changed -=
					new EventHandler(UserSettingsManager_Show_Road_Names_Changed);
			}

			base.NetworkPropertyChanged(args);

			if (args.NewValue != null)
			{
				UserSettingsManager.Options_Highlight_Special_Results_Changed +=
					new EventHandler(UserSettingsManager_Show_Road_Names_Changed);
				UserSettingsManager.Options_LegOrder_Changed +=
					new EventHandler(UserSettingsManager_Show_Road_Names_Changed);
			}
		}


		/// <summary>
		/// Rebuilds only once a network exists, since CreateDocumentContent reads NetworkCCG.
		/// </summary>
		protected override void UserReportTemplateReportFragmentPropertyChanged(
			DependencyPropertyChangedEventArgs args)
		{
			base.UserReportTemplateReportFragmentPropertyChanged(args);

			if (Network == null)
				return;

			CreateDocumentContent();
		}


		/// <summary>
		/// Handler for whenever the special results highlighting or leg order options change.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
		{
			// Either option change triggers a full rebuild rather than an incremental update.
			CreateDocumentContent();
		}


		/// <summary>
		/// Handler for whenever the user's standard report fragment settings change.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void UserSettingsManager_StandardReportFragmentSettingsChanged(
			object sender, EventArgs e)
		{
			CreateDocumentContent();
		}

		#endregion


		#region Overrides

		/// <summary>
		/// Rebuilds the lane table and footnotes from the current network output and user options.
		/// </summary>
		protected override void CreateDocumentContent()
		{
			// Returns before any rows are cleared, so the previous table stays on screen while
			// there is no network output.
			if (NetworkCCG.Network.NetworkOutput == null)
				return;

			// Shared by every site and lane, so each footnote number is listed once, in key order
			// "1" to "7", however many lanes trigger it.
			SortedDictionary<string, string> footnotes = new SortedDictionary<string, string>();
			// Cleared on every call; without this each rebuild would append a second copy of the
			// table.
			tablerowgroupLaneArrivalFlowsOutput.Rows.Clear();

			foreach (NetworkSite ns in NetworkCCG.SortedNetworkSites)
			{
				Site site = ns.Site;
				Outputset os = ns.SiteOutputset;
				string noValue = TryFindResource("reportValueNAText") as string;

				TableRow tr = new TableRow();
				TableCell tc =
					createSiteNameCell(ns.Site);

				// The site name row spans every table column.
				tc.ColumnSpan = tableLaneArrivalFlows.Columns.Count;

				tc.Style = TryFindResource("outputReportStyleTableCellLeg") as System.Windows.Style;

				tr.Cells.Add(tc);

				tablerowgroupLaneArrivalFlowsOutput.Rows.Add(tr);

				// A site without an output set gets only its name row.
				if (os != null)
				{
					int maxLane = 0;

					// First pass: maxLane becomes the largest movement count over all legs,
					// including legs skipped later for having no approach lanes. For example, legs
					// with 2, 3 and 3 movements give maxLane 3.
					using (var legEnumerator =
						os.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports,
						UserSettingsManager.Options_Interface.StartingLegInReports,
						UserSettingsManager.Options_Interface.PairLegsTogetherInReports).GetEnumerator())
					{
						while (legEnumerator.MoveNext())
						{
							var lc = legEnumerator.Current.Leg.SortedExistingMovVehODs.
								Select(i => i.DestinationLeg).Count();

							if (lc <= maxLane)
								continue;

							maxLane = lc;
						}
					}

					// Second pass over the same user leg order. Each leg with approach lanes gets
					// a title row, header rows tr2/tr3, lane rows and an approach row.
					using (var legEnumerator =
						os.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports,
						UserSettingsManager.Options_Interface.StartingLegInReports,
						UserSettingsManager.Options_Interface.PairLegsTogetherInReports).GetEnumerator())
					{
						while (legEnumerator.MoveNext())
						{
							Output_leg ol = legEnumerator.Current;

							if (ol.SortedOutputApproachLanes.Count() < 1)
								continue;

							// movCount is this leg's number of movement columns. It is padded up
							// to maxLane by filler cells so that later columns line up across
							// legs.
							int movCount = ol.Leg.SortedExistingMovVehODs.Select(i => i.DestinationLeg).Count();

							TableRow tr1 = new TableRow();
							tr1.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;

							Paragraph paraRun = null;
							paraRun = new Paragraph(new Run(String.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + ol.Orientation.ToString()),
								ol.Leg.Name)));
							paraRun.Padding = new Thickness(0, 2, 0, 2);
							TableCell newCell = new TableCell(paraRun);

							newCell.ColumnSpan = tableLaneArrivalFlows.Columns.Count;

							tr1.Cells.Add(newCell);
							tablerowgroupLaneArrivalFlowsOutput.Rows.Add(tr1);

							// tr2 and tr3 form a two-row header. tr2 cells with RowSpan 2 also
							// occupy tr3, so tr3 only receives the "from" label, one destination
							// per movement, and blanks under Total and %HV.
							TableRow tr2 = new TableRow();
							tr2.Background = TryFindResource("outputReportBrushTableHeaderBackground") as System.Windows.Media.Brush;
							tr2.Foreground = TryFindResource("outputReportBrushTableHeaderForeground") as System.Windows.Media.Brush;
							paraRun = new Paragraph(new Run(TryFindResource("reportLaneFlowsTurnMov") as string));
							paraRun.Padding = new Thickness(0, 2, 0, 2);
							TableCell newCell1 = new TableCell(paraRun);

							tr2.Cells.Add(newCell1);

							TableRow tr3 = new TableRow();
							tr3.Background = TryFindResource("outputReportBrushTableHeaderBackground") as System.Windows.Media.Brush;
							tr3.Foreground = TryFindResource("outputReportBrushTableHeaderForeground") as System.Windows.Media.Brush;
							paraRun = new Paragraph(new Run(String.Format(TryFindResource(
								"reportLaneFlowsFromLegToLeg") as string,
								TryFindResource("enumLegOrientationsShort_" + ol.Orientation.ToString()))));
							paraRun.Padding = new Thickness(0, 2, 0, 2);
							paraRun.TextAlignment = TextAlignment.Left;
							TableCell newCell2 = new TableCell(paraRun);

							tr3.Cells.Add(newCell2);

							foreach (Movement_vehicle_od i in ol.Leg.SortedExistingMovVehODs)
							{
								paraRun = new Paragraph(new Run(i.ODMovName));
								paraRun.Padding = new Thickness(0, 2, 0, 2);
								paraRun.TextAlignment = TextAlignment.Right;
								TableCell newCell3 = new TableCell(paraRun);

								tr2.Cells.Add(newCell3);

								Paragraph paraRun1 = new Paragraph();
								paraRun1.Inlines.Add(new LineBreak());
								paraRun1.Inlines.Add(new Run(TryFindResource("enumLegOrientationsShort_" + i.Destination.ToString()) as string));
								paraRun1.Padding = new Thickness(0, 2, 0, 2);
								paraRun1.TextAlignment = TextAlignment.Right;
								TableCell newCell4 = new TableCell(paraRun1);

								tr3.Cells.Add(newCell4);
							}

							Paragraph paraRun4 = new Paragraph(new Run(TryFindResource("reportLaneFlowsTotal") as string));
							paraRun4.Padding = new Thickness(0, 2, 0, 2);
							paraRun4.TextAlignment = TextAlignment.Right;
							TableCell newCell5 = new TableCell(paraRun4);
							tr2.Cells.Add(newCell5);

							Paragraph paraRun5 = new Paragraph(new Run(TryFindResource(
								"reportLaneFlowsPercentHV") as string));
							paraRun5.Padding = new Thickness(0, 2, 0, 2);
							paraRun5.TextAlignment = TextAlignment.Right;
							TableCell newCell6 = new TableCell(paraRun5);
							tr2.Cells.Add(newCell6);

							// These two blanks in tr3 sit under the Total and %HV titles of tr2.
							Paragraph paraRun6 = new Paragraph(new Run(""));
							paraRun6.Padding = new Thickness(0, 2, 0, 2);
							paraRun6.TextAlignment = TextAlignment.Right;
							TableCell newCell7 = new TableCell(paraRun6);
							tr3.Cells.Add(newCell7);

							Paragraph paraRun7 = new Paragraph(new Run(""));
							paraRun7.Padding = new Thickness(0, 2, 0, 2);
							paraRun7.TextAlignment = TextAlignment.Right;
							TableCell newCell8 = new TableCell(paraRun7);
							tr3.Cells.Add(newCell8);

							Paragraph paraRun9 = new Paragraph(new Run(""));
							paraRun9.Padding = new Thickness(0, 2, 0, 2);
							paraRun9.TextAlignment = TextAlignment.Right;
							TableCell newCell10 = new TableCell(paraRun9);
							newCell10.RowSpan = 2;
							// The filler width is maxLane - movCount + 1, so it is always at least
							// one column. A 2-movement leg with maxLane 3 gets width 2; a
							// 3-movement leg gets width 1.
							newCell10.ColumnSpan = maxLane - movCount + 1;
							newCell10.Background = TryFindResource("outputReportBrushTableHeaderBackground") as System.Windows.Media.Brush;
							newCell10.Foreground = TryFindResource("outputReportBrushTableHeaderForeground") as System.Windows.Media.Brush;
							tr2.Cells.Add(newCell10);

							Paragraph paraRun12 = new Paragraph(new Run(TryFindResource("reportLaneFlowsCap") as string));
							paraRun12.Padding = new Thickness(0, 14, 0, 2);
							paraRun12.TextAlignment = TextAlignment.Right;
							TableCell newCell13 = new TableCell(paraRun12);
							newCell13.RowSpan = 2;
							newCell13.Background = TryFindResource("outputReportBrushTableHeaderBackground") as System.Windows.Media.Brush;
							newCell13.Foreground = TryFindResource("outputReportBrushTableHeaderForeground") as System.Windows.Media.Brush;
							tr2.Cells.Add(newCell13);

							Paragraph paraRun13 = new Paragraph(new Run(TryFindResource(
								"reportLaneFlowsDegSatn") as string));
							paraRun13.Padding = new Thickness(0, 2, 0, 2);
							paraRun13.TextAlignment = TextAlignment.Right;
							TableCell newCell14 = new TableCell(paraRun13);
							newCell14.RowSpan = 2;
							newCell14.Background = TryFindResource("outputReportBrushTableHeaderBackground") as System.Windows.Media.Brush;
							newCell14.Foreground = TryFindResource("outputReportBrushTableHeaderForeground") as System.Windows.Media.Brush;
							tr2.Cells.Add(newCell14);

							Paragraph paraRun14 = new Paragraph(new Run(TryFindResource("reportLaneFlowsLaneUtil") as string));
							paraRun14.Padding = new Thickness(0, 2, 0, 2);
							paraRun14.TextAlignment = TextAlignment.Right;
							TableCell newCell15 = new TableCell(paraRun14);
							newCell15.RowSpan = 2;
							newCell15.Background = TryFindResource("outputReportBrushTableHeaderBackground") as System.Windows.Media.Brush;
							newCell15.Foreground = TryFindResource("outputReportBrushTableHeaderForeground") as System.Windows.Media.Brush;
							tr2.Cells.Add(newCell15);

							Paragraph paraRun15 = new Paragraph(new Run(TryFindResource("reportLaneFlowsProbSL") as string));
							paraRun15.Padding = new Thickness(0, 2, 0, 2);
							paraRun15.TextAlignment = TextAlignment.Right;
							TableCell newCell16 = new TableCell(paraRun15);
							newCell16.RowSpan = 2;
							newCell16.Background = TryFindResource("outputReportBrushTableHeaderBackground") as System.Windows.Media.Brush;
							newCell16.Foreground = TryFindResource("outputReportBrushTableHeaderForeground") as System.Windows.Media.Brush;
							tr2.Cells.Add(newCell16);

							Paragraph paraRun16 = new Paragraph(new Run(TryFindResource(
								"reportLaneFlowsOverflowLaneNo") as string));
							paraRun16.Padding = new Thickness(0, 2, 0, 2);
							paraRun16.TextAlignment = TextAlignment.Right;
							TableCell newCell17 = new TableCell(paraRun16);
							newCell17.RowSpan = 2;
							newCell17.Background = TryFindResource("outputReportBrushTableHeaderBackground") as System.Windows.Media.Brush;
							newCell17.Foreground = TryFindResource("outputReportBrushTableHeaderForeground") as System.Windows.Media.Brush;
							tr2.Cells.Add(newCell17);

							// A header row uses 1 label + movCount + Total + %HV + filler (maxLane
							// - movCount + 1) + 5 spanning titles = maxLane + 9 columns. The rest
							// is padding. With 14 columns and maxLane 3, colsLeft is 2; at zero or
							// below no spacer is added.
							int colsLeft = tableLaneArrivalFlows.Columns.Count - maxLane - 9;

							if (colsLeft > 0)
							{
								Paragraph paraRun17 = new Paragraph(new Run(""));
								paraRun17.Padding = new Thickness(0, 2, 0, 2);
								paraRun17.TextAlignment = TextAlignment.Right;
								TableCell newCell18 = new TableCell(paraRun17);
								newCell18.RowSpan = 2;
								newCell18.ColumnSpan = colsLeft;
								newCell18.Background = TryFindResource("outputReportBrushTableHeaderBackground") as System.Windows.Media.Brush;
								newCell18.Foreground = TryFindResource("outputReportBrushTableHeaderForeground") as System.Windows.Media.Brush;
								tr2.Cells.Add(newCell18);
							}

							tablerowgroupLaneArrivalFlowsOutput.Rows.Add(tr2);
							tablerowgroupLaneArrivalFlowsOutput.Rows.Add(tr3);

							// Read once per leg. It gates every highlight in the lane rows below.
							bool showShortlaneFlows = UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted;

							foreach (Output_lane l in ol.SortedOutputApproachLanes)
							{
								// T2_reduced only counts when X1_flag is 1; for any other flag the
								// lane is treated as not reduced.
								bool t2Reduced = l.X1_flag == 1 ? l.T2_reduced : false;

								TableRow tr4 = new TableRow();

								// Laneno is zero-based, so lane 0 is shown as lane 1 through the
								// resource format string.
								tr4.Cells.Add(createValueCell(String.Format(TryFindResource(
									"reportOutputLaneFlowsLaneNumber") as string,
									(l.Laneno + 1)), TextAlignment.Left, enumSITableCellSuperscript.Superscript));

								foreach (Output_lane_od o in l.Output_lane_ods)
								{
									// The test is on Flow, but the printed value is Flow_capconstr
									// rounded to a whole number. A zero Flow prints "-".
									tr4.Cells.Add(createValueCell(o.Flow != 0 ? o.Flow_capconstr.ToString("F0") : "-",
										enumSITableCellSuperscript.Superscript));
								}

								tr4.Cells.Add(createValueCell(l.Flow_total_capconstr.ToString("F0"), enumSITableCellSuperscript.Superscript));
								tr4.Cells.Add(createValueCell(l.Flow_HV_pct_capconstr.ToString("F1"), enumSITableCellSuperscript.Superscript));

								// Filler with the same width as the header filler keeps the
								// capacity column under its title.
								TableCell newCell43 = new TableCell(new Paragraph(new Run("")));
								newCell43.ColumnSpan = maxLane - movCount + 1;
								tr4.Cells.Add(newCell43);

								#region Capacity

								string fnCapacity = "";

								// Short-lane effect wins over the minimum-capacity note. It marks
								// the cell "1" either way, but the site model setting chooses
								// whether the "1" or "1x" footnote text is stored.
								if (l.Capacity_shortlane_affected)
								{
									fnCapacity = "1";

									if (site.ModelSetting.Shortlane_upstream_delay_stops_included)
										addFootnote(footnotes, fnCapacity);
									else
										addFootnote(footnotes, "1x");
								}
								else if (Math.Abs(l.Capacity - l.Capacity_min) < 0.001)
								{
									fnCapacity = "2";

									addFootnote(footnotes, fnCapacity);
								}

								// Highlighted only when the lane is short-lane affected, reduced
								// and the option is on. Non-short-circuit & evaluates all three.
								tr4.Cells.Add(createValueCellWithSuperScript(l.Capacity.ToString("F0"),
									fnCapacity, TextAlignment.Right,
									(l.Capacity_shortlane_affected) & (t2Reduced) & (showShortlaneFlows)));

								#endregion

								string fnDegSatn = "";

								// X1_flag 1 maps to footnote 3 and X1_flag 2 to footnote 4; any
								// other value adds no footnote.
								if (l.X1_flag == 1)
								{
									fnDegSatn = "3";

									addFootnote(footnotes, fnDegSatn);
								}
								else if (l.X1_flag == 2)
								{
									fnDegSatn = "4";

									addFootnote(footnotes, fnDegSatn);
								}

								tr4.Cells.Add(createValueCellWithSuperScript(l.Deg_satn.ToString("F3"),
									fnDegSatn, TextAlignment.Right, (t2Reduced) & (showShortlaneFlows)));

								string fnUtil = "";

								// Underutil_flag 1, 2 and 3 map to footnotes 5, 6 and 7; other
								// values leave the cell unmarked.
								switch (l.Underutil_flag)
								{
									case 1:
										fnUtil = "5";
										addFootnote(footnotes, fnUtil);
										break;
									case 2:
										fnUtil = "6";
										addFootnote(footnotes, fnUtil);
										break;
									case 3:
										fnUtil = "7";
										addFootnote(footnotes, fnUtil);
										break;
								}

								// Util_factor is a fraction shown as a whole percent: 0.85 becomes
								// "85".
								tr4.Cells.Add(createValueCellWithSuperScript((l.Util_factor * 100).ToString("F0"),
									fnUtil, TextAlignment.Right, false));

								// Configuration 4 with no moved short-lane flow shows overflow
								// probability, configuration 1 shows the N/A text, and every other
								// lane shows blockage probability. A fraction of 0.0123 shows
								// "1.2", highlighted if above 0.001 percent and the option is on.
								if (l.Lane.Configuration == 4 && l.Shortlane_flow_moved == false)
								{
									tr4.Cells.Add(createValueCell((l.Prob_shortlane_overflow * 100).ToString("F1"),
										(Math.Abs(l.Prob_shortlane_overflow * 100) > 0.001) & (showShortlaneFlows)));
								}
								else if (l.Lane.Configuration == 1)
								{
									tr4.Cells.Add(createValueCell(noValue, enumSITableCellSuperscript.Superscript));
								}
								else
								{
									tr4.Cells.Add(createValueCell((l.Prob_blockage * 100).ToString("F1"),
										(Math.Abs(l.Prob_blockage * 100) > 0.001) & (showShortlaneFlows)));
								}

								// The overflow merge lane number is shown one-based; configuration
								// 1 lanes get the N/A text.
								if (l.Lane.Configuration == 1)
									tr4.Cells.Add(createValueCell(noValue, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
								else
									tr4.Cells.Add(createValueCell(
										String.Format("{0}", l.Lane.Segment1.Overflow_merge_lane_num_1 + 1),
										TextAlignment.Right, enumSITableCellSuperscript.Superscript));

								tablerowgroupLaneArrivalFlowsOutput.Rows.Add(tr4);
							}

							// Approach row

							TableRow tr6 = new TableRow();

							// Approach totals row. For each movement destination it sums
							// Flow_capconstr over every lane's OD entries heading to that
							// orientation. Lanes carrying 10 and 25 give "35", and an empty sum
							// shows "-".
							TableCell newCell49 = createApproachCell(TryFindResource("reportLaneSummaryApproach") as string, TextAlignment.Left);
							newCell49.ColumnSpan = 1;
							tr6.Cells.Add(newCell49);

							using (var enumerator =
								ol.Leg.SortedExistingMovVehODs.Select(i => i.DestinationLeg).GetEnumerator())
							{
								while (enumerator.MoveNext())
								{
									Leg destleg = enumerator.Current;

									float sumcap = 0;

									foreach (Output_lane l in ol.SortedOutputApproachLanes)
									{
										foreach (Output_lane_od o in l.Output_lane_ods.Where(

											od => od.Destination == destleg.Orientation).ToList())
										{
											sumcap += o.Flow_capconstr;
										}
									}

									TableCell newCell4 = createApproachCell(sumcap == 0 ? "-" : sumcap.ToString("F0"));

									tr6.Cells.Add(newCell4);
								}
							}

							// A zero approach flow blanks both the total and the HV percent, since
							// the percent has no meaning then.
							TableCell newCell50 = createApproachCell(ol.Flow_total_capconstr != 0 ? ol.Flow_total_capconstr.ToString("F0") : "-");

							tr6.Cells.Add(newCell50);

							TableCell newCell51 = createApproachCell(ol.Flow_total_capconstr != 0 ? ol.Flow_HV_pct_capconstr.ToString("F1") : "-");

							tr6.Cells.Add(newCell51);

							TableCell newCell52 = new TableCell(new Paragraph(new Run("")));
							newCell52.ColumnSpan = maxLane - movCount + 1;
							newCell52.Style = TryFindResource("outputReportStyleTableCellApproach") as System.Windows.Style;
							tr6.Cells.Add(newCell52);

							// Cells follow the spanning titles in order: blank under capacity,
							// approach degree of saturation, then blanks under utilisation,
							// probability and overflow lane.
							tr6.Cells.Add(createApproachCell(""));
							tr6.Cells.Add(createApproachCell(ol.Deg_satn.ToString("F3")));
							tr6.Cells.Add(createApproachCell(""));
							tr6.Cells.Add(createApproachCell(""));

							TableCell newCell53 = createApproachCell("");

							// The extra right padding is applied only when a trailing spacer cell
							// follows.
							if (colsLeft > 0)
								newCell53.Padding = new Thickness(0, 0, 5, 0);

							tr6.Cells.Add(newCell53);

							if (colsLeft > 0)
							{
								TableCell newCell54 = createApproachCell("");
								newCell54.ColumnSpan = colsLeft;
								tr6.Cells.Add(newCell54);
							}

							tablerowgroupLaneArrivalFlowsOutput.Rows.Add(tr6);
						}
					}

					// All vehicles rows

					Output_site_vehicle os_v = os.Output_site_vehicles.FirstOrDefault();

					// Only the first vehicle output entry is reported; without one, the site has
					// no all-vehicles rows.
					if (os_v != null)
					{
						TableRow tr7 = new TableRow();
						tr7.Background = TryFindResource("outputReportBrushTableHeaderBackground") as System.Windows.Media.Brush;
						tr7.Foreground = TryFindResource("outputReportBrushTableHeaderForeground") as System.Windows.Media.Brush;

						Paragraph paraRun20 = new Paragraph(new Run(""));
						paraRun20.Padding = new Thickness(0, 2, 0, 2);
						TableCell newCell60 = new TableCell(paraRun20);
						tr7.Cells.Add(newCell60);

						TableRow tr8 = new TableRow();
						tr8.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;

						TableCell newCell61 = createIntersectionCell(TryFindResource("reportLaneSummaryAllVehicles") as string, TextAlignment.Left);
						newCell61.ColumnSpan = 1;
						tr8.Cells.Add(newCell61);

						// Both all-vehicles rows use five columns. tr7 has blank, Total, %HV and a
						// 2-wide degree-of-saturation title; tr8 has label, total, HV, blank and
						// the value. With 14 columns, 9 remain for the spacer.
						int colsLeftAllVehicles = tableLaneArrivalFlows.Columns.Count - 5;

						Paragraph paraRun21 = new Paragraph(new Run(TryFindResource("reportLaneFlowsTotal") as string));
						paraRun21.Padding = new Thickness(0, 2, 0, 2);
						paraRun21.TextAlignment = TextAlignment.Right;
						TableCell newCell62 = new TableCell(paraRun21);
						tr7.Cells.Add(newCell62);

						Paragraph paraRun22 = new Paragraph(new Run(TryFindResource("reportLaneFlowsPercentHV") as string));
						paraRun22.Padding = new Thickness(0, 2, 0, 2);
						paraRun22.TextAlignment = TextAlignment.Right;
						TableCell newCell63 = new TableCell(paraRun22);
						tr7.Cells.Add(newCell63);

						Paragraph paraRun23 = new Paragraph(new Run(TryFindResource("reportLaneFlowsIntersectionDegSatn") as string));
						paraRun23.Padding = new Thickness(0, 2, 0, 2);
						paraRun23.TextAlignment = TextAlignment.Right;
						TableCell newCell64 = new TableCell(paraRun23);
						newCell64.ColumnSpan = 2;
						tr7.Cells.Add(newCell64);

						if (colsLeftAllVehicles > 0)
						{
							TableCell newCell65 = createIntersectionCell("");
							newCell65.ColumnSpan = colsLeftAllVehicles;
							tr7.Cells.Add(newCell65);
						}

						// The header row is added before tr8 is filled, so it appears above the
						// values.
						tablerowgroupLaneArrivalFlowsOutput.Rows.Add(tr7);

						tr8.Cells.Add(createIntersectionCell(os_v.Flow_total_capconstr.ToString("F0")));

						TableCell newCell66 = createIntersectionCell(os_v.Flow_HV_pct_capconstr.ToString("F1"));

						if (colsLeftAllVehicles > 0)
							newCell66.Padding = new Thickness(0, 3, 5, 0);

						tr8.Cells.Add(newCell66);
						// This blank and the next cell sit under the 2-column degree-of-saturation
						// title in tr7.
						tr8.Cells.Add(createIntersectionCell(""));
						tr8.Cells.Add(createIntersectionCell(os_v.Deg_satn.ToString("F3")));

						if (colsLeftAllVehicles > 0)
						{
							TableCell newCell67 = createIntersectionCell("");
							newCell67.ColumnSpan = colsLeftAllVehicles;
							tr8.Cells.Add(newCell67);
						}

						tablerowgroupLaneArrivalFlowsOutput.Rows.Add(tr8);
					}
				}
			}

			// Runs after all sites are built, so every row in the group gets the padding.
			applyRowLeftRightPadding(tablerowgroupLaneArrivalFlowsOutput);

			bool footnotesVisible;

			// A template fragment's setting wins. Otherwise the setting comes from the standard
			// report settings entry with report ID 108 and fragment ID 10901.
			if (UserRepTemplateReportFragment != null)
				footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible.Value;
			else
				footnotesVisible = UserSettingsManager.StandardReportSettings.
					FirstOrDefault(s => s.ReportID == 108).StandardReportFragmentSettings.
					FirstOrDefault(s => s.ReportFragmentID == 10901).FootnotesVisible;

			// When footnotes are shown, the diagnostics and footnote rows are rebuilt from the
			// dictionary filled above. When hidden, the general note, diagnostics and footnote
			// rows are all emptied.
			if (footnotesVisible)
			{
				generateReportDescription();

				tablerowgroupFootnote.Rows.Clear();
				runLaneFlowsGeneralFootnote.Text = TryFindResource("reportArrivalFlowsNote") as string;
				PopulateFootnotes(tablerowgroupFootnote, footnotes);
			}
			else
			{
				runLaneFlowsGeneralFootnote.Text = "";
				rowgroupDiagnosticMessages.Rows.Clear();
				tablerowgroupFootnote.Rows.Clear();
			}
		}

		#endregion


		/// <summary>
		/// First entry wins: a key already present is never overwritten. "1" and "1x" share key
		/// "1", so if a lane adds "1x" first, "1" keeps the "1x" text and later "1" requests are
		/// ignored.
		/// </summary>
		private void addFootnote(SortedDictionary<string, string> fnDict, string key)
		{
			if (fnDict.ContainsKey(key))
				return;

			if ((key == "1x") | (key == "1"))
			{
				if (fnDict.ContainsKey("1") == false)
					fnDict.Add("1", TryFindResource(String.Format("reportLaneSummaryFootnote_{0}", key)) as string);
			}
			else
				fnDict.Add(key, TryFindResource(String.Format("reportLaneSummaryFootnote_{0}", key)) as string);
		}


		/// <summary>
		/// Clears old diagnostic rows, then adds notes for the first sorted network site only,
		/// passing null when there are no sites.
		/// </summary>
		private void generateReportDescription()
		{
			rowgroupDiagnosticMessages.Rows.Clear();

			ReportCommon.AddAWSCAndUnsettledResultNote(
				NetworkCCG.SortedNetworkSites.FirstOrDefault(), rowgroupDiagnosticMessages);
		}
	}
}
