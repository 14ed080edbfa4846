using AlroVex.SI.Data;

namespace AlroVex.SI.Resources
{
    /// <summary>
    /// Model defaults: wraps the stored Model_leg_roundabout record of the resource database.
    /// </summary>
    public partial class Model_leg_roundabout : EntityWrapper<global::AlroVex.SI.Entities.ResourcesDB.Model_leg_roundabout>
    {
        public Model_leg_roundabout()
            : this(null)
        {
        }

        public Model_leg_roundabout(global::AlroVex.SI.Entities.ResourcesDB.Model_leg_roundabout entity)
            : base(entity)
        {
        }

        public float App_half_width
        {
            get { return Entity.App_half_width; }
            set { Set(Entity.App_half_width, value, v => Entity.App_half_width = v, nameof(App_half_width)); }
        }

        public float Capacity_at_zero_flow
        {
            get { return Entity.Capacity_at_zero_flow; }
            set { Set(Entity.Capacity_at_zero_flow, value, v => Entity.Capacity_at_zero_flow = v, nameof(Capacity_at_zero_flow)); }
        }

        public bool Capacity_at_zero_flow_user
        {
            get { return Entity.Capacity_at_zero_flow_user; }
            set { Set(Entity.Capacity_at_zero_flow_user, value, v => Entity.Capacity_at_zero_flow_user = v, nameof(Capacity_at_zero_flow_user)); }
        }

        public bool Circulating_transition_line
        {
            get { return Entity.Circulating_transition_line; }
            set { Set(Entity.Circulating_transition_line, value, v => Entity.Circulating_transition_line = v, nameof(Circulating_transition_line)); }
        }

        public float Circulating_width
        {
            get { return Entity.Circulating_width; }
            set { Set(Entity.Circulating_width, value, v => Entity.Circulating_width = v, nameof(Circulating_width)); }
        }

        public float Dominantlane_totalvolume_percent_greatertwolanes
        {
            get { return Entity.Dominantlane_totalvolume_percent_greatertwolanes; }
            set { Set(Entity.Dominantlane_totalvolume_percent_greatertwolanes, value, v => Entity.Dominantlane_totalvolume_percent_greatertwolanes = v, nameof(Dominantlane_totalvolume_percent_greatertwolanes)); }
        }

        public bool Dominantlane_totalvolume_percent_greatertwolanes_user
        {
            get { return Entity.Dominantlane_totalvolume_percent_greatertwolanes_user; }
            set { Set(Entity.Dominantlane_totalvolume_percent_greatertwolanes_user, value, v => Entity.Dominantlane_totalvolume_percent_greatertwolanes_user = v, nameof(Dominantlane_totalvolume_percent_greatertwolanes_user)); }
        }

        public float Dominantlane_totalvolume_percent_twolanes
        {
            get { return Entity.Dominantlane_totalvolume_percent_twolanes; }
            set { Set(Entity.Dominantlane_totalvolume_percent_twolanes, value, v => Entity.Dominantlane_totalvolume_percent_twolanes = v, nameof(Dominantlane_totalvolume_percent_twolanes)); }
        }

        public bool Dominantlane_totalvolume_percent_twolanes_user
        {
            get { return Entity.Dominantlane_totalvolume_percent_twolanes_user; }
            set { Set(Entity.Dominantlane_totalvolume_percent_twolanes_user, value, v => Entity.Dominantlane_totalvolume_percent_twolanes_user = v, nameof(Dominantlane_totalvolume_percent_twolanes_user)); }
        }

        public float Entry_angle
        {
            get { return Entity.Entry_angle; }
            set { Set(Entity.Entry_angle, value, v => Entity.Entry_angle = v, nameof(Entry_angle)); }
        }

        public int Entry_circ_adj
        {
            get { return Entity.Entry_circ_adj; }
            set { Set(Entity.Entry_circ_adj, value, v => Entity.Entry_circ_adj = v, nameof(Entry_circ_adj)); }
        }

        public bool Entry_circ_adj_user
        {
            get { return Entity.Entry_circ_adj_user; }
            set { Set(Entity.Entry_circ_adj_user, value, v => Entity.Entry_circ_adj_user = v, nameof(Entry_circ_adj_user)); }
        }

        public float Entry_radius
        {
            get { return Entity.Entry_radius; }
            set { Set(Entity.Entry_radius, value, v => Entity.Entry_radius = v, nameof(Entry_radius)); }
        }

        public bool Entry_radius_user
        {
            get { return Entity.Entry_radius_user; }
            set { Set(Entity.Entry_radius_user, value, v => Entity.Entry_radius_user = v, nameof(Entry_radius_user)); }
        }

        public float Environment_factor
        {
            get { return Entity.Environment_factor; }
            set { Set(Entity.Environment_factor, value, v => Entity.Environment_factor = v, nameof(Environment_factor)); }
        }

        public bool Environment_factor_user
        {
            get { return Entity.Environment_factor_user; }
            set { Set(Entity.Environment_factor_user, value, v => Entity.Environment_factor_user = v, nameof(Environment_factor_user)); }
        }

        public float Flare_length
        {
            get { return Entity.Flare_length; }
            set { Set(Entity.Flare_length, value, v => Entity.Flare_length = v, nameof(Flare_length)); }
        }

        public bool Grade_separated
        {
            get { return Entity.Grade_separated; }
            set { Set(Entity.Grade_separated, value, v => Entity.Grade_separated = v, nameof(Grade_separated)); }
        }

        public float Inscribed_diameter
        {
            get { return Entity.Inscribed_diameter; }
            set { Set(Entity.Inscribed_diameter, value, v => Entity.Inscribed_diameter = v, nameof(Inscribed_diameter)); }
        }

        public bool Inscribed_diameter_user
        {
            get { return Entity.Inscribed_diameter_user; }
            set { Set(Entity.Inscribed_diameter_user, value, v => Entity.Inscribed_diameter_user = v, nameof(Inscribed_diameter_user)); }
        }

        public bool Is_giveway_to_nearest_only
        {
            get { return Entity.Is_giveway_to_nearest_only; }
            set { Set(Entity.Is_giveway_to_nearest_only, value, v => Entity.Is_giveway_to_nearest_only = v, nameof(Is_giveway_to_nearest_only)); }
        }

        public bool Is_raindrop_design
        {
            get { return Entity.Is_raindrop_design; }
            set { Set(Entity.Is_raindrop_design, value, v => Entity.Is_raindrop_design = v, nameof(Is_raindrop_design)); }
        }

        public bool Is_turbo_island
        {
            get { return Entity.Is_turbo_island; }
            set { Set(Entity.Is_turbo_island, value, v => Entity.Is_turbo_island = v, nameof(Is_turbo_island)); }
        }

        public float Island_diameter
        {
            get { return Entity.Island_diameter; }
            set { Set(Entity.Island_diameter, value, v => Entity.Island_diameter = v, nameof(Island_diameter)); }
        }

        public int Model_id
        {
            get { return Entity.Model_id; }
            set { Set(Entity.Model_id, value, v => Entity.Model_id = v, nameof(Model_id)); }
        }

        public int Model_leg_roundabout_id
        {
            get { return Entity.Model_leg_roundabout_id; }
            set { Set(Entity.Model_leg_roundabout_id, value, v => Entity.Model_leg_roundabout_id = v, nameof(Model_leg_roundabout_id)); }
        }

        public int Num_circulating_lanes
        {
            get { return Entity.Num_circulating_lanes; }
            set { Set(Entity.Num_circulating_lanes, value, v => Entity.Num_circulating_lanes = v, nameof(Num_circulating_lanes)); }
        }

        public int Num_downstream_circulating_lanes
        {
            get { return Entity.Num_downstream_circulating_lanes; }
            set { Set(Entity.Num_downstream_circulating_lanes, value, v => Entity.Num_downstream_circulating_lanes = v, nameof(Num_downstream_circulating_lanes)); }
        }

        public bool Num_downstream_circulating_lanes_user
        {
            get { return Entity.Num_downstream_circulating_lanes_user; }
            set { Set(Entity.Num_downstream_circulating_lanes_user, value, v => Entity.Num_downstream_circulating_lanes_user = v, nameof(Num_downstream_circulating_lanes_user)); }
        }

        public int Num_entry_lanes
        {
            get { return Entity.Num_entry_lanes; }
            set { Set(Entity.Num_entry_lanes, value, v => Entity.Num_entry_lanes = v, nameof(Num_entry_lanes)); }
        }

        /// <summary>
        /// The model this record belongs to; setting it moves the record (and its stored record)
        /// from the old model's set to the new one's.
        /// </summary>
        public Model Model
        {
            get { return _model; }
            set
            {
                if (ReferenceEquals(_model, value)) return;
                SendPropertyChanging();
                var previous = _model;
                if (previous != null)
                {
                    Entity.Model = null;
                    previous.Entity.Model_leg_roundabouts.Remove(Entity);
                    _model = null;
                    previous.Model_leg_roundabouts.Remove(this);
                }
                _model = value;
                if (value != null)
                {
                    value.Model_leg_roundabouts.Add(this);
                    if (!ReferenceEquals(Entity.Model, value.Entity))
                    {
                        Entity.Model = value.Entity;
                        value.Entity.Model_leg_roundabouts.Add(Entity);
                    }
                }
                SendPropertyChanged(nameof(Model));
            }
        }
        private Model _model;
    }
}
