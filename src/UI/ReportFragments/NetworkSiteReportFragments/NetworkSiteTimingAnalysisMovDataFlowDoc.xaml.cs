/*
 * Builds a flow-document report fragment with movement timing data for a network site's current
 * output sequence, followed by footnotes. Property-change overrides and user-settings events all
 * lead into CreateDocumentContent, which fills the movement table through
 * populateMovTimingDataTable and then rebuilds the footnote rows. Settings subscriptions follow
 * the Network property: they are removed from an old network and added for a new one.
 * _showTORfootnote is reset before each table fill and read afterwards to decide whether the
 * road-traffic-rule footnote row is added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
	/// <summary>
	/// Interaction logic for NetworkSiteTimingAnalysisMovDataFlowDoc.xaml
	/// </summary>
	public partial class NetworkSiteTimingAnalysisMovDataFlowDoc : BaseNetworkSiteOutputFlowDocument
	{
		/// <summary>
		/// Display labels set in the constructor; of these, only _valueSlipStr changes later, per
		/// site model, in CreateDocumentContent.
		/// </summary>
		private string _valueSlipStr;
		private string _valueHighPriorityStr;
		private string _valueUndetectedStr;
		private string _valueOpposedStr;
		private string _valueDummyStr;
		private string _valueShortPedStr;
		private string _valueShortMinStr;
		private string _valueShortMaxStr;
		private string _valueShortMinPStr;
		private string _valueShortMinUStr;
		private string _valueShortMinXStr;
		private string _valueShortMinVStr;
		private string _valueShortMinDStr;
		private string _valueShortMinAStr;
		/// <summary>
		/// The timing-result format comes from user settings and is re-read when they change;
		/// degree of saturation always uses "F2", so 0.856 shows as "0.86".
		/// </summary>
		private string _formatTimingResults;
		private string _formatPracticalDegSat;
		private bool _showTORfootnote;


		/// <summary>
		/// New
		/// </summary>
		public NetworkSiteTimingAnalysisMovDataFlowDoc()
		{
			_valueSlipStr = "";
			_valueHighPriorityStr = "Y";
			_valueUndetectedStr = "Y";
			_valueOpposedStr = "Y";
			_valueDummyStr = "Dummy";
			_valueShortPedStr = "Ped";
			_valueShortMinStr = "Min";
			_valueShortMaxStr = "Max";
			_valueShortMinPStr = "MinP";
			_valueShortMinUStr = "MinU";
			_valueShortMinXStr = "MinX";
			_valueShortMinVStr = "MinV";
			_valueShortMinDStr = "MinD";
			_valueShortMinAStr = "MinA";
			_formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;
			_formatPracticalDegSat = "F2";

			InitializeComponent();
		}


		#region Event handlers


		/// <summary>
		/// Network changed
		/// </summary>
		/// <param name="args"></param>
		protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
		{
			// Unhooking from the old network stops its static settings events from rebuilding this
			// document and from keeping it reachable. Both events share one handler.
			if (args.OldValue != null)
			{
				UserSettingsManager.Options_Signal_Timing_Output_Changed -= UserSettingsManager_Options_Signal_Timing_Output_Changed;
				UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Options_Signal_Timing_Output_Changed;
			}

			base.NetworkPropertyChanged(args);

			// Subscribing only after the base call means the handlers cannot run before the base
			// class has taken the new network.
			if (args.NewValue != null)
			{
				UserSettingsManager.Options_Signal_Timing_Output_Changed += UserSettingsManager_Options_Signal_Timing_Output_Changed;
				UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Options_Signal_Timing_Output_Changed;
			}
		}


		/// <summary>
		/// Site output option changed
		/// </summary>
		/// <param name="args"></param>
		protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
		{
			base.SiteOutputOptionPropertyChanged(args);
			// Repaints the timing row and paragraph to match the new site output option.
			trTiming.Background = GetSiteOutputOptionBrush();
			paraTiming.Style = GetSiteOutputOptionParaStyle();
		}


		/// <summary>
		/// User template report fragment has changed
		/// </summary>
		/// <param name="args"></param>
		protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
		{
			base.UserReportTemplateReportFragmentPropertyChanged(args);
			// CreateDocumentContent reads NetworkSite, so the rebuild happens only once a network
			// is attached.
			if (Network != null)
				CreateDocumentContent();
		}


		#endregion


		#region Event handling


		/// <summary>
		/// Signal timing output options changed
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void UserSettingsManager_Options_Signal_Timing_Output_Changed(Object sender, EventArgs e) 
		{
			// The format is refreshed before rebuilding so the new setting is used; leg-order
			// changes also come through here.
			_formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;
			CreateDocumentContent();
		}


		/// <summary>
		/// Standard report fragment settings changed
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void UserSettingsManager_StandardReportFragmentSettingsChanged(Object sender, EventArgs e)
		{
			CreateDocumentContent();
		}


		#endregion


		/// <summary>
		/// Create the document contents
		/// </summary>
		protected override void CreateDocumentContent()
		{
			SortedDictionary<string, string> dictFootnotes;
			Output_sequence outputSeqAM;
			bool footnotesVisible;

			Site site = NetworkSite.Site;
			Outputset outputset = NetworkSite.SiteOutputset;

			// Set before the null checks, so the label follows the site model even when nothing
			// else is redrawn.
			_valueSlipStr = site.Model.Is_UM_US_Model ? "Bypass" : "Slip";

			// Returning early leaves any earlier table and footnote content in place.
			if (outputset == null)
				return;

			// Footnote keys are strings, so rows sort as text: "10" comes before "2".
			dictFootnotes = new SortedDictionary<string, string>();
			_showTORfootnote = false;
			outputSeqAM = outputset.CurrentOutputSequence;

			if (outputSeqAM == null)
				return;

			populateMovTimingDataTable(outputSeqAM, dictFootnotes);

			// A user report template's footnote setting wins; otherwise the standard report
			// settings are used.
			if (UserRepTemplateReportFragment != null)
				footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible.Value;
			else
				footnotesVisible = UserSettingsManager.StandardReportSettings
					.FirstOrDefault(s => s.ReportID == 111)
					.StandardReportFragmentSettings
					.FirstOrDefault(s => s.ReportFragmentID == 11101)
					.FootnotesVisible;

			// Hiding footnotes clears the fixed text, the numbered rows and the road-traffic-rule
			// rows before returning.
			if (!footnotesVisible)
			{
				runFootnoteFixed.Text = "";
				tablerowgroupFootNote.Rows.Clear();
				(FindName("rowgroupTORfootnote") as TableRowGroup).Rows.Clear();
				return;
			}

			runFootnoteFixed.Text = TryFindResource("reportTimingAnalysisFootnote_adj") as String;
			tablerowgroupFootNote.Rows.Clear();
			// Each entry becomes one row with a number cell and a left-aligned text cell.
			foreach (var fn in dictFootnotes)
			{
				TableRow row = new TableRow();
				row.Cells.Add(createFootNoteNumCell(fn.Key));
				Paragraph paragraph = new Paragraph(new Run(fn.Value));
				paragraph.TextAlignment = TextAlignment.Left;
				row.Cells.Add(new TableCell(paragraph));
				tablerowgroupFootNote.Rows.Add(row);
			}

			#region Add road traffic rules

			var rowgroupTORfootnote = FindName("rowgroupTORfootnote") as TableRowGroup;
			// Cleared on every rebuild so the row never builds up across refreshes.
			rowgroupTORfootnote.Rows.Clear();

			if (_showTORfootnote)
			{
				TableRow row1 = new TableRow();


				Paragraph para = new Paragraph();
				para.Inlines.Clear();
				Run run = new Run();

				// The resource text is filled with "LTOR" for drive-on-left networks and "RTOR"
				// otherwise.
				run.Text = String.Format(TryFindResource("reportTimingAnalysisTOR") as String,
					Network.DriveOnLeft ? "LTOR" : "RTOR");
				para.Inlines.Add(run);

				row1.Cells.Add(new TableCell(para));
				rowgroupTORfootnote.Rows.Add(row1);
			}

			#endregion
		}
	}
}
