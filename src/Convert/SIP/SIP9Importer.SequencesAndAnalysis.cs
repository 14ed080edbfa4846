/*
 * Copies sequence, phase and analysis settings from version 9 data objects (DataV9) into the
 * current data model by filling objects that already exist or are created here. ConvertSequeneData
 * adds one new Phase per old phase and hands each one to ConvertPhaseData. ConvertPhaseData builds
 * a phase movement for every vehicle movement/class pair and every pedestrian movement of the new
 * site, then copies timing flags from the matching old record where there is one. The two analysis
 * methods copy the analysis option and, unless _keepNewDefaults is set, the result target and the
 * one table that matches the option. Bulk copying goes through
 * ObjectReflector.CopySIDataClassToClass, which is passed the names of properties to leave out,
 * such as the id keys.
 */
using System;
using System.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Convert.SIP
{
    internal partial class SIP9Importer
    {
        #region -------- Sequence DATA -------------

        private void ConvertSequeneData(
            DataV9.Sequence oldSequence,
            AlroVex.SI.Data.Sequence newSequence,
            Site newSite,
            Model_phase modelPhase,
            Model_phasemovement_vehicle modelPhaseMovVeh)
        {
            // Id fields and the optimisation settings are left out, so the new sequence keeps its
            // own keys and its own values for those settings.
            ObjectReflector.CopySIDataClassToClass(oldSequence, newSequence, false,
                "Sequence_id", "Site_id", "NetworkCCG_id",
                "Optimum_cycle_time_perf_measure", "Optimum_cycle_time_optim_method",
                "Optimum_max_green_perf_measure", "Optimum_max_green_optim_method",
                "Variable_phasing_perf_measure", "Is_timing_optimised_for_selected_result");

            
            // This is set after the bulk copy, so it replaces any value the copy brought across.
            newSequence.Practical_cycle_rounding_applied = true;

            // Phase data
            foreach (DataV9.Phase oldPhase in oldSequence.Phases.OrderBy(p => p.Position))  //ascending order for reference phase consistency
            {
                // Phases are created in ascending Position order, so the new sequence holds them
                // in the same relative order as the old one.
                Phase newPhase = new Phase();
                newSequence.AddPhase(newPhase);
                ConvertPhaseData(oldPhase, newPhase, newSite, modelPhase, modelPhaseMovVeh);
            }

            // This runs only after every phase has been added, so the check sees the complete
            // phase list.
            newSequence.CheckReferencePhase();
        }

        private void ConvertPhaseData(
            DataV9.Phase oldPhase,
            Phase newPhase,
            Site newSite,
            Model_phase modelPhase,
            Model_phasemovement_vehicle modelPhaseMovVeh)
        {
            ObjectReflector.CopySIDataClassToClass(
                oldPhase, newPhase, false,
                "Phase_id", "Sequence_id");

            //Phasemovement_vehicles
            foreach (var newMovOD in newSite.SortedMovVehODs)
            {
                // Every class is visited for every origin/destination pair, so the phase gets one
                // movement per pair and class. For example, 4 pairs and 2 classes give 8
                // movements, grouped by pair and then ordered by MC_class.
                foreach (var newMC in newSite.Movement_classes.OrderBy(mc => mc.MC_class))
                {
                    Phasemovement_vehicle newPMV = new Phasemovement_vehicle(newMC.MC_class, newMovOD, modelPhaseMovVeh);
                    newPhase.AddPhasemovement_vehicle(newPMV);

                    // Excluded classes still get a movement above, but it keeps the values set by
                    // its constructor.
                    if (newMC.Is_included)
                    {
                        // A match needs the same origin, destination (the new enum values are cast
                        // to int) and class. If there are duplicates, the first one wins. If
                        // nothing matches, the new movement keeps its defaults.
                        var oldPMV =
                            oldPhase.Phasemovement_vehicles.FirstOrDefault(
                                pmv =>
                                pmv.Movement_vehicle_origin == (int)newMovOD.Origin
                                && pmv.Movement_vehicle_destination == (int)newMovOD.Destination
                                && pmv.MC_class == newMC.MC_class);

                        if (oldPMV != null)
                        {
                            // existing phasemovement_vehicle
                            newPMV.Running = oldPMV.Running;
                            newPMV.Terminates = oldPMV.Terminates;
                            newPMV.Undetected = oldPMV.Undetected;
                            newPMV.Is_red_arrow_drop_off_enabled = oldPMV.Is_red_arrow_drop_off_enabled;
                            newPMV.Red_arrow_drop_off = oldPMV.Red_arrow_drop_off;
                        }
                    }
                }
            }

            // Phasemovement_peds
            foreach (Movement_ped newMovPed in newSite.Movement_peds)
            {
                // Every pedestrian movement gets an entry, even one that is not possible or does
                // not exist.
                Phasemovement_ped newPMP = new Phasemovement_ped(newMovPed);
                newPhase.AddPhasemovement_ped(newPMP);

                // Old flags are looked up only when the crossing is both possible and existing.
                // Otherwise the new entry keeps its constructor values.
                bool movIsPossible = newMovPed.IsPossible && newMovPed.Exists;

                if (movIsPossible)
                {
                    // Old and new pedestrian movements are matched by crossing number alone.
                    var oldPMP =
                        oldPhase.Phasemovement_peds.FirstOrDefault(pmped => pmped.Crossing_no == newMovPed.Crossing_no);

                    if (oldPMP != null)
                    {
                        // existing phasemovement_ped
                        newPMP.Running = oldPMP.Running;
                        newPMP.Terminates = oldPMP.Terminates;
                        newPMP.Undetected = oldPMP.Undetected;
                    }
                }
            }
        }
        #endregion -------- END ---------------

        #region -------- Analysis DATA -------
        /// <summary>
        /// Fills the site's existing AnalysisData object. It writes to the site's objects and does
        /// not create new ones.
        /// </summary>
        private void ConvertAnalysisData(
           DataV9.Site oldSite, // Old Site contains Intersection Analysis data
            AlroVex.SI.Data.Site newSite) // New site is Modelling Intersection Analysis table
        {
            // First throws InvalidOperationException if the old site has no analysis. Only the
            // first analysis is used.
            DataV9.Analysis oldAnalysis = oldSite.Analyses.First(); // Old Site contains Intersection Analysis data

            AlroVex.SI.Data.Analysis newAnalysis = newSite.AnalysisData;
            newAnalysis.Analysis_option = oldAnalysis.Analysis_option;
            newAnalysis.Selected_sensitivity_groupno = oldAnalysis.Selected_sensitivity_groupno;

            // When new defaults are kept, only the option and the selected group number are
            // carried over, and the result target and option tables stay as they are.
            if (!_keepNewDefaults)
            {
                DataV9.Result_target oldRT = oldSite.ResultTarget_DemandSensitivity;
                Result_target newRT = newSite.ResultTarget_DemandSensitivity;
                // The key fields and Analysis_level are left out, so the new target keeps its own
                // values for them.
                ObjectReflector.CopySIDataClassToClass(oldRT, newRT, false,
                    "Result_target_id", "Site_id", "Analysis_level");

                int analysisOption = newAnalysis.Analysis_option;
                switch (analysisOption)
                {
                    case 1:
                        // The group number is left out along with the keys, so the target group
                        // keeps its own number.
                        string[] sGroupExclusions = { "Sensitivity_group_id", "Analysis_id", "Groupno" };

                        // Group 0 copies into the general group and group 1 into the roundabout
                        // group. Any other number copies no group. The First call with a condition
                        // throws if the old analysis has no group with that number.
                        bool sPeakDates = newAnalysis.Selected_sensitivity_groupno == 0; // depend on the selected group
                        if (sPeakDates)
                        {
                            DataV9.Sensitivity_group oldGeneralSGs = oldAnalysis.Sensitivity_groups.First(
                                g => g.Groupno == 0);
                            Sensitivity_group generalSGs = newAnalysis.SensitivityGeneralGroup;
                            ObjectReflector.CopySIDataClassToClass(oldGeneralSGs, generalSGs, false, sGroupExclusions);
                        }
                        else if (newAnalysis.Selected_sensitivity_groupno == 1)
                        {
                            DataV9.Sensitivity_group oldRoundaboutSGs = oldAnalysis.Sensitivity_groups.First(
                                g => g.Groupno == 1);
                            Sensitivity_group roundaboutSGs = newAnalysis.SensitivityRoundaboutGroup;
                            ObjectReflector.CopySIDataClassToClass(oldRoundaboutSGs, roundaboutSGs, false, sGroupExclusions);
                        }
                        break;

                    case 2:
                        // Only the first old design life record is copied. First throws if there
                        // are none.
                        DataV9.Designlife oldDesignlife = oldAnalysis.Designlifes.First();
                        Designlife newDesignlife = newAnalysis.DesignLife;
                        ObjectReflector.CopySIDataClassToClass(oldDesignlife, newDesignlife, false,
                            "Designlife_id", "Analysis_id");
                        break;

                    case 3:
                        // Only the first old flow scale record is copied. First throws if there
                        // are none.
                        DataV9.Flowscale oldFlowscale = oldAnalysis.Flowscales.First();
                        Flowscale newFlowscale = newAnalysis.Flowscale;
                        ObjectReflector.CopySIDataClassToClass(oldFlowscale, newFlowscale, false,
                            "Flowscale_id", "Analysis_id");
                        break;
                }
            }
        }

        /// <summary>
        /// Works like ConvertAnalysisData, but it does not copy a selected group number, it copies
        /// only Option from the result target, and it handles only the general sensitivity group.
        /// </summary>
        private void ConvertNetworkAnalysisData(
            DataV9.Network oldNetwork, // Old Network contains Analysis data which are to be imported
            AlroVex.SI.Data.Network newNetwork) // New network is Modelling Network layout table
        {
            // First throws InvalidOperationException if the old network has no analysis.
            DataV9.Analysis oldAnalysis = oldNetwork.Analyses.First(); // Old Network contains Network Analysis data
            AlroVex.SI.Data.Analysis newAnalysis = newNetwork.AnalysisData; // Analysis (network) data in new Network
            newAnalysis.Analysis_option = oldAnalysis.Analysis_option;

            if (!_keepNewDefaults)
            {
                DataV9.NetworkResultTarget oldRT = oldNetwork.NetworkResultTarget_DemandSensitivity;
                NetworkResultTarget newRT = newNetwork.NetworkResultTarget_DemandSensitivity;
                // Only the Option value is carried over. The target's other properties keep their
                // new values.
                newRT.Option = oldRT.Option;

                int analysisOption = newAnalysis.Analysis_option;
                switch (analysisOption)
                {
                    case 1:
                        string[] sGroupExclusions = { "Sensitivity_group_id", "Analysis_id", "Groupno" };

                        bool sPeakDates = newAnalysis.Selected_sensitivity_groupno == 0; // depend on the selected group
                        if (sPeakDates)
                        {
                            DataV9.Sensitivity_group oldGeneralSGs = oldAnalysis.Sensitivity_groups.First(
                                g => g.Groupno == 0);
                            Sensitivity_group generalSGs = newAnalysis.SensitivityGeneralGroup;
                            ObjectReflector.CopySIDataClassToClass(oldGeneralSGs, generalSGs, false, sGroupExclusions);
                        }
                        // If the selected group is not 0, option 1 copies no sensitivity group at
                        // all.
                        break;

                    case 2:
                        // Takes the first old design life record only. It throws if the list is
                        // empty.
                        DataV9.Designlife oldDesignlife = oldAnalysis.Designlifes.First();
                        Designlife newDesignlife = newAnalysis.DesignLife;
                        ObjectReflector.CopySIDataClassToClass(oldDesignlife, newDesignlife, false,
                            "Designlife_id", "Analysis_id");
                        break;

                    case 3:
                        // Takes the first old flow scale record only. It throws if the list is
                        // empty.
                        DataV9.Flowscale oldFlowscale = oldAnalysis.Flowscales.First();
                        Flowscale newFlowscale = newAnalysis.Flowscale;
                        ObjectReflector.CopySIDataClassToClass(oldFlowscale, newFlowscale, false,
                            "Flowscale_id", "Analysis_id");
                        break;
                }
            }
        }
        #endregion -------- Analysis End -------
    }
}
