using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class Output_site_person : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Output_site_person>
    {
        public Output_site_person()
            : this(null)
        {
        }

        public Output_site_person(AlroVex.SI.Entities.ProjectDB.Output_site_person entity)
            : base(entity)
        {
        }

        public float Arrival_flow_total { get => Entity.Arrival_flow_total; set => Set(Entity.Arrival_flow_total, value, v => Entity.Arrival_flow_total = v, nameof(Arrival_flow_total)); }
        public float Delay_control_average { get => Entity.Delay_control_average; set => Set(Entity.Delay_control_average, value, v => Entity.Delay_control_average = v, nameof(Delay_control_average)); }
        public float Delay_control_average_worstmov { get => Entity.Delay_control_average_worstmov; set => Set(Entity.Delay_control_average_worstmov, value, v => Entity.Delay_control_average_worstmov = v, nameof(Delay_control_average_worstmov)); }
        public float Delay_control_total { get => Entity.Delay_control_total; set => Set(Entity.Delay_control_total, value, v => Entity.Delay_control_total = v, nameof(Delay_control_total)); }
        public float Demand_flow_total { get => Entity.Demand_flow_total; set => Set(Entity.Demand_flow_total, value, v => Entity.Demand_flow_total = v, nameof(Demand_flow_total)); }
        public float Operating_cost_rate { get => Entity.Operating_cost_rate; set => Set(Entity.Operating_cost_rate, value, v => Entity.Operating_cost_rate = v, nameof(Operating_cost_rate)); }
        public float Operating_cost_total { get => Entity.Operating_cost_total; set => Set(Entity.Operating_cost_total, value, v => Entity.Operating_cost_total = v, nameof(Operating_cost_total)); }
        public float Performance_index { get => Entity.Performance_index; set => Set(Entity.Performance_index, value, v => Entity.Performance_index = v, nameof(Performance_index)); }
        public float Proportion_queued { get => Entity.Proportion_queued; set => Set(Entity.Proportion_queued, value, v => Entity.Proportion_queued = v, nameof(Proportion_queued)); }
        public float Stop_rate { get => Entity.Stop_rate; set => Set(Entity.Stop_rate, value, v => Entity.Stop_rate = v, nameof(Stop_rate)); }
        public float Stops_total { get => Entity.Stops_total; set => Set(Entity.Stops_total, value, v => Entity.Stops_total = v, nameof(Stops_total)); }
        public float Travel_distance_total { get => Entity.Travel_distance_total; set => Set(Entity.Travel_distance_total, value, v => Entity.Travel_distance_total = v, nameof(Travel_distance_total)); }
        public float Travel_speed { get => Entity.Travel_speed; set => Set(Entity.Travel_speed, value, v => Entity.Travel_speed = v, nameof(Travel_speed)); }
        public float Travel_time_total { get => Entity.Travel_time_total; set => Set(Entity.Travel_time_total, value, v => Entity.Travel_time_total = v, nameof(Travel_time_total)); }
        public int Output_site_person_id { get => Entity.Output_site_person_id; set => Set(Entity.Output_site_person_id, value, v => Entity.Output_site_person_id = v, nameof(Output_site_person_id)); }
        public float Carbon_dioxide_total { get => Entity.Carbon_dioxide_total; set => Set(Entity.Carbon_dioxide_total, value, v => Entity.Carbon_dioxide_total = v, nameof(Carbon_dioxide_total)); }
        public float Carbon_monoxide_total { get => Entity.Carbon_monoxide_total; set => Set(Entity.Carbon_monoxide_total, value, v => Entity.Carbon_monoxide_total = v, nameof(Carbon_monoxide_total)); }
        public float Fuel_consumption_total { get => Entity.Fuel_consumption_total; set => Set(Entity.Fuel_consumption_total, value, v => Entity.Fuel_consumption_total = v, nameof(Fuel_consumption_total)); }
        public float Hydrocarbons_total { get => Entity.Hydrocarbons_total; set => Set(Entity.Hydrocarbons_total, value, v => Entity.Hydrocarbons_total = v, nameof(Hydrocarbons_total)); }
        public float Nox_total { get => Entity.Nox_total; set => Set(Entity.Nox_total, value, v => Entity.Nox_total = v, nameof(Nox_total)); }
        public int Outputset_id { get => Entity.Outputset_id; set => Set(Entity.Outputset_id, value, v => Entity.Outputset_id = v, nameof(Outputset_id)); }
        public float Travel_distance_average { get => Entity.Travel_distance_average; set => Set(Entity.Travel_distance_average, value, v => Entity.Travel_distance_average = v, nameof(Travel_distance_average)); }
        public float Travel_time_average { get => Entity.Travel_time_average; set => Set(Entity.Travel_time_average, value, v => Entity.Travel_time_average = v, nameof(Travel_time_average)); }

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
                    _Outputset.Entity.Output_site_persons.Remove(Entity);
                    _Outputset.Output_site_persons.Remove(this);
                }
                _Outputset = value;
                Entity.Outputset = value?.Entity;
                if (value != null)
                {
                    value.Output_site_persons.Add(this);
                    if (!value.Entity.Output_site_persons.Contains(Entity))
                        value.Entity.Output_site_persons.Add(Entity);
                }
                SendPropertyChanged(nameof(Outputset));
            }
        }
    }
}
