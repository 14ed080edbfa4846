/*
 * Checks the phasing and timing settings of the dialog's current site before its changes are
 * accepted, then pushes queued "apply to other sites" edits out to the project. Several checks run
 * in turn over the selected sequences: not every phase may be variable, at least one phase must
 * keep program or 100% frequency, cycle-time bounds must suit each sequence's option, option-3
 * sequences need some nonzero phase time, and at least one sequence must be selected. Once
 * validation has passed, each queued dictionary is applied and then cleared.
 */
using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.Resources;
using System.Runtime.CompilerServices;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using System.Linq;
using System.Windows;

#nullable disable

namespace AlroVex.SI.UI.Windows
{
    public partial class PhasingTimingDialog : MasterSiteBasedDialog
    {
        /// <summary>
        /// Each check stops at the first failure and returns false. Reference phases are assigned
        /// only when every earlier check passes, and settings are copied to other sites only when
        /// every check has passed.
        /// </summary>
        protected override bool DoValidateChanges()
        {
            #region Validate Settings

            #region Reference Phases

            foreach (Sequence s in Site.SortedSequences.Where(s => s.Is_selected))
            {
                // Any fixed phase clears this flag, so it stays true only when every phase is
                // variable. A sequence with no phases also keeps it true and is rejected.
                bool allPhasesVariable = true;
                foreach (Phase p in s.SortedPhases)
                {
                    if (!(p.Is_variable))
                    {
                        allPhasesVariable = false;
                    }
                }
                if (allPhasesVariable)
                {
                    showErrorMessage(string.Concat("All phases in Sequence ", s.Name, " cannot be specified as Variable Phases."));
                    return false;
                }
            }

            #endregion

            #region Phase Frequency

            foreach (Sequence s in Site.SortedSequences.Where(s => s.Is_selected))
            {
                // A phase passes when its frequency is not user-set or equals 100. For example,
                // user frequencies of 50 and 80 fail the sequence, while one phase left at the
                // program value lets it pass.
                if (s.SortedPhases.All(p => p.Phase_frequency_user && p.Phase_frequency != 100f))
                {
                    showErrorMessage(string.Concat("At least one phase in Sequence ", s.Name, " must have Phase frequency = Program or 100% specified."));
                    return false;
                }
            }

            #endregion

            #region Cycle Time

            foreach (Sequence s in Site.SortedSequences.Where(s => s.Is_selected))
            {
                // Each option checks its own pair of bounds, and the lower bound must be strictly
                // less than the upper. Option values not listed here skip this check; option 3 is
                // checked under Phase Time.
                switch (s.Cycle_time_option)
                {
                    case 0:
                        // The bounds are compared only when the minimum is user-set. A minimum of
                        // 90 with a maximum of 60 gives the greater-than message; 60 and 60 gives
                        // the equal message.
                        if (s.Practical_min_cycle_time_user)
                        {
                            if (s.Practical_min_cycle_time > s.Practical_max_cycle_time)
                            {
                                showErrorMessage(this.TryFindResource("dialogtextMinimumCycleGreaterMaximum") as string);
                                return false;
                            }
                            if (s.Practical_min_cycle_time == s.Practical_max_cycle_time)
                            {
                                showErrorMessage(this.TryFindResource("dialogtextMinimumCycleEqualMaximum") as string);
                                return false;
                            }
                        }
                        break;

                    case 1:
                        // Same as option 0, but for the optimum range and gated on its lower-bound
                        // flag.
                        if (s.Optimum_cycle_time_lower_user)
                        {
                            if (s.Optimum_cycle_time_lower > s.Optimum_cycle_time_upper)
                            {
                                showErrorMessage(this.TryFindResource("dialogtextMinimumCycleGreaterMaximum") as string);
                                return false;
                            }
                            if (s.Optimum_cycle_time_lower == s.Optimum_cycle_time_upper)
                            {
                                showErrorMessage(this.TryFindResource("dialogtextMinimumCycleEqualMaximum") as string);
                                return false;
                            }
                        }
                        break;

                    case 4:
                        // No user flag gates this comparison, and it reuses the cycle-time
                        // messages for the green-percent bounds.
                        if (s.Optimum_max_green_percent_lower > s.Optimum_max_green_percent_upper)
                        {
                            showErrorMessage(this.TryFindResource("dialogtextMinimumCycleGreaterMaximum") as string);
                            return false;
                        }
                        if (s.Optimum_max_green_percent_lower == s.Optimum_max_green_percent_upper)
                        {
                            showErrorMessage(this.TryFindResource("dialogtextMinimumCycleEqualMaximum") as string);
                            return false;
                        }
                        break;
                }
            }

            #endregion

            #region Set Phase Is_Reference_Phase

            // This loop runs over every sequence, not just the selected ones. A sequence without a
            // reference phase gets its first fixed phase in sorted order. If all of its phases are
            // variable, none is set. Because this runs before the remaining checks, flags set here
            // stay set even if a later check fails.
            foreach (Sequence s in Site.SortedSequences)
            {
                if (!s.Phases.Any(p => (p.IsReferencePhase)))
                {
                    Phase firstFixedPhase = s.SortedPhases.FirstOrDefault(p => (!p.Is_variable));
                    if (firstFixedPhase != null)
                    {
                        firstFixedPhase.IsReferencePhase = true;
                    }
                }
            }

            #endregion

            #region Phase Time

            foreach (Sequence s in Site.SortedSequences.Where(s => s.Is_selected))
            {
                if (s.Cycle_time_option == 3)
                {
                    // The sequence name is formatted into the resource text. One nonzero phase
                    // time is enough to pass.
                    if (s.SortedPhases.All(p => p.Phase_time == 0))
                    {
                        showErrorMessage(string.Format(this.TryFindResource("dialogtextZeroPhaseTimeAllPhasesWarningMessage") as string, s.Name));
                        return false;
                    }
                }
            }

            #endregion

            #region Sequence Selection

            // If no sequence is selected, the loops above had nothing to check, so this is where
            // such a site is rejected. This message is looked up at application level, not on the
            // dialog.
            if (!Site.SiteSequences.Any(s => s.Is_selected))
            {
                showErrorMessage(string.Format(Application.Current.TryFindResource("dialogtextPhasingTiming_WarningMessageNoSequenceSelected") as string));
                return false;
            }

            #endregion

            #endregion

            #region Apply Movement Time Settings

            // Each key is passed to the method of the object stored under it. Clearing afterwards
            // stops a later validation from applying the same edits again. A null dictionary is
            // skipped.
            if (allSitesPedMovTimList != null)
            {
                foreach (string item in allSitesPedMovTimList.Keys)
                {
                    (allSitesPedMovTimList[item] as IAllMovementsAllSequences).AllMovementsAllSequences(item);
                }
                allSitesPedMovTimList.Clear();
            }
            if (allSitesVehMovTimList != null)
            {
                foreach (string item in allSitesVehMovTimList.Keys)
                {
                    (allSitesVehMovTimList[item] as IAllMovementsAllSequences).AllMovementsAllSequences(item);
                }
                allSitesVehMovTimList.Clear();
            }

            #endregion

            #region Apply Sequence Settings

            // Sequence-level edits are applied in the same way as movement edits, after them.
            if (allSitesSeqList != null)
            {
                foreach (string item in allSitesSeqList.Keys)
                {
                    (allSitesSeqList[item] as IAllSequencesAllSites).ApplyToAllSequencesAllSites(item);
                }
                allSitesSeqList.Clear();
            }
            if (allSitesCheckBoxSeqList != null)
            {
                foreach (string item in allSitesCheckBoxSeqList.Keys)
                {
                    (allSitesCheckBoxSeqList[item] as IAllSequencesAllSites).ApplyToAllSequencesAllSites(item);
                }
                allSitesCheckBoxSeqList.Clear();
            }

            #endregion

            #region Apply Phase Movement Settings

            if (allSitesPhaseMovPedList != null)
            {
                // For each queued pedestrian movement, every other signal site is searched. The
                // queued Undetected value is copied onto matching current-version movements in all
                // of that site's sequences and phases.
                foreach (Phasemovement_ped phasemov in allSitesPhaseMovPedList.Keys)
                {
                    foreach (Site i in Site.Project.AllSites.Where(i => i.IsSignals && (i != this.Site)))
                    {
                        foreach (Sequence s in i.SiteSequences)
                        {
                            foreach (Phase p in s.Phases)
                            {
                                foreach (Phasemovement_ped spm in
                                    p.CurrentVersionPhaseMovementPeds.Where(pv =>
                                        (pv.Phase?.Name == phasemov.Phase?.Name) && // the phase of the same name, as Phasemovement_veh gives it for vehicles
                                        (pv.PhaseMovement_Ped_Code == phasemov.PhaseMovement_Ped_Code)))
                                {
                                    spm.Undetected = phasemov.Undetected;
                                }
                            }
                        }
                        // This is called once per queued movement for each other site, so a site
                        // can be called several times when more than one movement is queued.
                        i.RemoveOutputset(true, true, true);
                    }
                }
                allSitesPhaseMovPedList.Clear();
            }
            if (allSitesPhaseMovVehList != null)
            {
                // Vehicle movements match on the same phase-movement reference and vehicle code,
                // not on phase name as the pedestrian loop does.
                foreach (Phasemovement_vehicle phasemov in allSitesPhaseMovVehList.Keys)
                {
                    foreach (Site i in Site.Project.AllSites.Where(i => i.IsSignals && (i != this.Site)))
                    {
                        foreach (Sequence s in i.SiteSequences)
                        {
                            foreach (Phase p in s.Phases)
                            {
                                foreach (Phasemovement_vehicle spm in
                                    p.CurrentVersionPhaseMovementVehicles.Where(pv =>
                                        (pv.Phasemovement_veh == phasemov.Phasemovement_veh) &&
                                        (pv.PhaseMovement_VehCode == phasemov.PhaseMovement_VehCode)))
                                {
                                    spm.Undetected = phasemov.Undetected;
                                }
                            }
                        }
                        // As with pedestrians, this is called for each other signal site after its
                        // vehicle movements are updated.
                        i.RemoveOutputset(true, true, true);
                    }
                }
                allSitesPhaseMovVehList.Clear();
            }

            #endregion

            // This line is reached only when every check has passed and every queued edit has been
            // applied.
            return true;
        }
    }
}
