using System.Collections.Generic;
using System.Linq;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// The roundabout data of a leg: circulating road and entry geometry, metering, and the
    /// parameters of the HCM capacity models (kept per model in Leg_rou_hcm records).
    /// </summary>
    public partial class Leg_roundabout : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Leg_roundabout>
    {
        public Leg_roundabout()
            : this(null)
        {
        }

        public Leg_roundabout(AlroVex.SI.Entities.ProjectDB.Leg_roundabout entity)
            : base(entity)
        {
        }

        public bool Capacity_at_zero_flow_user { get => Entity.Capacity_at_zero_flow_user; set => Set(Entity.Capacity_at_zero_flow_user, value, v => Entity.Capacity_at_zero_flow_user = v, nameof(Capacity_at_zero_flow_user)); }
        public bool Circulating_transition_line { get => Entity.Circulating_transition_line; set => Set(Entity.Circulating_transition_line, value, v => Entity.Circulating_transition_line = v, nameof(Circulating_transition_line)); }
        public float Circulating_width { get => Entity.Circulating_width; set => Set(Entity.Circulating_width, value, v => Entity.Circulating_width = v, nameof(Circulating_width)); }
        public float Entry_angle { get => Entity.Entry_angle; set => Set(Entity.Entry_angle, value, v => Entity.Entry_angle = v, nameof(Entry_angle)); }
        public int Entry_circ_adj { get => Entity.Entry_circ_adj; set => Set(Entity.Entry_circ_adj, value, v => Entity.Entry_circ_adj = v, nameof(Entry_circ_adj)); }
        public bool Entry_circ_adj_user { get => Entity.Entry_circ_adj_user; set => Set(Entity.Entry_circ_adj_user, value, v => Entity.Entry_circ_adj_user = v, nameof(Entry_circ_adj_user)); }
        public float Entry_radius { get => Entity.Entry_radius; set => Set(Entity.Entry_radius, value, v => Entity.Entry_radius = v, nameof(Entry_radius)); }
        public float Environment_factor { get => Entity.Environment_factor; set => Set(Entity.Environment_factor, value, v => Entity.Environment_factor = v, nameof(Environment_factor)); }
        public bool Environment_factor_user { get => Entity.Environment_factor_user; set => Set(Entity.Environment_factor_user, value, v => Entity.Environment_factor_user = v, nameof(Environment_factor_user)); }
        public float Inscribed_diameter { get => Entity.Inscribed_diameter; set => Set(Entity.Inscribed_diameter, value, v => Entity.Inscribed_diameter = v, nameof(Inscribed_diameter)); }
        public bool Inscribed_diameter_user { get => Entity.Inscribed_diameter_user; set => Set(Entity.Inscribed_diameter_user, value, v => Entity.Inscribed_diameter_user = v, nameof(Inscribed_diameter_user)); }
        public bool Is_controlling { get => Entity.Is_controlling; set => Set(Entity.Is_controlling, value, v => Entity.Is_controlling = v, nameof(Is_controlling)); }
        public bool Is_metered { get => Entity.Is_metered; set => Set(Entity.Is_metered, value, v => Entity.Is_metered = v, nameof(Is_metered)); }
        public bool Is_raindrop_design { get => Entity.Is_raindrop_design; set => Set(Entity.Is_raindrop_design, value, v => Entity.Is_raindrop_design = v, nameof(Is_raindrop_design)); }
        public bool Is_turbo_island { get => Entity.Is_turbo_island; set => Set(Entity.Is_turbo_island, value, v => Entity.Is_turbo_island = v, nameof(Is_turbo_island)); }
        public float Island_diameter { get => Entity.Island_diameter; set => Set(Entity.Island_diameter, value, v => Entity.Island_diameter = v, nameof(Island_diameter)); }
        public int Num_circulating_lanes { get => Entity.Num_circulating_lanes; set => Set(Entity.Num_circulating_lanes, value, v => Entity.Num_circulating_lanes = v, nameof(Num_circulating_lanes)); }
        public int Num_downstream_circulating_lanes { get => Entity.Num_downstream_circulating_lanes; set => Set(Entity.Num_downstream_circulating_lanes, value, v => Entity.Num_downstream_circulating_lanes = v, nameof(Num_downstream_circulating_lanes)); }
        public bool Num_downstream_circulating_lanes_user { get => Entity.Num_downstream_circulating_lanes_user; set => Set(Entity.Num_downstream_circulating_lanes_user, value, v => Entity.Num_downstream_circulating_lanes_user = v, nameof(Num_downstream_circulating_lanes_user)); }

        internal Leg _Leg;

        public Leg Leg
        {
            get { return _Leg; }
        }

        #region HCM model parameters

        /// <summary>
        /// The Hcm_model codes of the Leg_rou_hcm records: HCM 2010, HCM 2015, HCM 6 and the two
        /// records of further HCM 6 parameters.
        /// </summary>
        private const int Hcm2010 = 0, Hcm2015 = 1, Hcm6 = 2, Hcm6Extended1 = 3, Hcm6Extended2 = 4;

        private AlroVex.SI.Entities.ProjectDB.Leg_rou_hcm Hcm(int model)
        {
            var record = Entity.Leg_rou_hcms.FirstOrDefault(h => h.Hcm_model == model);
            if (record == null)
            {
                record = new AlroVex.SI.Entities.ProjectDB.Leg_rou_hcm { Hcm_model = model };
                Entity.Leg_rou_hcms.Add(record);
            }
            return record;
        }

        private HashSet<Leg_rou_hcm> _Leg_rou_hcms;

        /// <summary>
        /// The parameter records of the HCM models, one for each Hcm_model code (made when missing).
        /// </summary>
        public HashSet<Leg_rou_hcm> Leg_rou_hcms
        {
            get
            {
                foreach (int model in new[] { Hcm2010, Hcm2015, Hcm6, Hcm6Extended1, Hcm6Extended2 })
                {
                    var record = Hcm(model);
                    if (_Leg_rou_hcms != null && !_Leg_rou_hcms.Any(h => h.Entity == record))
                        _Leg_rou_hcms.Add(new Leg_rou_hcm(record));
                }
                return LoadChildren(ref _Leg_rou_hcms, Entity.Leg_rou_hcms, e => new Leg_rou_hcm(e));
            }
        }

        public int Hcm2010_entry_circ_adj
        {
            get { return Hcm(Hcm2010).Entry_circ_adj; }
            set { Set(Hcm(Hcm2010).Entry_circ_adj, value, v => Hcm(Hcm2010).Entry_circ_adj = v, nameof(Hcm2010_entry_circ_adj)); }
        }

        public float Hcm2010_model_calib_factor { get => Hcm(Hcm2010).Model_calib_factor; set => Set(Hcm(Hcm2010).Model_calib_factor, value, v => Hcm(Hcm2010).Model_calib_factor = v, nameof(Hcm2010_model_calib_factor)); }
        public float Hcm2010_singlelane_param_a { get => Hcm(Hcm2010).Single_circ_single_entry_param_a; set => Set(Hcm(Hcm2010).Single_circ_single_entry_param_a, value, v => Hcm(Hcm2010).Single_circ_single_entry_param_a = v, nameof(Hcm2010_singlelane_param_a)); }
        public float Hcm2010_singlelane_param_b { get => Hcm(Hcm2010).Single_circ_single_entry_param_b; set => Set(Hcm(Hcm2010).Single_circ_single_entry_param_b, value, v => Hcm(Hcm2010).Single_circ_single_entry_param_b = v, nameof(Hcm2010_singlelane_param_b)); }
        public float Hcm2010_multilane_dominant_param_a { get => Hcm(Hcm2010).Multi_circ_multi_entry_dominant_param_a; set => Set(Hcm(Hcm2010).Multi_circ_multi_entry_dominant_param_a, value, v => Hcm(Hcm2010).Multi_circ_multi_entry_dominant_param_a = v, nameof(Hcm2010_multilane_dominant_param_a)); }
        public float Hcm2010_multilane_dominant_param_b { get => Hcm(Hcm2010).Multi_circ_multi_entry_dominant_param_b; set => Set(Hcm(Hcm2010).Multi_circ_multi_entry_dominant_param_b, value, v => Hcm(Hcm2010).Multi_circ_multi_entry_dominant_param_b = v, nameof(Hcm2010_multilane_dominant_param_b)); }
        public float Hcm2010_multilane_subdominant_param_a { get => Hcm(Hcm2010).Multi_circ_multi_entry_subdominant_param_a; set => Set(Hcm(Hcm2010).Multi_circ_multi_entry_subdominant_param_a, value, v => Hcm(Hcm2010).Multi_circ_multi_entry_subdominant_param_a = v, nameof(Hcm2010_multilane_subdominant_param_a)); }
        public float Hcm2010_multilane_subdominant_param_b { get => Hcm(Hcm2010).Multi_circ_multi_entry_subdominant_param_b; set => Set(Hcm(Hcm2010).Multi_circ_multi_entry_subdominant_param_b, value, v => Hcm(Hcm2010).Multi_circ_multi_entry_subdominant_param_b = v, nameof(Hcm2010_multilane_subdominant_param_b)); }

        public int Hcm2015_entry_circ_adj { get => Hcm(Hcm2015).Entry_circ_adj; set => Set(Hcm(Hcm2015).Entry_circ_adj, value, v => Hcm(Hcm2015).Entry_circ_adj = v, nameof(Hcm2015_entry_circ_adj)); }
        public float Hcm2015_model_calib_factor { get => Hcm(Hcm2015).Model_calib_factor; set => Set(Hcm(Hcm2015).Model_calib_factor, value, v => Hcm(Hcm2015).Model_calib_factor = v, nameof(Hcm2015_model_calib_factor)); }
        public float Hcm2015_single_circ_single_entry_param_a { get => Hcm(Hcm2015).Single_circ_single_entry_param_a; set => Set(Hcm(Hcm2015).Single_circ_single_entry_param_a, value, v => Hcm(Hcm2015).Single_circ_single_entry_param_a = v, nameof(Hcm2015_single_circ_single_entry_param_a)); }
        public float Hcm2015_single_circ_single_entry_param_b { get => Hcm(Hcm2015).Single_circ_single_entry_param_b; set => Set(Hcm(Hcm2015).Single_circ_single_entry_param_b, value, v => Hcm(Hcm2015).Single_circ_single_entry_param_b = v, nameof(Hcm2015_single_circ_single_entry_param_b)); }
        public float Hcm2015_single_circ_multi_entry_param_a { get => Hcm(Hcm2015).Single_circ_multi_entry_param_a; set => Set(Hcm(Hcm2015).Single_circ_multi_entry_param_a, value, v => Hcm(Hcm2015).Single_circ_multi_entry_param_a = v, nameof(Hcm2015_single_circ_multi_entry_param_a)); }
        public float Hcm2015_single_circ_multi_entry_param_b { get => Hcm(Hcm2015).Single_circ_multi_entry_param_b; set => Set(Hcm(Hcm2015).Single_circ_multi_entry_param_b, value, v => Hcm(Hcm2015).Single_circ_multi_entry_param_b = v, nameof(Hcm2015_single_circ_multi_entry_param_b)); }
        public float Hcm2015_multi_circ_single_entry_param_a { get => Hcm(Hcm2015).Multi_circ_single_entry_param_a; set => Set(Hcm(Hcm2015).Multi_circ_single_entry_param_a, value, v => Hcm(Hcm2015).Multi_circ_single_entry_param_a = v, nameof(Hcm2015_multi_circ_single_entry_param_a)); }
        public float Hcm2015_multi_circ_single_entry_param_b { get => Hcm(Hcm2015).Multi_circ_single_entry_param_b; set => Set(Hcm(Hcm2015).Multi_circ_single_entry_param_b, value, v => Hcm(Hcm2015).Multi_circ_single_entry_param_b = v, nameof(Hcm2015_multi_circ_single_entry_param_b)); }
        public float Hcm2015_multi_circ_multi_entry_dominant_param_a { get => Hcm(Hcm2015).Multi_circ_multi_entry_dominant_param_a; set => Set(Hcm(Hcm2015).Multi_circ_multi_entry_dominant_param_a, value, v => Hcm(Hcm2015).Multi_circ_multi_entry_dominant_param_a = v, nameof(Hcm2015_multi_circ_multi_entry_dominant_param_a)); }
        public float Hcm2015_multi_circ_multi_entry_dominant_param_b { get => Hcm(Hcm2015).Multi_circ_multi_entry_dominant_param_b; set => Set(Hcm(Hcm2015).Multi_circ_multi_entry_dominant_param_b, value, v => Hcm(Hcm2015).Multi_circ_multi_entry_dominant_param_b = v, nameof(Hcm2015_multi_circ_multi_entry_dominant_param_b)); }
        public float Hcm2015_multi_circ_multi_entry_subdominant_param_a { get => Hcm(Hcm2015).Multi_circ_multi_entry_subdominant_param_a; set => Set(Hcm(Hcm2015).Multi_circ_multi_entry_subdominant_param_a, value, v => Hcm(Hcm2015).Multi_circ_multi_entry_subdominant_param_a = v, nameof(Hcm2015_multi_circ_multi_entry_subdominant_param_a)); }
        public float Hcm2015_multi_circ_multi_entry_subdominant_param_b { get => Hcm(Hcm2015).Multi_circ_multi_entry_subdominant_param_b; set => Set(Hcm(Hcm2015).Multi_circ_multi_entry_subdominant_param_b, value, v => Hcm(Hcm2015).Multi_circ_multi_entry_subdominant_param_b = v, nameof(Hcm2015_multi_circ_multi_entry_subdominant_param_b)); }

        public int Hcm6x_entry_circ_adj { get => Hcm(Hcm6).Entry_circ_adj; set => Set(Hcm(Hcm6).Entry_circ_adj, value, v => Hcm(Hcm6).Entry_circ_adj = v, nameof(Hcm6x_entry_circ_adj)); }
        public float Hcm6x_model_calib_factor { get => Hcm(Hcm6).Model_calib_factor; set => Set(Hcm(Hcm6).Model_calib_factor, value, v => Hcm(Hcm6).Model_calib_factor = v, nameof(Hcm6x_model_calib_factor)); }
        public float Hcm6x_single_circ_single_entry_param_a { get => Hcm(Hcm6).Single_circ_single_entry_param_a; set => Set(Hcm(Hcm6).Single_circ_single_entry_param_a, value, v => Hcm(Hcm6).Single_circ_single_entry_param_a = v, nameof(Hcm6x_single_circ_single_entry_param_a)); }
        public float Hcm6x_single_circ_single_entry_param_b { get => Hcm(Hcm6).Single_circ_single_entry_param_b; set => Set(Hcm(Hcm6).Single_circ_single_entry_param_b, value, v => Hcm(Hcm6).Single_circ_single_entry_param_b = v, nameof(Hcm6x_single_circ_single_entry_param_b)); }
        public float Hcm6x_single_circ_slip_entry_param_a { get => Hcm(Hcm6).Single_circ_multi_entry_param_a; set => Set(Hcm(Hcm6).Single_circ_multi_entry_param_a, value, v => Hcm(Hcm6).Single_circ_multi_entry_param_a = v, nameof(Hcm6x_single_circ_slip_entry_param_a)); }
        public float Hcm6x_single_circ_slip_entry_param_b { get => Hcm(Hcm6).Single_circ_multi_entry_param_b; set => Set(Hcm(Hcm6).Single_circ_multi_entry_param_b, value, v => Hcm(Hcm6).Single_circ_multi_entry_param_b = v, nameof(Hcm6x_single_circ_slip_entry_param_b)); }
        public float Hcm6x_multi_circ_single_entry_param_a { get => Hcm(Hcm6).Multi_circ_single_entry_param_a; set => Set(Hcm(Hcm6).Multi_circ_single_entry_param_a, value, v => Hcm(Hcm6).Multi_circ_single_entry_param_a = v, nameof(Hcm6x_multi_circ_single_entry_param_a)); }
        public float Hcm6x_multi_circ_single_entry_param_b { get => Hcm(Hcm6).Multi_circ_single_entry_param_b; set => Set(Hcm(Hcm6).Multi_circ_single_entry_param_b, value, v => Hcm(Hcm6).Multi_circ_single_entry_param_b = v, nameof(Hcm6x_multi_circ_single_entry_param_b)); }
        public float Hcm6x_multi_circ_two_entry_dominant_param_a { get => Hcm(Hcm6).Multi_circ_multi_entry_dominant_param_a; set => Set(Hcm(Hcm6).Multi_circ_multi_entry_dominant_param_a, value, v => Hcm(Hcm6).Multi_circ_multi_entry_dominant_param_a = v, nameof(Hcm6x_multi_circ_two_entry_dominant_param_a)); }
        public float Hcm6x_multi_circ_two_entry_dominant_param_b { get => Hcm(Hcm6).Multi_circ_multi_entry_dominant_param_b; set => Set(Hcm(Hcm6).Multi_circ_multi_entry_dominant_param_b, value, v => Hcm(Hcm6).Multi_circ_multi_entry_dominant_param_b = v, nameof(Hcm6x_multi_circ_two_entry_dominant_param_b)); }
        public float Hcm6x_multi_circ_two_entry_subdominant_param_a { get => Hcm(Hcm6).Multi_circ_multi_entry_subdominant_param_a; set => Set(Hcm(Hcm6).Multi_circ_multi_entry_subdominant_param_a, value, v => Hcm(Hcm6).Multi_circ_multi_entry_subdominant_param_a = v, nameof(Hcm6x_multi_circ_two_entry_subdominant_param_a)); }
        public float Hcm6x_multi_circ_two_entry_subdominant_param_b { get => Hcm(Hcm6).Multi_circ_multi_entry_subdominant_param_b; set => Set(Hcm(Hcm6).Multi_circ_multi_entry_subdominant_param_b, value, v => Hcm(Hcm6).Multi_circ_multi_entry_subdominant_param_b = v, nameof(Hcm6x_multi_circ_two_entry_subdominant_param_b)); }
        public float Hcm6x_multi_circ_slip_entry_param_a { get => Hcm(Hcm6Extended1).Single_circ_single_entry_param_a; set => Set(Hcm(Hcm6Extended1).Single_circ_single_entry_param_a, value, v => Hcm(Hcm6Extended1).Single_circ_single_entry_param_a = v, nameof(Hcm6x_multi_circ_slip_entry_param_a)); }
        public float Hcm6x_multi_circ_slip_entry_param_b { get => Hcm(Hcm6Extended1).Single_circ_single_entry_param_b; set => Set(Hcm(Hcm6Extended1).Single_circ_single_entry_param_b, value, v => Hcm(Hcm6Extended1).Single_circ_single_entry_param_b = v, nameof(Hcm6x_multi_circ_slip_entry_param_b)); }
        public float Hcm6x_multi_circ_three_entry_dominant_param_a { get => Hcm(Hcm6Extended1).Multi_circ_multi_entry_dominant_param_a; set => Set(Hcm(Hcm6Extended1).Multi_circ_multi_entry_dominant_param_a, value, v => Hcm(Hcm6Extended1).Multi_circ_multi_entry_dominant_param_a = v, nameof(Hcm6x_multi_circ_three_entry_dominant_param_a)); }
        public float Hcm6x_multi_circ_three_entry_dominant_param_b { get => Hcm(Hcm6Extended1).Multi_circ_multi_entry_dominant_param_b; set => Set(Hcm(Hcm6Extended1).Multi_circ_multi_entry_dominant_param_b, value, v => Hcm(Hcm6Extended1).Multi_circ_multi_entry_dominant_param_b = v, nameof(Hcm6x_multi_circ_three_entry_dominant_param_b)); }
        public float Hcm6x_multi_circ_three_entry_subdominant_param_a { get => Hcm(Hcm6Extended1).Multi_circ_multi_entry_subdominant_param_a; set => Set(Hcm(Hcm6Extended1).Multi_circ_multi_entry_subdominant_param_a, value, v => Hcm(Hcm6Extended1).Multi_circ_multi_entry_subdominant_param_a = v, nameof(Hcm6x_multi_circ_three_entry_subdominant_param_a)); }
        public float Hcm6x_multi_circ_three_entry_subdominant_param_b { get => Hcm(Hcm6Extended1).Multi_circ_multi_entry_subdominant_param_b; set => Set(Hcm(Hcm6Extended1).Multi_circ_multi_entry_subdominant_param_b, value, v => Hcm(Hcm6Extended1).Multi_circ_multi_entry_subdominant_param_b = v, nameof(Hcm6x_multi_circ_three_entry_subdominant_param_b)); }
        public float Hcm6x_single_circ_multi_entry_dominant_param_a { get => Hcm(Hcm6Extended2).Multi_circ_multi_entry_dominant_param_a; set => Set(Hcm(Hcm6Extended2).Multi_circ_multi_entry_dominant_param_a, value, v => Hcm(Hcm6Extended2).Multi_circ_multi_entry_dominant_param_a = v, nameof(Hcm6x_single_circ_multi_entry_dominant_param_a)); }
        public float Hcm6x_single_circ_multi_entry_dominant_param_b { get => Hcm(Hcm6Extended2).Multi_circ_multi_entry_dominant_param_b; set => Set(Hcm(Hcm6Extended2).Multi_circ_multi_entry_dominant_param_b, value, v => Hcm(Hcm6Extended2).Multi_circ_multi_entry_dominant_param_b = v, nameof(Hcm6x_single_circ_multi_entry_dominant_param_b)); }
        public float Hcm6x_single_circ_multi_entry_subdominant_param_a { get => Hcm(Hcm6Extended2).Multi_circ_multi_entry_subdominant_param_a; set => Set(Hcm(Hcm6Extended2).Multi_circ_multi_entry_subdominant_param_a, value, v => Hcm(Hcm6Extended2).Multi_circ_multi_entry_subdominant_param_a = v, nameof(Hcm6x_single_circ_multi_entry_subdominant_param_a)); }
        public float Hcm6x_single_circ_multi_entry_subdominant_param_b { get => Hcm(Hcm6Extended2).Multi_circ_multi_entry_subdominant_param_b; set => Set(Hcm(Hcm6Extended2).Multi_circ_multi_entry_subdominant_param_b, value, v => Hcm(Hcm6Extended2).Multi_circ_multi_entry_subdominant_param_b = v, nameof(Hcm6x_single_circ_multi_entry_subdominant_param_b)); }

        #endregion
        public float App_half_width { get => Entity.App_half_width; set => Set(Entity.App_half_width, value, v => Entity.App_half_width = v, nameof(App_half_width)); }
        public float Capacity_at_zero_flow { get => Entity.Capacity_at_zero_flow; set => Set(Entity.Capacity_at_zero_flow, value, v => Entity.Capacity_at_zero_flow = v, nameof(Capacity_at_zero_flow)); }
        public float Flare_length { get => Entity.Flare_length; set => Set(Entity.Flare_length, value, v => Entity.Flare_length = v, nameof(Flare_length)); }
        public bool Grade_separated { get => Entity.Grade_separated; set => Set(Entity.Grade_separated, value, v => Entity.Grade_separated = v, nameof(Grade_separated)); }
    }
}
