/*
 * Fills a report section for a site with roundabout metering, showing the cycle-time option, how
 * phase times are decided, and yellow, all-red, green, phase time and split values for the blank
 * and red metering phases. Every number is formatted with one format string, read from user
 * settings when the object is built. CreateDocumentContent writes into named runs and a paragraph,
 * stopping early when data is missing. The output-option override only restyles the metered row.
 */
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
    public partial class AssignNetworkSiteMeteringSettingsFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        // Results format
        string _formatTimingResults;

        /// <summary>
        /// The format is read once here, so a later change to the user setting does not affect an
        /// existing instance.
        /// </summary>
        public AssignNetworkSiteMeteringSettingsFlowDoc()
        {
            // Results format
            _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingDisplayNumberFormat;

            // InitializeComponent
            InitializeComponent();
        }

        /// <summary>
        /// Adds nothing beyond the base handling.
        /// </summary>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.AssignSchemePropertyChanged(args);
        }

        /// <summary>
        /// After the base handling, the metered row's background and paragraph style are set from
        /// the current output option.
        /// </summary>
        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);

            // Opacity 
            trRouMetered.Background = GetSiteOutputOptionBrush();

            paraRouMetered.Style = GetSiteOutputOptionParaStyle();
        }

        protected override void CreateDocumentContent()
        {
            Site site = NetworkSite.Site;
            Outputset siteOutput = SiteOutput;

            // Each early return leaves the runs holding whatever text they already had.
            if (AssignScheme == null) return;

            if (siteOutput == null) return;

            // Assigned user options
            Output_sequence specifiedOutputSequenceUserOption = siteOutput.CurrentOutputSequence;

            if (specifiedOutputSequenceUserOption == null) return;

            Output_sequence uso = specifiedOutputSequenceUserOption;
            int cycleTimeOption = uso.Cycle_time_option;
            string cycleTimeOptionText = string.Empty;

            // Cycle time selection
            switch (cycleTimeOption)
            {
                // For options 0, 2 and 3 the text is "Site " plus the resource keyed by the option
                // number; option 2, for example, looks up dialogtextSequenceDataCycleTimeOption_2.
                // Any other value leaves the text empty.
                case 0:
                case 2:
                case 3:
                    cycleTimeOptionText = "Site " + TryFindResource("dialogtextSequenceDataCycleTimeOption_" + cycleTimeOption.ToString())?.ToString();
                    break;

                // Option 1 also appends the objective resource keyed by the site's performance
                // measure. A missing resource adds nothing, because ?. yields null.
                case 1:
                    cycleTimeOptionText = "Site " + TryFindResource("dialogtextSequenceDataCycleTimeOption_" + cycleTimeOption.ToString())?.ToString() + " - " +
                         TryFindResource("reportOptimumCycleTimeObjective_" + site.ModelSetting.Performance_measure.ToString())?.ToString();
                    break;
            }

            // Phase Time Determination Method
            string timingMethodText;
            switch (uso.Cycle_time_option)
            {
                // Only option 3 is reported as user-specified. Every other value, including ones
                // the earlier switch skips, is reported as set by the program.
                case 3:
                    timingMethodText = TryFindResource("reportPhasingSummaryPhaseTimeSpecByUser") as string;
                    break;

                default:
                    timingMethodText = TryFindResource("reportPhasingSummaryPhaseTimeDeterByProgram") as string;
                    break;
            }

            // The paragraph is cleared first so that a rebuild does not append a second copy of
            // the lines.
            paragraphTimingMethod.Inlines.Clear();
            paragraphTimingMethod.Inlines.Add(new Run(cycleTimeOptionText));
            paragraphTimingMethod.Inlines.Add(new LineBreak());
            paragraphTimingMethod.Inlines.Add(new Run(timingMethodText));

            // Yellow and all-red come from the site's phases, while phase time and split come from
            // the output sequence.
            Phase blankPhase = site.Rou_MeteredBlankPhase;
            Phase redPhase = site.Rou_MeteredRedPhase;

            runYellowTime_Blank.Text = blankPhase.Yellow_time.ToString(_formatTimingResults);
            runYellowTime_Red.Text = redPhase.Yellow_time.ToString(_formatTimingResults);

            runAllRedTime_Blank.Text = blankPhase.All_red_time.ToString(_formatTimingResults);
            runAllRedTime_Red.Text = redPhase.All_red_time.ToString(_formatTimingResults);

            runCycleTime.Text = specifiedOutputSequenceUserOption.Cycle_time.ToString(_formatTimingResults);

            if (uso.Output_phases == null) return;

            // At least two output phases are needed; otherwise the green, phase time and split
            // runs keep their earlier text.
            if (uso.Output_phases.Count <= 1) return;

            var blankOutputPhase = uso.RoundaboutMeteringBlankPhase;
            var redOutputPhase = uso.RoundaboutMeteringRedPhase;

            // Green is phase time minus yellow and all-red. For example, 30 − (4 + 2) = 24.
            runTime_Blank.Text = (blankOutputPhase.Phase_time - (blankPhase.Yellow_time + blankPhase.All_red_time)).ToString(_formatTimingResults);
            runTime_Red.Text = (redOutputPhase.Phase_time - (redPhase.Yellow_time + redPhase.All_red_time)).ToString(_formatTimingResults);

            runPhaseTime_Blank.Text = blankOutputPhase.Phase_time.ToString(_formatTimingResults);
            runPhaseTime_Red.Text = redOutputPhase.Phase_time.ToString(_formatTimingResults);

            runPhaseSplit_Blank.Text = blankOutputPhase.Phase_split_percent.ToString(_formatTimingResults);
            runPhaseSplit_Red.Text = redOutputPhase.Phase_split_percent.ToString(_formatTimingResults);
        }
    }
}
