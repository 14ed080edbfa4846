using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class Output_movement_ped : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Output_movement_ped>
    {
        public Output_movement_ped()
            : this(null)
        {
        }

        public Output_movement_ped(AlroVex.SI.Entities.ProjectDB.Output_movement_ped entity)
            : base(entity)
        {
        }

        public float Capacity_mov { get => Entity.Capacity_mov; set => Set(Entity.Capacity_mov, value, v => Entity.Capacity_mov = v, nameof(Capacity_mov)); }
        public float Crossing_dist { get => Entity.Crossing_dist; set => Set(Entity.Crossing_dist, value, v => Entity.Crossing_dist = v, nameof(Crossing_dist)); }
        public bool Crossing_dist_user_spec { get => Entity.Crossing_dist_user_spec; set => Set(Entity.Crossing_dist_user_spec, value, v => Entity.Crossing_dist_user_spec = v, nameof(Crossing_dist_user_spec)); }
        public float Deg_satn { get => Entity.Deg_satn; set => Set(Entity.Deg_satn, value, v => Entity.Deg_satn = v, nameof(Deg_satn)); }
        public float Delay_control_average { get => Entity.Delay_control_average; set => Set(Entity.Delay_control_average, value, v => Entity.Delay_control_average = v, nameof(Delay_control_average)); }
        public float Demand_flow_total { get => Entity.Demand_flow_total; set => Set(Entity.Demand_flow_total, value, v => Entity.Demand_flow_total = v, nameof(Demand_flow_total)); }
        public float Demand_flow_total_adj { get => Entity.Demand_flow_total_adj; set => Set(Entity.Demand_flow_total_adj, value, v => Entity.Demand_flow_total_adj = v, nameof(Demand_flow_total_adj)); }
        public int Green_periods { get => Entity.Green_periods; set => Set(Entity.Green_periods, value, v => Entity.Green_periods = v, nameof(Green_periods)); }
        public int Level_of_service { get => Entity.Level_of_service; set => Set(Entity.Level_of_service, value, v => Entity.Level_of_service = v, nameof(Level_of_service)); }
        public float Operating_cost_rate { get => Entity.Operating_cost_rate; set => Set(Entity.Operating_cost_rate, value, v => Entity.Operating_cost_rate = v, nameof(Operating_cost_rate)); }
        public float Operating_cost_total { get => Entity.Operating_cost_total; set => Set(Entity.Operating_cost_total, value, v => Entity.Operating_cost_total = v, nameof(Operating_cost_total)); }
        public float Practical_degree_of_saturation { get => Entity.Practical_degree_of_saturation; set => Set(Entity.Practical_degree_of_saturation, value, v => Entity.Practical_degree_of_saturation = v, nameof(Practical_degree_of_saturation)); }
        public float Proportion_queued { get => Entity.Proportion_queued; set => Set(Entity.Proportion_queued, value, v => Entity.Proportion_queued = v, nameof(Proportion_queued)); }
        public float Queue_dist_maxback_mean { get => Entity.Queue_dist_maxback_mean; set => Set(Entity.Queue_dist_maxback_mean, value, v => Entity.Queue_dist_maxback_mean = v, nameof(Queue_dist_maxback_mean)); }
        public float Queue_maxback_mean { get => Entity.Queue_maxback_mean; set => Set(Entity.Queue_maxback_mean, value, v => Entity.Queue_maxback_mean = v, nameof(Queue_maxback_mean)); }
        public int Stage_no { get => Entity.Stage_no; set => Set(Entity.Stage_no, value, v => Entity.Stage_no = v, nameof(Stage_no)); }
        public float Stop_rate { get => Entity.Stop_rate; set => Set(Entity.Stop_rate, value, v => Entity.Stop_rate = v, nameof(Stop_rate)); }
        public float Travel_distance_average { get => Entity.Travel_distance_average; set => Set(Entity.Travel_distance_average, value, v => Entity.Travel_distance_average = v, nameof(Travel_distance_average)); }
        public float Travel_speed { get => Entity.Travel_speed; set => Set(Entity.Travel_speed, value, v => Entity.Travel_speed = v, nameof(Travel_speed)); }
        public float Travel_time_average { get => Entity.Travel_time_average; set => Set(Entity.Travel_time_average, value, v => Entity.Travel_time_average = v, nameof(Travel_time_average)); }
        public int Type { get => Entity.Type; set => Set(Entity.Type, value, v => Entity.Type = v, nameof(Type)); }
        public int Output_movement_ped_id { get => Entity.Output_movement_ped_id; set => Set(Entity.Output_movement_ped_id, value, v => Entity.Output_movement_ped_id = v, nameof(Output_movement_ped_id)); }
        public float Delay_control_total { get => Entity.Delay_control_total; set => Set(Entity.Delay_control_total, value, v => Entity.Delay_control_total = v, nameof(Delay_control_total)); }
        public int Origin { get => Entity.Origin; set => Set(Entity.Origin, value, v => Entity.Origin = v, nameof(Origin)); }
        public int Outputset_id { get => Entity.Outputset_id; set => Set(Entity.Outputset_id, value, v => Entity.Outputset_id = v, nameof(Outputset_id)); }
        public float Performance_index { get => Entity.Performance_index; set => Set(Entity.Performance_index, value, v => Entity.Performance_index = v, nameof(Performance_index)); }
        public bool Practical_degree_of_saturation_user_spec { get => Entity.Practical_degree_of_saturation_user_spec; set => Set(Entity.Practical_degree_of_saturation_user_spec, value, v => Entity.Practical_degree_of_saturation_user_spec = v, nameof(Practical_degree_of_saturation_user_spec)); }
        public float Stops_total { get => Entity.Stops_total; set => Set(Entity.Stops_total, value, v => Entity.Stops_total = v, nameof(Stops_total)); }
        public float Travel_distance_total { get => Entity.Travel_distance_total; set => Set(Entity.Travel_distance_total, value, v => Entity.Travel_distance_total = v, nameof(Travel_distance_total)); }
        public float Travel_time_total { get => Entity.Travel_time_total; set => Set(Entity.Travel_time_total, value, v => Entity.Travel_time_total = v, nameof(Travel_time_total)); }

        internal Outputset _Outputset;

        public Outputset Outputset
        {
            get => _Outputset;
            set
            {
                if (_Outputset == value)
                    return;
                SendPropertyChanging();
                if (_Outputset != null)
                {
                    _Outputset.Entity.Output_movement_peds.Remove(Entity);
                    _Outputset.Output_movement_peds.Remove(this);
                }
                _Outputset = value;
                Entity.Outputset = value?.Entity;
                if (value != null)
                {
                    value.Output_movement_peds.Add(this);
                    if (!value.Entity.Output_movement_peds.Contains(Entity))
                        value.Entity.Output_movement_peds.Add(Entity);
                }
                SendPropertyChanged(nameof(Outputset));
            }
        }

        private HashSet<Output_movement_ped_gp> _Output_movement_ped_gps;

        public HashSet<Output_movement_ped_gp> Output_movement_ped_gps
        {
            get
            {
                if (_Output_movement_ped_gps == null)
                {
                    _Output_movement_ped_gps = new HashSet<Output_movement_ped_gp>();
                    foreach (AlroVex.SI.Entities.ProjectDB.Output_movement_ped_gp childEntity in Entity.Output_movement_ped_gps.ToList())
                        _Output_movement_ped_gps.Add(new Output_movement_ped_gp(childEntity) { _Output_movement_ped = this });
                }
                return _Output_movement_ped_gps;
            }
        }
    }
}
