/*
 * Fills the metering-settings section of a network site report, a flow document.
 * CreateDocumentContent reads the site's current output sequence and writes a two-line
 * timing-method paragraph from resource strings. It then fills named runs with the yellow,
 * all-red, cycle, net time, phase time and split values for the site's blank and red metering
 * phases, all formatted with one number format from the user settings. When the site output option
 * changes, the metered row and paragraph are restyled to match.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Table = System.Windows.Documents.Table;
using TableRow = System.Windows.Documents.TableRow;
using TableCell = System.Windows.Documents.TableCell;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
    /// <summary>Interaction logic for NetworkSiteMeteringSettingsFlowDoc.xaml</summary>
    public partial class NetworkSiteMeteringSettingsFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        /// <summary>
        /// Read once, when the instance is created, and used for every number written by
        /// CreateDocumentContent.
        /// </summary>
        private string _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingDisplayNumberFormat;

        public NetworkSiteMeteringSettingsFlowDoc()
        {
            InitializeComponent();
        }

        /// <summary>Updates the site output elements following changes in selected network elements, or when the Network property is changed.</summary>
        /// <param name="args">Event arguments.</param>
        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args) { base.NetworkPropertyChanged(args); }

        /// <summary>Updates the site output elements following changes in the setting of the SiteOutputOption property, or following changes in network selection.</summary>
        /// <param name="args">Event arguments.</param>
        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // The base class handles the option change first; the brush and paragraph style then
            // come from its helpers, so the metered row follows the current option.
            base.SiteOutputOptionPropertyChanged(args);

            trRouMetered.Background = GetSiteOutputOptionBrush();
            paraRouMetered.Style = GetSiteOutputOptionParaStyle();
        }

        protected override void CreateDocumentContent()
        {
            Site site = NetworkSite.Site;
            Outputset workingSetOfData = NetworkSite.SiteOutputset;

            // With no output set, or below with no current sequence, the method returns before
            // touching any run, so text written earlier stays in place.
            if (workingSetOfData == null)
            {
                return;
            }

            Output_sequence sequence = workingSetOfData.CurrentOutputSequence;

            if (sequence == null)
            {
                return;
            }

            string paraTimingMethodTextValue = string.Empty;

            // The stored option is cast to the enum, and any value outside these four cases leaves
            // the first line empty. Resource keys end with the raw numeric option, so option 3
            // looks up "dialogtextSequenceDataCycleTimeOption_3".
            switch ((enumSICycleTimeOptions)sequence.Cycle_time_option)
            {
                case enumSICycleTimeOptions.CALCULATED:
                    // Only the calculated option appends the objective, chosen by the site's
                    // performance measure.
                    paraTimingMethodTextValue = "Site " + TryFindResource("dialogtextSequenceDataCycleTimeOption_" + sequence.Cycle_time_option.ToString()) + " - " + TryFindResource("reportOptimumCycleTimeObjective_" + site.ModelSetting.Performance_measure.ToString());
                    break;

                case enumSICycleTimeOptions.SPECIFIED_FOR_NETWORK:
                case enumSICycleTimeOptions.SPECIFIED_FOR_SITE:
                case enumSICycleTimeOptions.SPECIFIED_FOR_PHASES:
                    paraTimingMethodTextValue = "Site " + TryFindResource("dialogtextSequenceDataCycleTimeOption_" + sequence.Cycle_time_option.ToString());
                    break;
            }

            string paraTimingMethodTextValue_CycleSetting;

            // Only option value 3 (SPECIFIED_FOR_PHASES) reports phase times as user specified.
            // Every other value reports them as set by the program.
            if (sequence.Cycle_time_option == 3)
            {
                paraTimingMethodTextValue_CycleSetting = TryFindResource("reportPhasingSummaryPhaseTimeSpecByUser") as string;
            }
            else
            {
                paraTimingMethodTextValue_CycleSetting = TryFindResource("reportPhasingSummaryPhaseTimeDeterByProgram") as string;
            }

            // The paragraph is found by name, and its inlines are cleared before refilling so that
            // repeated calls do not stack duplicate lines.
            Paragraph paraTimingMethod = FindName("paragraphTimingMethod") as Paragraph;

            // Empty the collection.
            paraTimingMethod.Inlines.Clear();

            // Add a run to the collection.
            paraTimingMethod.Inlines.Add(new Run(paraTimingMethodTextValue));

            // Add a break
            paraTimingMethod.Inlines.Add(new LineBreak());

            // Add a run to the collection.
            paraTimingMethod.Inlines.Add(new Run(paraTimingMethodTextValue_CycleSetting));

            // Set yellow and all-red data and apply to the reports
            Phase blankingPhase = site.Rou_MeteredBlankPhase;
            // The two metering phases come from the site itself, so their yellow and all-red times
            // are shown even when the sequence has no phases.
            Phase redPhase = site.Rou_MeteredRedPhase;

            runYellowTime_Blank.Text = blankingPhase.Yellow_time.ToString(_formatTimingResults);
            runYellowTime_Red.Text = redPhase.Yellow_time.ToString(_formatTimingResults);

            runAllRedTime_Blank.Text = blankingPhase.All_red_time.ToString(_formatTimingResults);
            runAllRedTime_Red.Text = redPhase.All_red_time.ToString(_formatTimingResults);

            // Cycle time
            runCycleTime.Text = sequence.Cycle_time.ToString(_formatTimingResults);

            // The per-phase runs are only filled when the sequence has more than one output phase.
            // Otherwise they keep whatever text they held before.
            if (sequence.Output_phases != null && sequence.Output_phases.Count > 1)
            {
                // Metering blank and red phases
                var blankPhase = sequence.SortedOutputPhases.FirstOrDefault(p => p.Phase == blankingPhase);
                // Each sorted output phase is matched to a site phase by reference.
                var metPhase = sequence.SortedOutputPhases.FirstOrDefault(p => p.Phase == redPhase);

                // The displayed time is the phase time less its yellow and all-red, so a phase
                // time of 30 with 4 yellow and 2 all-red shows 24.
                runTime_Blank.Text = (blankPhase.Phase_time - (blankingPhase.Yellow_time + blankingPhase.All_red_time)).ToString(_formatTimingResults);
                runTime_Red.Text = (metPhase.Phase_time - (redPhase.Yellow_time + redPhase.All_red_time)).ToString(_formatTimingResults);

                runPhaseTime_Blank.Text = blankPhase.Phase_time.ToString(_formatTimingResults);
                runPhaseTime_Red.Text = metPhase.Phase_time.ToString(_formatTimingResults);

                // The split percentage uses the same number format as the times.
                runPhaseSplit_Blank.Text = blankPhase.Phase_split_percent.ToString(_formatTimingResults);
                runPhaseSplit_Red.Text = metPhase.Phase_split_percent.ToString(_formatTimingResults);
            }
        }
    }
}
