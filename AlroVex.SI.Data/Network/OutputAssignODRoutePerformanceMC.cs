using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class OutputAssignODRoutePerformanceMC : EntityWrapper<AlroVex.SI.Entities.ProjectDB.OutputAssignODRoutePerformanceMC>
    {
        public OutputAssignODRoutePerformanceMC()
            : this(null)
        {
        }

        public OutputAssignODRoutePerformanceMC(AlroVex.SI.Entities.ProjectDB.OutputAssignODRoutePerformanceMC entity)
            : base(entity)
        {
        }

        public float Carbon_dioxide_average { get => Entity.Carbon_dioxide_average; set => Set(Entity.Carbon_dioxide_average, value, v => Entity.Carbon_dioxide_average = v, nameof(Carbon_dioxide_average)); }
        public float Carbon_monoxide_average { get => Entity.Carbon_monoxide_average; set => Set(Entity.Carbon_monoxide_average, value, v => Entity.Carbon_monoxide_average = v, nameof(Carbon_monoxide_average)); }
        public float Deg_satn { get => Entity.Deg_satn; set => Set(Entity.Deg_satn, value, v => Entity.Deg_satn = v, nameof(Deg_satn)); }
        public float Delay_control_average { get => Entity.Delay_control_average; set => Set(Entity.Delay_control_average, value, v => Entity.Delay_control_average = v, nameof(Delay_control_average)); }
        public float Delay_stopline_average { get => Entity.Delay_stopline_average; set => Set(Entity.Delay_stopline_average, value, v => Entity.Delay_stopline_average = v, nameof(Delay_stopline_average)); }
        public float Flow { get => Entity.Flow; set => Set(Entity.Flow, value, v => Entity.Flow = v, nameof(Flow)); }
        public float Flow_assigned { get => Entity.Flow_assigned; set => Set(Entity.Flow_assigned, value, v => Entity.Flow_assigned = v, nameof(Flow_assigned)); }
        public float Flow_fixed { get => Entity.Flow_fixed; set => Set(Entity.Flow_fixed, value, v => Entity.Flow_fixed = v, nameof(Flow_fixed)); }
        public float Fuel_consumption_average { get => Entity.Fuel_consumption_average; set => Set(Entity.Fuel_consumption_average, value, v => Entity.Fuel_consumption_average = v, nameof(Fuel_consumption_average)); }
        public float Hydrocarbons_average { get => Entity.Hydrocarbons_average; set => Set(Entity.Hydrocarbons_average, value, v => Entity.Hydrocarbons_average = v, nameof(Hydrocarbons_average)); }
        public float Nox_average { get => Entity.Nox_average; set => Set(Entity.Nox_average, value, v => Entity.Nox_average = v, nameof(Nox_average)); }
        public float Operating_cost_average { get => Entity.Operating_cost_average; set => Set(Entity.Operating_cost_average, value, v => Entity.Operating_cost_average = v, nameof(Operating_cost_average)); }
        public float Travel_distance_average { get => Entity.Travel_distance_average; set => Set(Entity.Travel_distance_average, value, v => Entity.Travel_distance_average = v, nameof(Travel_distance_average)); }
        public float Travel_speed { get => Entity.Travel_speed; set => Set(Entity.Travel_speed, value, v => Entity.Travel_speed = v, nameof(Travel_speed)); }
        public float Travel_time_average { get => Entity.Travel_time_average; set => Set(Entity.Travel_time_average, value, v => Entity.Travel_time_average = v, nameof(Travel_time_average)); }
        public int OutputAssignODRoutePerformanceMC_id { get => Entity.OutputAssignODRoutePerformanceMC_id; set => Set(Entity.OutputAssignODRoutePerformanceMC_id, value, v => Entity.OutputAssignODRoutePerformanceMC_id = v, nameof(OutputAssignODRoutePerformanceMC_id)); }
        public int OutputAssignODRoutePerformance_id { get => Entity.OutputAssignODRoutePerformance_id; set => Set(Entity.OutputAssignODRoutePerformance_id, value, v => Entity.OutputAssignODRoutePerformance_id = v, nameof(OutputAssignODRoutePerformance_id)); }
        public int MC_class { get => Entity.MC_class; set => Set(Entity.MC_class, value, v => Entity.MC_class = v, nameof(MC_class)); }

        internal OutputAssignODRoutePerformance _OutputAssignODRoutePerformance;

        public OutputAssignODRoutePerformance OutputAssignODRoutePerformance
        {
            get => _OutputAssignODRoutePerformance;
            set
            {
                if (_OutputAssignODRoutePerformance == value)
                    return;
                SendPropertyChanging();
                if (_OutputAssignODRoutePerformance != null)
                {
                    _OutputAssignODRoutePerformance.Entity.OutputAssignODRoutePerformanceMCs.Remove(Entity);
                    _OutputAssignODRoutePerformance.OutputAssignODRoutePerformanceMCs.Remove(this);
                }
                _OutputAssignODRoutePerformance = value;
                Entity.OutputAssignODRoutePerformance = value?.Entity;
                if (value != null)
                {
                    value.OutputAssignODRoutePerformanceMCs.Add(this);
                    if (!value.Entity.OutputAssignODRoutePerformanceMCs.Contains(Entity))
                        value.Entity.OutputAssignODRoutePerformanceMCs.Add(Entity);
                }
                SendPropertyChanged(nameof(OutputAssignODRoutePerformance));
            }
        }
    }
}
