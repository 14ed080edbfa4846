using System.Collections.Generic;
using System.Linq;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// A phase of a sequence: its timing and which vehicle and pedestrian movements run in it.
    /// </summary>
    public partial class Phase : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Phase>
    {
        public Phase()
            : this(null)
        {
        }

        public Phase(AlroVex.SI.Entities.ProjectDB.Phase entity)
            : base(entity)
        {
        }

        public string Name { get => Entity.Name; set => Set(Entity.Name, value, v => Entity.Name = v, nameof(Name)); }
        public int Position { get => Entity.Position; set => Set(Entity.Position, value, v => Entity.Position = v, nameof(Position)); }
        public bool IsReferencePhase { get => Entity.IsReferencePhase; set => Set(Entity.IsReferencePhase, value, v => Entity.IsReferencePhase = v, nameof(IsReferencePhase)); }
        public bool Is_variable { get => Entity.Is_variable; set => Set(Entity.Is_variable, value, v => Entity.Is_variable = v, nameof(Is_variable)); }
        public bool Has_dummy { get => Entity.Has_dummy; set => Set(Entity.Has_dummy, value, v => Entity.Has_dummy = v, nameof(Has_dummy)); }
        public float All_red_time { get => Entity.All_red_time; set => Set(Entity.All_red_time, (int)value, v => Entity.All_red_time = v, nameof(All_red_time)); }
        public float Yellow_time { get => Entity.Yellow_time; set => Set(Entity.Yellow_time, (int)value, v => Entity.Yellow_time = v, nameof(Yellow_time)); }
        public float Phase_time { get => Entity.Phase_time; set => Set(Entity.Phase_time, (int)value, v => Entity.Phase_time = v, nameof(Phase_time)); }
        public float Phase_frequency { get => Entity.Phase_frequency; set => Set(Entity.Phase_frequency, value, v => Entity.Phase_frequency = v, nameof(Phase_frequency)); }
        public bool Phase_frequency_user { get => Entity.Phase_frequency_user; set => Set(Entity.Phase_frequency_user, value, v => Entity.Phase_frequency_user = v, nameof(Phase_frequency_user)); }
        public float Dummy_maximum_green_time { get => Entity.Dummy_maximum_green_time; set => Set(Entity.Dummy_maximum_green_time, (int)value, v => Entity.Dummy_maximum_green_time = v, nameof(Dummy_maximum_green_time)); }
        public bool Dummy_maximum_green_time_user { get => Entity.Dummy_maximum_green_time_user; set => Set(Entity.Dummy_maximum_green_time_user, value, v => Entity.Dummy_maximum_green_time_user = v, nameof(Dummy_maximum_green_time_user)); }
        public float Dummy_minimum_green_time { get => Entity.Dummy_minimum_green_time; set => Set(Entity.Dummy_minimum_green_time, (int)value, v => Entity.Dummy_minimum_green_time = v, nameof(Dummy_minimum_green_time)); }
        public bool Dummy_minimum_green_time_user { get => Entity.Dummy_minimum_green_time_user; set => Set(Entity.Dummy_minimum_green_time_user, value, v => Entity.Dummy_minimum_green_time_user = v, nameof(Dummy_minimum_green_time_user)); }
        public float Minimum_time { get => Entity.Minimum_time; set => Set(Entity.Minimum_time, (int)value, v => Entity.Minimum_time = v, nameof(Minimum_time)); }
        public float Maximum_time { get => Entity.Maximum_time; set => Set(Entity.Maximum_time, (int)value, v => Entity.Maximum_time = v, nameof(Maximum_time)); }

        /// <summary>
        /// The stored ID of the phase, as the output green periods name their start and end phases.
        /// </summary>
        public int Id
        {
            get { return Entity.Phase_id; }
        }

        internal Sequence _Sequence;

        public Sequence Sequence
        {
            get { return _Sequence; }
            set
            {
                if (_Sequence != value)
                    value?.AddPhase(this);
            }
        }

        private HashSet<Phasemovement_vehicle> _Phasemovement_vehicles;

        internal HashSet<Phasemovement_vehicle> Phasemovement_vehicles
        {
            get { return LoadChildren(ref _Phasemovement_vehicles, Entity.Phasemovement_vehicles, e => new Phasemovement_vehicle(e) { _Phase = this }); }
        }

        private HashSet<Phasemovement_ped> _Phasemovement_peds;

        internal HashSet<Phasemovement_ped> Phasemovement_peds
        {
            get { return LoadChildren(ref _Phasemovement_peds, Entity.Phasemovement_peds, e => new Phasemovement_ped(e) { _Phase = this }); }
        }

        public void AddPhasemovement_vehicle(Phasemovement_vehicle movement)
        {
            movement._Phase = this;
            AddChild(Phasemovement_vehicles, Entity.Phasemovement_vehicles, movement, movement.Entity);
        }

        public void AddPhasemovement_ped(Phasemovement_ped movement)
        {
            movement._Phase = this;
            AddChild(Phasemovement_peds, Entity.Phasemovement_peds, movement, movement.Entity);
        }

        /// <summary>
        /// The phase movements of the movement classes of this version.
        /// </summary>
        public IEnumerable<Phasemovement_vehicle> CurrentVersionPhaseMovementVehicles
        {
            get { return Phasemovement_vehicles.Where(m => SIProjectDB.IsCurrentVersionMC(m.MC_class)).ToList(); }
        }

        /// <summary>
        /// The phase movements (running or not) of the existing movements of the class selected in
        /// the site's dialogs (every class when "All" is), by origin and destination.
        /// </summary>
        public IEnumerable<Phasemovement_vehicle> SortedAllExistingPhasemovementVehicles_CurrentMC
        {
            get
            {
                Movement_class current = Sequence?.Site?.CurrentMC;
                return CurrentVersionPhaseMovementVehicles.Where(m => m.IsMovODMCExisting && (current == null || current.IsAllClass || m.Movement_class == current))
                    .OrderBy(m => m.LocalOriginForSorting).ThenBy(m => m.LocalDestinationForSorting).ThenBy(m => m.MC_class).ToList();
            }
        }

        /// <summary>
        /// The phase movements of the existing pedestrian movements, by origin, type and stage.
        /// </summary>
        public IEnumerable<Phasemovement_ped> SortedExistingPhaseMovementPeds_ForDialog
        {
            get { return CurrentVersionPhaseMovementPeds.Where(m => m.IsMovementPedExisting).OrderBy(m => m.Movement_ped_origin).ThenBy(m => m.Movement_ped_type).ThenBy(m => m.Movement_ped_stage_no).ToList(); }
        }

        public IEnumerable<Phasemovement_ped> CurrentVersionPhaseMovementPeds
        {
            get { return Phasemovement_peds.Where(m => m.Movement_ped_type != Movement_ped.TypeStaged || m.Movement_ped_stage_no <= 1).ToList(); }
        }

        /// <summary>
        /// A new phase of the site with the model's phase defaults and a (not running) phase
        /// movement for each class of each vehicle movement and for each pedestrian movement.
        /// </summary>
        internal static Phase NewPhase(Site site, string name)
        {
            var phase = new Phase();
            object model = site?.Model?.ModelPhase;
            if (model != null)
                AlroVex.SI.Resources.ObjectReflector.CopySIDataClassToClass(model, phase, false, new string[] { "Phase_id", "Sequence_id", "Name", "Position", "IsReferencePhase" });
            phase.Name = name;
            if (site != null)
            {
                foreach (Movement_vehicle_od od in site.SortedMovVehODs)
                {
                    foreach (Movement_vehicle_od_mc mc in od.Movement_vehicle_od_mcs)
                        phase.AddPhasemovement_vehicle(new Phasemovement_vehicle(mc.MC_class, od, site.Model?.ModelPhaseMovementVehicle));
                }
                foreach (Movement_ped ped in site.CurrentVersionMovementPeds)
                    phase.AddPhasemovement_ped(new Phasemovement_ped(ped));
            }
            return phase;
        }
    }
}
