using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class Output_movement_vehicle_od_mc
    {
        /// <summary>
        /// How the timing of a green period was found (Timing_data_type).
        /// </summary>
        public enum eMovementTimingType
        {
            Calculated = 0,
            Predefined = 1,
        }

        /// <summary>
        /// The control of the movement (Effective_control).
        /// </summary>
        public enum enumMovementControlType
        {
            UNCONTROLLED = 0,
            SIGNALS = 1,
            GIVEWAY = 2,
            STOP = 3,
        }

        public Movement_vehicle_od MovVehOD
        {
            get { return Output_movement_vehicle_od?.MovVehOD; }
        }

        /// <summary>
        /// The class of the site movement whose outputs these are.
        /// </summary>
        public Movement_vehicle_od_mc MovVehODMC
        {
            get { return MovVehOD?.Movement_vehicle_od_mcs.FirstOrDefault(m => m.Movement_class != null && m.Movement_class.MC_class == MC_class); }
        }

        /// <summary>
        /// The input volume of the class's movement.
        /// </summary>
        public double Volume
        {
            get { return MovVehODMC == null ? 0 : MovVehODMC.Volume; }
        }

        public SiteVolumeMovVehODMC RetrieveSiteVolumeMovVehODMCFromVolumeBin(SiteVolumeBin volumeBin)
        {
            return MovVehODMC?.RetrieveSiteVolumeMovVehODMCFromVolumeBin(volumeBin);
        }

        /// <summary>
        /// The share (%) of the movement's demand flow that this class makes.
        /// </summary>
        public float Flow_percent
        {
            get { return Output_movement_vehicle_od == null || Output_movement_vehicle_od.Flow_total == 0 ? 0 : 100f * Flow / Output_movement_vehicle_od.Flow_total; }
        }

        /// <summary>
        /// The share (%) of the movement's arrival (capacity-constrained) flow that this class makes.
        /// </summary>
        public float Flow_capconstr_percent
        {
            get { return Output_movement_vehicle_od == null || Output_movement_vehicle_od.Flow_total_capconstr == 0 ? 0 : 100f * Flow_capconstr / Output_movement_vehicle_od.Flow_total_capconstr; }
        }

        public enumSILocalTurns LocalDestination
        {
            get { return Output_movement_vehicle_od == null ? enumSILocalTurns.NotDefined : Output_movement_vehicle_od.LocalDestination; }
        }

        public bool IsQueueFromDownstream
        {
            get { return Output_movement_vehicle_od != null && Output_movement_vehicle_od.IsQueueFromDownstream; }
        }

        public bool QueueConstraintApplied
        {
            get { return Output_movement_vehicle_od != null && Output_movement_vehicle_od.QueueConstraintApplied; }
        }

        public float Queue_storage_ratio_max_back
        {
            get { return Queue_storage_ratio_avg; }
        }

        public float Queue_storage_ratio_max_back_percentile
        {
            get { return Queue_storage_ratio_percentile; }
        }

        public List<Output_phase> RunningOnOutputPhases
        {
            get { return global::AlroVex.SI.Data.OutputMovement.RunningPhases(Output_movement_vehicle_od?.Outputset, Output_movement_vehicle_od_mc_gps); }
        }

        public string LOS
        {
            get { return OutputColours.LevelOfServiceText(Level_of_service); }
        }

        public float SpeedEfficiencyRatioSiteOrNetwork
        {
            get { return SpeedEfficiency; }
        }

        public float SpeedEfficiencyRatioRoute(params object[] values)
        {
            return SpeedEfficiency;
        }

        #region Colours

        public Brush NoColorCode
        {
            get { return OutputColours.None; }
        }

        public Brush LOSColorCode
        {
            get { return OutputColours.ByLevelOfService(Level_of_service); }
        }

        public Brush DegSatnColorCode
        {
            get { return OutputColours.ByBands(Deg_satn, OutputColours.BandLimits.DegSatn); }
        }

        public Brush DelayControlAverageColorCode
        {
            get { return OutputColours.ByBands(Delay_control_average, OutputColours.BandLimits.Delay); }
        }

        public Brush ProportionQueuedColorCode
        {
            get { return OutputColours.ByBands(Proportion_queued, OutputColours.BandLimits.Proportion); }
        }

        public Brush StopRateColorCode
        {
            get { return OutputColours.ByBands(Stop_rate, OutputColours.BandLimits.Proportion); }
        }

        public Brush Platoon_ratioColorCode
        {
            get { return OutputColours.ByBandsDescending(Platoon_ratio, OutputColours.BandLimits.PlatoonRatio); }
        }

        public Brush QueueStorageratioMaxbackAvgColorCode
        {
            get { return OutputColours.ByBands(Queue_storage_ratio_avg, OutputColours.BandLimits.QueueStorage); }
        }

        public Brush QueueStorageratioMaxbackPercentileColorCode
        {
            get { return OutputColours.ByBands(Queue_storage_ratio_percentile, OutputColours.BandLimits.QueueStorage); }
        }

        public Brush TravelSpeedColorCodeSiteOrNetwork(params object[] values)
        {
            return OutputColours.ByBandsDescending(SpeedEfficiency, OutputColours.BandLimits.SpeedEfficiency);
        }

        public Brush TravelSpeedColorCodeRoute(params object[] values)
        {
            return TravelSpeedColorCodeSiteOrNetwork(values);
        }

        #endregion

        public int LocalDestinationForSorting
        {
            get { return Output_movement_vehicle_od == null ? 0 : Output_movement_vehicle_od.LocalDestinationForSorting; }
        }

        /// <summary>
        /// The movement outputs these class outputs belong to.
        /// </summary>
        public Output_movement_vehicle_od OutputMovement
        {
            get { return Output_movement_vehicle_od; }
        }

        /// <summary>
        /// The movement class of the site whose outputs these are.
        /// </summary>
        public Movement_class MovementClass
        {
            get { return Output_movement_vehicle_od?.Outputset?.Site?.Movement_classes.FirstOrDefault(m => m.MC_class == MC_class); }
        }

        public Movement_class Movement_class
        {
            get { return MovementClass; }
        }
    }
}
