/*
 * Copies lane movement, priority and sequence data from a version 9 site into a new site. Lane
 * movements are built for each new approach lane against every exit lane of the new site. Each is
 * matched to its old counterpart by leg orientation and lane number, and its blockage factor and
 * per-class flow proportions are copied. Priorities rebuild, for each vehicle movement, an
 * opposing entry for every vehicle and pedestrian movement, keeping the old opposing flag where a
 * match exists. Sequences are created in the old sort order and passed to ConvertSequeneData with
 * the model's sequence and phase objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using AlroVex.SI.Data;

namespace AlroVex.SI.Convert.SIP
{
    partial class SIP9Importer
    {
        private void ConvertLaneMovements(DataV9.Site oldSite, Site newSite)
        {
            // Sorted by class so every lane movement receives its movement class rows in the same
            // class order.
            var allMCs = newSite.Movement_classes.OrderBy(mc => mc.MC_class).ToList();

            var allNewExitLanes = newSite.SortedLegs.SelectMany(l => l.SortedExitLanes).ToList();

            // Indexed by old leg orientation, so orientations must lie in 0 to 7; legs without
            // exit lanes leave their slot null.
            var allExitLanesByOrientation = new List<DataV9.Lane>[8];

            foreach (var o in oldSite.Legs.Where(l => l.HasExitLane))
            {
                allExitLanesByOrientation[o.Orientation] = o.SortedExitLanes.ToList();
            }

            foreach (var newLeg in newSite.SortedLegs.Where(l => l.HasApproachLane))
            {
                // First throws if the old site has no leg with this orientation, stopping the
                // conversion.
                var oldLeg = oldSite.Legs.First(l => l.Orientation == (int)newLeg.Orientation);

                List<DataV9.Lane> oldApproachLanes = oldLeg.SortedApproachLanes.ToList();

                foreach (var newApprLane in newLeg.SortedApproachLanes)
                {
                    DataV9.Lane oldApprLane = null;

                    try
                    {
                        // A missing old lane is logged as orientation.laneno and rethrown, so the
                        // whole conversion aborts.
                        oldApprLane = oldApproachLanes.First(l => l.Laneno == newApprLane.Laneno);
                    }
                    catch (Exception)
                    {
                        Debug.WriteLine("Lane movement import error. New approach lane: " +
                            newApprLane.Leg.Orientation + "." + newApprLane.Laneno);
                        throw;
                    }

                    // Exit lanes of every leg are paired with this approach lane, including its
                    // own leg's; 3 approach lanes and 5 exit lanes in total give 15 lane
                    // movements.
                    foreach (var newExitLane in allNewExitLanes)
                    {
                        var lm = new Lane_movement();

                        lm.SourceLane = newApprLane;
                        lm.DestinationLane = newExitLane;

                        // A null slot for this orientation throws here; First throws if no old
                        // exit lane has this number.
                        var oldExitLane = allExitLanesByOrientation[(int)newExitLane.Leg.Orientation].First(p => p.Laneno == newExitLane.Laneno);

                        // The old exit lane object found above is compared to each old movement's
                        // destination; First throws if the old approach lane has no movement to
                        // it.
                        var oldLM = oldApprLane.Lane_movements_as_SourceLane.First(p => p.DestinationLane == oldExitLane);

                        lm.Lane_blockage_calib_factor = oldLM.Lane_blockage_calib_factor;

                        foreach (var newMC in allMCs)
                        {
                            var oldLM_MC = oldLM.Lane_movement_mcs.FirstOrDefault(p => p.Movement_class.MC_class == newMC.MC_class);
                            var ok = oldLM_MC != null;

                            // A row is added for every movement class, included or not, so each
                            // lane movement ends up with one row per class in allMCs.
                            var lm_mc = new Lane_movement_mc();

                            lm_mc.Movement_class = newMC;
                            lm.AddLane_movement_mc(lm_mc);

                            // Excluded classes and classes with no old row keep the new row's
                            // default flow proportion.
                            if (!newMC.Is_included) continue;

                            if (!ok)
                            {
                                Debug.WriteLine("Undefined old V9 movement class: " + newMC.MC_class);
                                continue;
                            }

                            lm_mc.Flow_proportion = oldLM_MC.Flow_proportion;
                        }
                    }
                }

                // Only the local copy is cleared; the old leg's lanes are untouched.
                oldApproachLanes.Clear();
            }

            allMCs.Clear();
            allNewExitLanes.Clear();

            // Null slots are skipped, since legs without exit lanes never filled them.
            for (int i = 0; i < allExitLanesByOrientation.Length; i++)
            {
                if (allExitLanesByOrientation[i] != null)
                {
                    allExitLanesByOrientation[i].Clear();
                    allExitLanesByOrientation[i] = null;
                }
            }
        }

        private void ConvertPrioritiesData(DataV9.Site oldSite, Site newSite)
        {
            var allMovObODs = newSite.SortedMovVehODs.ToList();
            var allMovPedODs = newSite.Movement_peds;

            foreach (var newMovODOpposed in allMovObODs)
            {
                // Old movements are matched on origin and destination; First throws if
                // the old site has no such movement.
                var oldMovODOpposed = oldSite.Movement_vehicle_ods.First(
                    m => m.Origin == (int)newMovODOpposed.Origin && m.Destination == (int)newMovODOpposed.Destination);

                // The inner loop includes the opposed movement itself, so each movement gets one
                // opposing entry per vehicle movement.
                foreach (var newMovODOpposing in allMovObODs)
                {
                    // Matched on origin alone, so the first old entry with that origin is used
                    // whatever its destination; with no match, Opposing becomes false.
                    var oldMovODOpposing = oldMovODOpposed.Opposingmovement_vehicles.FirstOrDefault(
                        m => m.Opposingmovement_vehicle_origin == (int)newMovODOpposing.Origin);

                    newMovODOpposed.AddOpposingmovement_vehicle(
                        new Data.Opposingmovement_vehicle()
                        { 
                            Opposingmovement_vehicle_origin = newMovODOpposing.Origin,
                            Opposingmovement_vehicle_destination = newMovODOpposing.Destination,
                            Opposing = ((oldMovODOpposing != null) && oldMovODOpposing.Opposing)
                        }
                    );
                }

                foreach (var newMovPedOpposing in allMovPedODs)
                {
                    // Pedestrian movements are matched on type and origin; the new entry also
                    // takes the stage number from the new pedestrian movement.
                    var oldMovPedOpposing = oldMovODOpposed.Opposingmovement_peds.FirstOrDefault(
                        m => m.Opposingmovement_ped_type == newMovPedOpposing.Type && m.Opposingmovement_ped_origin == (int)newMovPedOpposing.Origin);

                        newMovODOpposed.AddOpposingmovement_ped(
                           new Data.Opposingmovement_ped()
                           { 
                               Opposingmovement_ped_type = newMovPedOpposing.Type,
                               Opposingmovement_ped_origin = newMovPedOpposing.Origin,
                               Opposingmovement_ped_stage_no = newMovPedOpposing.Stage_no,
                               Opposing = ((oldMovPedOpposing != null) && oldMovPedOpposing.Opposing)
                           }
                        );
                }
            }
        }

        private void ConvertSequenes(DataV9.Site oldSite, Site newSite)
        {
            Debug.WriteLine("Convert sequences");

            var modelSequence = newSite.Model.ModelSequence;
            var modelPhase = newSite.Model.ModelPhase;
            var modelPhaseMovementVehicle = newSite.Model.ModelPhaseMovementVehicle;

            foreach (var oldSeq in oldSite.SortedSequences)
            {
                Debug.WriteLine("Sequence: " + oldSeq.Name);

                // The sequence is added to the site before its phase data is converted.
                var newSeq = new Data.Sequence(modelSequence, oldSeq.Name);

                newSite.AddSequence(newSeq);
                ConvertSequeneData(oldSeq, newSeq, newSite, modelPhase, modelPhaseMovementVehicle);
            }
        }
    }
}
