using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class Output_site_pedestrian : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Output_site_pedestrian>
    {
        public Output_site_pedestrian()
            : this(null)
        {
        }

        public Output_site_pedestrian(AlroVex.SI.Entities.ProjectDB.Output_site_pedestrian entity)
            : base(entity)
        {
        }

        public float Deg_satn { get => Entity.Deg_satn; set => Set(Entity.Deg_satn, value, v => Entity.Deg_satn = v, nameof(Deg_satn)); }
        public float Delay_control_average { get => Entity.Delay_control_average; set => Set(Entity.Delay_control_average, value, v => Entity.Delay_control_average = v, nameof(Delay_control_average)); }
        public float Delay_control_average_worstmov { get => Entity.Delay_control_average_worstmov; set => Set(Entity.Delay_control_average_worstmov, value, v => Entity.Delay_control_average_worstmov = v, nameof(Delay_control_average_worstmov)); }
        public float Delay_control_total { get => Entity.Delay_control_total; set => Set(Entity.Delay_control_total, value, v => Entity.Delay_control_total = v, nameof(Delay_control_total)); }
        public float Demand_flow_total { get => Entity.Demand_flow_total; set => Set(Entity.Demand_flow_total, value, v => Entity.Demand_flow_total = v, nameof(Demand_flow_total)); }
        public int Level_of_service { get => Entity.Level_of_service; set => Set(Entity.Level_of_service, value, v => Entity.Level_of_service = v, nameof(Level_of_service)); }
        public float Operating_cost_rate { get => Entity.Operating_cost_rate; set => Set(Entity.Operating_cost_rate, value, v => Entity.Operating_cost_rate = v, nameof(Operating_cost_rate)); }
        public float Operating_cost_total { get => Entity.Operating_cost_total; set => Set(Entity.Operating_cost_total, value, v => Entity.Operating_cost_total = v, nameof(Operating_cost_total)); }
        public float Performance_index { get => Entity.Performance_index; set => Set(Entity.Performance_index, value, v => Entity.Performance_index = v, nameof(Performance_index)); }
        public float Proportion_queued { get => Entity.Proportion_queued; set => Set(Entity.Proportion_queued, value, v => Entity.Proportion_queued = v, nameof(Proportion_queued)); }
        public float Queue_dist_maxback_mean { get => Entity.Queue_dist_maxback_mean; set => Set(Entity.Queue_dist_maxback_mean, value, v => Entity.Queue_dist_maxback_mean = v, nameof(Queue_dist_maxback_mean)); }
        public float Queue_maxback_mean { get => Entity.Queue_maxback_mean; set => Set(Entity.Queue_maxback_mean, value, v => Entity.Queue_maxback_mean = v, nameof(Queue_maxback_mean)); }
        public float Stop_rate { get => Entity.Stop_rate; set => Set(Entity.Stop_rate, value, v => Entity.Stop_rate = v, nameof(Stop_rate)); }
        public float Stops_total { get => Entity.Stops_total; set => Set(Entity.Stops_total, value, v => Entity.Stops_total = v, nameof(Stops_total)); }
        public float Travel_distance_average { get => Entity.Travel_distance_average; set => Set(Entity.Travel_distance_average, value, v => Entity.Travel_distance_average = v, nameof(Travel_distance_average)); }
        public float Travel_distance_total { get => Entity.Travel_distance_total; set => Set(Entity.Travel_distance_total, value, v => Entity.Travel_distance_total = v, nameof(Travel_distance_total)); }
        public float Travel_speed { get => Entity.Travel_speed; set => Set(Entity.Travel_speed, value, v => Entity.Travel_speed = v, nameof(Travel_speed)); }
        public float Travel_time_average { get => Entity.Travel_time_average; set => Set(Entity.Travel_time_average, value, v => Entity.Travel_time_average = v, nameof(Travel_time_average)); }
        public float Travel_time_total { get => Entity.Travel_time_total; set => Set(Entity.Travel_time_total, value, v => Entity.Travel_time_total = v, nameof(Travel_time_total)); }
        public int Output_site_pedestrian_id { get => Entity.Output_site_pedestrian_id; set => Set(Entity.Output_site_pedestrian_id, value, v => Entity.Output_site_pedestrian_id = v, nameof(Output_site_pedestrian_id)); }
        public int Level_of_service_worstmov { get => Entity.Level_of_service_worstmov; set => Set(Entity.Level_of_service_worstmov, value, v => Entity.Level_of_service_worstmov = v, nameof(Level_of_service_worstmov)); }
        public int Outputset_id { get => Entity.Outputset_id; set => Set(Entity.Outputset_id, value, v => Entity.Outputset_id = v, nameof(Outputset_id)); }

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
                    _Outputset.Entity.Output_site_pedestrians.Remove(Entity);
                    _Outputset.Output_site_pedestrians.Remove(this);
                }
                _Outputset = value;
                Entity.Outputset = value?.Entity;
                if (value != null)
                {
                    value.Output_site_pedestrians.Add(this);
                    if (!value.Entity.Output_site_pedestrians.Contains(Entity))
                        value.Entity.Output_site_pedestrians.Add(Entity);
                }
                SendPropertyChanged(nameof(Outputset));
            }
        }
    }
}
