/*
 * Builds the queue-distance table of a network report as WPF flow-document rows, for each site of
 * the network in sorted order. Each site with output gets a title row, then, for each leg that has
 * lanes, a leg header row, one row per lane and an approach summary row, and finally an
 * intersection summary row. Cells whose value is replaced by "-" carry a superscript footnote key,
 * and each key is collected once in a sorted dictionary that later becomes the footnote rows,
 * unless footnotes are switched off. The table is rebuilt whenever the report template fragment
 * changes or the leg-order option fires while a network is attached.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteCCGReportFragments
{
	/// <summary>
	/// Interaction logic for NetworkSiteCCGQueueAnalysisDistanceFlowDoc.xaml
	/// </summary>
	public partial class NetworkSiteCCGQueueAnalysisDistanceFlowDoc : BaseNetworkCCGOutputFlowDocument
	{

		public NetworkSiteCCGQueueAnalysisDistanceFlowDoc()
		{
			// Creates the named table, row groups and header runs from the XAML that
			// CreateDocumentContent fills in.
			InitializeComponent();
		}

		/// <summary>
		/// Moves the leg-order subscription along with the Network property, so the document
		/// rebuilds only while it has a network. Removing the handler when none was added is a
		/// no-op, and when one network replaces another the remove-then-add pair leaves a single
		/// subscription.
		/// </summary>
		protected override void NetworkPropertyChanged(
			DependencyPropertyChangedEventArgs args)
		{
			if (args.OldValue != null)
			{
				UserSettingsManager.Options_LegOrder_Changed -=
					new System.EventHandler(UserSettingsManager_Show_Road_Names_Changed);
			}

			base.NetworkPropertyChanged(args);

			if (args.NewValue != null)
			{
				UserSettingsManager.Options_LegOrder_Changed +=
					new System.EventHandler(UserSettingsManager_Show_Road_Names_Changed);
			}
		}

		/// <summary>
		/// The rebuild is guarded by Network because CreateDocumentContent reads NetworkCCG.Network
		/// straight away.
		/// </summary>
		protected override void UserReportTemplateReportFragmentPropertyChanged(
			DependencyPropertyChangedEventArgs args)
		{
			base.UserReportTemplateReportFragmentPropertyChanged(args);

			if (Network != null)
			{
				CreateDocumentContent();
			}
		}

		/// <summary>
		/// Runs when the leg-order option changes, because leg order decides the order of leg
		/// blocks in the table.
		/// </summary>
		private void UserSettingsManager_Show_Road_Names_Changed(
			object sender, System.EventArgs e)
		{
			CreateDocumentContent();
		}

		private void UserSettingsManager_StandardReportFragmentSettingsChanged(
			object sender, System.EventArgs e)
		{
			CreateDocumentContent();
		}

		/// <summary>
		/// Clears and refills the whole table on every call, so calling it repeatedly does not
		/// duplicate rows. Footnotes are gathered while rows are built and only written at the end.
		/// </summary>
		protected override void CreateDocumentContent()
		{
			// With no network output the method returns before clearing, so any previously built
			// rows stay in place.
			if (NetworkCCG.Network.NetworkOutput == null)
			{
				return;
			}

			// Keyed by footnote key, so each footnote appears once and the footnote rows come out
			// in key order, not in the order the keys were first used.
			SortedDictionary<string, string> FootnoteCollection =
				new SortedDictionary<string, string>();

			// Initialise
			tablerowgroupQueueOutput.Rows.Clear();

			// Process the sites of this network
			foreach (NetworkSite networkSite in NetworkCCG.SortedNetworkSites)
			{
				// Reset per site; set when any leg of this site has a lane with excess queue from
				// a downstream merge, and then used to blank the intersection row's queue-start
				// and cycle-average cells.
				bool excessQueueFromMerge = false;

				TableRow trConsolidation = new TableRow();

				TableCell cellSiteName = createSiteNameCell(networkSite.Site);

				// The site title spans every column so it reads as a section heading above the
				// site's legs.
				cellSiteName.ColumnSpan = tableLaneQueueDistance.Columns.Count;
				cellSiteName.Padding = new Thickness(5, 3, 0, 3);
				trConsolidation.Cells.Add(cellSiteName);
				tablerowgroupQueueOutput.Rows.Add(trConsolidation);

				// The title row is already added, so a site without an output set still shows its
				// name but no leg or intersection rows.
				if ((networkSite == null) || (networkSite.SiteOutputset == null))
				{
					continue;
				}

				// These runs are column headers shared by the whole table, so each site overwrites
				// them; after the loop they show the units and signal/gap wording of the last site
				// that reached this point.
				if (networkSite.Site.Units == (int)enumUnits.US)
				{
					runDistanceBackofQueue.Text =
						(this.TryFindResource("reportQueueAnalysisBackofQueueDistance") as string) +
						"(" + this.TryFindResource("unitstring_Ft") + ")";
					if (networkSite.Site.IsSignals)
					{
						runDistanceQueueStartGreen.Text =
							(this.TryFindResource("reportQueueAnalysisQueueStartGreenDistance") as string) +
							"(" + this.TryFindResource("unitstring_Ft") + ")";
					}
					else
					{
						runDistanceQueueStartGreen.Text =
							(this.TryFindResource("reportQueueAnalysisQueueStartGapDistance") as string) +
							"(" + this.TryFindResource("unitstring_Ft") + ")";
					}
					runDistanceCycleAverageQueue.Text =
						(this.TryFindResource("reportQueueAnalysisCycleAverageQueueDistance") as string) +
						"(" + this.TryFindResource("unitstring_Ft") + ")";
					runDistanceOverflowQueue.Text =
						(this.TryFindResource("reportQueueAnalysisOverflowQueueDistance") as string) +
						"(" + this.TryFindResource("unitstring_Ft") + ")";
				}
				else
				{
					runDistanceBackofQueue.Text =
						(this.TryFindResource("reportQueueAnalysisBackofQueueDistance") as string) +
						"(" + this.TryFindResource("unitstring_M") + ")";
					if (networkSite.Site.IsSignals)
					{
						runDistanceQueueStartGreen.Text =
							(this.TryFindResource("reportQueueAnalysisQueueStartGreenDistance") as string) +
							"(" + this.TryFindResource("unitstring_M") + ")";
					}
					else
					{
						runDistanceQueueStartGreen.Text =
							(this.TryFindResource("reportQueueAnalysisQueueStartGapDistance") as string) +
							"(" + this.TryFindResource("unitstring_M") + ")";
					}
					runDistanceCycleAverageQueue.Text =
						(this.TryFindResource("reportQueueAnalysisCycleAverageQueueDistance") as string) +
						"(" + this.TryFindResource("unitstring_M") + ")";
					runDistanceOverflowQueue.Text =
						(this.TryFindResource("reportQueueAnalysisOverflowQueueDistance") as string) +
						"(" + this.TryFindResource("unitstring_M") + ")";
				}

				// All four percentile headers show the network's single queue percentile followed
				// by the percentage unit string.
				runPercentileBackofQueue.Text =
					networkSite.Network.Percentile_queue +
					(this.TryFindResource("unitstring_Percentage") as string);
				runPercentileQueueStartGreen.Text =
					networkSite.Network.Percentile_queue +
					(this.TryFindResource("unitstring_Percentage") as string);
				runPercentileCycleAverageQueue.Text =
					networkSite.Network.Percentile_queue +
					(this.TryFindResource("unitstring_Percentage") as string);
				runPercentileQueueStorageRatio.Text =
					networkSite.Network.Percentile_queue +
					(this.TryFindResource("unitstring_Percentage") as string);

				// Some terms that need to be displayed in the report
				string NAString = this.TryFindResource("reportValueNAText") as string;
				// Reused for the footnote key of each "-" cell below; its value only matters
				// between assignment and the addFootnote and cell calls that follow.
				string footnote = "";

				// Get the legs
				foreach (Output_leg ApproachCCG in
					networkSite.SiteOutputset.SortedOutput_Legs_User_Settings(
						UserSettingsManager.Options_Interface.LegOrderInReports,
						UserSettingsManager.Options_Interface.StartingLegInReports,
						UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
				{
					// A leg with no approach lanes gets neither a header row nor an approach row.
					if (ApproachCCG.SortedOutputApproachLanes.Count() < 1)
					{
						continue;
					}

					// Add a header for leg name
					{
						TableRow tr = new TableRow();
						tr.Background = this.TryFindResource("outputReportBrushTableRowAlternBackground")
							as System.Windows.Media.Brush;

						// Text is the orientation resource, looked up by "enumLegOrientation_"
						// plus the orientation's name, then ": " and the leg name.
						TableCell cellLegName = new TableCell(
							new Paragraph(
								new Run(string.Format(
											"{0}: {1}", this.TryFindResource(
												("enumLegOrientation_" + ApproachCCG.Orientation.ToString())),
											ApproachCCG.Leg.Name)))
							);
						((Paragraph)cellLegName.Blocks.FirstBlock).Margin = new Thickness(5, 0, 0, 0);
						cellLegName.Padding = new Thickness(0, 3, 0, 3);
						// Spans all columns like the site title, and shares the alternate
						// background with the intersection row.
						cellLegName.ColumnSpan = tableLaneQueueDistance.Columns.Count;
						tr.Cells.Add(cellLegName);

						tablerowgroupQueueOutput.Rows.Add(tr);
					}

					using (IEnumerator<Output_lane> OutputLanesEnumerator =
							ApproachCCG.SortedOutputApproachLanes.GetEnumerator())
					{
						while (OutputLanesEnumerator.MoveNext())
						{
							Output_lane lane = OutputLanesEnumerator.Current;

							// Add a row for each lane
							TableRow trLane = new TableRow();
							// Lane numbers are zero-based in the output, so Laneno 0 is shown as
							// "Lane 1".
							string laneStr = "Lane " + (lane.Laneno + 1);
							Lane lane1 = lane.Lane;

							// Adds segment ids to the label. With Configuration 4 and Segment1 id
							// "A" but no Segment2 id, the label becomes "Lane 1 (A-..)"; with both
							// ids "A" and "B" it becomes "Lane 1 (A-B)"; with neither, no suffix
							// is added.
							if (lane1.Configuration == 4)
							{
								bool segment1Empty = string.IsNullOrEmpty(lane1.Segment1.Display_id);
								bool segment2Empty = string.IsNullOrEmpty(lane1.Segment2.Display_id);

								if ((segment1Empty == false) && segment2Empty)
								{
									laneStr += " (" + lane1.Segment1.Display_id +
										"-..)";
								}
								else if (segment1Empty && (segment2Empty == false))
								{
									laneStr += " (..-" + lane1.Segment2.Display_id +
										")";
								}
								else if ((segment1Empty == false) && (segment2Empty == false))
								{
									laneStr += " (" + lane1.Segment1.Display_id +
										"-" + lane1.Segment2.Display_id + ")";
								}
							}
							else if (lane1.Configuration == 1)
							{
								if (string.IsNullOrEmpty(lane1.Segment0.Display_id) == false)
								{
									laneStr += " (" + lane1.Segment0.Display_id + ")";
								}
							}
							else if (string.IsNullOrEmpty(lane1.Segment1.Display_id) == false)
							{
								laneStr += " (" + lane1.Segment1.Display_id + ")";
							}

							trLane.Cells.Add(
								createValueCell(
									laneStr, TextAlignment.Left, false, new Thickness(5, 0, 0, 0)));

							// Continuous lane
							if (lane.Control_type == 4)
							{
								trLane.Cells.Add(
									createValueCell(
										"Y", TextAlignment.Center, false, new Thickness(0)));
							}
							else
							{
								trLane.Cells.Add(
									createValueCell(
										"", enumSITableCellSuperscript.Superscript));
							}

							// Degree of saturation and progression factor are shown to three
							// decimals and overflow distance to one, so 0.8456 becomes "0.846".
							trLane.Cells.Add(
								createValueCell(
									lane.Deg_satn.ToString("F3"),
									enumSITableCellSuperscript.Superscript));

							trLane.Cells.Add(
								createValueCell(
									lane.Progression_factor_queue.ToString("F3"),
									enumSITableCellSuperscript.Superscript));

							trLane.Cells.Add(
								createValueCell(
									lane.Queue_dist_overflow.ToString("F1"),
									enumSITableCellSuperscript.Superscript));

							// Back of queue
							string strQueueFootnote = "";
							// Chooses one queue footnote: both flags give N6, only the constraint
							// flag gives N4 and only the percentile flag gives N5. The same key is
							// put on both back-of-queue cells.
							if ((lane.Queue_constraint_flag == 1) &&
								(lane.Queue_maxback_percentile_flag == 1))
							{
								strQueueFootnote = "N6";
							}
							else if (lane.Queue_constraint_flag == 1)
							{
								strQueueFootnote = "N4";
							}
							else if (lane.Queue_maxback_percentile_flag == 1)
							{
								strQueueFootnote = "N5";
							}

							if (string.IsNullOrEmpty(strQueueFootnote) == false)
							{
								addFootnote(FootnoteCollection, strQueueFootnote);
							}

							// An empty footnote key is passed through when no flag is set, giving
							// an unmarked value.
							trLane.Cells.Add(
								createValueCellWithSuperScript(
									lane.Queue_dist_maxback_mean.ToString("F1"), strQueueFootnote,
									TextAlignment.Center, false));
							trLane.Cells.Add(
								createValueCellWithSuperScript(
									lane.Queue_dist_maxback_percentile.ToString("F1"), strQueueFootnote,
									TextAlignment.Center, false));

							// Queue at start of green
							if (lane.Excess_queue_from_downstream_merge_mean > 0)
							{
								footnote = "2";
								addFootnote(FootnoteCollection, footnote);
								trLane.Cells.Add(
									createValueCellWithSuperScript("-", footnote,
										TextAlignment.Center, false));
								trLane.Cells.Add(
									createValueCellWithSuperScript("-", footnote,
										TextAlignment.Center, false));
							}
							else
							{
								trLane.Cells.Add(
									createValueCell(
										lane.Queue_dist_greenstart_mean.ToString("F1"),
										TextAlignment.Center, false, new Thickness(0)));
								trLane.Cells.Add(
									createValueCell(
										lane.Queue_dist_greenstart_percentile.ToString("F1"),
										TextAlignment.Center, false, new Thickness(0)));
							}

							// Cycle-average queue
							if ((lane.Deg_satn > 1) &&
								(lane.Queue_dist_cycav_mean > lane.Queue_dist_maxback_mean))
							{
								footnote = "1";
								addFootnote(FootnoteCollection, footnote);
								trLane.Cells.Add(
									createValueCellWithSuperScript("-", footnote,
										TextAlignment.Center, false));
							}
							else if (lane.Excess_queue_from_downstream_merge_mean > 0)
							{
								footnote = "2";
								addFootnote(FootnoteCollection, footnote);
								trLane.Cells.Add(
									createValueCellWithSuperScript("-", footnote,
										TextAlignment.Center, false));
							}
							else
							{
								trLane.Cells.Add(
									createValueCellWithSuperScript(
										lane.Queue_dist_cycav_mean.ToString("F1"), "",
										TextAlignment.Center, false));
							}

							// Same test as the mean column but on percentile values, so the mean
							// and percentile cells can end up with different footnotes.
							if ((lane.Deg_satn > 1) &&
								(lane.Queue_dist_cycav_percentile > lane.Queue_dist_maxback_percentile))
							{
								footnote = "1";
								addFootnote(FootnoteCollection, footnote);
								trLane.Cells.Add(
									createValueCellWithSuperScript("-", footnote,
										TextAlignment.Center, false));
							}
							else if (lane.Excess_queue_from_downstream_merge_mean > 0)
							{
								footnote = "2";
								addFootnote(FootnoteCollection, footnote);
								trLane.Cells.Add(
									createValueCellWithSuperScript("-", footnote,
										TextAlignment.Center, false));
							}
							else
							{
								trLane.Cells.Add(
									createValueCellWithSuperScript(
										lane.Queue_dist_cycav_percentile.ToString("F1"), "",
										TextAlignment.Center, false));
							}

							// Storage ratios are shown to two decimals and never replaced by "-".
							trLane.Cells.Add(
								createValueCell(
									lane.Queue_storage_ratio_avg.ToString("F2"),
									TextAlignment.Center, false, new Thickness(0)));
							trLane.Cells.Add(
								createValueCell(
									lane.Queue_storage_ratio_percentile.ToString("F2"),
									TextAlignment.Center, false, new Thickness(0)));

							// Probability of blockage
							if ((lane1.Configuration == 1) || (lane1.Configuration == 4))
							{
								trLane.Cells.Add(
									createValueCell(
										(lane.Prob_blockage * 100).ToString("F1"),
										enumSITableCellSuperscript.Superscript));
							}
							else
							{
								trLane.Cells.Add(
									createValueCell(
										NAString, enumSITableCellSuperscript.Superscript));
							}

							// Probability shortlane overflow
							if ((lane.Lane.Configuration == 4) && (lane.Shortlane_flow_moved == false))
							{
								trLane.Cells.Add(
									createValueCell(
										(lane.Prob_shortlane_overflow * 100).ToString("F1"),
										enumSITableCellSuperscript.Superscript));
							}
							else if (lane.Lane.Configuration != 1)
							{
								trLane.Cells.Add(
									createValueCell(
										(lane.Prob_blockage * 100).ToString("F1"),
										enumSITableCellSuperscript.Superscript));
							}
							else
							{
								trLane.Cells.Add(
									createValueCell(
										NAString, enumSITableCellSuperscript.Superscript));
							}

							// Overflow lane number
							if (lane.Lane.Configuration != 1)
							{
								trLane.Cells.Add(
									createValueCell(
										string.Format(
											"{0}", lane.Lane.Segment1.Overflow_merge_lane_num_1 + 1),
										new Thickness(0, 0, 15, 0)));
							}
							else
							{
								trLane.Cells.Add(
									createValueCell(
										NAString, new Thickness(0, 0, 15, 0)));
							}

							tablerowgroupQueueOutput.Rows.Add(trLane);
						}
					}

					// Approach
					TableRow trApproach = new TableRow();

					// The approach row fills the same sixteen columns as a lane row, leaving blank
					// the lane-only columns: continuous, progression factor, overflow distance and
					// the two probability and overflow-lane columns at the end.
					trApproach.Cells.Add(createApproachCell(this.TryFindResource("reportQueueAnalysisApproach") as string,
						TextAlignment.Left, false, new Thickness(5, 0, 0, 0)));
					trApproach.Cells.Add(createApproachCell(""));
					trApproach.Cells.Add(createApproachCell(ApproachCCG.Deg_satn.ToString("F3")));
					trApproach.Cells.Add(createApproachCell(""));
					trApproach.Cells.Add(createApproachCell(""));
					trApproach.Cells.Add(createApproachCell(ApproachCCG.Queue_dist_maxback_mean.ToString("F1"),
						TextAlignment.Center, false, new Thickness(0)));
					trApproach.Cells.Add(createApproachCell(ApproachCCG.Queue_dist_maxback_percentile.ToString("F1"),
						TextAlignment.Center, false, new Thickness(0)));

					// Checks every output lane of the leg, not just the sorted approach lanes. One
					// lane with merge excess blanks all four queue-start and cycle-average cells
					// of the approach row and marks the whole site for the intersection row.
					if (ApproachCCG.Output_lanes.Any(
						outputLane => outputLane.Excess_queue_from_downstream_merge_mean > 0))
					{
						excessQueueFromMerge = true;
						footnote = "2";
						addFootnote(FootnoteCollection, footnote);

						trApproach.Cells.Add(
							createApproachCellWithSuperScript("-", footnote,
								TextAlignment.Center));

						trApproach.Cells.Add(
							createApproachCellWithSuperScript("-", footnote,
								TextAlignment.Center));

						trApproach.Cells.Add(
							createApproachCellWithSuperScript("-", footnote,
								TextAlignment.Center));

						trApproach.Cells.Add(
							createApproachCellWithSuperScript("-", footnote,
								TextAlignment.Center));
					}
					else
					{
						trApproach.Cells.Add(
							createApproachCell(
								ApproachCCG.Queue_dist_greenstart_mean.ToString("F1"),
								TextAlignment.Center, false, new Thickness(0)));
						trApproach.Cells.Add(
							createApproachCell(
								ApproachCCG.Queue_dist_greenstart_percentile.ToString("F1"),
								TextAlignment.Center, false, new Thickness(0)));

						// Same oversaturation rule as the lane rows, applied to the approach's own
						// values; it is only reached when no lane has merge excess.
						if ((ApproachCCG.Deg_satn > 1) &&
							(ApproachCCG.Queue_dist_cycav_mean >
							ApproachCCG.Queue_dist_maxback_mean))
						{
							footnote = "1";
							addFootnote(FootnoteCollection, footnote);
							trApproach.Cells.Add(
								createApproachCellWithSuperScript(
									"-", footnote, TextAlignment.Center));
						}
						else
						{
							trApproach.Cells.Add(
								createApproachCellWithSuperScript(
									ApproachCCG.Queue_dist_cycav_mean.ToString("F1"), "",
									TextAlignment.Center));
						}

						if ((ApproachCCG.Deg_satn > 1) &&
							(ApproachCCG.Queue_dist_cycav_percentile >
							ApproachCCG.Queue_dist_maxback_percentile))
						{
							footnote = "1";
							addFootnote(FootnoteCollection, footnote);
							trApproach.Cells.Add(
								createApproachCellWithSuperScript(
									"-", footnote, TextAlignment.Center));
						}
						else
						{
							trApproach.Cells.Add(
								createApproachCellWithSuperScript(
									ApproachCCG.Queue_dist_cycav_percentile.ToString("F1"), "",
									TextAlignment.Center));
						}
					}

					// Approach storage ratios are always shown, whichever branch above was taken.
					trApproach.Cells.Add(
						createApproachCell(
							ApproachCCG.Queue_storage_ratio_avg.ToString("F2"),
							TextAlignment.Center, false, new Thickness(0)));

					trApproach.Cells.Add(
						createApproachCell(
							ApproachCCG.Queue_storage_ratio_percentile.ToString("F2"),
							TextAlignment.Center, false, new Thickness(0)));
					trApproach.Cells.Add(createApproachCell(""));
					trApproach.Cells.Add(createApproachCell(""));
					trApproach.Cells.Add(createApproachCell(""));
					tablerowgroupQueueOutput.Rows.Add(trApproach);
				}

				// Intersection
				Output_site_vehicle siteOutputVehicle =
					networkSite.SiteOutputset.Output_site_vehicles.FirstOrDefault();

				// Background matches the leg header rows; the cell layout mirrors the approach row
				// so the sixteen columns stay aligned.
				TableRow trSiteQueueStorageRatio = new TableRow();
				trSiteQueueStorageRatio.Background =
					this.TryFindResource("outputReportBrushTableRowAlternBackground") as
						System.Windows.Media.Brush;

				trSiteQueueStorageRatio.Cells.Add(
					createIntersectionCell(TryFindResource("reportQueueAnalysisIntersection")
						as string, TextAlignment.Left, false, new Thickness(5, 0, 0, 0)));
				trSiteQueueStorageRatio.Cells.Add(
					createIntersectionCell(""));

				trSiteQueueStorageRatio.Cells.Add(
					createIntersectionCell(
						siteOutputVehicle.Deg_satn.ToString("F3")));
				trSiteQueueStorageRatio.Cells.Add(
					createIntersectionCell(""));

				trSiteQueueStorageRatio.Cells.Add(
					createIntersectionCell(""));

				trSiteQueueStorageRatio.Cells.Add(
					createIntersectionCell(
						siteOutputVehicle.Queue_dist_maxback_mean.ToString("F1"),
						TextAlignment.Center, false, new Thickness(0)));

				trSiteQueueStorageRatio.Cells.Add(
					createIntersectionCell(
						siteOutputVehicle.Queue_dist_maxback_percentile.ToString("F1"),
						TextAlignment.Center, false, new Thickness(0)));

				// Any leg of this site with merge excess blanks all four queue-start and
				// cycle-average cells, even when the site-level values exist.
				if (excessQueueFromMerge)
				{
					footnote = "2";
					addFootnote(FootnoteCollection, footnote);

					trSiteQueueStorageRatio.Cells.Add(
						createIntersectionCellWithSuperScript("-", footnote,
							TextAlignment.Center));
					trSiteQueueStorageRatio.Cells.Add(
						createIntersectionCellWithSuperScript("-", footnote,
							TextAlignment.Center));
					trSiteQueueStorageRatio.Cells.Add(
						createIntersectionCellWithSuperScript("-", footnote,
							TextAlignment.Center));
					trSiteQueueStorageRatio.Cells.Add(
						createIntersectionCellWithSuperScript("-", footnote,
							TextAlignment.Center));
				}
				else
				{
					trSiteQueueStorageRatio.Cells.Add(
						createIntersectionCell(
							siteOutputVehicle.Queue_dist_greenstart_mean.ToString("F1"),
							TextAlignment.Center, false, new Thickness(0)));
					trSiteQueueStorageRatio.Cells.Add(
						createIntersectionCell(
							siteOutputVehicle.Queue_dist_greenstart_percentile.ToString("F1"),
							TextAlignment.Center, false, new Thickness(0)));

					// Oversaturation rule again, on site-level values: "-" with footnote 1 when
					// Deg_satn is above 1 and the cycle-average exceeds the back-of-queue value.
					if ((siteOutputVehicle.Deg_satn > 1) &&
						(siteOutputVehicle.Queue_dist_cycav_mean >
						siteOutputVehicle.Queue_dist_maxback_mean))
					{
						footnote = "1";
						addFootnote(FootnoteCollection, footnote);
						trSiteQueueStorageRatio.Cells.Add(
							createIntersectionCellWithSuperScript("-", footnote,
								TextAlignment.Center));
					}
					else
					{
						trSiteQueueStorageRatio.Cells.Add(
							createIntersectionCellWithSuperScript(
								siteOutputVehicle.Queue_dist_cycav_mean.ToString("F1"), "",
								TextAlignment.Center));
					}

					if ((siteOutputVehicle.Deg_satn > 1) &&
						(siteOutputVehicle.Queue_dist_cycav_percentile >
						siteOutputVehicle.Queue_dist_maxback_percentile))
					{
						footnote = "1";
						addFootnote(FootnoteCollection, footnote);
						trSiteQueueStorageRatio.Cells.Add(
							createIntersectionCellWithSuperScript("-", footnote,
								TextAlignment.Center));
					}
					else
					{
						trSiteQueueStorageRatio.Cells.Add(
							createIntersectionCellWithSuperScript(
								siteOutputVehicle.Queue_dist_cycav_percentile.ToString("F1"), "",
								TextAlignment.Center));
					}
				}

				// Storage ratios followed by three empty cells for the lane-only columns.
				trSiteQueueStorageRatio.Cells.Add(
					createIntersectionCell(
						siteOutputVehicle.Queue_storage_ratio_avg.ToString("F2"),
						TextAlignment.Center, false, new Thickness(0)));
				trSiteQueueStorageRatio.Cells.Add(
					createIntersectionCell(
						siteOutputVehicle.Queue_storage_ratio_percentile.ToString("F2"),
						TextAlignment.Center, false, new Thickness(0)));
				trSiteQueueStorageRatio.Cells.Add(createIntersectionCell(""));
				trSiteQueueStorageRatio.Cells.Add(createIntersectionCell(""));
				trSiteQueueStorageRatio.Cells.Add(createIntersectionCell(""));

				tablerowgroupQueueOutput.Rows.Add(trSiteQueueStorageRatio);
			}

			// Footnote visibility comes from the attached template fragment if there is one,
			// otherwise from the standard report settings found by report ID 127 and fragment ID
			// 12701. When hidden, both the method description and the footnote rows are cleared
			// and the collected footnotes are discarded.
			if (this.UserRepTemplateReportFragment != null)
			{
				// The template setting alone decides here; the standard settings are not consulted
				// when a template fragment is attached.
				if (UserRepTemplateReportFragment.FootnotesVisible.Value == false)
				{
					rowgroupQueueMethodDescrip.Rows.Clear();
					tablerowgroupFootnote.Rows.Clear();

					return;
				}
			}
			else if (UserSettingsManager.
				StandardReportSettings.
				FirstOrDefault(s => s.ReportID == 127).
				StandardReportFragmentSettings.
				FirstOrDefault(s => s.ReportFragmentID == 12701).FootnotesVisible == false)
			{
				// remove all the footnotes
				rowgroupQueueMethodDescrip.Rows.Clear();
				// Both clears are needed because rows left over from an earlier build with
				// footnotes shown would otherwise remain.
				tablerowgroupFootnote.Rows.Clear();

				return;
			}

			//Add the footnotes
			generateReportDescription();
			// Cleared first so footnotes from the previous build are not kept alongside the new
			// ones.
			tablerowgroupFootnote.Rows.Clear();
			PopulateFootnotes(tablerowgroupFootnote, FootnoteCollection);
		}

		/// <summary>
		/// Adds a key only on its first use, so repeated "-" cells share one footnote. Keys "1" and
		/// "2" take their text from the queue-analysis footnote resources and every other key
		/// ("N4", "N5", "N6") from the lane-summary ones; a missing resource gives null text.
		/// </summary>
		private void addFootnote(
			SortedDictionary<string, string> fnDict,
			string key)
		{
			if (fnDict.ContainsKey(key) == false)
			{
				if ((key == "1") || (key == "2"))
				{
					fnDict.Add(key,
						this.TryFindResource(string.Format("reportQueueAnalysisFootnote_{0}", key)) as string);
				}
				else
				{
					fnDict.Add(key,
						this.TryFindResource(string.Format("reportLaneSummaryFootnote_{0}", key)) as string);
				}
			}
		}

		/// <summary>
		/// Rebuilds the method-description rows from scratch: one row for the queue equation used
		/// and one for the short-lane queue storage ratio, both produced by ReportCommon.
		/// </summary>
		private void generateReportDescription()
		{
			//  ---  Clear out content  ---
			rowgroupQueueMethodDescrip.Rows.Clear();

			ReportCommon.AddRowQueueEquationUsed(this.NetworkCCG, this.rowgroupQueueMethodDescrip);
			ReportCommon.AddRowShortLaneQueueStorageRatio(this.NetworkCCG.Network, this.rowgroupQueueMethodDescrip);
		}
	}
}
