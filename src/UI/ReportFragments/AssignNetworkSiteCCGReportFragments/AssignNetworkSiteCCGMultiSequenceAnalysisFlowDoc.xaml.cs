/*
 * Builds a sortable WPF flow-document table that compares the multi-sequence analysis results for
 * the first site of the network output, with one header row and one value row per sequence.
 * CreateDocumentContent is the single rebuild entry point, run on sort, template, option or
 * output-set changes. It clears the report, picks a default sort field and direction, builds
 * headers, then content, then footnotes. Headers and value rows walk the same filtered list of
 * variable runs in the same order, so each cell lands under its column. fnDict is shared state:
 * header and content builders add footnote keys to it, and the footnote table is built from it
 * afterwards.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.UI.UserSettings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteCCGReportFragments
{
	public partial class AssignNetworkSiteCCGMultiSequenceAnalysisFlowDoc : BaseNetworkCCGOutputFlowDocument
	{
		#region Private fields
		/// <summary>
		/// Variable run IDs eligible to become columns. A run becomes a column when it is visible
		/// and in this list, or when it is the key performance measure's run.
		/// </summary>
		private enumSIVariableRunIDs[] columnIDsIncluded;
		/// <summary>
		/// Footnote key to footnote text for the current build. It is sorted by key, and
		/// ClearReport empties it before each rebuild.
		/// </summary>
		private SortedDictionary<string, string> fnDict = new SortedDictionary<string, string>();
		/// <summary>
		/// Number format for cycle time values. It is read once in the constructor, and rebuilds
		/// don't reread it.
		/// </summary>
		private string _formatTimingResults = "F0";
		#endregion

		/// <summary>
		/// The column filter and timing format are set before InitializeComponent, so any content
		/// built while the XAML loads already has them.
		/// </summary>
		public AssignNetworkSiteCCGMultiSequenceAnalysisFlowDoc()
		{
			// The columns the sequence rows fill (all variable run results but the worst movement
			// delay and the level of service).
			columnIDsIncluded = System.Enum.GetValues<enumSIVariableRunIDs>()
				.Where(id => id != enumSIVariableRunIDs.DelayWorstMov && id != enumSIVariableRunIDs.LOS).ToArray();
			_formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;
			InitializeComponent();
		}

		#region Properties affecting sorting

		protected override void SortFieldPropertyChanged(DependencyPropertyChangedEventArgs args)
		{
			// Old values of zero or below are skipped. This covers the assignment in
			// CreateDocumentContent that replaces a negative SortField, so it doesn't start a
			// nested rebuild. The same holds for new values of zero or below, such as the 0 that
			// PerfMeasureToVarRunID returns for an unmapped measure.
			if (((int)args.OldValue <= 0) || ((int)args.NewValue <= 0))
			{
				return;
			}

			CreateDocumentContent();
		}

		protected override void SortAscendingPropertyChanged(DependencyPropertyChangedEventArgs args)
		{
			// A change from or to null is ignored. The default direction that
			// CreateDocumentContent sets on a null SortAscending therefore doesn't start a second
			// rebuild while one is running.
			if ((args.OldValue == null) || (args.NewValue == null))
			{
				return;
			}

			CreateDocumentContent();
		}

		#endregion

		#region Responding to changed verbose / terse reporting

		/// <summary>
		/// Rebuilds the whole document so columns follow the current visibility of the variable run
		/// options.
		/// </summary>
		private void UserSettingsManager_Options_Variable_Run_Changed(object sender, EventArgs e)
		{
			CreateDocumentContent();
		}

		#endregion

		#region Processing changes in root properties

		protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
		{
			base.AssignSchemePropertyChanged(args);

			// Detaching from the old scheme before attaching for the new one keeps one handler
			// subscribed. Clearing the scheme to null leaves it detached.
			if (args.OldValue != null)
			{
				UserSettingsManager.Options_Variable_Runs_Changed -= UserSettingsManager_Options_Variable_Run_Changed;
			}

			if (args.NewValue != null)
			{
				UserSettingsManager.Options_Variable_Runs_Changed += UserSettingsManager_Options_Variable_Run_Changed;
			}
		}

		protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
		{
			base.UserReportTemplateReportFragmentPropertyChanged(args);
			// Template fragment settings decide footnote visibility, so the document is rebuilt.
			CreateDocumentContent();
		}

		private void NwCCG_OutputsetChanged(object sender, EventArgs e)
		{
			try
			{
				// The rebuild runs synchronously on the dispatcher thread, because the table
				// elements belong to it. Any exception from the invoke or the rebuild is
				// discarded.
				Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, () =>
				{
					CreateDocumentContent();
				});
			}
			catch
			{
			}
		}

		#endregion

		#region Content methods

		protected override void CreateDocumentContent()
		{
			// Process if there is network output present
			if (NetworkCCG == null)
			{
				return;
			}

			if (NetworkCCG.SortedNetworkSites == null)
			{
				return;
			}

			if (AssignScheme == null)
			{
				return;
			}

			if (AssignScheme.HasNetworkOutput == false)
			{
				return;
			}

			// Clearing happens only after every guard passes, so a report without network output
			// keeps its previous content.
			ClearReport();

			// Determine the sort key, based on the selected performance measure, when none is set yet
			if (SortField < 0)
			{
				// Defaults the sort to the column of the network's key performance measure. For
				// example, performance measure 0 maps to run 2, the delay column.
				SortField = PerfMeasureToVarRunID(NetworkCCG.Network.Performance_measure);
			}

			if (SortAscending == null)
			{
				// These run IDs sort descending by default. They are shown in PopulateContent as
				// travel speed, practical spare capacity, effective capacity and speed efficiency.
				// Every other ID sorts ascending.
				switch (SortField)
				{
					case 6:
					case 8:
					case 9:
					case 20:
						SortAscending = false;
						break;

					default:
						SortAscending = true;
						break;
				}
			}

			// Order matters: headers and content add keys to fnDict, and PopulateFootnotes reads
			// it below. Headers also resize the table, and PopulateContent takes its span from the
			// resized table.
			PopulateTableHeaders();
			PopulateContent();

			// A user template fragment's setting wins. Otherwise the standard report settings
			// entry for report 126, fragment 12601, is used.
			bool footnotesVisible = UserRepTemplateReportFragment != null
				? UserRepTemplateReportFragment.FootnotesVisible.Value
				: AlroVex.SI.UI.Classes.UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 126).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 12601).FootnotesVisible;

			if (footnotesVisible)
			{
				runNoteMissingParamsSite.Text = TryFindResource("reportMultiSequenceMissingParamsNoteNetworkSite") as string;
				tablerowgroupFootnote.Rows.Clear();
				PopulateFootnotes(tablerowgroupFootnote, fnDict);
				// Also rebuilds the delay equation description, which is only shown with
				// footnotes.
				generateReportDescription();

				runFixedFootnote.Text = (TryFindResource("reportSiteMultiSequenceFootnote_1") as string)!;
			}
			else
			{
				// With footnotes hidden, every footnote area and the delay description are
				// emptied.
				runNoteMissingParamsSite.Text = "";
				rowgroupLOSMethodDescrip.Rows.Clear();
				tablerowgroupFootnote.Rows.Clear();
				runFixedFootnote.Text = "";
			}
		}

		private void ClearReport()
		{
			// Resets the per-build state. The delay description group is not cleared here; the
			// footnote branch of CreateDocumentContent handles it.
			fnDict.Clear();
			rowTableHeader.Cells.Clear();
			rowTableHeaderUnit.Cells.Clear();
			rowTableHeaderSort.Cells.Clear();
			tableRowGroupContent.Rows.Clear();
			tablerowgroupFootnote.Rows.Clear();
		}

		#endregion

		#region Methods to populate and format the rows

		private void PopulateTableHeaders()
		{
			// Current column count of the table, which may come from the XAML or from an earlier
			// build.
			var columnCountFixed = tableMultiSeq.Columns.Count;

			// Get the variable run of the key performance measure, which is always shown
			int perfMeasureColumn = PerfMeasureToVarRunID(NetworkCCG.Network.Performance_measure);

			// Set the column statistic
			int columnCount = UserSettingsManager.Options_VariableRuns.Count(i => (i.Visible && columnIDsIncluded.Contains((enumSIVariableRunIDs)i.VariableRun_id))
								|| i.VariableRun_id == perfMeasureColumn);

			// Add or remove table columns to match the visible variable runs
			if (columnCountFixed < columnCount)
			{
				for (int i = columnCountFixed; i < columnCount; i++)
				{
					// New columns share the width equally in star units, with a fixed width of 45.
					tableMultiSeq.Columns.Add(new TableColumnEnhanced { PreferredWidth = new GridLength(1, GridUnitType.Star), PreferredFixedWidth = new GridLength(45) });
				}
			}

			if (columnCountFixed > columnCount)
			{
				// Surplus columns are removed from the end, so existing ones keep their index.
				tableMultiSeq.Columns.RemoveRange(columnCount, columnCountFixed - columnCount);
			}

			//populate headers
			if (columnCountFixed != columnCount)
			{
				// The title cell is resized only when the column count changes, so it keeps
				// spanning every column.
				cellTableTitle.ColumnSpan = columnCount;
			}

			// Step through each variable run, and set the column headers, units and sorting arrows as required
			foreach (var j in UserSettingsManager.Options_VariableRuns.Where(i => (i.Visible && columnIDsIncluded.Contains((enumSIVariableRunIDs)i.VariableRun_id))
					|| i.VariableRun_id == perfMeasureColumn))
			{
				// The key performance measure is marked with a footnote
				bool isPerfMeasure = perfMeasureColumn == j.VariableRun_id;

				// The header text comes from a resource keyed by the run ID, with a suffix chosen
				// by network options for runs 3, 18 and 2. The key measure's header gets the "#"
				// footnote marker.
				switch (j.VariableRun_id)
				{
					case 3:
					case 18:
						// Option 1 puts the network's queue percentile into the header format
						// string. Option 2 uses the "_Ave" variant of the resource.
						if (NetworkCCG.Network.Percentile_queue_option == 1)
						{
							if (isPerfMeasure)
							{
								rowTableHeader.Cells.Add(createSortableTableHeaderCellWithFootnote(String.Format((TryFindResource("reportSiteMultiSequenceHeader_" + j.VariableRun_id) as string)!,
									NetworkCCG.Network.Percentile_queue), "#", TextAlignment.Right, j.VariableRun_id));
							}
							else
							{
								rowTableHeader.Cells.Add(createSortableTableHeaderCell(String.Format((TryFindResource("reportSiteMultiSequenceHeader_" + j.VariableRun_id) as string)!,
									NetworkCCG.Network.Percentile_queue), TextAlignment.Right, j.VariableRun_id));
							}
						}
						else if (NetworkCCG.Network.Percentile_queue_option == 2)
						{
							if (isPerfMeasure)
							{
								rowTableHeader.Cells.Add(createSortableTableHeaderCellWithFootnote((TryFindResource("reportSiteMultiSequenceHeader_" + j.VariableRun_id + "_Ave") as string)!, "#", TextAlignment.Right, j.VariableRun_id));
							}
							else
							{
								rowTableHeader.Cells.Add(createSortableTableHeaderCell((TryFindResource("reportSiteMultiSequenceHeader_" + j.VariableRun_id + "_Ave") as string)!, TextAlignment.Right, j.VariableRun_id));
							}
						}

						break;

					case 2:
						// Chooses between the "_StL" and "_Ctl" header resources on the network's
						// geometric delay setting.
						if (NetworkCCG.Network.Is_geometric_delay_excluded)
						{
							if (isPerfMeasure)
							{
								rowTableHeader.Cells.Add(createSortableTableHeaderCellWithFootnote((TryFindResource("reportSiteMultiSequenceHeader_" + j.VariableRun_id + "_StL") as string)!, "#", TextAlignment.Right, j.VariableRun_id));
							}
							else
							{
								rowTableHeader.Cells.Add(createSortableTableHeaderCell((TryFindResource("reportSiteMultiSequenceHeader_" + j.VariableRun_id + "_StL") as string)!, TextAlignment.Right, j.VariableRun_id));
							}
						}
						else
						{
							if (isPerfMeasure)
							{
								rowTableHeader.Cells.Add(createSortableTableHeaderCellWithFootnote((TryFindResource("reportSiteMultiSequenceHeader_" + j.VariableRun_id + "_Ctl") as string)!, "#", TextAlignment.Right, j.VariableRun_id));
							}
							else
							{
								rowTableHeader.Cells.Add(createSortableTableHeaderCell((TryFindResource("reportSiteMultiSequenceHeader_" + j.VariableRun_id + "_Ctl") as string)!, TextAlignment.Right, j.VariableRun_id));
							}
						}

						break;

					default:
						if (isPerfMeasure)
						{
							rowTableHeader.Cells.Add(createSortableTableHeaderCellWithFootnote((TryFindResource("reportSiteMultiSequenceHeader_" + j.VariableRun_id) as string)!, "#", TextAlignment.Right, j.VariableRun_id));
						}
						else
						{
							rowTableHeader.Cells.Add(createSortableTableHeaderCell((TryFindResource("reportSiteMultiSequenceHeader_" + j.VariableRun_id) as string)!, TextAlignment.Right, j.VariableRun_id));
						}

						break;
				}

				// Second header row: the unit for each column. Several units switch between US
				// customary and metric on NetworkCCG.Network.Units. Runs without a case get an
				// empty unit cell, so the row still has one cell per column.
				switch (j.VariableRun_id)
				{
					case 3:
						rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(TryFindResource("unitstring_Veh") as string, TextAlignment.Right, j.VariableRun_id, true));
						break;

					case 6:
						rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(NetworkCCG.Network.Units == (int)enumSIDataUnits.USCustomary ?
							TryFindResource("unitstring_Mph") as string : TryFindResource("unitstring_Km_H") as string, TextAlignment.Right, j.VariableRun_id, true));
						break;

					case 8:
						rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(TryFindResource("unitstring_Percentage") as string, TextAlignment.Right, j.VariableRun_id, true));
						break;

					case 11:
						// The dollar-per-hour unit string is a format filled with the network's
						// cost unit.
						rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(
							String.Format((TryFindResource("unitstring_Dollar_H") as string)!, NetworkCCG.Network.CostUnit),
							TextAlignment.Right, j.VariableRun_id, true));
						break;

					case 12:
						rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(NetworkCCG.Network.Units == (int)enumSIDataUnits.USCustomary ?
							TryFindResource("unitstring_Gal_H") as string : TryFindResource("unitstring_L_H") as string, TextAlignment.Right, j.VariableRun_id, true));
						break;

					case 13:
					case 14:
					case 15:
					case 16:
						rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(TryFindResource("unitstring_Kg_H") as string, TextAlignment.Right, j.VariableRun_id, true));
						break;

					case 2:
					case 17:
						rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(TryFindResource("unitstring_Sec") as string, TextAlignment.Right, j.VariableRun_id, true));
						break;

					case 18:
						string fnKey = NetworkCCG.Network.Units == (int)enumSIDataUnits.USCustomary ? TryFindResource("unitstring_Ft") as string : TryFindResource("unitstring_M") as string;
						rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(fnKey, TextAlignment.Right, j.VariableRun_id, true));
						break;

					case 9:
					case 10:
					case 19:
					case 23:
						rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(TryFindResource("unitstring_Veh_H") as string, TextAlignment.Right, j.VariableRun_id, true));
						break;

					case 24:
						string unit = NetworkCCG.Network.Units == (int)enumSIDataUnits.USCustomary
							? TryFindResource("unitstring_VehMile_H") as string
							: TryFindResource("unitstring_VehKm_H") as string;
						rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unit, TextAlignment.Right, j.VariableRun_id, true));
						break;

					case 22:
					case 25:
						rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(TryFindResource("unitstring_VehH_H") as string, TextAlignment.Right, j.VariableRun_id, true));
						break;

					default:
						rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell("", TextAlignment.Right, j.VariableRun_id, true));
						break;
				}

				// Third header row: one sorting arrow cell per column, tied to the run ID.
				rowTableHeaderSort.Cells.Add(createSortingArrowCell(j.VariableRun_id, HorizontalAlignment.Right));
			}
		}

		private void PopulateContent()
		{
			// Get the number of columns to which this report pertains
			int columnCount = tableMultiSeq.Columns.Count;

			// Determine the variable run of the key performance measure, which is always shown
			int perfMeasureColumn = PerfMeasureToVarRunID(NetworkCCG.Network.Performance_measure);

			// Define the output set being used
			var networkSite = NetworkCCG.SortedNetworkSites.FirstOrDefault();
			// Only the first sorted network site is reported. Its output set provides the
			// per-sequence analyses and the current output sequence.
			Outputset outputset = AssignScheme.GetNetworkSiteOutputset(networkSite);

			// Sequences that did not run go last, and the current output sequence goes first among equal values
			var Outputdata = outputset.Output_multisequence_analyses.OrderBy(g => g.Cycle_time == -1).ThenBy(g => g.GetFieldByVariableIDUsingOutputSet(this.SortField)).ThenByDescending(g => g.Seq_position == outputset.CurrentOutputSequence.Position);

			if (SortAscending.GetValueOrDefault() == false)
			{
				// The descending order is rebuilt from the source instead of reversing the
				// ascending one, so failed sequences still come last. The same example gives 30,
				// 25, failed.
				Outputdata = outputset.Output_multisequence_analyses.OrderBy(g => g.Cycle_time == -1).ThenByDescending(g => g.GetFieldByVariableIDUsingOutputSet(SortField)).ThenByDescending(g => g.Seq_position == outputset.CurrentOutputSequence.Position);
			}

			// Loop through the analysis of each sequence, adding a title row and a row of values
			foreach (Output_multisequence_analysis seqData in Outputdata)
			{
				// Matches the analysis to its sequence definition by position to get the name and
				// input phase names.
				Sequence seqDef = networkSite.SortedSequences.SingleOrDefault(i => i.Position == seqData.Seq_position);

				// The title resource depends on the network's analysis option.
				if (networkSite.Network.AnalysisData.Analysis_option == 0)
				{
					runTableTitle.Text = (TryFindResource("reportMultiSequenceTableTitleCCG") as string)!;
				}
				else
				{
					runTableTitle.Text = (TryFindResource("reportMultiSequenceTableTitleCCGAlternate") as string)!;
				}

				TableRow tr = new();
				tr.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;

				Paragraph paraSeq = new Paragraph();
				Run sequenceRun = new Run("Sequence: " + seqDef.Name);
				Run sequenceRunHighlighted = new Run(" Sequence: " + seqDef.Name);
				Run footnoteRun = new Run("*") { Foreground = Brushes.Red };

				// The current output sequence gets a red "*" marker and the "*" footnote. Its
				// label also lists the output phase names after the input ones.
				var currentSeqSelected = outputset.CurrentOutputSequence.Position == seqData.Seq_position;

				if (currentSeqSelected)
				{
					paraSeq.Inlines.Add(footnoteRun);
					addFootnote(fnDict, "*");
					paraSeq.Inlines.Add(sequenceRunHighlighted);
				}
				else
				{
					paraSeq.Inlines.Add(sequenceRun);
				}

				if (currentSeqSelected)
				{
					var runInput = new Run("  (Input: " + seqDef.PhaseNamesString + ".");
					paraSeq.Inlines.Add(runInput);
					var runOutput = new Run(" Output: " + outputset.CurrentOutputSequence.OutputPhaseNamesString + ")");
					paraSeq.Inlines.Add(runOutput);
				}
				else
				{
					var noteRun = new Run("  (Input: " + seqDef.PhaseNamesString + ")");
					paraSeq.Inlines.Add(noteRun);
				}

				// The label row spans every table column, so it reads as a heading for the value
				// row below it.
				TableCell tableCell = new TableCell(paraSeq) { ColumnSpan = columnCount, Padding = new Thickness(0, 3, 0, 3) };
				tr.Cells.Add(tableCell);

				TableRow rowUser = new TableRow();

				// Same filter and order as the header rows, giving one value cell per header
				// column.
				foreach (var perfMeasureKey in UserSettingsManager.Options_VariableRuns
					.Where(i => (i.Visible && columnIDsIncluded.Contains((enumSIVariableRunIDs)i.VariableRun_id))
						|| i.VariableRun_id == perfMeasureColumn)
					.Select(i => i.VariableRun_id))
				{
					// A sequence that did not run gets a single message spanning the row
					if (seqData.Cycle_time == -1)
					{
						// A failed sequence gets one centred message spanning all columns instead
						// of values. The break stops the loop after that cell.
						TableCell errorCell = createValueCell("This sequence did not run due to errors", TextAlignment.Center, enumSITableCellSuperscript.Superscript);
						errorCell.ColumnSpan = UserSettingsManager.Options_VariableRuns.Count(i => (i.Visible && columnIDsIncluded.Contains((enumSIVariableRunIDs)i.VariableRun_id))
							|| i.VariableRun_id == perfMeasureColumn);
						rowUser.Cells.Add(errorCell);
						break;
					}

					switch (perfMeasureKey)
					{
						case 2:
							rowUser.Cells.Add(this.createValueCell(seqData.Delay_control_average.ToString("F1"), enumSITableCellSuperscript.Superscript));
							break;

						case 3:
							rowUser.Cells.Add(this.createValueCell(seqData.Queue_maxback_percentile.ToString("F1"), enumSITableCellSuperscript.Superscript));
							break;

						case 4:
							rowUser.Cells.Add(this.createValueCell(seqData.Stop_rate.ToString("F2"), enumSITableCellSuperscript.Superscript));
							break;

						case 5:
							rowUser.Cells.Add(this.createValueCell(seqData.Performance_index.ToString("F1"), enumSITableCellSuperscript.Superscript));
							break;

						case 6:
							rowUser.Cells.Add(createValueCell((seqData.Travel_speed).ToString("F2"), enumSITableCellSuperscript.Superscript));
							break;

						case 7:
							rowUser.Cells.Add(createValueCell((seqData.Deg_satn).ToString("F3"), enumSITableCellSuperscript.Superscript));
							break;

						case 8:
							rowUser.Cells.Add(createValueCell((seqData.Practical_spare_capacity).ToString("F1"), enumSITableCellSuperscript.Superscript));
							break;

						case 9:
							rowUser.Cells.Add(createValueCell((seqData.Capacity_effective).ToString("F0"), enumSITableCellSuperscript.Superscript));
							break;

						case 10:
							// Flow is degree of saturation times effective capacity, shown with
							// group separators. For example, 0.85 × 1200 = 1020, shown as "1,020"
							// in cultures that use commas. Run 19 shows the same product.
							rowUser.Cells.Add(createValueCell((seqData.Deg_satn * seqData.Capacity_effective).ToString("N0"), enumSITableCellSuperscript.Superscript));
							break;

						case 11:
							rowUser.Cells.Add(createValueCell((seqData.Operating_cost_total).ToString("F2"), enumSITableCellSuperscript.Superscript));
							break;

						case 12:
							rowUser.Cells.Add(createValueCell((seqData.Fuel_consumption_total).ToString("F1"), enumSITableCellSuperscript.Superscript));
							break;

						case 13:
							rowUser.Cells.Add(createValueCell((seqData.Carbon_dioxide_total).ToString("F1"), enumSITableCellSuperscript.Superscript));
							break;

						case 14:
							rowUser.Cells.Add(createValueCell((seqData.Carbon_monoxide_total).ToString("F2"), enumSITableCellSuperscript.Superscript));
							break;

						case 15:
							rowUser.Cells.Add(createValueCell((seqData.Hydrocarbons_total).ToString("F3"), enumSITableCellSuperscript.Superscript));
							break;

						case 16:
							rowUser.Cells.Add(createValueCell((seqData.Nox_total).ToString("F3"), enumSITableCellSuperscript.Superscript));
							break;

						case 17:
							// Cycle time uses the user's timing format, not a fixed precision.
							rowUser.Cells.Add(this.createValueCell(seqData.Cycle_time.ToString(this._formatTimingResults), enumSITableCellSuperscript.Superscript));
							break;

						case 18:
							rowUser.Cells.Add(createValueCell((seqData.Queue_dist_maxback_percentile).ToString("F1"), enumSITableCellSuperscript.Superscript));
							break;

						case 19:
							rowUser.Cells.Add(createValueCell((seqData.Deg_satn * seqData.Capacity_effective).ToString("N0"), enumSITableCellSuperscript.Superscript));
							break;

						case 20:
							rowUser.Cells.Add(createValueCell((seqData.SpeedEfficiency).ToString("F2"), enumSITableCellSuperscript.Superscript));
							break;

						// Values for the saturation flow time
						case 22:
							// Control delay times flow over 3600. For example, 30 × 1020 / 3600
							// gives "8.50".
							rowUser.Cells.Add(createValueCell((seqData.Delay_control_average * (seqData.Deg_satn * seqData.Capacity_effective) / 3600).ToString("F2"), enumSITableCellSuperscript.Superscript));
							break;

						case 23:
							// Stop rate times flow. For example, 0.6 × 1020 gives "612".
							rowUser.Cells.Add(createValueCell((seqData.Stop_rate * (seqData.Deg_satn * seqData.Capacity_effective)).ToString("F0"), enumSITableCellSuperscript.Superscript));
							break;

						case 24:
							// The site's average travel distance divided by 1000, times flow. For
							// example, 500 / 1000 × 1020 gives "510.0".
							rowUser.Cells.Add(createValueCell(((outputset.OutputSiteVehicle.Travel_distance_average / 1000) * (seqData.Deg_satn * seqData.Capacity_effective)).ToString("F1"), enumSITableCellSuperscript.Superscript));
							break;

						case 25:
							// The run 24 product divided by the sequence's travel speed. For
							// example, 510 / 30 gives "17.0".
							rowUser.Cells.Add(createValueCell((((outputset.OutputSiteVehicle.Travel_distance_average / 1000) * (seqData.Deg_satn * seqData.Capacity_effective)) / seqData.Travel_speed).ToString("F1"), enumSITableCellSuperscript.Superscript));
							break;

						default:
							// Any other run ID adds no cell to the row.
							break;
					}
				}

				// Each sequence adds two rows in sort order: its label row, then its values row.
				tableRowGroupContent.Rows.Add(tr);
				tableRowGroupContent.Rows.Add(rowUser);
			}

			// Row padding is applied once, after all rows are added.
			applyRowLeftRightPadding(tableRowGroupContent);
		}

		// Maps the network performance measure to the variable run of its report column
		private int PerfMeasureToVarRunID(int perf)
		{
			// This mapping also sets which column is always shown and marked with "#". An unmapped
			// measure returns 0, and the sort change guard skips values of 0.
			switch (perf)
			{
				case 0:
					return 2;
				case 1:
					return 3;
				case 2:
					return 4;
				case 3:
					return 5;
				case 4:
					return 7;
				case 5:
					return 9;
				case 6:
					return 8;
				case 7:
					return 11;
				case 8:
					return 12;
				case 9:
					return 13;
				case 10:
					return 15;
				case 11:
					return 14;
				case 12:
					return 16;
				case 13:
					return 20;
				case 14:
					return 6;

				default:
					return 0;
			}
		}

		#endregion

		#region Utility methods

		/// <summary>
		/// Builds a bold, borderless header paragraph with the footnote key appended in the
		/// footnote colour, and registers that key in fnDict. The cell's Tag holds the run ID for
		/// the click-to-sort handler. Unit cells leave out the top border.
		/// </summary>
		public System.Windows.Documents.TableCell createSortableTableHeaderCellWithFootnote(string text, string fnKey, System.Windows.TextAlignment align, int sortField, bool isUnit = false)
		{
			var para = new System.Windows.Documents.Paragraph(new System.Windows.Documents.Run(text));
			para.Style = System.Windows.Application.Current.TryFindResource("outputReportStyleParagraphHeader") as System.Windows.Style;
			para.TextAlignment = align;
			para.FontWeight = System.Windows.FontWeights.Bold;
			para.BorderBrush = null;
			para.BorderThickness = new System.Windows.Thickness(0);
			para.Margin = new System.Windows.Thickness(0);
			para.Padding = new System.Windows.Thickness(0);

			var r = new System.Windows.Documents.Run(fnKey);
			r.Foreground = TryFindResource("outputReportBrushSuperscriptFootNoteForeground") as System.Windows.Media.Brush;
			para.Inlines.Add(r);
			addFootnote(fnDict, fnKey);

			var cell = new TableCell();
			cell.Blocks.Add(para);
			cell.ColumnSpan = 1;
			cell.Padding = new System.Windows.Thickness(0, 0, 0, 0);
			cell.BorderBrush = null;
			cell.Tag = sortField;

			// add the mouse down event handler, to sort the table columns when the header is clicked
			cell.PreviewMouseLeftButtonDown += SortTableMouseDown;

			if (isUnit)
			{
				cell.BorderThickness = new System.Windows.Thickness(2, 0, 2, 0);
			}
			else
			{
				cell.BorderThickness = new System.Windows.Thickness(2, 2, 2, 0);
			}

			//used to highlight onmouseover
			cell.MouseEnter += TableCell_HighlightHeaderCells;
			cell.MouseLeave += TableCell_UnHighlightHeaderCells;

			cell.Style = System.Windows.Application.Current.TryFindResource("outputReportStyleSortedHeader") as System.Windows.Style;

			return cell;
		}

		/// <summary>
		/// Keeps the first entry for a key, so repeated markers add one footnote. The text is
		/// looked up from the "reportSiteMultiSequenceFootnote_" resource for that key.
		/// </summary>
		private void addFootnote(SortedDictionary<string, string> fnDict, string key)
		{
			if (fnDict.ContainsKey(key))
			{
				return;
			}

			fnDict.Add(key, TryFindResource("reportSiteMultiSequenceFootnote_" + key) as string);
		}

		// Adds the delay equation description when the delay column is shown or delay is the key performance measure
		private void generateReportDescription()
		{
			// Cleared first so repeated rebuilds don't stack description rows.
			rowgroupLOSMethodDescrip.Rows.Clear();

			// The description is added when run 2 is visible, or when it is the key measure's
			// column even while hidden.
			if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 2).Visible
				|| PerfMeasureToVarRunID(NetworkCCG.Network.Performance_measure) == 2)
			{
				AlroVex.SI.UI.Reports.ReportCommon.AddRowDelayEquationUsed(NetworkCCG, rowgroupLOSMethodDescrip);
			}
		}

		#endregion
	}
}
