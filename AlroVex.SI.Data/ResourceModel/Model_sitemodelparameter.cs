using AlroVex.SI.Data;

namespace AlroVex.SI.Resources
{
    /// <summary>
    /// Model defaults: wraps the stored Model_sitemodelparameter record of the resource database.
    /// </summary>
    public partial class Model_sitemodelparameter : EntityWrapper<global::AlroVex.SI.Entities.ResourcesDB.Model_sitemodelparameter>
    {
        public Model_sitemodelparameter()
            : this(null)
        {
        }

        public Model_sitemodelparameter(global::AlroVex.SI.Entities.ResourcesDB.Model_sitemodelparameter entity)
            : base(entity)
        {
        }

        public float BUSPAR_a
        {
            get { return Entity.BUSPAR_a; }
            set { Set(Entity.BUSPAR_a, value, v => Entity.BUSPAR_a = v, nameof(BUSPAR_a)); }
        }

        public float BUSPAR_b
        {
            get { return Entity.BUSPAR_b; }
            set { Set(Entity.BUSPAR_b, value, v => Entity.BUSPAR_b = v, nameof(BUSPAR_b)); }
        }

        public float Down_SL_Full_Util
        {
            get { return Entity.Down_SL_Full_Util; }
            set { Set(Entity.Down_SL_Full_Util, value, v => Entity.Down_SL_Full_Util = v, nameof(Down_SL_Full_Util)); }
        }

        public float Down_SL_Min_Len
        {
            get { return Entity.Down_SL_Min_Len; }
            set { Set(Entity.Down_SL_Min_Len, value, v => Entity.Down_SL_Min_Len = v, nameof(Down_SL_Min_Len)); }
        }

        public float Down_SL_Mod_Par
        {
            get { return Entity.Down_SL_Mod_Par; }
            set { Set(Entity.Down_SL_Mod_Par, value, v => Entity.Down_SL_Mod_Par = v, nameof(Down_SL_Mod_Par)); }
        }

        public float Down_SL_Rho_Min
        {
            get { return Entity.Down_SL_Rho_Min; }
            set { Set(Entity.Down_SL_Rho_Min, value, v => Entity.Down_SL_Rho_Min = v, nameof(Down_SL_Rho_Min)); }
        }

        public float Gradient_adjustment_through_a
        {
            get { return Entity.Gradient_adjustment_through_a; }
            set { Set(Entity.Gradient_adjustment_through_a, value, v => Entity.Gradient_adjustment_through_a = v, nameof(Gradient_adjustment_through_a)); }
        }

        public float Gradient_adjustment_through_b
        {
            get { return Entity.Gradient_adjustment_through_b; }
            set { Set(Entity.Gradient_adjustment_through_b, value, v => Entity.Gradient_adjustment_through_b = v, nameof(Gradient_adjustment_through_b)); }
        }

        public float Gradient_adjustment_turn_a
        {
            get { return Entity.Gradient_adjustment_turn_a; }
            set { Set(Entity.Gradient_adjustment_turn_a, value, v => Entity.Gradient_adjustment_turn_a = v, nameof(Gradient_adjustment_turn_a)); }
        }

        public float Gradient_adjustment_turn_b
        {
            get { return Entity.Gradient_adjustment_turn_b; }
            set { Set(Entity.Gradient_adjustment_turn_b, value, v => Entity.Gradient_adjustment_turn_b = v, nameof(Gradient_adjustment_turn_b)); }
        }

        public bool Is_RQSA_applied
        {
            get { return Entity.Is_RQSA_applied; }
            set { Set(Entity.Is_RQSA_applied, value, v => Entity.Is_RQSA_applied = v, nameof(Is_RQSA_applied)); }
        }

        public bool Is_geometric_delay_excluded
        {
            get { return Entity.Is_geometric_delay_excluded; }
            set { Set(Entity.Is_geometric_delay_excluded, value, v => Entity.Is_geometric_delay_excluded = v, nameof(Is_geometric_delay_excluded)); }
        }

        public bool Is_hcm_delay_formula_applied
        {
            get { return Entity.Is_hcm_delay_formula_applied; }
            set { Set(Entity.Is_hcm_delay_formula_applied, value, v => Entity.Is_hcm_delay_formula_applied = v, nameof(Is_hcm_delay_formula_applied)); }
        }

        public bool Is_hcm_queue_formula_applied
        {
            get { return Entity.Is_hcm_queue_formula_applied; }
            set { Set(Entity.Is_hcm_queue_formula_applied, value, v => Entity.Is_hcm_queue_formula_applied = v, nameof(Is_hcm_queue_formula_applied)); }
        }

        public float Lane_width_adj_a
        {
            get { return Entity.Lane_width_adj_a; }
            set { Set(Entity.Lane_width_adj_a, value, v => Entity.Lane_width_adj_a = v, nameof(Lane_width_adj_a)); }
        }

        public float Lane_width_adj_b
        {
            get { return Entity.Lane_width_adj_b; }
            set { Set(Entity.Lane_width_adj_b, value, v => Entity.Lane_width_adj_b = v, nameof(Lane_width_adj_b)); }
        }

        public float Lane_width_adj_c
        {
            get { return Entity.Lane_width_adj_c; }
            set { Set(Entity.Lane_width_adj_c, value, v => Entity.Lane_width_adj_c = v, nameof(Lane_width_adj_c)); }
        }

        public float Lane_width_adj_d
        {
            get { return Entity.Lane_width_adj_d; }
            set { Set(Entity.Lane_width_adj_d, value, v => Entity.Lane_width_adj_d = v, nameof(Lane_width_adj_d)); }
        }

        public float Lane_width_adj_e
        {
            get { return Entity.Lane_width_adj_e; }
            set { Set(Entity.Lane_width_adj_e, value, v => Entity.Lane_width_adj_e = v, nameof(Lane_width_adj_e)); }
        }

        public float Lane_width_adj_f
        {
            get { return Entity.Lane_width_adj_f; }
            set { Set(Entity.Lane_width_adj_f, value, v => Entity.Lane_width_adj_f = v, nameof(Lane_width_adj_f)); }
        }

        public float Min_prob_blockage
        {
            get { return Entity.Min_prob_blockage; }
            set { Set(Entity.Min_prob_blockage, value, v => Entity.Min_prob_blockage = v, nameof(Min_prob_blockage)); }
        }

        public int Model_id
        {
            get { return Entity.Model_id; }
            set { Set(Entity.Model_id, value, v => Entity.Model_id = v, nameof(Model_id)); }
        }

        public int Model_sitemodelparameter_id
        {
            get { return Entity.Model_sitemodelparameter_id; }
            set { Set(Entity.Model_sitemodelparameter_id, value, v => Entity.Model_sitemodelparameter_id = v, nameof(Model_sitemodelparameter_id)); }
        }

        public float PEDPAR_a
        {
            get { return Entity.PEDPAR_a; }
            set { Set(Entity.PEDPAR_a, value, v => Entity.PEDPAR_a = v, nameof(PEDPAR_a)); }
        }

        public float PEDPAR_b
        {
            get { return Entity.PEDPAR_b; }
            set { Set(Entity.PEDPAR_b, value, v => Entity.PEDPAR_b = v, nameof(PEDPAR_b)); }
        }

        public float PRKPAR_a
        {
            get { return Entity.PRKPAR_a; }
            set { Set(Entity.PRKPAR_a, value, v => Entity.PRKPAR_a = v, nameof(PRKPAR_a)); }
        }

        public float PRKPAR_b
        {
            get { return Entity.PRKPAR_b; }
            set { Set(Entity.PRKPAR_b, value, v => Entity.PRKPAR_b = v, nameof(PRKPAR_b)); }
        }

        public float RQSA_lane_len_lowerbound
        {
            get { return Entity.RQSA_lane_len_lowerbound; }
            set { Set(Entity.RQSA_lane_len_lowerbound, value, v => Entity.RQSA_lane_len_lowerbound = v, nameof(RQSA_lane_len_lowerbound)); }
        }

        public float RQSA_reduction
        {
            get { return Entity.RQSA_reduction; }
            set { Set(Entity.RQSA_reduction, value, v => Entity.RQSA_reduction = v, nameof(RQSA_reduction)); }
        }

        public float STOPP
        {
            get { return Entity.STOPP; }
            set { Set(Entity.STOPP, value, v => Entity.STOPP = v, nameof(STOPP)); }
        }

        public float STOPP_min_delay
        {
            get { return Entity.STOPP_min_delay; }
            set { Set(Entity.STOPP_min_delay, value, v => Entity.STOPP_min_delay = v, nameof(STOPP_min_delay)); }
        }

        public float STOPP_min_fuelemi
        {
            get { return Entity.STOPP_min_fuelemi; }
            set { Set(Entity.STOPP_min_fuelemi, value, v => Entity.STOPP_min_fuelemi = v, nameof(STOPP_min_fuelemi)); }
        }

        public float STOPP_min_queue
        {
            get { return Entity.STOPP_min_queue; }
            set { Set(Entity.STOPP_min_queue, value, v => Entity.STOPP_min_queue = v, nameof(STOPP_min_queue)); }
        }

        public float STOPP_min_stops
        {
            get { return Entity.STOPP_min_stops; }
            set { Set(Entity.STOPP_min_stops, value, v => Entity.STOPP_min_stops = v, nameof(STOPP_min_stops)); }
        }

        public int STRTAP
        {
            get { return Entity.STRTAP; }
            set { Set(Entity.STRTAP, value, v => Entity.STRTAP = v, nameof(STRTAP)); }
        }

        public float Satn_speed_factor
        {
            get { return Entity.Satn_speed_factor; }
            set { Set(Entity.Satn_speed_factor, value, v => Entity.Satn_speed_factor = v, nameof(Satn_speed_factor)); }
        }

        public float TRDFP_a
        {
            get { return Entity.TRDFP_a; }
            set { Set(Entity.TRDFP_a, value, v => Entity.TRDFP_a = v, nameof(TRDFP_a)); }
        }

        public float TRDFP_b
        {
            get { return Entity.TRDFP_b; }
            set { Set(Entity.TRDFP_b, value, v => Entity.TRDFP_b = v, nameof(TRDFP_b)); }
        }

        public float TRDFP_c
        {
            get { return Entity.TRDFP_c; }
            set { Set(Entity.TRDFP_c, value, v => Entity.TRDFP_c = v, nameof(TRDFP_c)); }
        }

        public float Weight_delay_peds
        {
            get { return Entity.Weight_delay_peds; }
            set { Set(Entity.Weight_delay_peds, value, v => Entity.Weight_delay_peds = v, nameof(Weight_delay_peds)); }
        }

        public float Weight_delay_veh
        {
            get { return Entity.Weight_delay_veh; }
            set { Set(Entity.Weight_delay_veh, value, v => Entity.Weight_delay_veh = v, nameof(Weight_delay_veh)); }
        }

        public float Weight_queue_peds
        {
            get { return Entity.Weight_queue_peds; }
            set { Set(Entity.Weight_queue_peds, value, v => Entity.Weight_queue_peds = v, nameof(Weight_queue_peds)); }
        }

        public float Weight_queue_veh
        {
            get { return Entity.Weight_queue_veh; }
            set { Set(Entity.Weight_queue_veh, value, v => Entity.Weight_queue_veh = v, nameof(Weight_queue_veh)); }
        }

        public float Weight_stop_peds
        {
            get { return Entity.Weight_stop_peds; }
            set { Set(Entity.Weight_stop_peds, value, v => Entity.Weight_stop_peds = v, nameof(Weight_stop_peds)); }
        }

        public float Weight_stop_veh
        {
            get { return Entity.Weight_stop_veh; }
            set { Set(Entity.Weight_stop_veh, value, v => Entity.Weight_stop_veh = v, nameof(Weight_stop_veh)); }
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
                    previous.Entity.Model_sitemodelparameters.Remove(Entity);
                    _model = null;
                    previous.Model_sitemodelparameters.Remove(this);
                }
                _model = value;
                if (value != null)
                {
                    value.Model_sitemodelparameters.Add(this);
                    if (!ReferenceEquals(Entity.Model, value.Entity))
                    {
                        Entity.Model = value.Entity;
                        value.Entity.Model_sitemodelparameters.Add(Entity);
                    }
                }
                SendPropertyChanged(nameof(Model));
            }
        }
        private Model _model;
    }
}
