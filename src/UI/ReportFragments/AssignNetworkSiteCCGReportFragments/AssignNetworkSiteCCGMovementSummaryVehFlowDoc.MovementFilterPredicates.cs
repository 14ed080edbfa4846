/*
 * Supplies stateless tests and value selectors that filter movement records for this summary
 * document. Each checker takes one record, sometimes with a leg or a class set, and returns a
 * yes/no answer. Each getter returns one volume figure from a record, so they can be called in any
 * order.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using System.Collections.Generic;
using System.Linq;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteCCGReportFragments
{
    public partial class AssignNetworkSiteCCGMovementSummaryVehFlowDoc : BaseNetworkCCGOutputFlowDocument
    {
        /// <summary>
        /// Passes when the record's own class or its movement class's base class is 2, 3, 5 or 6.
        /// For example, MC_class 4 with Base_class 5 passes, and Base_class is read only when
        /// MC_class misses all four.
        /// </summary>
        private bool MovVehODChecker(Movement_vehicle_od_mc m)
        {
            return m.MC_class == 2 || m.MC_class == 3 ||
            m.MC_class == 5 || m.MC_class == 6 ||
            m.Movement_class.Base_class == 2 ||
            m.Movement_class.Base_class == 3 ||
            m.Movement_class.Base_class == 5 ||
            m.Movement_class.Base_class == 6;
        }

        private double MovVehODPercentageGetter(Movement_vehicle_od_mc m) =>
            m.VolumeForPercentage;

        /// <summary>
        /// Uses the same class test as MovVehODChecker.
        /// </summary>
        private bool MovVehODPercentageChecker(Movement_vehicle_od_mc m)
        {
            return m.MC_class == 2 || m.MC_class == 3 ||
            m.MC_class == 5 || m.MC_class == 6 ||
            m.Movement_class.Base_class == 2 ||
            m.Movement_class.Base_class == 3 ||
            m.Movement_class.Base_class == 5 ||
            m.Movement_class.Base_class == 6;
        }

        private double MovVehODSeparateGetter(Movement_vehicle_od_mc m) =>
             m.VolumeForSeparate;

        private bool MovVehODSeparateChecker(Movement_vehicle_od_mc m)
        {
            return m.MC_class == 2 || m.MC_class == 3 ||
            m.MC_class == 5 || m.MC_class == 6 ||
            m.Movement_class.Base_class == 2 ||
            m.Movement_class.Base_class == 3 ||
            m.Movement_class.Base_class == 5 ||
            m.Movement_class.Base_class == 6;
        }

        private double MovVehODTotalVehGetter(Movement_vehicle_od_mc m) =>
            m.VolumeForTotalVeh;

        /// <summary>
        /// True if at least one grouped child record is flagged critical; an empty child collection
        /// gives false.
        /// </summary>
        private bool Output_IO_mov_veh_odChecker(Output_movement_vehicle_od_mc m)
        {
            return m.Output_movement_vehicle_od_mc_gps.Any(g => g.Critical_mov);
        }

        private bool Output_IO_mov_veh_odChecker(Output_movement_vehicle_od_mc_gp g)
        {
            return g.Critical_mov;
        }

        private bool Output_IO_mov_veh_odChecker1(Output_movement_vehicle_od_mc_gp g)
        {
            return g.Critical_mov;
        }

        /// <summary>
        /// Matches a report setting by its ID alone.
        /// </summary>
        private bool ReportSettingValidChecker(StandardReportSetting s)
        {
            return s.ReportID == 103;
        }

        private bool ReportFragmentSettingValidChecker(StandardReportFragmentSetting s)
        {
            return s.ReportFragmentID == 10301;
        }

        /// <summary>
        /// An empty selection rejects every record.
        /// </summary>
        private bool SelectedMovementClassChecker(IEnumerable<int> siteSelectedMovementClasses, Output_movement_vehicle_od_mc o)
        {
            return siteSelectedMovementClasses.Contains(o.MC_class);
        }

        /// <summary>
        /// Both must hold: the movement starts at this leg's orientation, and its vehicle OD
        /// movement is possible and existing.
        /// </summary>
        private bool LegOriginMovementChecker(Output_leg outputleg, Output_movement_vehicle_od i)
        {
            return i.Origin == outputleg.Orientation && i.MovVehOD.IsPossibleAndExisting;
        }

        /// <summary>
        /// Matches on MC_class only; the base class is not consulted here.
        /// </summary>
        private bool MovementClassChecker(int mc, Output_movement_vehicle_od_mc m)
        {
            return m.MC_class == mc;
        }
    }
}
