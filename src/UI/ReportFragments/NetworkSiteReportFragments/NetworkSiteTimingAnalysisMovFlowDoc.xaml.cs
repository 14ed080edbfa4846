/*
 * Builds a report section as a WPF flow document that shows movement timing for one network site,
 * with its footnotes beneath. CreateDocumentContent reads the site's current output sequence and
 * passes it, together with an empty footnote collection, to populateMovTimingInfoTable. It then
 * renders the collected footnotes only when the report template fragment, or else the standard
 * report settings, asks for them. The timing number format is read from user settings in the
 * constructor and again before every rebuild caused by a settings change. Changes to the template
 * fragment, to the signal timing options or to leg order all lead to a rebuild.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Data;


using System.Windows;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
    /// <summary>
    ///     Interaction logic for NetworkSiteTimingAnalysisMovFlowDoc.xaml
    /// </summary>
    public partial class NetworkSiteTimingAnalysisMovFlowDoc : AlroVex.SI.UI.Controls.BaseNetworkSiteOutputFlowDocument
    {
        /// <summary>
        /// Fixed short codes used as cell values and labels, assigned once in the constructor.
        /// </summary>
        private readonly String _valueHighPriorityStr;
        private readonly String _valueUndetectedStr;
        private readonly String _valueOpposedStr;
        private readonly String _valueTORStr;
        private readonly String _valueRADStr;
        private readonly String _valueDummyStr;

        private readonly String _valueShortPedStr;
        private readonly String _valueShortMinStr;
        private readonly String _valueShortMaxStr;
        private readonly String _valueShortMinPStr;
        private readonly String _valueShortMinUStr;
        private readonly String _valueShortMinXStr;
        private readonly String _valueShortMinVStr;
        private readonly String _valueShortMinDStr;
        private readonly String _valueShortMinAStr;

        /// <summary>
        /// Reassigned on every build, because it depends on whether the site's model is a US-style
        /// model.
        /// </summary>
        private String _valueSlipStr;
        /// <summary>
        /// Cached number format for timing values; it is refreshed from user settings before each
        /// settings-driven rebuild.
        /// </summary>
        private String _formatTimingResults;
        private bool _showTORfootnote;

        public NetworkSiteTimingAnalysisMovFlowDoc()
        {
            _valueHighPriorityStr = "H";
            _valueUndetectedStr = "U";
            _valueOpposedStr = "Y";
            _valueTORStr = "Y";
            _valueRADStr = "Y";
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
            _valueSlipStr = "";


            // Read before InitializeComponent, so the format is already set if building the XAML
            // triggers content creation.
            _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;

            InitializeComponent();
        }

        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Detaches only when a network was previously set and attaches only when a new one is
            // set, so switching networks keeps a single subscription to each event.
            if (args.OldValue != null)
            {
                UserSettingsManager.Options_Signal_Timing_Output_Changed -= UserSettingsManager_Options_Signal_Timing_Output_Changed;
                // Leg order changes share the timing-output handler, so reordering legs also
                // re-reads the format and rebuilds the table.
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Options_Signal_Timing_Output_Changed;
            }

            base.NetworkPropertyChanged(args);

            if (args.NewValue != null)
            {
                UserSettingsManager.Options_Signal_Timing_Output_Changed += UserSettingsManager_Options_Signal_Timing_Output_Changed;
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Options_Signal_Timing_Output_Changed;
            }
        }

        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);

            // The row background and paragraph style follow the site output option, via brushes
            // and styles supplied by the base class.
            trTiming.Background = GetSiteOutputOptionBrush();
            paraTiming.Style = GetSiteOutputOptionParaStyle();
        }

        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // Content is built only once both the template fragment and the network are available.
            if (UserRepTemplateReportFragment != null && Network != null)
            {
                CreateDocumentContent();
            }
        }

        private void UserSettingsManager_Options_Signal_Timing_Output_Changed(object sender, EventArgs e)
        {
            // The format is refreshed before rebuilding so that the new table uses the changed
            // setting.
            _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;
            CreateDocumentContent();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object? sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        protected override void CreateDocumentContent()
        {
            AlroVex.SI.Data.Site site = NetworkSite.Site;
            AlroVex.SI.Data.Outputset outputSet = NetworkSite.SiteOutputset;

            // Set before the null checks, so the label reflects the current model even when no
            // output set exists.
            _valueSlipStr = site.Model.Is_UM_US_Model ? "Bypass" : "Slip";

            if (outputSet == null)
                return;

            // Keys are sorted as strings, so keys "1", "10" and "2" come out in that order, not in
            // numeric order.
            var footnotes = new SortedDictionary<string, string>();
            // Reset before the table is filled so that a TOR note from an earlier build does not
            // carry over.
            _showTORfootnote = false;

            var outpuSequence = outputSet.CurrentOutputSequence;

            if (outpuSequence == null)
                return;

            // Create the Movement timing table
            // *************************
            populateMovTimingInfoTable(outpuSequence, footnotes);

            // A template fragment's setting takes priority; otherwise the value comes from the
            // standard report settings, looked up by report ID and fragment ID.
            bool footnotesVisible;
            if (UserRepTemplateReportFragment != null)
            {
                footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible.Value;
            }
            else
            {
                footnotesVisible = UserSettingsManager.StandardReportSettings
                    .FirstOrDefault(s => s.ReportID == 111)
                    .StandardReportFragmentSettings
                    .FirstOrDefault(s => s.ReportFragmentID == 11101)
                    .FootnotesVisible;
            }

            if (footnotesVisible)
            {
                runFootnoteFixed.Text = (TryFindResource("reportTimingAnalysisFootnote_adj") as string);
                // Rows are cleared before being added so that repeated builds do not duplicate
                // footnotes.
                tablerowgroupFootNote.Rows.Clear();

                foreach (var keyValuePair in footnotes)
                {
                    var footnoteRow = new System.Windows.Documents.TableRow();
                    // Each footnote row holds two cells: the footnote key and its left-aligned
                    // text.
                    footnoteRow.Cells.Add(createFootNoteNumCell(keyValuePair.Key));
                    var paraFootnote = new System.Windows.Documents.Paragraph(new System.Windows.Documents.Run(keyValuePair.Value));
                    paraFootnote.TextAlignment = TextAlignment.Left;

                    footnoteRow.Cells.Add(new System.Windows.Documents.TableCell(paraFootnote));
                    tablerowgroupFootNote.Rows.Add(footnoteRow);
                }

                // The TOR note lives in its own row group, which is cleared on every build and
                // refilled only when the flag is set.
                var rowgroupTORfootnote = FindName("rowgroupTORfootnote") as System.Windows.Documents.TableRowGroup;
                rowgroupTORfootnote.Rows.Clear();

                if (_showTORfootnote)
                {
                    var paraTable = new System.Windows.Documents.Paragraph();
                    paraTable.Inlines.Clear();

                    var run = new System.Windows.Documents.Run();

                    // The resource format string receives "LTOR" for drive-on-left networks and
                    // "RTOR" otherwise.
                    run.Text = String.Format(TryFindResource("reportTimingAnalysisTOR") as string, (Network.DriveOnLeft ? "LTOR" : "RTOR"));
                    paraTable.Inlines.Add(run);

                    var tr = new System.Windows.Documents.TableRow();
                    tr.Cells.Add(new System.Windows.Documents.TableCell(paraTable));
                    rowgroupTORfootnote.Rows.Add(tr);
                }
            }
            else
            {
                // With footnotes hidden, the fixed text is blanked and both footnote row groups
                // are emptied, so nothing from an earlier visible build remains.
                runFootnoteFixed.Text = "";
                tablerowgroupFootNote.Rows.Clear();
                (FindName("rowgroupTORfootnote") as System.Windows.Documents.TableRowGroup)!.Rows.Clear();
                return;
            }
        }
    }
}
