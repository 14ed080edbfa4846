using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class Output_lane_greenperiod : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Output_lane_greenperiod>
    {
        public Output_lane_greenperiod()
            : this(null)
        {
        }

        public Output_lane_greenperiod(AlroVex.SI.Entities.ProjectDB.Output_lane_greenperiod entity)
            : base(entity)
        {
        }

        public float Satflow_full { get => Entity.Satflow_full; set => Set(Entity.Satflow_full, value, v => Entity.Satflow_full = v, nameof(Satflow_full)); }
        public float Satflow_laneblock_adj { get => Entity.Satflow_laneblock_adj; set => Set(Entity.Satflow_laneblock_adj, value, v => Entity.Satflow_laneblock_adj = v, nameof(Satflow_laneblock_adj)); }
        public float Satflow_reduced { get => Entity.Satflow_reduced; set => Set(Entity.Satflow_reduced, value, v => Entity.Satflow_reduced = v, nameof(Satflow_reduced)); }
        public bool Shortlane_effect { get => Entity.Shortlane_effect; set => Set(Entity.Shortlane_effect, value, v => Entity.Shortlane_effect = v, nameof(Shortlane_effect)); }
        public int Output_lane_greenperiod_id { get => Entity.Output_lane_greenperiod_id; set => Set(Entity.Output_lane_greenperiod_id, value, v => Entity.Output_lane_greenperiod_id = v, nameof(Output_lane_greenperiod_id)); }
        public float Capacity { get => Entity.Capacity; set => Set(Entity.Capacity, value, v => Entity.Capacity = v, nameof(Capacity)); }
        public int Depflow_gt_adjsatn { get => Entity.Depflow_gt_adjsatn; set => Set(Entity.Depflow_gt_adjsatn, value, v => Entity.Depflow_gt_adjsatn = v, nameof(Depflow_gt_adjsatn)); }
        public int Eff_green_end { get => Entity.Eff_green_end; set => Set(Entity.Eff_green_end, value, v => Entity.Eff_green_end = v, nameof(Eff_green_end)); }
        public int Eff_green_start { get => Entity.Eff_green_start; set => Set(Entity.Eff_green_start, value, v => Entity.Eff_green_start = v, nameof(Eff_green_start)); }
        public int End_sat_green { get => Entity.End_sat_green; set => Set(Entity.End_sat_green, value, v => Entity.End_sat_green = v, nameof(End_sat_green)); }
        public float Flow_ratio { get => Entity.Flow_ratio; set => Set(Entity.Flow_ratio, value, v => Entity.Flow_ratio = v, nameof(Flow_ratio)); }
        public int Green_end_time { get => Entity.Green_end_time; set => Set(Entity.Green_end_time, value, v => Entity.Green_end_time = v, nameof(Green_end_time)); }
        public float Green_ratio { get => Entity.Green_ratio; set => Set(Entity.Green_ratio, value, v => Entity.Green_ratio = v, nameof(Green_ratio)); }
        public float Green_satn_time { get => Entity.Green_satn_time; set => Set(Entity.Green_satn_time, value, v => Entity.Green_satn_time = v, nameof(Green_satn_time)); }
        public int Green_start_time { get => Entity.Green_start_time; set => Set(Entity.Green_start_time, value, v => Entity.Green_start_time = v, nameof(Green_start_time)); }
        public int Greenperiod { get => Entity.Greenperiod; set => Set(Entity.Greenperiod, value, v => Entity.Greenperiod = v, nameof(Greenperiod)); }
        public int Output_lane_id { get => Entity.Output_lane_id; set => Set(Entity.Output_lane_id, value, v => Entity.Output_lane_id = v, nameof(Output_lane_id)); }
        public float Queclearance_time { get => Entity.Queclearance_time; set => Set(Entity.Queclearance_time, value, v => Entity.Queclearance_time = v, nameof(Queclearance_time)); }
        public float Queue_discharge_rate { get => Entity.Queue_discharge_rate; set => Set(Entity.Queue_discharge_rate, value, v => Entity.Queue_discharge_rate = v, nameof(Queue_discharge_rate)); }
        public float Residual_queue { get => Entity.Residual_queue; set => Set(Entity.Residual_queue, value, v => Entity.Residual_queue = v, nameof(Residual_queue)); }
        public float Satflow_queuecleartime_adj { get => Entity.Satflow_queuecleartime_adj; set => Set(Entity.Satflow_queuecleartime_adj, value, v => Entity.Satflow_queuecleartime_adj = v, nameof(Satflow_queuecleartime_adj)); }
        public int Subcycle { get => Entity.Subcycle; set => Set(Entity.Subcycle, value, v => Entity.Subcycle = v, nameof(Subcycle)); }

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
                    _Output_lane.Entity.Output_lane_greenperiods.Remove(Entity);
                    _Output_lane.Output_lane_greenperiods.Remove(this);
                }
                _Output_lane = value;
                Entity.Output_lane = value?.Entity;
                if (value != null)
                {
                    value.Output_lane_greenperiods.Add(this);
                    if (!value.Entity.Output_lane_greenperiods.Contains(Entity))
                        value.Entity.Output_lane_greenperiods.Add(Entity);
                }
                SendPropertyChanged(nameof(Output_lane));
            }
        }
    }
}
