/*
 * Fills a metered-roundabout signal timing report from the current output sequence and the site's
 * metered blank and red phases. First it writes a paragraph naming the cycle time method, followed
 * by a note on who sets phase times. It then fills the yellow, all-red and cycle time cells. The
 * green time, phase time and split cells are filled only when the sequence has at least two output
 * phases. All numbers share one display format taken from user settings.
 */
using System.Windows.Documents;

using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    public partial class SiteMeteringSettingsFlowDoc : BaseSiteOutputFlowDocument
    {
        /// <summary>
        /// Read once when the document is built, so a later change to the setting affects only new
        /// instances.
        /// </summary>
        private string _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingDisplayNumberFormat;
        private System.Collections.Generic.SortedDictionary<string, string> fnDict;

        public SiteMeteringSettingsFlowDoc()
        {
            InitializeComponent();
        }

        #region Methods

        protected override void CreateDocumentContent()
        {
            fnDict = new System.Collections.Generic.SortedDictionary<string, string>();
            _ = Outputset.OutputMeteredRoundabout;
            var sequence = Outputset.CurrentOutputSequence;
            // Without a sequence no cell is filled and the document keeps its markup defaults.
            if (sequence == null) { return; }

            string method = string.Empty;
            // The stored integer is both cast to the enum and appended to resource keys, so enum
            // values and resource key suffixes must stay aligned.
            int itemIndex = sequence.Cycle_time_option;
            enumSICycleTimeOptions cycleTimeOption = (enumSICycleTimeOptions)itemIndex;
            // Any value not listed leaves the method text empty, so the paragraph starts with an
            // empty run.
            switch (cycleTimeOption)
            {
                case enumSICycleTimeOptions.BUILDOPTIMUMCYCLETIME:
                case enumSICycleTimeOptions.USERSPECIFIEDCYCLETIME:
                case enumSICycleTimeOptions.NOMINIMUMCYCLETIME:
                    // If the resource is missing, the null-conditional yields null and the
                    // concatenation gives just "Site ".
                    method = "Site " + TryFindResource("dialogtextSequenceDataCycleTimeOption_" + itemIndex)?.ToString();
                    break;
                case enumSICycleTimeOptions.COMPUTECYCLETIME:
                    method = "Site " + TryFindResource("dialogtextSequenceDataCycleTimeOption_" + itemIndex)?.ToString() + " - " +
                             TryFindResource("reportOptimumCycleTimeObjective_" + 
                                             Site.ModelSetting.Performance_measure)?.ToString();
                    break;
            }

            // Value 3 selects the user-specified note, and every other value selects the
            // program-determined note.
            object phaseTimeNote;
            if (sequence.Cycle_time_option != 3)
            {
                phaseTimeNote = TryFindResource("reportPhasingSummaryPhaseTimeDeterByProgram");
            }
            else
            {
                phaseTimeNote = TryFindResource("reportPhasingSummaryPhaseTimeSpecByUser");
            }

            string m = phaseTimeNote as string;
            // Clearing first stops repeated content creation from appending a second copy of the
            // text.
            paragraphTimingMethod.Inlines.Clear();
            paragraphTimingMethod.Inlines.Add(new Run(method));
            paragraphTimingMethod.Inlines.Add(new LineBreak());
            paragraphTimingMethod.Inlines.Add(new Run(m));
            Phase phB = Site.Rou_MeteredBlankPhase;
            Phase phR = Site.Rou_MeteredRedPhase;
            runYellowTime_Blank.Text = (phB.Yellow_time).ToString(_formatTimingResults);
            runYellowTime_Red.Text = (phR.Yellow_time).ToString(_formatTimingResults);
            runAllRedTime_Blank.Text = (phB.All_red_time).ToString(_formatTimingResults);
            runAllRedTime_Red.Text = (phR.All_red_time).ToString(_formatTimingResults);

            runCycleTime.Text = (sequence.Cycle_time).ToString(_formatTimingResults);

            // Yellow, all-red and cycle cells are already set, so returning here leaves only the
            // per-phase rows blank.
            if (sequence.Output_phases == null || sequence.Output_phases.Count <= 1) { return; }

            Output_phase blankPhase = sequence.RoundaboutMeteringBlankPhase;
            Output_phase redPhase = sequence.RoundaboutMeteringRedPhase;
            // The displayed time excludes the intergreen; for example, phase time 30 with yellow 4
            // and all-red 2 shows 24.
            runTime_Blank.Text = (blankPhase.Phase_time - (phB.Yellow_time + phB.All_red_time)).ToString(_formatTimingResults);
            runTime_Red.Text = (redPhase.Phase_time - (phR.Yellow_time + phR.All_red_time)).ToString(_formatTimingResults);
            runPhaseTime_Blank.Text = (blankPhase.Phase_time).ToString(_formatTimingResults);
            runPhaseTime_Red.Text = (redPhase.Phase_time).ToString(_formatTimingResults);
            runPhaseSplit_Blank.Text = (blankPhase.Phase_split_percent).ToString(_formatTimingResults);
            runPhaseSplit_Red.Text = (redPhase.Phase_split_percent).ToString(_formatTimingResults);
        }
        #endregion
    }
}
