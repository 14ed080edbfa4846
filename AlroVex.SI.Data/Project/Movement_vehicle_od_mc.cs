using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// The data of one movement class for a vehicle movement: whether the class makes the movement,
    /// its volume and volume factors, speeds and distances, and signal timing settings.
    /// </summary>
    public partial class Movement_vehicle_od_mc : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Movement_vehicle_od_mc>
    {
        public Movement_vehicle_od_mc()
            : this(null)
        {
        }

        public Movement_vehicle_od_mc(AlroVex.SI.Entities.ProjectDB.Movement_vehicle_od_mc entity)
            : base(entity)
        {
        }

        /// <summary>
        /// A new class record of the movement with the model's defaults for the class.
        /// </summary>
        internal Movement_vehicle_od_mc(Movement_vehicle_od movement, Movement_class movementClass)
            : this(null)
        {
            object model = movement.Site?.Model?.Model_movement_vehicle_od_mcs.FirstOrDefault(m => m.MC_class == movementClass.MC_class && m.Local_dest == (int)movement.LocalDestination);
            if (model != null)
                ObjectReflector.CopySIDataClassToClass(model, this, false, new string[] { "Movement_vehicle_od_mc_id", "Movement_vehicle_od_id", "Movement_class_id", "Exists", "Volume" });
            else
            {
                Peak_flow_factor = 100;
                Flow_scale = 100;
            }
            Movement_class = movementClass;
            Exists = true;
        }

        /// <summary>
        /// Raised when the class volume changes, and when its peak flow factor, flow scale or
        /// growth rate changes.
        /// </summary>
        public event System.EventHandler eventVolumeUpdated;

        public event System.EventHandler eventVolumeFactorsUpdated;

        /// <summary>
        /// A class volume change shows in the volume forms, and under the separate form the
        /// movement's total is the sum of its classes again.
        /// </summary>
        protected override void SendPropertyChanged(string propertyName)
        {
            base.SendPropertyChanged(propertyName);
            if (propertyName == nameof(Volume))
            {
                NotifyVolumeFormsChanged();
                eventVolumeUpdated?.Invoke(this, System.EventArgs.Empty);
                if (Movement_vehicle_od?.Site?.Volume_data_method == enumSIVolumeDataMethods.Volume)
                    Movement_vehicle_od.CalculateTotalVolume();
            }
            else if (propertyName == nameof(Peak_flow_factor) || propertyName == nameof(Flow_scale) || propertyName == nameof(Growth_rate))
                eventVolumeFactorsUpdated?.Invoke(this, System.EventArgs.Empty);
        }

        public bool Exists { get => Entity.Exists; set => Set(Entity.Exists, value, v => Entity.Exists = v, nameof(Exists)); }
        public double Volume { get => Entity.Volume; set => Set(Entity.Volume, value, v => Entity.Volume = v, nameof(Volume)); }
        public float Peak_flow_factor { get => Entity.Peak_flow_factor; set => Set(Entity.Peak_flow_factor, value, v => Entity.Peak_flow_factor = v, nameof(Peak_flow_factor)); }
        public float Flow_scale { get => Entity.Flow_scale; set => Set(Entity.Flow_scale, value, v => Entity.Flow_scale = v, nameof(Flow_scale)); }
        public float Growth_rate { get => Entity.Growth_rate; set => Set(Entity.Growth_rate, value, v => Entity.Growth_rate = v, nameof(Growth_rate)); }
        public float Occupancy { get => Entity.Occupancy; set => Set(Entity.Occupancy, value, v => Entity.Occupancy = v, nameof(Occupancy)); }
        public float Approach_speed { get => Entity.Approach_speed; set => Set(Entity.Approach_speed, value, v => Entity.Approach_speed = v, nameof(Approach_speed)); }
        public float Exit_speed { get => Entity.Exit_speed; set => Set(Entity.Exit_speed, value, v => Entity.Exit_speed = v, nameof(Exit_speed)); }
        public float Exit_distance { get => Entity.Exit_distance; set => Set(Entity.Exit_distance, value, v => Entity.Exit_distance = v, nameof(Exit_distance)); }
        public bool Exit_distance_user { get => Entity.Exit_distance_user; set => Set(Entity.Exit_distance_user, value, v => Entity.Exit_distance_user = v, nameof(Exit_distance_user)); }
        public float Arrival_percentage { get => Entity.Arrival_percentage; set => Set(Entity.Arrival_percentage, value, v => Entity.Arrival_percentage = v, nameof(Arrival_percentage)); }
        public int Arrival_type { get => Entity.Arrival_type; set => Set(Entity.Arrival_type, value, v => Entity.Arrival_type = v, nameof(Arrival_type)); }
        public int Coordination_type { get => Entity.Coordination_type; set => Set(Entity.Coordination_type, value, v => Entity.Coordination_type = v, nameof(Coordination_type)); }
        public int End_gain { get => Entity.End_gain; set => Set(Entity.End_gain, value, v => Entity.End_gain = v, nameof(End_gain)); }
        public float Extra_midblock_delay { get => Entity.Extra_midblock_delay; set => Set(Entity.Extra_midblock_delay, value, v => Entity.Extra_midblock_delay = v, nameof(Extra_midblock_delay)); }
        public bool Has_extra_midblock_delay { get => Entity.Has_extra_midblock_delay; set => Set(Entity.Has_extra_midblock_delay, value, v => Entity.Has_extra_midblock_delay = v, nameof(Has_extra_midblock_delay)); }
        public float Gap_acceptance_factor { get => Entity.Gap_acceptance_factor; set => Set(Entity.Gap_acceptance_factor, value, v => Entity.Gap_acceptance_factor = v, nameof(Gap_acceptance_factor)); }
        public bool Hook_turn { get => Entity.Hook_turn; set => Set(Entity.Hook_turn, value, v => Entity.Hook_turn = v, nameof(Hook_turn)); }
        public bool Is_high_priority { get => Entity.Is_high_priority; set => Set(Entity.Is_high_priority, value, v => Entity.Is_high_priority = v, nameof(Is_high_priority)); }
        public int Maximum_green_time { get => Entity.Maximum_green_time; set => Set(Entity.Maximum_green_time, value, v => Entity.Maximum_green_time = v, nameof(Maximum_green_time)); }
        public bool Maximum_green_time_user { get => Entity.Maximum_green_time_user; set => Set(Entity.Maximum_green_time_user, value, v => Entity.Maximum_green_time_user = v, nameof(Maximum_green_time_user)); }
        public int Minimum_green_time { get => Entity.Minimum_green_time; set => Set(Entity.Minimum_green_time, value, v => Entity.Minimum_green_time = v, nameof(Minimum_green_time)); }
        public bool Minimum_green_time_user { get => Entity.Minimum_green_time_user; set => Set(Entity.Minimum_green_time_user, value, v => Entity.Minimum_green_time_user = v, nameof(Minimum_green_time_user)); }
        public float Negotiation_distance { get => Entity.Negotiation_distance; set => Set(Entity.Negotiation_distance, value, v => Entity.Negotiation_distance = v, nameof(Negotiation_distance)); }
        public bool Negotiation_distance_user { get => Entity.Negotiation_distance_user; set => Set(Entity.Negotiation_distance_user, value, v => Entity.Negotiation_distance_user = v, nameof(Negotiation_distance_user)); }
        public float Negotiation_radius { get => Entity.Negotiation_radius; set => Set(Entity.Negotiation_radius, value, v => Entity.Negotiation_radius = v, nameof(Negotiation_radius)); }
        public int Negotiation_radius_option { get => Entity.Negotiation_radius_option; set => Set(Entity.Negotiation_radius_option, value, v => Entity.Negotiation_radius_option = v, nameof(Negotiation_radius_option)); }
        public float Negotiation_speed { get => Entity.Negotiation_speed; set => Set(Entity.Negotiation_speed, value, v => Entity.Negotiation_speed = v, nameof(Negotiation_speed)); }
        public bool Negotiation_speed_user { get => Entity.Negotiation_speed_user; set => Set(Entity.Negotiation_speed_user, value, v => Entity.Negotiation_speed_user = v, nameof(Negotiation_speed_user)); }
        public bool Non_actuated { get => Entity.Non_actuated; set => Set(Entity.Non_actuated, value, v => Entity.Non_actuated = v, nameof(Non_actuated)); }
        public float Opposing_veh_factor { get => Entity.Opposing_veh_factor; set => Set(Entity.Opposing_veh_factor, value, v => Entity.Opposing_veh_factor = v, nameof(Opposing_veh_factor)); }
        public int Phase_actuation_option { get => Entity.Phase_actuation_option; set => Set(Entity.Phase_actuation_option, value, v => Entity.Phase_actuation_option = v, nameof(Phase_actuation_option)); }
        public float Phase_actuation_percent { get => Entity.Phase_actuation_percent; set => Set(Entity.Phase_actuation_percent, value, v => Entity.Phase_actuation_percent = v, nameof(Phase_actuation_percent)); }
        public float Practical_degree_of_saturation { get => Entity.Practical_degree_of_saturation; set => Set(Entity.Practical_degree_of_saturation, value, v => Entity.Practical_degree_of_saturation = v, nameof(Practical_degree_of_saturation)); }
        public bool Practical_degree_of_saturation_user { get => Entity.Practical_degree_of_saturation_user; set => Set(Entity.Practical_degree_of_saturation_user, value, v => Entity.Practical_degree_of_saturation_user = v, nameof(Practical_degree_of_saturation_user)); }
        public float Queue_space { get => Entity.Queue_space; set => Set(Entity.Queue_space, value, v => Entity.Queue_space = v, nameof(Queue_space)); }
        public int Start_loss { get => Entity.Start_loss; set => Set(Entity.Start_loss, value, v => Entity.Start_loss = v, nameof(Start_loss)); }
        public int Stopline_travel_time { get => Entity.Stopline_travel_time; set => Set(Entity.Stopline_travel_time, value, v => Entity.Stopline_travel_time = v, nameof(Stopline_travel_time)); }
        public bool Stopline_travel_time_user { get => Entity.Stopline_travel_time_user; set => Set(Entity.Stopline_travel_time_user, value, v => Entity.Stopline_travel_time_user = v, nameof(Stopline_travel_time_user)); }
        public bool Turn_on_red { get => Entity.Turn_on_red; set => Set(Entity.Turn_on_red, value, v => Entity.Turn_on_red = v, nameof(Turn_on_red)); }
        public float Turn_radius { get => Entity.Turn_radius; set => Set(Entity.Turn_radius, value, v => Entity.Turn_radius = v, nameof(Turn_radius)); }
        public int Turn_veh_effect_option { get => Entity.Turn_veh_effect_option; set => Set(Entity.Turn_veh_effect_option, value, v => Entity.Turn_veh_effect_option = v, nameof(Turn_veh_effect_option)); }
        public float Turning_veh_factor { get => Entity.Turning_veh_factor; set => Set(Entity.Turning_veh_factor, value, v => Entity.Turning_veh_factor = v, nameof(Turning_veh_factor)); }
        public float Vehicle_length { get => Entity.Vehicle_length; set => Set(Entity.Vehicle_length, value, v => Entity.Vehicle_length = v, nameof(Vehicle_length)); }

        internal Movement_vehicle_od _Movement_vehicle_od;

        public Movement_vehicle_od Movement_vehicle_od
        {
            get { return _Movement_vehicle_od; }
        }

        public Movement_vehicle_od MovVehOD
        {
            get { return _Movement_vehicle_od; }
        }

        private Movement_class _Movement_class;

        public Movement_class Movement_class
        {
            get { return _Movement_class ?? (_Movement_class = Movement_class.Find(Movement_vehicle_od?.Site, Entity.Movement_class)); }
            set { SendPropertyChanging(); _Movement_class = value; Entity.Movement_class = value?.Entity; SendPropertyChanged(nameof(Movement_class)); }
        }

        public int MC_class
        {
            get { return Movement_class?.MC_class ?? 0; }
        }

        public int Mcid => MC_class;

        public int MCID => MC_class;

        public int Movement_vehicle_class => MC_class;

        public int ID
        {
            get { return Entity.Movement_vehicle_od_mc_id; }
        }

        public bool IsPossibleAndExisting
        {
            get { return Exists && Movement_vehicle_od != null && Movement_vehicle_od.IsPossibleAndExisting; }
        }

        /// <summary>
        /// The volume of the class in vehicles under every volume data method, as the separate
        /// form enters it (a site in a total form, given it by Quick Input, takes it as its form
        /// does: the light vehicles the remainder).
        /// </summary>
        public double VolumeForSeparate
        {
            get { return Volume; }
            set
            {
                Volume = value;
                if (Movement_vehicle_od?.Site?.Volume_data_method != enumSIVolumeDataMethods.Volume)
                    Movement_vehicle_od?.CalculateLightVehicles();
            }
        }

        /// <summary>
        /// The class volume in vehicles as the total and vehicles form enters it: the light
        /// vehicles take the remainder of the movement's total.
        /// </summary>
        public double VolumeForTotalVeh
        {
            get { return Volume; }
            set { Volume = value; Movement_vehicle_od?.CalculateLightVehicles(); }
        }

        /// <summary>
        /// The class's share (%) of the movement's total, as the percentage form enters it: the
        /// class gets that share of the total in vehicles, and the light vehicles the remainder.
        /// </summary>
        public double VolumeForPercentage
        {
            get
            {
                double total = Movement_vehicle_od?.Total_volume ?? 0;
                return total == 0 ? 0 : 100.0 * Volume / total;
            }
            set
            {
                Volume = (Movement_vehicle_od?.Total_volume ?? 0) * value / 100.0;
                Movement_vehicle_od?.CalculateLightVehicles();
            }
        }

        internal void NotifyVolumeFormsChanged()
        {
            base.SendPropertyChanged(nameof(VolumeForSeparate));
            base.SendPropertyChanged(nameof(VolumeForTotalVeh));
            base.SendPropertyChanged(nameof(VolumeForPercentage));
        }

        /// <summary>
        /// The class record of the same movement and class in the volume bin.
        /// </summary>
        /// <summary>
        /// The phase movements of the site's phases for this class of the movement.
        /// </summary>
        public IEnumerable<Phasemovement_vehicle> GetExistingPhasemovement_vehicles()
        {
            Site site = Movement_vehicle_od?.Site;
            if (site == null)
                return Enumerable.Empty<Phasemovement_vehicle>();
            return site.Sequences.SelectMany(s => s.Phases).SelectMany(p => p.Phasemovement_vehicles).Where(m => m.MovementVehOD_MC == this).ToList();
        }

        /// <summary>
        /// The control the class meets: that of its movement.
        /// </summary>
        public enumSIMovementControlTypes EffectiveControl
        {
            get { return Movement_vehicle_od?.EffectiveControl ?? enumSIMovementControlTypes.Unsignalised; }
        }

        /// <summary>
        /// The volume of the class movement in the volume bin (its own volume without a bin).
        /// </summary>
        public double GetVolume(SiteVolumeBin volumeBin)
        {
            if (volumeBin == null)
                return Volume;
            return RetrieveSiteVolumeMovVehODMCFromVolumeBin(volumeBin)?.Volume ?? 0d;
        }

        public SiteVolumeMovVehODMC RetrieveSiteVolumeMovVehODMCFromVolumeBin(SiteVolumeBin volumeBin)
        {
            return volumeBin?.VolumeMovVehODs
                .FirstOrDefault(v => v.Origin == Movement_vehicle_od.Origin && v.Destination == Movement_vehicle_od.Destination)?
                .SiteVolumeMovVehODMCs.FirstOrDefault(m => m.MCClass == MC_class);
        }
        public int? Movement_class_id { get => Entity.Movement_class_id; set => Set(Entity.Movement_class_id, value, v => Entity.Movement_class_id = v, nameof(Movement_class_id)); }

        /// <summary>
        /// The cell of the volume grids: the row of the origin leg and the column of the
        /// destination.
        /// </summary>
        public int EditRow
        {
            get { return (int)Movement_vehicle_od.Origin; }
        }

        public int EditCol
        {
            get { return (int)Movement_vehicle_od.Destination; }
        }
    }
}
