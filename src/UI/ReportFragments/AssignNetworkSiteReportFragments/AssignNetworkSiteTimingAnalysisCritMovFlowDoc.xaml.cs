/*
 * Builds a flow-document report table of the current output sequence's critical movements
 * (vehicle, pedestrian and dummy), followed by a totals row, a cycle-time summary and a separate
 * footnote table. CreateDocumentContent is the entry point. It calls populateCriticalMovTable,
 * which fills the movement rows and records footnote keys in a sorted dictionary through
 * addFootnote3, and then turns that dictionary into footnote rows when footnotes are visible. A
 * rebuild happens when the user report template fragment changes, and when the
 * signal-timing-output settings event fires while a scheme is assigned. _formatTimingResults is
 * shared state read by every time-valued cell, so it must be current before a rebuild.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.UserSettings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.UI.Controls;
using System.Windows.Media;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
	/// <summary>
	/// Interaction logic for AssignNetworkSiteTimingAnalysisCritMovFlowDoc.xaml
	/// </summary>
	public partial class AssignNetworkSiteTimingAnalysisCritMovFlowDoc : BaseNetworkSiteOutputFlowDocument
	{
		/// <summary>
		/// Fixed cell labels, set once in the constructor; _valueNAStr is the dash written wherever
		/// a value is zero or does not apply.
		/// </summary>
		private string _valueNAStr;
		private string _valueShortPedStr;
		private string _valueDummyStr;
		/// <summary>
		/// Labels for the Min/Max flag column; each flag value maps to one of these in the nested
		/// conditionals of populateCriticalMovTable.
		/// </summary>
		private string _valueShortMinStr;
		private string _valueShortMaxStr;
		private string _valueShortMinPStr;
		private string _valueShortMinUStr;
		private string _valueShortMinXStr;
		private string _valueShortMinVStr;
		private string _valueShortMinDStr;
		private string _valueShortMinAStr;
		/// <summary>
		/// Number format for lost times, required times and cycle times. It is read from user
		/// settings here and again in the settings-changed handler, so the next rebuild uses the
		/// new format.
		/// </summary>
		private string _formatTimingResults;

		public AssignNetworkSiteTimingAnalysisCritMovFlowDoc()
		{
			_valueNAStr = "–";
			_valueShortPedStr = "Ped";
			_valueDummyStr = "Dummy";
			_valueShortMinStr = "Min";
			_valueShortMaxStr = "Max";
			_valueShortMinPStr = "MinP";
			_valueShortMinUStr = "MinU";
			_valueShortMinXStr = "MinX";
			_valueShortMinVStr = "MinV";
			_valueShortMinDStr = "MinD";
			_valueShortMinAStr = "MinA";

			_formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;

			InitializeComponent();
		}

		/// <summary>
		/// The settings handler is removed when a scheme is unassigned and added when one is
		/// assigned, so a switch between two schemes removes and re-adds it. This keeps a single
		/// subscription per assigned scheme. Removal with a new delegate works because delegate
		/// equality compares target and method.
		/// </summary>
		protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
		{
			if (args.OldValue != null)
			{
				UserSettingsManager.Options_Signal_Timing_Output_Changed -= new EventHandler(UserSettingsManager_Options_Signal_Timing_Output_Changed);
			}

			base.AssignSchemePropertyChanged(args);

			if (args.NewValue != null)
			{
				UserSettingsManager.Options_Signal_Timing_Output_Changed += new EventHandler(UserSettingsManager_Options_Signal_Timing_Output_Changed);
			}
		}

		/// <summary>
		/// Restyles the timing row and its paragraph with the brush and paragraph style that the
		/// base class returns for the current site output option.
		/// </summary>
		protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
		{
			base.SiteOutputOptionPropertyChanged(args);

			trTiming.Background = GetSiteOutputOptionBrush();
			paraTiming.Style = GetSiteOutputOptionParaStyle();
		}

		/// <summary>
		/// Rebuilds after the template fragment changes, because footnote visibility is read from
		/// that fragment in CreateDocumentContent.
		/// </summary>
		protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
		{
			base.UserReportTemplateReportFragmentPropertyChanged(args);

			CreateDocumentContent();
		}

		/// <summary>
		/// The format is refreshed before the rebuild so that every numeric cell in the new content
		/// uses it.
		/// </summary>
		private void UserSettingsManager_Options_Signal_Timing_Output_Changed(object sender, EventArgs e)
		{
			_formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;
			CreateDocumentContent();
		}

		private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
		{
			CreateDocumentContent();
		}

		/// <summary>
		/// Rebuilds the movement and footnote tables. A fresh footnote dictionary is made on each
		/// call, so footnotes reflect only the current build.
		/// </summary>
		protected override void CreateDocumentContent()
		{
			Outputset Outputset = SiteOutput;

			if (Outputset == null || AssignScheme == null)
				return;

			// Keys are ordered by the default string comparer, so footnotes appear in key order
			// and not in the order in which rows first added them.
			SortedDictionary<string, string> fnDict3 = new SortedDictionary<string, string>();

			// Returning here or at the check above leaves both row groups as they were after the
			// previous build.
			if (Outputset.CurrentOutputSequence == null)
				return;

			populateCriticalMovTable(fnDict3, Outputset);

			bool footnotesVisible;

			// Get footnotes
			if (UserRepTemplateReportFragment != null)
			{
				// Precondition: the fragment's FootnotesVisible must have a value, because .Value
				// throws on null.
				bool? _footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible;
				footnotesVisible = _footnotesVisible.Value;
			}
			else
			{
				// Falls back to the standard report settings. Both the report entry with ID 111
				// and its fragment entry with ID 11103 must exist, since FirstOrDefault results
				// are dereferenced directly.
				footnotesVisible = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 111).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 11103).FootnotesVisible;
			}

			// Footnote rows are cleared even when footnotes are hidden, so hidden footnotes give
			// an empty footnote table.
			tablerowgroupFootNoteCriticalMov.Rows.Clear();

			if (footnotesVisible)
			{
				// Populate fn
				foreach (var kvp in fnDict3)
				{
					// Each dictionary entry becomes one row: the key in a number cell from
					// createFootNoteNumCell, then the left-aligned footnote text.
					TableRow item = new TableRow();

					item.Cells.Add(createFootNoteNumCell(kvp.Key));

					Paragraph itemPara = new Paragraph(new Run(kvp.Value));
					itemPara.TextAlignment = TextAlignment.Left;

					item.Cells.Add(new TableCell(itemPara));

					// Add the new row to the end of the RowGroup.
					tablerowgroupFootNoteCriticalMov.Rows.Add(item);
				}
			}
		}

		/// <summary>
		/// Gathers critical movements into SortedMov items tagged by Mov_Type, sorts them, writes
		/// one 12-cell row per item, then adds the total, header and cycle-time rows. Footnote keys
		/// go into fnDict3, which the caller owns and renders.
		/// </summary>
		private void populateCriticalMovTable(SortedDictionary<string, string> fnDict3, Outputset Outputset)
		{
			Output_sequence Output_sequence = Outputset.CurrentOutputSequence;

			// The row group is cleared first. If no critical movement is found, the method returns
			// after this, leaving the table with no total or cycle-time rows.
			tablerowgroupCriticalMov.Rows.Clear();

			// Table for critical movements
			IEnumerable<Output_movement_vehicle_od_mc_gp> _critInOutput_movement_vehicle_od_mc_gps = Outputset.Output_movement_vehicle_ods_exists.SelectMany(m => m.SortedExistingOutputMovVehODMCs).SelectMany(i => i.Output_movement_vehicle_od_mc_gps.Where(m => m.Critical_mov));
			// These are deferred LINQ queries that run again at every Any, foreach and Sum below.
			// Pedestrian groups also need their underlying pedestrian movement to exist.
			IEnumerable<Output_movement_ped_gp> _critInOutput_movement_ped_gps = Outputset.CurrentVersionOutputMovementPeds.SelectMany(i => i.Output_movement_ped_gps.Where(m => m.Critical_mov && m.Output_movement_ped.Movement_ped.Exists));
			// Every phase with a dummy is taken here; only those with a positive
			// Critical_dummy_mov_flag become rows or count in totals.
			IEnumerable<Output_phase> _critInOutput_phases = Output_sequence.SortedOutputPhases.Where(i => i.Has_dummy);

			// Ensure blank list
			List<SortedMov> _criticalSortedMovs = new List<SortedMov>();

			if (_critInOutput_movement_vehicle_od_mc_gps != null && _critInOutput_movement_vehicle_od_mc_gps.Any())
			{
				foreach (Output_movement_vehicle_od_mc_gp cgp in _critInOutput_movement_vehicle_od_mc_gps)
				{
					SortedMov item = new SortedMov();
					item.Mov = cgp;
					item.Start_phase = cgp.Start_phase;
					item.End_phase = cgp.End_phase;

					// Mov_Type selects the rendering branch and breaks sort ties: 0 vehicle, 1
					// pedestrian, 2 dummy.
					item.Mov_Type = 0;
					_criticalSortedMovs.Add(item);
				}
			}

			if (_critInOutput_movement_ped_gps != null && _critInOutput_movement_ped_gps.Any())
			{
				foreach (Output_movement_ped_gp cgp in _critInOutput_movement_ped_gps)
				{
					SortedMov item = new SortedMov();
					item.Mov = cgp;
					item.Start_phase = cgp.Start_phase;
					item.End_phase = cgp.End_phase;

					item.Mov_Type = 1;
					_criticalSortedMovs.Add(item);
				}
			}

			// dummy_no counts every dummy phase, critical or not, in sorted order. With dummy
			// phases at positions 1, 3 and 5 where only the third is critical, the row is labelled
			// D3.
			if (_critInOutput_phases != null && _critInOutput_phases.Any(i => i.Critical_dummy_mov_flag > 0))
			{
				// Add dummy movs to list. Dummy movs have a type == 2
				int dummy_no = 0;
				foreach (Output_phase outputDummyMov in _critInOutput_phases)
				{
					dummy_no++;

					if (outputDummyMov.Critical_dummy_mov_flag > 0)
					{
						SortedMov item = new SortedMov();
						item.Mov = outputDummyMov;
						item.Start_phase = outputDummyMov.Position;
						// The end phase is the first phase with a higher position, wrapping to the
						// first phase when this one is last. With positions 1, 2, 3, a dummy at 2
						// ends at 3 and a dummy at 3 ends at 1.
						item.End_phase = outputDummyMov.Position < Output_sequence.SortedOutputPhases.Last().Position ? Output_sequence.SortedOutputPhases.FirstOrDefault(i => i.Position > outputDummyMov.Position).Position : Output_sequence.SortedOutputPhases.First().Position;

						item.Mov_Type = 2;
						item.Dummy_Mov_No = dummy_no;

						_criticalSortedMovs.Add(item);
					}
				}
			}

			if (!_criticalSortedMovs.Any())
				return;

			bool minMaxFootnote = false;

			// Sort critical mov.
			var sorted = _criticalSortedMovs.OrderBy(i => i.Start_phase).ThenBy(i => i.Mov_Type).ThenBy(i => i.End_phase);

			// The explicit enumerator loop behaves like a foreach over the sorted sequence.
			using (IEnumerator<SortedMov> enumerator = sorted.GetEnumerator())
				while (enumerator.MoveNext())
				{
					SortedMov rawMov = (enumerator.Current);

					// Vehicle, pedestrian and dummy rows each add 12 cells in the same column
					// order; the total row relies on this through its 7-column span.
					if (rawMov.Mov_Type == 0)
					{
						// Vehicle movement
						Output_movement_vehicle_od_mc_gp criticalmovmcgp = (Output_movement_vehicle_od_mc_gp)rawMov.Mov;

						TableRow tr = new TableRow();

						tr.Cells.Add(createValueCell(criticalmovmcgp.Output_movement_vehicle_od_mc.MovVehOD.Display_od_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

						// Origin and destination short names come from resources named after the
						// enum values; a missing resource formats as an empty part.
						tr.Cells.Add(createValueCell(string.Format("{0}_{1}",
							TryFindResource("enumLegOrientationsShort_" + criticalmovmcgp.Output_movement_vehicle_od_mc.Output_movement_vehicle_od.Origin.ToString()),
							TryFindResource("enumLegOrientationsShort_" + criticalmovmcgp.Output_movement_vehicle_od_mc.Output_movement_vehicle_od.Destination.ToString())), TextAlignment.Left, enumSITableCellSuperscript.Superscript));

						tr.Cells.Add(createValueCell(criticalmovmcgp.Output_movement_vehicle_od_mc.MovVehOD.ODMovName, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
						tr.Cells.Add(createValueCell(criticalmovmcgp.Output_movement_vehicle_od_mc.MovVehODMC.Movement_class.Display_id_ForDisplay, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
						tr.Cells.Add(createValueCell(criticalmovmcgp.Greenperiod.ToString(), TextAlignment.Left, enumSITableCellSuperscript.Superscript));

						// Get Start phase
						Phase start = Output_sequence.Sequence.Phases.FirstOrDefault(p => p.Position == criticalmovmcgp.Start_phase);

						// Get end phase
						Phase end = Output_sequence.Sequence.Phases.FirstOrDefault(p => p.Position == criticalmovmcgp.End_phase);

						// Phase names are found by matching Position in the sequence's phases; an
						// unmatched position gives an empty cell.
						tr.Cells.Add(createValueCell(start != null ? start.Name : "", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
						tr.Cells.Add(createValueCell(end != null ? end.Name : "", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
						tr.Cells.Add(createValueCell(criticalmovmcgp.Adjusted_lost_time.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));

						// A zero flow ratio is shown as a dash and sets minMaxFootnote, which
						// later adds the "Min/Max" footnote.
						if (criticalmovmcgp.Adjusted_flow_ratio == 0f)
						{
							minMaxFootnote = true;
							tr.Cells.Add(createValueCell(_valueNAStr, enumSITableCellSuperscript.Superscript));
						}
						else
						{
							tr.Cells.Add(createValueCell(criticalmovmcgp.Adjusted_flow_ratio.ToString("F3"), enumSITableCellSuperscript.Superscript));
						}

						// A zero required green time ratio is shown as a dash but adds no
						// footnote.
						tr.Cells.Add(createValueCell(criticalmovmcgp.Reqd_green_time_ratio != 0f ? criticalmovmcgp.Reqd_green_time_ratio.ToString("F3") : _valueNAStr, enumSITableCellSuperscript.Superscript));
						tr.Cells.Add(createValueCell(criticalmovmcgp.Reqd_time.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));

						// Handle the Min/Max flag
						tr.Cells.Add(createSuperscriptCell(" " + (criticalmovmcgp.Min_max_flag == -1 ? _valueShortMaxStr :
							(criticalmovmcgp.Min_max_flag == 0 ? "" :
							(criticalmovmcgp.Min_max_flag == 2 ? _valueShortMinStr :
							(criticalmovmcgp.Min_max_flag == 1 ? _valueShortMinUStr :
							(criticalmovmcgp.Min_max_flag == 3 ? _valueShortMinPStr :
							(criticalmovmcgp.Min_max_flag == 4 ? _valueShortMinVStr :
							(criticalmovmcgp.Min_max_flag == 5 ? _valueShortMinDStr :
							(criticalmovmcgp.Min_max_flag == 6 ? _valueShortMinXStr :
							(criticalmovmcgp.Min_max_flag == 7 ? _valueShortMinAStr : "")))))))))
							, TextAlignment.Left));

						// Only flags 1 and 3 to 7 add their own footnote key; -1, 0 and 2 add
						// none.
						if (criticalmovmcgp.Min_max_flag == 1)
							addFootnote3(fnDict3, "MinU");
						else if (criticalmovmcgp.Min_max_flag == 3)
							addFootnote3(fnDict3, "MinP");
						else if (criticalmovmcgp.Min_max_flag == 4)
							addFootnote3(fnDict3, "MinV");
						else if (criticalmovmcgp.Min_max_flag == 5)
							addFootnote3(fnDict3, "MinD");
						else if (criticalmovmcgp.Min_max_flag == 6)
							addFootnote3(fnDict3, "MinX");
						else if (criticalmovmcgp.Min_max_flag == 7)
							addFootnote3(fnDict3, "MinA");

						tablerowgroupCriticalMov.Rows.Add(tr);
					}
					else if (rawMov.Mov_Type == 1)
					{
						// Ped movement
						Output_movement_ped_gp pedToProcess = (Output_movement_ped_gp)rawMov.Mov;

						// Pedestrian rows use the same 12 columns, with "Ped" in the name column
						// and an empty class column.
						TableRow trPed = new TableRow();

						trPed.Cells.Add(createValueCell(pedToProcess.Output_movement_ped.Movement_ped.Display_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

						// A pedestrian movement of type 4 shows a dash instead of an origin short
						// name.
						trPed.Cells.Add(createValueCell(string.Format("{0}", pedToProcess.Output_movement_ped.Movement_ped.Type != 4 ? TryFindResource("enumLegOrientationsShort_" + pedToProcess.Output_movement_ped.Movement_ped.Origin.ToString()) : _valueNAStr), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
						trPed.Cells.Add(createValueCell(_valueShortPedStr, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
						trPed.Cells.Add(createValueCell("", TextAlignment.Left, enumSITableCellSuperscript.Superscript));

						trPed.Cells.Add(createValueCell(pedToProcess.Greenperiod.ToString(), TextAlignment.Left, enumSITableCellSuperscript.Superscript));

						Phase start = Output_sequence.Sequence.Phases.FirstOrDefault(p => p.Position == pedToProcess.Start_phase);
						Phase end = Output_sequence.Sequence.Phases.FirstOrDefault(p => p.Position == pedToProcess.End_phase);

						trPed.Cells.Add(createValueCell(start != null ? start.Name : "", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
						trPed.Cells.Add(createValueCell(end != null ? end.Name : "", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
						trPed.Cells.Add(createValueCell(pedToProcess.Adjusted_lost_time.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));

						// As for vehicles, a zero flow ratio shows a dash and sets minMaxFootnote.
						if (pedToProcess.Adjusted_flow_ratio == 0f)
						{
							minMaxFootnote = true;
							trPed.Cells.Add(createValueCell(_valueNAStr, enumSITableCellSuperscript.Superscript));
						}
						else
						{
							trPed.Cells.Add(createValueCell(pedToProcess.Adjusted_flow_ratio.ToString("F3"), enumSITableCellSuperscript.Superscript));
						}

						trPed.Cells.Add(createValueCell(pedToProcess.Reqd_green_time_ratio != 0f ? pedToProcess.Reqd_green_time_ratio.ToString("F3") : _valueNAStr, enumSITableCellSuperscript.Superscript));
						trPed.Cells.Add(createValueCell(pedToProcess.Reqd_time.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));

						trPed.Cells.Add(createSuperscriptCell(" " + (pedToProcess.Min_max_flag == -1 ? _valueShortMaxStr :
							(pedToProcess.Min_max_flag == 0 ? "" :
							(pedToProcess.Min_max_flag == 2 ? _valueShortMinStr :
							(pedToProcess.Min_max_flag == 1 ? _valueShortMinUStr :
							(pedToProcess.Min_max_flag == 3 ? _valueShortMinPStr :
							(pedToProcess.Min_max_flag == 4 ? _valueShortMinVStr :
							(pedToProcess.Min_max_flag == 5 ? _valueShortMinDStr :
							(pedToProcess.Min_max_flag == 6 ? _valueShortMinXStr :
							(pedToProcess.Min_max_flag == 7 ? _valueShortMinAStr : "")))))))))
							, TextAlignment.Left));

						// Same footnote keys per flag as the vehicle branch.
						if (pedToProcess.Min_max_flag == 1)
							addFootnote3(fnDict3, "MinU");
						else if (pedToProcess.Min_max_flag == 3)
							addFootnote3(fnDict3, "MinP");
						else if (pedToProcess.Min_max_flag == 4)
							addFootnote3(fnDict3, "MinV");
						else if (pedToProcess.Min_max_flag == 5)
							addFootnote3(fnDict3, "MinD");
						else if (pedToProcess.Min_max_flag == 6)
							addFootnote3(fnDict3, "MinX");
						else if (pedToProcess.Min_max_flag == 7)
							addFootnote3(fnDict3, "MinA");

						tablerowgroupCriticalMov.Rows.Add(trPed);
					}
					else
					{
						// Dummy movement
						Output_phase dummyToProcess = (Output_phase)rawMov.Mov;

						TableRow trDummy = new TableRow();

						// Dummy rows are labelled "D" plus the dummy number, with a dash
						// orientation, "Dummy" as the name and a fixed "1" in the green period
						// column.
						trDummy.Cells.Add(createValueCell("D" + rawMov.Dummy_Mov_No.ToString(), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
						trDummy.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
						trDummy.Cells.Add(createValueCell(_valueDummyStr, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
						trDummy.Cells.Add(createValueCell("", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
						trDummy.Cells.Add(createValueCell("1", TextAlignment.Left, enumSITableCellSuperscript.Superscript));

						Phase start = dummyToProcess.Phase;
						Phase end;

						// The end phase uses the same wrap rule as Dummy rows' End_phase, but as a
						// Phase object, so its name can be shown.
						if (dummyToProcess.Position == Output_sequence.SortedOutputPhases.Last().Position)
							end = Output_sequence.SortedOutputPhases.First().Phase;
						else
							end = Output_sequence.SortedOutputPhases.FirstOrDefault(p => p.Position > dummyToProcess.Position).Phase;

						trDummy.Cells.Add(createValueCell(start != null ? start.Name : "", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
						trDummy.Cells.Add(createValueCell(end != null ? end.Name : "", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
						trDummy.Cells.Add(createValueCell(dummyToProcess.Dummy_adj_lost_time.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));
						// Dummy rows never show a flow ratio or green time ratio; these columns
						// are always a dash.
						trDummy.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
						trDummy.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
						trDummy.Cells.Add(createValueCell(dummyToProcess.Dummy_reqd_time.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));

						trDummy.Cells.Add(createSuperscriptCell(" " + (dummyToProcess.Dummy_min_max_flag == -1 ? _valueShortMaxStr :
							(dummyToProcess.Dummy_min_max_flag == 0 ? "" :
							(dummyToProcess.Dummy_min_max_flag == 2 ? _valueShortMinStr :
							(dummyToProcess.Dummy_min_max_flag == 1 ? _valueShortMinUStr :
							(dummyToProcess.Dummy_min_max_flag == 3 ? _valueShortMinPStr :
							(dummyToProcess.Dummy_min_max_flag == 4 ? _valueShortMinVStr :
							(dummyToProcess.Dummy_min_max_flag == 5 ? _valueShortMinDStr :
							(dummyToProcess.Dummy_min_max_flag == 6 ? _valueShortMinXStr :
							(dummyToProcess.Dummy_min_max_flag == 7 ? _valueShortMinAStr : "")))))))))
							, TextAlignment.Left));

						// For dummy rows, any positive flag sets minMaxFootnote, unlike vehicle
						// and pedestrian rows, where only a zero flow ratio sets it.
						if (dummyToProcess.Dummy_min_max_flag > 0)
							minMaxFootnote = true;

						if (dummyToProcess.Dummy_min_max_flag == 1)
							addFootnote3(fnDict3, "MinU");
						else if (dummyToProcess.Dummy_min_max_flag == 3)
							addFootnote3(fnDict3, "MinP");
						else if (dummyToProcess.Dummy_min_max_flag == 4)
							addFootnote3(fnDict3, "MinV");
						else if (dummyToProcess.Dummy_min_max_flag == 5)
							addFootnote3(fnDict3, "MinD");
						else if (dummyToProcess.Dummy_min_max_flag == 6)
							addFootnote3(fnDict3, "MinX");
						else if (dummyToProcess.Dummy_min_max_flag == 7)
							addFootnote3(fnDict3, "MinA");

						tablerowgroupCriticalMov.Rows.Add(trDummy);
					}

					// minMaxFootnote is never reset inside the loop, so from the first row that
					// sets it, every later row repeats this call; addFootnote3 ignores repeated
					// keys.
					if (minMaxFootnote)
						addFootnote3(fnDict3, "Min/Max");
				}

			// Total
			TableRow trTotal = new TableRow();
			// The total row is added even when its sums are zero.
			trTotal.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

			TableCell tctotalStr = new TableCell(new Paragraph(new Run("Total")));

			// Span first columns
			tctotalStr.ColumnSpan = 7;

			tctotalStr.Padding = new Thickness(0, 3, 0, 0);
			tctotalStr.TextAlignment = TextAlignment.Right;
			trTotal.Cells.Add(tctotalStr);

			// Lost time includes critical dummy lost times. Each Sum runs its deferred query again
			// over the current data.
			float _lostTime = _critInOutput_movement_vehicle_od_mc_gps.Sum(i => i.Adjusted_lost_time) + _critInOutput_movement_ped_gps.Sum(i => i.Adjusted_lost_time) + _critInOutput_phases.Where(i => i.Critical_dummy_mov_flag > 0).Sum(i => i.Dummy_adj_lost_time);
			trTotal.Cells.Add(createValueCell(_lostTime.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));

			// Flow ratio and green time ratio totals cover only vehicle and pedestrian movements,
			// matching the dashes in dummy rows.
			float _flowRatio = _critInOutput_movement_vehicle_od_mc_gps.Sum(i => i.Adjusted_flow_ratio) + _critInOutput_movement_ped_gps.Sum(i => i.Adjusted_flow_ratio);

			// A zero total is shown as a dash instead of a number.
			if (_flowRatio == 0f)
				trTotal.Cells.Add(createValueCell(_valueNAStr, enumSITableCellSuperscript.Superscript));
			else
				trTotal.Cells.Add(createValueCell(_flowRatio.ToString("F3"), enumSITableCellSuperscript.Superscript));

			float _reqdGST = _critInOutput_movement_vehicle_od_mc_gps.Sum(i => i.Reqd_green_time_ratio) + _critInOutput_movement_ped_gps.Sum(i => i.Reqd_green_time_ratio);

			// Same rule for the green time ratio total: zero gives a dash.
			trTotal.Cells.Add(createValueCell(_reqdGST == 0f ? _valueNAStr : _reqdGST.ToString("F3"), enumSITableCellSuperscript.Superscript));

			float _reqdTime = _critInOutput_movement_vehicle_od_mc_gps.Sum(i => i.Reqd_time) + _critInOutput_movement_ped_gps.Sum(i => i.Reqd_time) + _critInOutput_phases.Where(i => i.Critical_dummy_mov_flag > 0).Sum(i => i.Dummy_reqd_time);
			trTotal.Cells.Add(createValueCell(_reqdTime.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));

			// Empty for flag
			trTotal.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

			// Add the new row to the end of the RowGroup.
			tablerowgroupCriticalMov.Rows.Add(trTotal);

			// The header cell spans 2 columns and 2 rows, so the cycle-time row below starts in
			// the third column.
			TableRow trHeader = new TableRow();

			TableCell headTableCell = new TableCell(new Paragraph(new Run(TryFindResource("reportTimingAnalysisCycleTime") as string)));
			headTableCell.ColumnSpan = 2;
			headTableCell.RowSpan = 2;
			headTableCell.Padding = new Thickness(0, 3, 0, 0);
			headTableCell.TextAlignment = TextAlignment.Left;
			trHeader.Cells.Add(headTableCell);

			trHeader.Cells.Add(createValueCell(TryFindResource("reportTimingAnalysisMinimum") as string, enumSITableCellSuperscript.Superscript));
			trHeader.Cells.Add(createValueCell(TryFindResource("reportTimingAnalysisMaximum") as string, enumSITableCellSuperscript.Superscript));
			trHeader.Cells.Add(createValueCell(TryFindResource("reportTimingAnalysisPractical") as string, enumSITableCellSuperscript.Superscript));
			trHeader.Cells.Add(createValueCell(TryFindResource("reportTimingAnalysisChosen") as string, enumSITableCellSuperscript.Superscript));
			tablerowgroupCriticalMov.Rows.Add(trHeader);

			// row1
			TableRow trCycTime = new TableRow();

			// First value under the header: the minimum cycle time.
			trCycTime.Cells.Add(createValueCell(Output_sequence.Cycle_time_minimum.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));

			// Check if max cycle required
			if (Output_sequence.Cycle_time_maximum_flag == 0)
			{
				trCycTime.Cells.Add(createValueCell(Output_sequence.Cycle_time_maximum.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));
			}
			else if (Output_sequence.Cycle_time_maximum_flag == 1)
			{
				trCycTime.Cells.Add(createValueCell("NA", enumSITableCellSuperscript.Superscript));
				addFootnote3(fnDict3, "NA");
			}
			else if (Output_sequence.Cycle_time_maximum_flag >= 2)
			{
				trCycTime.Cells.Add(createRightSuperscriptCell("＊", Output_sequence.Cycle_time_maximum.ToString(_formatTimingResults), TextAlignment.Right));
				addFootnote3(fnDict3, "＊");
			}

			// When Largeyu_flag is 1, the practical cycle time is replaced by "****" and a
			// footnote.
			if (Output_sequence.Largeyu_flag == 1)
			{
				trCycTime.Cells.Add(createValueAlMCCell("****", TextAlignment.Right));
				addFootnote3(fnDict3, "****");
			}
			else
			{
				trCycTime.Cells.Add(createValueCell(Output_sequence.Cycle_time_practical.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));
			}

			// Check if is practical
			if (getCycleTimeOptionStr().ToLower().Equals(" (site practical cycle time)"))
			{
				trCycTime.Cells.Add(createValueCell(Output_sequence.Cycle_time.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));
			}
			else
			{
				// Chosen
				trCycTime.Cells.Add(createValueCell(Output_sequence.Cycle_time.ToString(_formatTimingResults), new Thickness(0, 0, 5, 0)));

				string cycTimeOption = getCycleTimeOptionStr();
				// The text is cut at its last newline. For example, "A" + NewLine + "B" becomes
				// "A". A newline at index 0 is not cut because the check needs an index above 0.
				int cycOptionIdx = cycTimeOption.LastIndexOf(Environment.NewLine);

				if (cycOptionIdx > 0)
				{
					// substring
					cycTimeOption = cycTimeOption.Substring(0, cycOptionIdx);
				}

				TableCell tcChosen = createValueCell(cycTimeOption, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
				tcChosen.ColumnSpan = 4;
				trCycTime.Cells.Add(tcChosen);
			}

			tablerowgroupCriticalMov.Rows.Add(trCycTime);

			// Padding is applied after every row, including totals and cycle time, has been added.
			applyRowLeftRightPadding(tablerowgroupCriticalMov);
		}

		/// <summary>
		/// Adds a footnote text once per key; the first text stored for a key is kept. Text is
		/// looked up as a resource, and a missing resource stores null.
		/// </summary>
		private void addFootnote3(SortedDictionary<string, string> fnDict3, string key)
		{
			if (fnDict3.ContainsKey(key))
				return;

			if (key.Equals("NA"))
				fnDict3.Add(key, TryFindResource("reportTimingAnalysisFootnote_cycmax_1") as string);
			else if (key.Equals("＊"))
				fnDict3.Add(key, TryFindResource(string.Format("reportTimingAnalysisFootnote_{0}", SiteOutput.CurrentOutputSequence.Cycle_time_maximum_flag)) as string);
			else if (key.Equals("MinP") || key.Equals("MinU") || key.Equals("MinX") || key.Equals("MinV") || key.Equals("MinD") || key.Equals("MinA"))
				fnDict3.Add(key, TryFindResource(string.Format("reportTimingAnalysisMovementTimingInformationFootnote_{0}", key)) as string);
			else
				fnDict3.Add(key, TryFindResource(string.Format("reportTimingAnalysisFootnote_{0}", key)) as string);
		}
	}
}
