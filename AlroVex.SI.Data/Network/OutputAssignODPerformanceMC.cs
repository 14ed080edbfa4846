using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class OutputAssignODPerformanceMC : EntityWrapper<AlroVex.SI.Entities.ProjectDB.OutputAssignODPerformanceMC>
    {
        public OutputAssignODPerformanceMC()
            : this(null)
        {
        }

        public OutputAssignODPerformanceMC(AlroVex.SI.Entities.ProjectDB.OutputAssignODPerformanceMC entity)
            : base(entity)
        {
        }

        public float Carbon_dioxide_average { get => Entity.Carbon_dioxide_average; set => Set(Entity.Carbon_dioxide_average, value, v => Entity.Carbon_dioxide_average = v, nameof(Carbon_dioxide_average)); }
        public float Carbon_monoxide_average { get => Entity.Carbon_monoxide_average; set => Set(Entity.Carbon_monoxide_average, value, v => Entity.Carbon_monoxide_average = v, nameof(Carbon_monoxide_average)); }
        public float Deg_satn { get => Entity.Deg_satn; set => Set(Entity.Deg_satn, value, v => Entity.Deg_satn = v, nameof(Deg_satn)); }
        public float Delay_control_average { get => Entity.Delay_control_average; set => Set(Entity.Delay_control_average, value, v => Entity.Delay_control_average = v, nameof(Delay_control_average)); }
        public float Delay_stopline_average { get => Entity.Delay_stopline_average; set => Set(Entity.Delay_stopline_average, value, v => Entity.Delay_stopline_average = v, nameof(Delay_stopline_average)); }
        public float Duality_gap { get => Entity.Duality_gap; set => Set(Entity.Duality_gap, value, v => Entity.Duality_gap = v, nameof(Duality_gap)); }
        public float Flow { get => Entity.Flow; set => Set(Entity.Flow, value, v => Entity.Flow = v, nameof(Flow)); }
        public float Flow_assigned { get => Entity.Flow_assigned; set => Set(Entity.Flow_assigned, value, v => Entity.Flow_assigned = v, nameof(Flow_assigned)); }
        public float Flow_fixed { get => Entity.Flow_fixed; set => Set(Entity.Flow_fixed, value, v => Entity.Flow_fixed = v, nameof(Flow_fixed)); }
        public float Fuel_consumption_average { get => Entity.Fuel_consumption_average; set => Set(Entity.Fuel_consumption_average, value, v => Entity.Fuel_consumption_average = v, nameof(Fuel_consumption_average)); }
        public float Hydrocarbons_average { get => Entity.Hydrocarbons_average; set => Set(Entity.Hydrocarbons_average, value, v => Entity.Hydrocarbons_average = v, nameof(Hydrocarbons_average)); }
        public float Nox_average { get => Entity.Nox_average; set => Set(Entity.Nox_average, value, v => Entity.Nox_average = v, nameof(Nox_average)); }
        public int Number_routes { get => Entity.Number_routes; set => Set(Entity.Number_routes, value, v => Entity.Number_routes = v, nameof(Number_routes)); }
        public float Operating_cost_average { get => Entity.Operating_cost_average; set => Set(Entity.Operating_cost_average, value, v => Entity.Operating_cost_average = v, nameof(Operating_cost_average)); }
        public float Travel_distance_average { get => Entity.Travel_distance_average; set => Set(Entity.Travel_distance_average, value, v => Entity.Travel_distance_average = v, nameof(Travel_distance_average)); }
        public float Travel_speed { get => Entity.Travel_speed; set => Set(Entity.Travel_speed, value, v => Entity.Travel_speed = v, nameof(Travel_speed)); }
        public float Travel_time_average { get => Entity.Travel_time_average; set => Set(Entity.Travel_time_average, value, v => Entity.Travel_time_average = v, nameof(Travel_time_average)); }
        public int OutputAssignODPerformanceMC_id { get => Entity.OutputAssignODPerformanceMC_id; set => Set(Entity.OutputAssignODPerformanceMC_id, value, v => Entity.OutputAssignODPerformanceMC_id = v, nameof(OutputAssignODPerformanceMC_id)); }
        public int OutputAssignODPerformance_id { get => Entity.OutputAssignODPerformance_id; set => Set(Entity.OutputAssignODPerformance_id, value, v => Entity.OutputAssignODPerformance_id = v, nameof(OutputAssignODPerformance_id)); }
        public int MC_class { get => Entity.MC_class; set => Set(Entity.MC_class, value, v => Entity.MC_class = v, nameof(MC_class)); }

        internal OutputAssignODPerformance _OutputAssignODPerformance;

        public OutputAssignODPerformance OutputAssignODPerformance
        {
            get => _OutputAssignODPerformance;
            set
            {
                if (_OutputAssignODPerformance == value)
                    return;
                SendPropertyChanging();
                if (_OutputAssignODPerformance != null)
                {
                    _OutputAssignODPerformance.Entity.OutputAssignODPerformanceMCs.Remove(Entity);
                    _OutputAssignODPerformance.OutputAssignODPerformanceMCs.Remove(this);
                }
                _OutputAssignODPerformance = value;
                Entity.OutputAssignODPerformance = value?.Entity;
                if (value != null)
                {
                    value.OutputAssignODPerformanceMCs.Add(this);
                    if (!value.Entity.OutputAssignODPerformanceMCs.Contains(Entity))
                        value.Entity.OutputAssignODPerformanceMCs.Add(Entity);
                }
                SendPropertyChanged(nameof(OutputAssignODPerformance));
            }
        }
    }
}
