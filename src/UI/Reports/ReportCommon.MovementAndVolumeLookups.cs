/*
 * Lookup helpers that move between a site's per-leg movement records (movement vehicle ODs and
 * their per-class ODMCs), the output movement structure and the site volume records, optionally
 * scoped to a volume bin. Each method is a stateless query over the objects it is given and keeps
 * no data of its own. Legs are found by indexing SS.Legs with a one-based leg number minus one.
 * ODs are matched by destination orientation or by destination leg number. Lookups that must yield
 * one record use Single, which throws on zero or several matches; list finders return an empty
 * list instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Reports
{
    internal static partial class ReportCommon
    {
        /// <summary>
        /// Reads only the first output movement class of the leg and keeps the ODs whose Origin
        /// equals the leg's own Orientation.
        /// </summary>
        internal static List<Output_movement_vehicle_od> FindListOfMovementVehicleODs(Output_mm_structure.Output_leg leg)
        {
            return leg.outputMovementClasses[0].outputMovementVehicleODs.Where(o_od => o_od.Origin == leg.Orientation).ToList();
        }

        /// <summary>
        /// Applies the same origin filter, flattens each OD's current-version ODMCs and keeps those
        /// of the given class. Records that are not possible and existing are dropped before their
        /// class is compared.
        /// </summary>
        internal static List<Output_movement_vehicle_od_mc> FindListOfMovementVehicleODMCs(Output_mm_structure.Output_leg leg, Movement_class mc)
        {
            return leg.outputMovementClasses[0].outputMovementVehicleODs
                .Where(o_od => o_od.Origin == leg.Orientation)
                .SelectMany(o_od => o_od.CurrentVersionOutputMovementVehicleODMCs)
                .Where(o_odmc =>
                {
                    if (o_odmc.MovVehODMC.IsPossibleAndExisting)
                    {
                        return o_odmc.MC_class == mc.MC_class;
                    }
                    return false;
                }).ToList();
        }

        /// <summary>
        /// Retrieves a list of all movement_vehicle_od_mc objects that match the specified Origin leg and Movement Class.
        /// </summary>
        internal static List<Movement_vehicle_od_mc> FindListOfMovementVehicleODMCs(Leg leg, Movement_class mc)
        {
            return leg.MovementVehicleODsByOriginLeg
                .SelectMany(od => od.CurrentVersionMovementVehicleODMCs)
                .Where(odmc => { return odmc.IsPossibleAndExisting ? odmc.MC_class == mc.MC_class : false; })
                .ToList();
        }

        /// <summary>
        /// Retrieves a list of all movement_vehicle_od objects that match the specified Origin leg.
        /// </summary>
        internal static List<Movement_vehicle_od> FindListOfMovementVehicleODs(Leg leg)
        {
            // Hands back the leg's property value directly, without the ToList used by the other
            // finders.
            return leg.MovementVehicleODsByOriginLeg;
        }

        /// <summary>
        /// Concatenates each leg's own bin lookup in the order of SS.Legs.
        /// </summary>
        internal static List<Movement_vehicle_od_mc> GetMovVehODMCInDesigForVolumeBin(Site_mm_structure SS, SiteVolumeBin volumeBin)
        {
            return SS.Legs.SelectMany(l => l.RetrieveMovVehODMCInDesigForVolumeBin(volumeBin)).ToList();
        }

        internal static List<SiteVolumeMovVehOD> GetSiteVolumeMovVehODsForVolumeBin(Site_mm_structure SS, SiteVolumeBin volumeBin)
        {
            return SS.Legs.SelectMany(l => l.RetrieveMovVehODInDesigForVolumeBin(volumeBin)).ToList();
        }

        internal static Movement_vehicle_od_mc GetMovVehODMC(Site_mm_structure SS, SiteVolumeMovVehODMC movOD)
        {
            // Legs are indexed from zero and leg numbers from one, so leg number 3 reads Legs[2].
            // A leg number of zero or one above the leg count throws instead of returning null.
            // Single throws when no record or more than one record has the class, and the match
            // looks at class within the destination leg of the record.
            return SS.Legs[movOD.OriginLegNumber - 1].MovementVehicleODsByOriginLeg
                .Where(od => od.DestinationLeg.Orientation == movOD.VolumeMovVehOD.Destination)
                .SelectMany(od => od.CurrentVersionMovementVehicleODMCs)
                .Single(movODMC => movOD.MCClass == movODMC.MC_class);

        }

        /// <summary>
        /// Matches the destination by leg number, whereas GetMovVehODMC matches it by orientation.
        /// A missing or duplicated destination makes Single throw.
        /// </summary>
        internal static Movement_vehicle_od GetMovVehOD(Site_mm_structure SS, SiteVolumeMovVehOD movOD)
        {
            return SS.Legs[movOD.OriginLegNumber - 1].MovementVehicleODsByOriginLeg
                .Single(od => od.DestinationLeg.LegNumber == movOD.DestinationLegNumber);
        }

        /// <summary>
        /// Goes the reverse way, from a movement ODMC to its site volume ODMC. The first Single
        /// picks the volume OD whose destination orientation matches, and the second picks the
        /// class among its current-version ODMCs; either throws when it finds no match or several
        /// matches.
        /// </summary>
        internal static SiteVolumeMovVehODMC GetSiteVolMovVehODMC(Site_mm_structure SS, Movement_vehicle_od_mc movODMC)
        {
            return SS.Legs[movODMC.MovVehOD.OriginLegNumber - 1].SiteVolumeMovVehODs
                .Single(od => od.Destination == movODMC.MovVehOD.DestinationLeg.Orientation).CurrentVersionVolumeMovVehODMCs
                .Single(odmc => odmc.MCClass == movODMC.MC_class);

        }

        /// <summary>
        /// Delegates to the ODMC's own lookup for the given bin.
        /// </summary>
        internal static SiteVolumeMovVehODMC GetSiteVolMovVehODMC(Site_mm_structure SS, Movement_vehicle_od_mc movODMC, SiteVolumeBin volumeBin)
        {
            return movODMC.RetrieveSiteVolumeMovVehODMCFromVolumeBin(volumeBin);
        }

        /// <summary>
        /// Finds the origin through the OD's OriginLeg object rather than a stored leg number, then
        /// requires exactly one volume OD with the matching destination orientation.
        /// </summary>
        internal static SiteVolumeMovVehOD GetSiteVolMovVehOD(Site_mm_structure SS, Movement_vehicle_od movOD)
        {
            return SS.Legs[movOD.OriginLeg.LegNumber - 1].SiteVolumeMovVehODs
                .Single(od => od.Destination == movOD.DestinationLeg.Orientation);
        }

        /// <summary>
        /// Keeps the overall-data volume ODMCs whose class appears among this OD's existing ODMCs
        /// and maps each to a movement ODMC. Inside the mapping, od names a movement OD on the
        /// origin leg, not the parameter. First throws if no OD reaches that destination leg
        /// number, while FirstOrDefault puts null in the result for a class with no current-version
        /// ODMC.
        /// </summary>
        internal static List<Movement_vehicle_od_mc> FindListOfMovementVehicleODMCs(Site_mm_structure SS, SiteVolumeMovVehOD od, Movement_class mc)
        {
            return od.OverallData.SiteVolumeMovVehODMCs
                .Where(odmc => System.Linq.Enumerable.Contains(od.ExistingMovVehODMCs.Select(m => m.MCClass), odmc.MCClass))
                .Select(odmc => SS.Legs[odmc.VolumeMovVehOD.OriginLeg.LegNumber - 1]
                    .MovementVehicleODsByOriginLeg.Where(od => od.DestinationLeg.LegNumber == odmc.VolumeMovVehOD.DestinationLeg.LegNumber).First()
                    .CurrentVersionMovementVehicleODMCs.Where(o => o.MC_class == odmc.MCClass).FirstOrDefault()).ToList();
        }

        /// <summary>
        /// Searches every volume OD of the origin leg, whatever its destination, so ODMCs of the
        /// same class bound for other legs are included.
        /// </summary>
        internal static List<SiteVolumeMovVehODMC> FindSiteVolumeMovVehODMCs(Site_mm_structure SS, Movement_vehicle_od_mc movODMC)
        {
            return movODMC.MovVehOD.OriginLeg.SiteVolumeMovVehODs
                .SelectMany(od => od.ExistingMovVehODMCs)
                .Where(m => m.MCClass == movODMC.MC_class).ToList();
        }

        /// <summary>
        /// Returns volume OD records whose origin and destination orientations both match the
        /// movement OD; the list is empty when none do.
        /// </summary>
        internal static List<SiteVolumeMovVehOD> FindSiteVolumeMovVehODMCs(Site_mm_structure SS, Movement_vehicle_od movOD)
        {
            return movOD.OriginLeg.SiteVolumeMovVehODs
                .Where(m => m.Origin == movOD.OriginLeg.Orientation && m.Destination == movOD.DestinationLeg.Orientation).ToList();
        }

        /// <summary>
        /// On each leg only volume ODs whose VolumeLeg orientation equals that leg's own
        /// orientation count, and their existing ODMCs of the class are gathered across all legs.
        /// </summary>
        internal static List<SiteVolumeMovVehODMC> FindSiteVolumeMovVehODMCs(Site_mm_structure SS, Movement_class mc)
        {
            return SS.Legs.SelectMany(l => l.SiteVolumeMovVehODs.Where(od => od.VolumeLeg.Orientation == l.Orientation).SelectMany(od => od.ExistingMovVehODMCs)
                .Where(odmc => odmc.MCClass == mc.MC_class)).ToList();
        }

        /// <summary>
        /// Keeps the origin leg's volume ODs that have at least one existing ODMC of the class,
        /// regardless of destination.
        /// </summary>
        internal static List<SiteVolumeMovVehOD> FindSiteVolumeMovVehODs(Site_mm_structure SS, Movement_vehicle_od_mc movODMC)
        {
            return movODMC.MovVehOD.OriginLeg.SiteVolumeMovVehODs.Where(od => od.ExistingMovVehODMCs
            .Any(odmc => odmc.MCClass == movODMC.MC_class)).ToList();
        }

        /// <summary>
        /// Uses Where instead of Single, so no match gives an empty list. An out-of-range origin
        /// leg number still throws.
        /// </summary>
        internal static List<Movement_vehicle_od_mc> FindListOfMovementVehicleODMCsForSiteVolumeODMC(Site_mm_structure SS, SiteVolumeMovVehODMC odmc)
        {
            return SS.Legs[odmc.VolumeMovVehOD.OriginLegNumber - 1].MovementVehicleODsByOriginLeg
                .Where(od => od.DestinationLeg.LegNumber == odmc.VolumeMovVehOD.DestinationLegNumber)
                .SelectMany(od => od.CurrentVersionMovementVehicleODMCs)
                .Where(m => m.MC_class == odmc.MCClass).ToList();
        }

        /// <summary>
        /// Filters by destination leg number and class exactly as the overload above.
        /// </summary>
        internal static List<Movement_vehicle_od_mc> FindListOfMovementVehicleODMCsForSiteVolumeODMC(Site_mm_structure SS, SiteVolumeMovVehODMC odmc, SiteVolumeBin volBin)
        {
            return SS.Legs[odmc.VolumeMovVehOD.OriginLegNumber - 1].MovementVehicleODsByOriginLeg
                .Where(od => od.DestinationLeg.LegNumber == odmc.VolumeMovVehOD.DestinationLegNumber)
                .SelectMany(od => od.CurrentVersionMovementVehicleODMCs)
                .Where(m => m.MC_class == odmc.MCClass).ToList();
        }

    }

}
