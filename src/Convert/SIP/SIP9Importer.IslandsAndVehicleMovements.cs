using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;

using Microsoft.Extensions.Logging;

using AlroVex.SI.Data;
using AlroVex.SI.Resources;


namespace AlroVex.SI.Convert.SIP;

internal partial class SIP9Importer
{
    private void ConvertRoundaboutCircTransitionLine(DataV9.Site oldSite,
                                                     Site        newSite)
    {
        foreach (int oldOrientation in oldSite.SortedLegs.Where(l => l.LegRoundabout.Circulating_transition_line).Select(l => l.Orientation))
        {
            Leg? newLeg = null;

            //The data model requires the geometry of a single circulating transition line. For a dual transition line, it is assumed that the transition line is located on the leg associated with the outside line.
            //Here on import, we reference the leg associated with the outside line.

            bool driveOnLeft = newSite.Driveonleft;

            // The outside line sits on the adjacent leg. With drive-on-left that is the next
            // higher orientation, otherwise the next lower. When no leg has that orientation, the
            // first leg in the same sort order is used, so the choice wraps around the roundabout.
            newLeg = driveOnLeft
                         ? newSite.SortedLegs.FirstOrDefault(l => (int)l.Orientation == oldOrientation + 1) ?? newSite.SortedLegs.First()
                         : newSite.SortedDescendLegs.FirstOrDefault(l => (int)l.Orientation == oldOrientation - 1) ?? newSite.SortedDescendLegs.First();

            newLeg.LegRoundabout.Circulating_transition_line = true;
        }
    }


    private void ConvertIslandConnections(DataV9.Site oldSite,
                                          Site        newSite)
    {
        foreach (DataV9.Leg oldLeg in oldSite.Legs)
        {
            // Each old leg orientation must match exactly one new leg, or Single throws.
            Leg newLeg = newSite.Legs.Single(l => (int)l.Orientation == oldLeg.Orientation);

            foreach (DataV9.Island oldIsland1 in oldLeg.Islands.Where(i => i.IslandConnection1s.Any()))
            {
                // Islands with no counterpart on the new leg are skipped without error.
                Island? island1 = newLeg.Islands.SingleOrDefault(i1 => i1.Island_no == oldIsland1.Island_no);

                if (island1 != null)
                {
                    foreach (DataV9.IslandConnection islandConn1 in oldIsland1.IslandConnection1s)
                    {
                        var  oldIsland2  = islandConn1.Island2;
                        bool hasIsland2  = oldIsland2 != null;

                        if (hasIsland2)
                        {
                            // The second island's leg is found by the orientation of the old
                            // second island's leg. It must also match exactly one leg.
                            Leg  newLeg2      = newSite.Legs.Single(l2 => (int)l2.Orientation == oldIsland2.Leg.Orientation);
                            var  island2Opt   = newLeg2.Islands.SingleOrDefault(i2 => i2.Island_no == oldIsland2.Island_no);
                            bool island2Found = island2Opt is not null;

                            if (island2Found)
                            {
                                IslandConnection islandConn2 = new()
                                                               {
                                                                    Island2 = island2Opt,
                                                                    Island1 = island1
                                                               };
                            }
                        }
                    }
                }
            }
        }
    }


    private void ConvertMovementVehicleODs(DataV9.Site oldSite,
                                           Site        newSite)
    {
        foreach (Leg newOriginLeg in newSite.SortedLegs)
        {
            foreach (Leg newDestLeg in newSite.SortedLegs)
            {
                Movement_vehicle_od newMvtVehOD = new Movement_vehicle_od(newSite, newOriginLeg, newDestLeg);
                newSite.AddMovement_vehicle_od(newMvtVehOD);

                // Every origin and destination pair is covered, including a leg to itself. First
                // throws if the old file has no entry for a pair.
                DataV9.Movement_vehicle_od oldMvtVehOD = oldSite.Movement_vehicle_ods.First(o => o.Origin == (int)newOriginLeg.Orientation && o.Destination == (int)newDestLeg.Orientation);
                // IDs and the total are excluded because the new object keeps its own keys, and
                // the total is recomputed below from the copied class values.
                ObjectReflector.CopySIDataClassToClass(oldMvtVehOD, newMvtVehOD, false, [ "Movement_vehicle_od_id", "Site_id", "Total_volume" ]);

                //Copy Movement_vehicle_od_mc
                foreach (DataV9.Movement_vehicle_od_mc oldMovVehODMC in oldMvtVehOD.Movement_vehicle_od_mcs.Where(m => m.Movement_class.Is_included))
                {
                    // Single requires exactly one per-class entry in the new OD for each included
                    // movement class, matched by class as the lane movements are (the new
                    // project's record IDs are its own).
                    var newMovVehODMC = newMvtVehOD.CurrentVersionMovementVehicleODMCs.Single(x => x.Movement_class.MC_class == oldMovVehODMC.Movement_class.MC_class);
                    ObjectReflector.CopySIDataClassToClass(oldMovVehODMC, newMovVehODMC, false, [ "Movement_vehicle_od_mc_id", "Movement_vehicle_od_id", "Movement_class_id", "Is_late_release", "Late_release", "Is_early_cutoff", "Early_cutoff" ]);
                }

                // This must run after the per-class copy, so the total reflects the class volumes
                // just written.
                newMvtVehOD.CalculateTotalVolume();
            }
        }
    }
}
