using AlroVex.SI.Data;

namespace AlroVex.SI.Resources
{
    /// <summary>
    /// Model defaults: wraps the stored Model_sequence record of the resource database.
    /// </summary>
    public partial class Model_sequence : EntityWrapper<global::AlroVex.SI.Entities.ResourcesDB.Model_sequence>
    {
        public Model_sequence()
            : this(null)
        {
        }

        public Model_sequence(global::AlroVex.SI.Entities.ResourcesDB.Model_sequence entity)
            : base(entity)
        {
        }

        public float Actuated_gap_major_mov
        {
            get { return Entity.Actuated_gap_major_mov; }
            set { Set(Entity.Actuated_gap_major_mov, value, v => Entity.Actuated_gap_major_mov = v, nameof(Actuated_gap_major_mov)); }
        }

        public float Actuated_gap_minor_mov
        {
            get { return Entity.Actuated_gap_minor_mov; }
            set { Set(Entity.Actuated_gap_minor_mov, value, v => Entity.Actuated_gap_minor_mov = v, nameof(Actuated_gap_minor_mov)); }
        }

        public float Actuated_max_green_major_mov
        {
            get { return Entity.Actuated_max_green_major_mov; }
            set { Set(Entity.Actuated_max_green_major_mov, value, v => Entity.Actuated_max_green_major_mov = v, nameof(Actuated_max_green_major_mov)); }
        }

        public float Actuated_max_green_minor_mov
        {
            get { return Entity.Actuated_max_green_minor_mov; }
            set { Set(Entity.Actuated_max_green_minor_mov, value, v => Entity.Actuated_max_green_minor_mov = v, nameof(Actuated_max_green_minor_mov)); }
        }

        public float Eff_det_zone_len_major_mov
        {
            get { return Entity.Eff_det_zone_len_major_mov; }
            set { Set(Entity.Eff_det_zone_len_major_mov, value, v => Entity.Eff_det_zone_len_major_mov = v, nameof(Eff_det_zone_len_major_mov)); }
        }

        public float Eff_det_zone_len_minor_mov
        {
            get { return Entity.Eff_det_zone_len_minor_mov; }
            set { Set(Entity.Eff_det_zone_len_minor_mov, value, v => Entity.Eff_det_zone_len_minor_mov = v, nameof(Eff_det_zone_len_minor_mov)); }
        }

        public int Green_split_priority_option
        {
            get { return Entity.Green_split_priority_option; }
            set { Set(Entity.Green_split_priority_option, value, v => Entity.Green_split_priority_option = v, nameof(Green_split_priority_option)); }
        }

        public int Lane_blockage_effect_option
        {
            get { return Entity.Lane_blockage_effect_option; }
            set { Set(Entity.Lane_blockage_effect_option, value, v => Entity.Lane_blockage_effect_option = v, nameof(Lane_blockage_effect_option)); }
        }

        public int Model_id
        {
            get { return Entity.Model_id; }
            set { Set(Entity.Model_id, value, v => Entity.Model_id = v, nameof(Model_id)); }
        }

        public int Model_sequence_id
        {
            get { return Entity.Model_sequence_id; }
            set { Set(Entity.Model_sequence_id, value, v => Entity.Model_sequence_id = v, nameof(Model_sequence_id)); }
        }

        public int Optimum_cycle_time_increment
        {
            get { return Entity.Optimum_cycle_time_increment; }
            set { Set(Entity.Optimum_cycle_time_increment, value, v => Entity.Optimum_cycle_time_increment = v, nameof(Optimum_cycle_time_increment)); }
        }

        public int Optimum_cycle_time_lower
        {
            get { return Entity.Optimum_cycle_time_lower; }
            set { Set(Entity.Optimum_cycle_time_lower, value, v => Entity.Optimum_cycle_time_lower = v, nameof(Optimum_cycle_time_lower)); }
        }

        public bool Optimum_cycle_time_lower_user
        {
            get { return Entity.Optimum_cycle_time_lower_user; }
            set { Set(Entity.Optimum_cycle_time_lower_user, value, v => Entity.Optimum_cycle_time_lower_user = v, nameof(Optimum_cycle_time_lower_user)); }
        }

        public int Optimum_cycle_time_upper
        {
            get { return Entity.Optimum_cycle_time_upper; }
            set { Set(Entity.Optimum_cycle_time_upper, value, v => Entity.Optimum_cycle_time_upper = v, nameof(Optimum_cycle_time_upper)); }
        }

        public int Optimum_max_green_percent_increment
        {
            get { return Entity.Optimum_max_green_percent_increment; }
            set { Set(Entity.Optimum_max_green_percent_increment, value, v => Entity.Optimum_max_green_percent_increment = v, nameof(Optimum_max_green_percent_increment)); }
        }

        public int Optimum_max_green_percent_lower
        {
            get { return Entity.Optimum_max_green_percent_lower; }
            set { Set(Entity.Optimum_max_green_percent_lower, value, v => Entity.Optimum_max_green_percent_lower = v, nameof(Optimum_max_green_percent_lower)); }
        }

        public int Optimum_max_green_percent_upper
        {
            get { return Entity.Optimum_max_green_percent_upper; }
            set { Set(Entity.Optimum_max_green_percent_upper, value, v => Entity.Optimum_max_green_percent_upper = v, nameof(Optimum_max_green_percent_upper)); }
        }

        public int Practical_cycle_rounding
        {
            get { return Entity.Practical_cycle_rounding; }
            set { Set(Entity.Practical_cycle_rounding, value, v => Entity.Practical_cycle_rounding = v, nameof(Practical_cycle_rounding)); }
        }

        public float Practical_max_cycle_time
        {
            get { return Entity.Practical_max_cycle_time; }
            set { Set(Entity.Practical_max_cycle_time, value, v => Entity.Practical_max_cycle_time = v, nameof(Practical_max_cycle_time)); }
        }

        public int Sitetype
        {
            get { return Entity.Sitetype; }
            set { Set(Entity.Sitetype, value, v => Entity.Sitetype = v, nameof(Sitetype)); }
        }

        public float Usergiven_cycle_time
        {
            get { return Entity.Usergiven_cycle_time; }
            set { Set(Entity.Usergiven_cycle_time, value, v => Entity.Usergiven_cycle_time = v, nameof(Usergiven_cycle_time)); }
        }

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
                    previous.Entity.Model_sequences.Remove(Entity);
                    _model = null;
                    previous.Model_sequences.Remove(this);
                }
                _model = value;
                if (value != null)
                {
                    value.Model_sequences.Add(this);
                    if (!ReferenceEquals(Entity.Model, value.Entity))
                    {
                        Entity.Model = value.Entity;
                        value.Entity.Model_sequences.Add(Entity);
                    }
                }
                SendPropertyChanged(nameof(Model));
            }
        }
        private Model _model;
    }
}
