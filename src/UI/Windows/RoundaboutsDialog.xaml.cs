/*
 * Checks the roundabout settings held on Site before the dialog's changes are accepted, returning
 * false at the first rule broken after showing a message looked up from the resources by key. The
 * checks run in a fixed order: metered roundabout signal timings (when metering is on), then the
 * FHWA 2000 urban compact lane limit, then turbo island presence. Passing every check returns
 * true.
 */
using System.Windows;
using System.Windows.Controls;
using AlroVex;
using AlroVex.SI;
using AlroVex.SI.Data;
using AlroVex.SI.Mapping;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for RoundaboutsDialog.xaml
    /// </summary>
    public partial class RoundaboutsDialog : MasterSiteBasedDialog
    {
        private bool outsideModified;
        private int currentRouCapacityMethod;

        #region --- Constructors ---

        //    ---------------------------------------
        //    --- RoundaboutsDialog Class Constructor
        //    ---------------------------------------
        /// <summary>
        /// Initialises a new instance of the <see cref="RoundaboutsDialog"/> class
        /// </summary>
        public RoundaboutsDialog()
        {
            // Both fields get their starting values before InitializeComponent builds the XAML
            // tree, so any code that runs while it loads reads these values rather than the type
            // defaults.
            outsideModified = true;
            currentRouCapacityMethod = 3;

            InitializeComponent();
        }



        #endregion


        protected override bool DoValidateChanges()
        {
            #region --- Metered Roundabout Transition Times Error Messages ---

            // Timing rules apply only to metered roundabouts; for other sites this whole region is
            // skipped.
            if (Site.IsRoundaboutMetered == true)
            {
                // The minimum time must strictly exceed yellow plus all-red, so with yellow 3 and
                // all-red 2 a minimum of 5 is rejected and 6 passes.
                if (Site.Rou_MeteredBlankPhase.Minimum_time <= Site.Rou_MeteredBlankPhase.Yellow_time + Site.Rou_MeteredBlankPhase.All_red_time)
                {
                    // TryFindResource returns null when the key is not found, so the message
                    // passed on would then be null.
                    showErrorMessage(TryFindResource("msgboxtextMinBlankPhaseTimeError") as string);
                    return false;
                }

                if (Site.Rou_MeteredRedPhase.Minimum_time <= Site.Rou_MeteredRedPhase.Yellow_time + Site.Rou_MeteredRedPhase.All_red_time)
                {
                    showErrorMessage(TryFindResource("msgboxtextMinRedPhaseTimeError") as string);
                    return false;
                }

                // The cycle time option selects which cycle values are checked; any value other
                // than 0 to 3 adds no cycle checks.
                switch (Site.Rou_MeteredSequence.Cycle_time_option)
                {
                    case 0:
                        // The practical bounds are checked only when the user flag is set; the
                        // minimum must be strictly below the maximum, and equal bounds get their
                        // own message.
                        if (Site.Rou_MeteredSequence.Practical_min_cycle_time_user == true)
                        {
                            if (Site.Rou_MeteredSequence.Practical_min_cycle_time > Site.Rou_MeteredSequence.Practical_max_cycle_time)
                            {
                                showErrorMessage(TryFindResource("dialogtextMinimumCycleGreaterMaximum") as string);
                                return false;
                            }

                            if (Site.Rou_MeteredSequence.Practical_min_cycle_time == Site.Rou_MeteredSequence.Practical_max_cycle_time)
                            {
                                showErrorMessage(TryFindResource("dialogtextMinimumCycleEqualMaximum") as string);
                                return false;
                            }
                        }
                        break;

                    case 1:
                        // This mirrors case 0 for the optimum cycle search range, checked only
                        // when the user flag for the lower bound is set.
                        if (Site.Rou_MeteredSequence.Optimum_cycle_time_lower_user == true)
                        {
                            if (Site.Rou_MeteredSequence.Optimum_cycle_time_lower > Site.Rou_MeteredSequence.Optimum_cycle_time_upper)
                            {
                                showErrorMessage(TryFindResource("dialogtextMinimumCycleGreaterMaximum") as string);
                                return false;
                            }

                            if (Site.Rou_MeteredSequence.Optimum_cycle_time_lower == Site.Rou_MeteredSequence.Optimum_cycle_time_upper)
                            {
                                showErrorMessage(TryFindResource("dialogtextMinimumCycleEqualMaximum") as string);
                                return false;
                            }
                        }
                        break;

                    case 2:
                        // A user-given cycle must be at least the sum of the two phase minimums;
                        // an exact match is accepted.
                        if (Site.Rou_MeteredSequence.Usergiven_cycle_time < Site.Rou_MeteredBlankPhase.Minimum_time + Site.Rou_MeteredRedPhase.Minimum_time)
                        {
                            showErrorMessage(TryFindResource("msgboxtextUserGivenCycleTimeError") as string);
                            return false;
                        }
                        break;

                    case 3:
                        // Under option 3 each phase time must strictly exceed its own yellow plus
                        // all-red and be no shorter than its minimum time.
                        if (Site.Rou_MeteredBlankPhase.Phase_time <= Site.Rou_MeteredBlankPhase.Yellow_time + Site.Rou_MeteredBlankPhase.All_red_time)
                        {
                            showErrorMessage(TryFindResource("msgboxtextUserGivenBlankPhaseTimeError") as string);
                            return false;
                        }

                        if (Site.Rou_MeteredRedPhase.Phase_time <= Site.Rou_MeteredRedPhase.Yellow_time + Site.Rou_MeteredRedPhase.All_red_time)
                        {
                            showErrorMessage(TryFindResource("msgboxtextUserGivenRedPhaseTimeError") as string);
                            return false;
                        }

                        if (Site.Rou_MeteredBlankPhase.Phase_time < Site.Rou_MeteredBlankPhase.Minimum_time)
                        {
                            showErrorMessage(TryFindResource("msgboxtextUserGivenMinBlankPhaseTimeError") as string);
                            return false;
                        }

                        if (Site.Rou_MeteredRedPhase.Phase_time < Site.Rou_MeteredRedPhase.Minimum_time)
                        {
                            showErrorMessage(TryFindResource("msgboxtextUserGivenMinRedPhaseTimeError") as string);
                            return false;
                        }

                        // Phase time minus yellow, all-red and start loss, plus end gain, must be
                        // at least 1; with phase 8, yellow 3, all-red 2, start loss 3 and end gain
                        // 0 the result is 0 and is rejected.
                        if (Site.Rou_MeteredBlankPhase.Phase_time - Site.Rou_MeteredBlankPhase.Yellow_time - Site.Rou_MeteredBlankPhase.All_red_time
                                 - Site.Rou_metered_start_loss + Site.Rou_metered_end_gain < 1.0f)
                        {
                            showErrorMessage(TryFindResource("msgboxtextUserGivenPhaseTimeMinBlankTimeError") as string);
                            return false;
                        }

                        // The red phase time plus the blank phase's yellow and all-red and the
                        // start loss, minus the end gain, must come to at least 1.
                        if (Site.Rou_MeteredRedPhase.Phase_time + Site.Rou_MeteredBlankPhase.Yellow_time + Site.Rou_MeteredBlankPhase.All_red_time
                                 + Site.Rou_metered_start_loss - Site.Rou_metered_end_gain < 1.0f)
                        {
                            showErrorMessage(TryFindResource("msgboxtextUserGivenPhaseTimeMinRedTimeError") as string);
                            return false;
                        }
                        break;

                    default:
                        break;
                }
            }
            #endregion

            #region --- FHWA 2000 Urban Compact Checks ---

            // Both the FHWA 2000 model flag and its urban compact flag must be set for the lane
            // check to run.
            if (Site.ModelSetting.Rou_fhwa_2000_model_applied == true && Site.ModelSetting.Rou_fhwa_2000_urban_compact_applied == true)
            {
                // The loop stops at the first leg with more than one circulating lane, so only one
                // message is shown however many legs break the rule.
                foreach (Leg leg in Site.SortedLegs)
                    if (leg.LegRoundabout.Num_circulating_lanes > 1)
                    {
                        showErrorMessage(TryFindResource("msgboxtextFHWA2000UrbanNumberOfCirLanesError") as string);
                        return false;
                    }
            }
            #endregion

            #region --- Turbo Roundabout Checks ---

            // A site typed as a turbo roundabout is rejected when HasTurboIslands is false.
            if (Site.Sitetype == enumSIIntersectionTypes.TurboRoundaboutIntersection && !Site.HasTurboIslands)
            {
                showErrorMessage(TryFindResource("msgboxtextTurboRoundaboutHasNoTurboError") as string);
                return false;
            }
            #endregion

            return true;
        }
    }
}
