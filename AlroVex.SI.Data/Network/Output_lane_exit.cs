using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class Output_lane_exit : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Output_lane_exit>
    {
        public Output_lane_exit()
            : this(null)
        {
        }

        public Output_lane_exit(AlroVex.SI.Entities.ProjectDB.Output_lane_exit entity)
            : base(entity)
        {
        }

        public float Capacity_ml { get => Entity.Capacity_ml; set => Set(Entity.Capacity_ml, value, v => Entity.Capacity_ml = v, nameof(Capacity_ml)); }
        public float Capacity_sl { get => Entity.Capacity_sl; set => Set(Entity.Capacity_sl, value, v => Entity.Capacity_sl = v, nameof(Capacity_sl)); }
        public float Critical_gap_ml { get => Entity.Critical_gap_ml; set => Set(Entity.Critical_gap_ml, value, v => Entity.Critical_gap_ml = v, nameof(Critical_gap_ml)); }
        public float Critical_gap_sl { get => Entity.Critical_gap_sl; set => Set(Entity.Critical_gap_sl, value, v => Entity.Critical_gap_sl = v, nameof(Critical_gap_sl)); }
        public float Deg_satn_ml { get => Entity.Deg_satn_ml; set => Set(Entity.Deg_satn_ml, value, v => Entity.Deg_satn_ml = v, nameof(Deg_satn_ml)); }
        public float Deg_satn_sl { get => Entity.Deg_satn_sl; set => Set(Entity.Deg_satn_sl, value, v => Entity.Deg_satn_sl = v, nameof(Deg_satn_sl)); }
        public float Followup_headway_ml { get => Entity.Followup_headway_ml; set => Set(Entity.Followup_headway_ml, value, v => Entity.Followup_headway_ml = v, nameof(Followup_headway_ml)); }
        public float Followup_headway_sl { get => Entity.Followup_headway_sl; set => Set(Entity.Followup_headway_sl, value, v => Entity.Followup_headway_sl = v, nameof(Followup_headway_sl)); }
        public float Lane_flow_rate_ml { get => Entity.Lane_flow_rate_ml; set => Set(Entity.Lane_flow_rate_ml, value, v => Entity.Lane_flow_rate_ml = v, nameof(Lane_flow_rate_ml)); }
        public float Lane_flow_rate_sl { get => Entity.Lane_flow_rate_sl; set => Set(Entity.Lane_flow_rate_sl, value, v => Entity.Lane_flow_rate_sl = v, nameof(Lane_flow_rate_sl)); }
        public bool Merge_analysis_applied { get => Entity.Merge_analysis_applied; set => Set(Entity.Merge_analysis_applied, value, v => Entity.Merge_analysis_applied = v, nameof(Merge_analysis_applied)); }
        public float Merge_delay_ml { get => Entity.Merge_delay_ml; set => Set(Entity.Merge_delay_ml, value, v => Entity.Merge_delay_ml = v, nameof(Merge_delay_ml)); }
        public float Merge_delay_sl { get => Entity.Merge_delay_sl; set => Set(Entity.Merge_delay_sl, value, v => Entity.Merge_delay_sl = v, nameof(Merge_delay_sl)); }
        public float Min_delay_ml { get => Entity.Min_delay_ml; set => Set(Entity.Min_delay_ml, value, v => Entity.Min_delay_ml = v, nameof(Min_delay_ml)); }
        public float Min_delay_sl { get => Entity.Min_delay_sl; set => Set(Entity.Min_delay_sl, value, v => Entity.Min_delay_sl = v, nameof(Min_delay_sl)); }
        public float Opposing_flow_rate_pcu_ml { get => Entity.Opposing_flow_rate_pcu_ml; set => Set(Entity.Opposing_flow_rate_pcu_ml, value, v => Entity.Opposing_flow_rate_pcu_ml = v, nameof(Opposing_flow_rate_pcu_ml)); }
        public float Opposing_flow_rate_pcu_sl { get => Entity.Opposing_flow_rate_pcu_sl; set => Set(Entity.Opposing_flow_rate_pcu_sl, value, v => Entity.Opposing_flow_rate_pcu_sl = v, nameof(Opposing_flow_rate_pcu_sl)); }
        public float Opposing_flow_rate_veh_ml { get => Entity.Opposing_flow_rate_veh_ml; set => Set(Entity.Opposing_flow_rate_veh_ml, value, v => Entity.Opposing_flow_rate_veh_ml = v, nameof(Opposing_flow_rate_veh_ml)); }
        public float Opposing_flow_rate_veh_sl { get => Entity.Opposing_flow_rate_veh_sl; set => Set(Entity.Opposing_flow_rate_veh_sl, value, v => Entity.Opposing_flow_rate_veh_sl = v, nameof(Opposing_flow_rate_veh_sl)); }
        public float Queue_dist_maxback_mean_ml { get => Entity.Queue_dist_maxback_mean_ml; set => Set(Entity.Queue_dist_maxback_mean_ml, value, v => Entity.Queue_dist_maxback_mean_ml = v, nameof(Queue_dist_maxback_mean_ml)); }
        public float Queue_dist_maxback_mean_sl { get => Entity.Queue_dist_maxback_mean_sl; set => Set(Entity.Queue_dist_maxback_mean_sl, value, v => Entity.Queue_dist_maxback_mean_sl = v, nameof(Queue_dist_maxback_mean_sl)); }
        public float Queue_maxback_mean_ml { get => Entity.Queue_maxback_mean_ml; set => Set(Entity.Queue_maxback_mean_ml, value, v => Entity.Queue_maxback_mean_ml = v, nameof(Queue_maxback_mean_ml)); }
        public float Queue_maxback_mean_sl { get => Entity.Queue_maxback_mean_sl; set => Set(Entity.Queue_maxback_mean_sl, value, v => Entity.Queue_maxback_mean_sl = v, nameof(Queue_maxback_mean_sl)); }
        public int Output_lane_exit_id { get => Entity.Output_lane_exit_id; set => Set(Entity.Output_lane_exit_id, value, v => Entity.Output_lane_exit_id = v, nameof(Output_lane_exit_id)); }
        public float Flow { get => Entity.Flow; set => Set(Entity.Flow, value, v => Entity.Flow = v, nameof(Flow)); }
        public float Flow_capconstr { get => Entity.Flow_capconstr; set => Set(Entity.Flow_capconstr, value, v => Entity.Flow_capconstr = v, nameof(Flow_capconstr)); }
        public int Laneno { get => Entity.Laneno; set => Set(Entity.Laneno, value, v => Entity.Laneno = v, nameof(Laneno)); }
        public int Output_leg_id { get => Entity.Output_leg_id; set => Set(Entity.Output_leg_id, value, v => Entity.Output_leg_id = v, nameof(Output_leg_id)); }

        internal Output_leg _Output_leg;

        public Output_leg Output_leg
        {
            get => _Output_leg;
            set
            {
                if (_Output_leg == value)
                    return;
                SendPropertyChanging();
                if (_Output_leg != null)
                {
                    _Output_leg.Entity.Output_lane_exits.Remove(Entity);
                    _Output_leg.Output_lane_exits.Remove(this);
                }
                _Output_leg = value;
                Entity.Output_leg = value?.Entity;
                if (value != null)
                {
                    value.Output_lane_exits.Add(this);
                    if (!value.Entity.Output_lane_exits.Contains(Entity))
                        value.Entity.Output_lane_exits.Add(Entity);
                }
                SendPropertyChanged(nameof(Output_leg));
            }
        }
    }
}
