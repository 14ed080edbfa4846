using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class Output_lane_mc : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Output_lane_mc>
    {
        public Output_lane_mc()
            : this(null)
        {
        }

        public Output_lane_mc(AlroVex.SI.Entities.ProjectDB.Output_lane_mc entity)
            : base(entity)
        {
        }

        public float Flow_total_capconstr { get => Entity.Flow_total_capconstr; set => Set(Entity.Flow_total_capconstr, value, v => Entity.Flow_total_capconstr = v, nameof(Flow_total_capconstr)); }
        public float Lane_change_from_left { get => Entity.Lane_change_from_left; set => Set(Entity.Lane_change_from_left, value, v => Entity.Lane_change_from_left = v, nameof(Lane_change_from_left)); }
        public float Lane_change_from_right { get => Entity.Lane_change_from_right; set => Set(Entity.Lane_change_from_right, value, v => Entity.Lane_change_from_right = v, nameof(Lane_change_from_right)); }
        public float Lane_change_to_left { get => Entity.Lane_change_to_left; set => Set(Entity.Lane_change_to_left, value, v => Entity.Lane_change_to_left = v, nameof(Lane_change_to_left)); }
        public float Lane_change_to_right { get => Entity.Lane_change_to_right; set => Set(Entity.Lane_change_to_right, value, v => Entity.Lane_change_to_right = v, nameof(Lane_change_to_right)); }
        public int MC_class { get => Entity.MC_class; set => Set(Entity.MC_class, value, v => Entity.MC_class = v, nameof(MC_class)); }
        public float Net_inflow_capconstr { get => Entity.Net_inflow_capconstr; set => Set(Entity.Net_inflow_capconstr, value, v => Entity.Net_inflow_capconstr = v, nameof(Net_inflow_capconstr)); }
        public float Upstr_flow_after_exit_sl { get => Entity.Upstr_flow_after_exit_sl; set => Set(Entity.Upstr_flow_after_exit_sl, value, v => Entity.Upstr_flow_after_exit_sl = v, nameof(Upstr_flow_after_exit_sl)); }
        public int Output_lane_mc_id { get => Entity.Output_lane_mc_id; set => Set(Entity.Output_lane_mc_id, value, v => Entity.Output_lane_mc_id = v, nameof(Output_lane_mc_id)); }
        public int Arrival_flow_flag { get => Entity.Arrival_flow_flag; set => Set(Entity.Arrival_flow_flag, value, v => Entity.Arrival_flow_flag = v, nameof(Arrival_flow_flag)); }
        public bool Calc_exists { get => Entity.Calc_exists; set => Set(Entity.Calc_exists, value, v => Entity.Calc_exists = v, nameof(Calc_exists)); }
        public bool Exist_in_nw_upstream_only { get => Entity.Exist_in_nw_upstream_only; set => Set(Entity.Exist_in_nw_upstream_only, value, v => Entity.Exist_in_nw_upstream_only = v, nameof(Exist_in_nw_upstream_only)); }
        public float Flow_total { get => Entity.Flow_total; set => Set(Entity.Flow_total, value, v => Entity.Flow_total = v, nameof(Flow_total)); }
        public float Net_inflow { get => Entity.Net_inflow; set => Set(Entity.Net_inflow, value, v => Entity.Net_inflow = v, nameof(Net_inflow)); }
        public int Output_lane_id { get => Entity.Output_lane_id; set => Set(Entity.Output_lane_id, value, v => Entity.Output_lane_id = v, nameof(Output_lane_id)); }

        internal Output_lane _Output_lane;

        public Output_lane Output_lane
        {
            get => _Output_lane;
            set
            {
                if (_Output_lane == value)
                    return;
                SendPropertyChanging();
                if (_Output_lane != null)
                {
                    _Output_lane.Entity.Output_lane_mcs.Remove(Entity);
                    _Output_lane.Output_lane_mcs.Remove(this);
                }
                _Output_lane = value;
                Entity.Output_lane = value?.Entity;
                if (value != null)
                {
                    value.Output_lane_mcs.Add(this);
                    if (!value.Entity.Output_lane_mcs.Contains(Entity))
                        value.Entity.Output_lane_mcs.Add(Entity);
                }
                SendPropertyChanged(nameof(Output_lane));
            }
        }
    }
}
