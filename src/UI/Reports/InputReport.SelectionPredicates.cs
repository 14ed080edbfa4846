/*
 * Private one-expression tests and key selectors for the input report, each reading fields of the
 * site data model (lanes, legs, vehicle movements, movement classes, site volume records) and
 * returning a bool or a key. They match items by leg orientation, movement class number, merge
 * type, lane number or object identity, and several pairs or groups have identical bodies under
 * numbered names. None keeps state or depends on call order.
 */
using System.CodeDom;
using System.Linq;
using System.Printing;
using System.Reflection.Metadata;
using System.Windows;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Reports
{
    public partial class InputReport : BaseSiteFlowDocument
    {
        private bool IncludeMovementClass(Lane_approach_movement_mc i)
        {
            // Both conditions must hold: an existing entry whose movement class is not flagged as
            // included is rejected.
            return i.Exists && i.Movement_class.Is_included;
        }

        private int MCClass(Lane_approach_movement_mc i)
        {
            return i.MC_class;
        }

        private enumSILegOrientations Destination(Movement_vehicle_od_mc o)
        {
            return o.Movement_vehicle_od.Destination;
        }

        /// <summary>
        /// Any returns false on an empty sequence, so a leg with no existing movements is never
        /// applicable.
        /// </summary>
        private bool IsApplicableOpposed(Leg l)
        {
            return l.SortedExistingMovVehODs.Any(m => m.IsOpposed);
        }

        private bool IsOpposed(Movement_vehicle_od i)
        {
            return i.IsOpposed;
        }

        private bool IsApplicableOpposed1(Leg l)
        {
            return l.SortedExistingMovVehODs.Any(m => m.IsOpposed);
        }

        private bool IsOpposed1(Movement_vehicle_od i)
        {
            return i.IsOpposed;
        }

        private bool IsOpposed2(Movement_vehicle_od i)
        {
            return i.IsOpposed;
        }

        private bool IsSequenceSelected(Sequence s)
        {
            return s.Is_selected;
        }

        /// <summary>
        /// A movement matching the leg's orientation as origin is still rejected unless it exists.
        /// </summary>
        private bool IsExistingMovementFromLeg(Movement_vehicle_od m, Leg leg)
        {
            return m.Origin == leg.Orientation && m.Exists;
        }

        /// <summary>
        /// Matches by class number, not by object, unlike IsOfMovementClass, which compares the
        /// Movement_class references directly with ==.
        /// </summary>
        private bool IsSegmentOfMovementClass(Lane_segment_mc i, Movement_class mc)
        {
            return i.MC_class == mc.MC_class;
        }

        /// <summary>
        /// Reads the merge type through lane.LaneExit, so the lane needs an exit object for the
        /// comparison.
        /// </summary>
        private bool HasLaneMergeType(Lane_exit_merge_param l, Lane lane)
        {
            return l.Merge_type == lane.LaneExit.Merge_type;
        }

        private bool HasLaneMergeType1(Lane_exit_merge_param l, Lane lane)
        {
            return l.Merge_type == lane.LaneExit.Merge_type;
        }

        private bool HasLaneMergeType2(Lane_exit_merge_param l, Lane lane)
        {
            return l.Merge_type == lane.LaneExit.Merge_type;
        }

        private bool HasLaneMergeType3(Lane_exit_merge_param l, Lane lane)
        {
            return l.Merge_type == lane.LaneExit.Merge_type;
        }

        private bool IsOfMovementClass(Lane_movement_mc lmMC, Movement_class mc)
        {
            return lmMC.Movement_class == mc;
        }

        /// <summary>
        /// Row is one-based and Laneno zero-based: row 1 matches Laneno 0, row 3 matches Laneno 2.
        /// </summary>
        private bool IsLaneOfRow(Lane l, int row)
        {
            return l.Laneno == row - 1;
        }

        /// <summary>
        /// Compares Lane objects with ==, so an equal-looking but different Lane instance does not
        /// match unless Lane overloads the operator.
        /// </summary>
        private bool IsToDestinationLane(Lane_movement lm, Lane destLane)
        {
            return lm.DestinationLane == destLane;
        }

        private bool IsLaneOfRow1(Lane l, int row)
        {
            return l.Laneno == row - 1;
        }

        private bool IsToDestinationLane1(Lane_movement lm, Lane destLane)
        {
            return lm.DestinationLane == destLane;
        }

        /// <summary>
        /// LegGeometry is held as an int, hence the cast; a record with the right orientation but
        /// geometry None is still rejected.
        /// </summary>
        private bool IsVolumeOfLeg(SiteVolumeLeg m, Leg leg)
        {
            return m.Orientation == leg.Orientation && m.LegGeometry != (int)enumSILegGeometries.None;
        }

        private bool IsVolumeOfLeg1(SiteVolumeLeg m, Leg leg)
        {
            return m.Orientation == leg.Orientation && m.LegGeometry != (int)enumSILegGeometries.None;
        }

        private bool IsVolumeOfLeg2(SiteVolumeLeg m, Leg leg)
        {
            return m.Orientation == leg.Orientation && m.LegGeometry != (int)enumSILegGeometries.None;
        }

        private bool IsVolumeOfLeg3(SiteVolumeLeg m, Leg leg)
        {
            return m.Orientation == leg.Orientation && m.LegGeometry != (int)enumSILegGeometries.None;
        }

        private bool IsVolumeOfLeg4(SiteVolumeLeg m, Leg leg)
        {
            return m.Orientation == leg.Orientation && m.LegGeometry != (int)enumSILegGeometries.None;
        }

        private bool IsVolumeOfLeg5(SiteVolumeLeg m, Leg leg)
        {
            return m.Orientation == leg.Orientation && m.LegGeometry != (int)enumSILegGeometries.None;
        }

        /// <summary>
        /// Both ends must match, so the reverse movement (origin and destination swapped) is a
        /// different record.
        /// </summary>
        private bool IsVolumeOfMovement(SiteVolumeMovVehOD m, Movement_vehicle_od mov)
        {
            return m.Origin == mov.Origin && m.Destination == mov.Destination;
        }

        /// <summary>
        /// Requires the class-level movement to be possible and existing, to end at the exit leg,
        /// and to belong to the given class number.
        /// </summary>
        private bool IsExistingToExitLeg(Movement_vehicle_od_mc i, Leg exitLeg, Movement_class mc)
        {
            return i.IsPossibleAndExisting
                && i.Movement_vehicle_od.Destination == exitLeg.Orientation
                && i.MC_class == mc.MC_class;
        }

        private bool IsVolumeOfMovement1(SiteVolumeMovVehOD m, Movement_vehicle_od mov)
        {
            return m.Origin == mov.Origin && m.Destination == mov.Destination;
        }

        /// <summary>
        /// Only the class number is compared, so records of any movement sharing that class also
        /// match.
        /// </summary>
        private bool IsVolumeOfMovementClass(SiteVolumeMovVehODMC m, Movement_vehicle_od_mc mov_mc)
        {
            return m.MCClass == mov_mc.MC_class;
        }

        /// <summary>
        /// Same class test as IsSegmentOfMovementClass, plus the possible-and-existing flag.
        /// </summary>
        private bool IsExistingOfMovementClass(Movement_vehicle_od_mc i, Movement_class mc)
        {
            return i.MC_class == mc.MC_class && i.IsPossibleAndExisting;
        }

        private bool IsVolumeOfLeg6(SiteVolumeLeg m, Leg leg)
        {
            return m.Orientation == leg.Orientation && m.LegGeometry != (int)enumSILegGeometries.None;
        }

        private bool IsExistingMovementFromLeg1(Movement_vehicle_od m, Leg leg)
        {
            return m.Origin == leg.Orientation && m.Exists;
        }

        private bool IsVolumeOfMovement2(SiteVolumeMovVehOD m, Movement_vehicle_od mov)
        {
            return m.Origin == mov.Origin && m.Destination == mov.Destination;
        }

        private bool IsVolumeOfMovementClass1(SiteVolumeMovVehODMC m, Movement_vehicle_od_mc mov_mc)
        {
            return m.MCClass == mov_mc.MC_class;
        }

        /// <summary>
        /// Matches on the opposing movement's origin orientation only; its destination is not
        /// checked.
        /// </summary>
        private bool IsOpposingFromLeg(Opposingmovement_vehicle i, Leg opposingColLeg)
        {
            return i.Opposingmovement_vehicle_origin == opposingColLeg.Orientation;
        }
    }
}
