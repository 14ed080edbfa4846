/*
 * Builds a flow-document table of per-phase timing values for the current output sequence of a
 * site's output set. Each phase gets one row: its name, variable and reference flags, phase time
 * and frequency, yellow, all-red and their sum, and the dummy-phase green limits.
 * CreateDocumentContent rebuilds the rows. A timing-output settings event, subscribed while a
 * scheme is assigned, reloads the number format and rebuilds the table.
 */
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Data;
using System;
using System.Linq;
using System.Windows.Documents;
using System.Windows;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
	public partial class AssignNetworkSiteTimingAnalysisPhaseYRFlowDoc : BaseNetworkSiteOutputFlowDocument
	{
		/// <summary>
		/// Numeric format string applied to every timed value in the table; read at construction
		/// and again on each timing-output settings change.
		/// </summary>
		private string _formatTimingResults;

        public AssignNetworkSiteTimingAnalysisPhaseYRFlowDoc()
		{
			_formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;
			InitializeComponent();
		}
		/// <summary>
		/// Removing the handler for the old scheme before adding it for the new one means a scheme
		/// swap leaves exactly one subscription, and clearing the scheme leaves none.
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

        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
		{
			base.SiteOutputOptionPropertyChanged(args);

			// Matches the timing row background and paragraph style to the current site output
			// option once the base class has handled the change.
			trTiming.Background = GetSiteOutputOptionBrush();
			paraTiming.Style = GetSiteOutputOptionParaStyle();
		}

		/// <summary>
		/// The format is reloaded before the rebuild so the new rows use the updated number format.
		/// </summary>
		void UserSettingsManager_Options_Signal_Timing_Output_Changed(object sender, EventArgs e)
		{
			_formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;
			CreateDocumentContent();
		}
        /// <summary>
        /// Returns early when the scheme, output set or current output sequence is null, leaving
        /// any rows already in the table unchanged.
        /// </summary>
        protected override void CreateDocumentContent()
		{
			if (AssignScheme == null)
			{
				return;
			}
			Site site = NetworkSite.Site;
			Outputset outputSet = SiteOutput;
			if (outputSet == null)
			{
				return;
			}

			Output_sequence outputSequence = outputSet.CurrentOutputSequence;
			if (outputSequence == null)
			{
				return;
			}

			populatePhaseTimesTable(outputSequence);
		}

		private void populatePhaseTimesTable(Output_sequence outputSequence)
		{
			// Clearing first keeps a rebuild from appending a second copy of every phase row.
			tablerowgroupPhaseTimesContent.Rows.Clear();

			string notApplicable= "NA";

			foreach (var item in outputSequence.SortedOutputPhases)
			{
				TableRow row = new TableRow();
				row.Cells.Add(createValueCell(item.Phase.Name, TextAlignment.Left, false, new Thickness(5,0,0,0)));

				row.Cells.Add(createValueCell(item.Phase.Is_variable ? "Y" : "-", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
				row.Cells.Add(createValueCell(item.Phase.IsReferencePhase ? "Y" : "-", TextAlignment.Left, enumSITableCellSuperscript.Superscript));

				// Phase time and frequency are shown only when the sequence's cycle time option is
				// 3; otherwise both columns get "NA", so each row keeps the same number of cells.
				if (item.Output_sequence.Cycle_time_option == 3)
				{
					row.Cells.Add(createValueCell(item.Phase_time.ToString(_formatTimingResults), TextAlignment.Center, enumSITableCellSuperscript.Superscript));

					//User variable for phase frequency.
					if (item.Phase.Phase_frequency_user)
					{
						// A frequency entered by the user is shown as a number; otherwise the cell
						// reads "Prog".
						row.Cells.Add(createValueCell(item.Phase.Phase_frequency.ToString(_formatTimingResults), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
					}
					else
					{
						row.Cells.Add(createValueCell("Prog", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
					}
				}
				else
				{
					row.Cells.Add(createValueCell(notApplicable, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
					row.Cells.Add(createValueCell(notApplicable, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
				}

				row.Cells.Add(createValueCell(item.Phase.Yellow_time.ToString(_formatTimingResults), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
				row.Cells.Add(createValueCell(item.Phase.All_red_time.ToString(_formatTimingResults), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
				// Total of all-red and yellow; for example, yellow 3 and all-red 2 produce 5,
				// formatted with the same format string.
				row.Cells.Add(createValueCell((item.Phase.All_red_time + item.Phase.Yellow_time).ToString(_formatTimingResults), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
				row.Cells.Add(createValueCell("", TextAlignment.Center, enumSITableCellSuperscript.Superscript));

				// Both branches add three cells: either "Y" plus the minimum and maximum dummy
				// green cells, or three dashes. This keeps the columns aligned.
				if (item.Has_dummy)
				{
					row.Cells.Add(createValueCell("Y", TextAlignment.Center, enumSITableCellSuperscript.Superscript));

					//User variable for dummy minimum green time.
					if (item.Phase.Dummy_minimum_green_time_user)
					{
						// As with frequency, each dummy green limit is shown as a number only when
						// the user set it, and "Prog" otherwise.
						row.Cells.Add(createValueCell(item.Phase.Dummy_minimum_green_time.ToString(_formatTimingResults), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
					}
					else
					{
						row.Cells.Add(createValueCell("Prog", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
					}

					//User variable for dummy max green time.
					if (item.Phase.Dummy_maximum_green_time_user)
					{
						row.Cells.Add(createValueCell(item.Phase.Dummy_maximum_green_time.ToString(_formatTimingResults), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
					}
					else
					{
						row.Cells.Add(createValueCell("Prog", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
					}
				}
				else
                {
					row.Cells.Add(createValueCell("-", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
					row.Cells.Add(createValueCell("-", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
					row.Cells.Add(createValueCell("-", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
				}

				row.Cells.Add(createValueCell("", TextAlignment.Center, enumSITableCellSuperscript.Superscript));

				tablerowgroupPhaseTimesContent.Rows.Add(row);
			}

			// Footnote visibility comes from the user report template fragment when one is
			// attached; otherwise it comes from the standard report settings entry with ID 111 and
			// fragment 11105.
			bool? footnotesVisible = UserRepTemplateReportFragment != null
				? UserRepTemplateReportFragment.FootnotesVisible
				: UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 111).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 11105).FootnotesVisible;
			// The footnote run gets its text from a resource when visible and is emptied
			// otherwise, so the footnote tracks the setting on every rebuild.
			if (footnotesVisible.Value)
            {
				runPhaseInfo.Text = (TryFindResource("sidrun_tblfootnote_phaseinfo_yar") as string);
            }
            else
            {
				runPhaseInfo.Text = "";
			}
		}

		/// <summary>
		/// Builds a header cell the same way as a value cell, then replaces its style with the
		/// report header paragraph style found by resource lookup.
		/// </summary>
		private TableCell createHeaderCell(string text, TextAlignment align)
		{
			TableCell cell = createValueCell(text, align, enumSITableCellSuperscript.Superscript);
			cell.Style = (TryFindResource("outputReportStyleParagraphHeader") as Style);
			return cell;
		}

	}
}
