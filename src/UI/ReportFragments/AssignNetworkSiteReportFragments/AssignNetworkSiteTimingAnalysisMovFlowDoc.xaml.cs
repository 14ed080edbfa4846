/*
 * Builds the movement timing section of a network site's report as a WPF flow document, followed
 * by its footnotes. CreateDocumentContent rebuilds everything from the site's current output
 * sequence: populateMovTimingInfoTable fills the table and collects numbered footnotes into a
 * sorted dictionary, and those are rendered only if footnotes are enabled. _showTORfootnote is
 * reset before the table is filled and read afterwards to decide whether a turn-on-red row is
 * added. Setting-change subscriptions follow the assigned scheme, and their handler re-reads the
 * number format and rebuilds.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
    [SuppressMessage("Globalization", "CA1303:Do not pass literals as localized parameters")]
    [SuppressMessage("Reliability", "CA2000:Dispose objects before losing scope")]
    public partial class AssignNetworkSiteTimingAnalysisMovFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        #region Fields

        string _valueSlipStr = "Slip/Bypass";
        string _valueHighPriorityStr = "H";
        string _valueUndetectedStr = "U";
        string _valueOpposedStr = "Y";
        string _valueRADStr = "Y";
        string _valueDummyStr = "Dummy";
        string _valueShortPedStr = "Ped";
        string _valueShortMinStr = "Min";
        string _valueShortMaxStr = "Max";
        string _valueShortMinPStr = "MinP";
        string _valueShortMinUStr = "MinU";
        string _valueShortMinXStr = "MinX";
        string _valueShortMinVStr = "MinV";
        string _valueShortMinDStr = "MinD";
        string _valueShortMinAStr = "MinA";
        /// <summary>
        /// Read once when the object is created, and refreshed only by the settings handler, which
        /// is subscribed only while a scheme is assigned.
        /// </summary>
        string _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;
        /// <summary>
        /// Cleared at the start of every rebuild, so a turn-on-red note from an earlier build does
        /// not carry over.
        /// </summary>
        bool _showTORfootnote = false;
        #endregion

        #region Constructors
        public AssignNetworkSiteTimingAnalysisMovFlowDoc()
        {
            InitializeComponent();
        }

        #endregion
        #region Overrides
        /// <summary>
        /// Subscribes only on a null-to-scheme change and unsubscribes only on a scheme-to-null
        /// change, so replacing one scheme with another keeps a single subscription and the handler
        /// never runs twice per event.
        /// </summary>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            switch (args.NewValue)
            {
                case null:
                    switch (args.OldValue)
                    {
                        case null:
                            break;
                        default:
                            UserSettingsManager.Options_Signal_Timing_Output_Changed -= UserSettingsManager_Options_Signal_Timing_Output_Changed;
                            // Leg order changes share the timing handler, because both kinds of
                            // change need the same full rebuild.
                            UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Options_Signal_Timing_Output_Changed;
                            break;
                    }

                    break;
                default:
                    switch (args.OldValue)
                    {
                        case null:
                            UserSettingsManager.Options_Signal_Timing_Output_Changed += UserSettingsManager_Options_Signal_Timing_Output_Changed;
                            UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Options_Signal_Timing_Output_Changed;
                            break;
                        default:
                            break;
                    }

                    break;
            }
            base.AssignSchemePropertyChanged(args);
        }

        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);

            // Applied after the base call so the brush and paragraph style match the option the
            // base has just recorded.
            trTiming.Background = GetSiteOutputOptionBrush();
            paraTiming.Style = GetSiteOutputOptionParaStyle();
        }

        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // The base runs first so the rebuild reads the updated template fragment, including
            // its footnote visibility.
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // Re-create if report settings are changed while this starting page is selected
            CreateDocumentContent();
        }
        #endregion

        private void UserSettingsManager_Options_Signal_Timing_Output_Changed(object sender, System.EventArgs e)
        {
            // The format is re-read before rebuilding; otherwise the rebuilt table would still use
            // the format captured earlier.
            _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;
            CreateDocumentContent();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, System.EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// If the site output, scheme or current output sequence is null, it returns before
        /// touching any row group, so the previously built content stays on screen.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            Network network = NetworkSite.Network;
            Outputset site = SiteOutput;
            if (site == null)
                return;

            if (AssignScheme == null)
                return;

            // Keys are footnote numbers as strings in the default string order, so keys "1", "10",
            // "2" come out as 1, 10, 2 rather than numerically.
            SortedDictionary<string, string> fnDict = new();
            _showTORfootnote = false;

            Output_sequence outputSequence = site.CurrentOutputSequence;
            if (outputSequence == null)
                return;

            populateMovTimingInfoTable(outputSequence, fnDict, site);

            // TOR -------------------

            bool footnotesVisible;
            // A user report template fragment decides footnote visibility; without one, the
            // matching standard report fragment setting decides.
            if (UserRepTemplateReportFragment != null)
            {
                footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible.Value;
            }
            else
            {
                // Overall site timing summary report
                StandardReportFragmentSetting standardOutputFragmentSetting = UserSettingsManager.StandardReportSettings
                    .Where(s => { return s.ReportID == 111; })
                    .FirstOrDefault()
                        .StandardReportFragmentSettings
                        .Where(s => { return s.ReportFragmentID == 11101; })
                        .FirstOrDefault();

                footnotesVisible = standardOutputFragmentSetting.FootnotesVisible;
            }

            // Hidden footnotes clear the fixed text and both row groups, so rows from an earlier
            // build do not remain, and the early return also skips the turn-on-red row.
            if (!footnotesVisible)
            {
                runFootnoteFixed.Text = "";
                tablerowgroupFootNote.Rows.Clear();

                (FindName("rowgroupTORfootnote") as System.Windows.Documents.TableRowGroup).Rows.Clear();
                return;
            }

            runFootnoteFixed.Text = TryFindResource("reportTimingAnalysisFootnote_adj") as string;

            // Cleared before adding so that repeated rebuilds do not stack duplicate footnote
            // rows.
            tablerowgroupFootNote.Rows.Clear();

            // Create moveable content
            foreach (var e in fnDict)
            {
                // Each entry becomes a two-cell row: the key in a number cell and its text
                // left-aligned beside it.
                System.Windows.Documents.TableRow row = new System.Windows.Documents.TableRow();
                row.Cells.Add(createFootNoteNumCell(e.Key));

                Paragraph paraText = new Paragraph(new Run(e.Value))
                {
                    TextAlignment = System.Windows.TextAlignment.Left
                };
                row.Cells.Add(new System.Windows.Documents.TableCell(paraText));

                tablerowgroupFootNote.Rows.Add(row);
            }

            // The row group is looked up by its XAML name at runtime and cleared on every visible
            // rebuild, so the note appears at most once.
            var rowgroupTORfootnote = (FindName("rowgroupTORfootnote") as System.Windows.Documents.TableRowGroup);
            rowgroupTORfootnote.Rows.Clear();

            // Create moveable content
            if (_showTORfootnote == true)
            {
                  Paragraph paraText = new();
                  paraText.Inlines.Clear();
                  Run text = new();
                  // The resource string's {0} placeholder receives "LTOR" when the network drives
                  // on the left and "RTOR" otherwise.
                  text.Text = string.Format(TryFindResource("reportTimingAnalysisTOR") as string, Network.DriveOnLeft ? "LTOR" : "RTOR");
                  paraText.Inlines.Add(text);
                  System.Windows.Documents.TableRow rowTOR = new();
                  rowTOR.Cells.Add(new System.Windows.Documents.TableCell(paraText));
                  rowgroupTORfootnote.Rows.Add(rowTOR);
            }
        }
    }
}
