using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class OutputAssignODPerformance : EntityWrapper<AlroVex.SI.Entities.ProjectDB.OutputAssignODPerformance>
    {
        public OutputAssignODPerformance()
            : this(null)
        {
        }

        public OutputAssignODPerformance(AlroVex.SI.Entities.ProjectDB.OutputAssignODPerformance entity)
            : base(entity)
        {
        }

        public float Carbon_dioxide_average { get => Entity.Carbon_dioxide_average; set => Set(Entity.Carbon_dioxide_average, value, v => Entity.Carbon_dioxide_average = v, nameof(Carbon_dioxide_average)); }
        public float Carbon_monoxide_average { get => Entity.Carbon_monoxide_average; set => Set(Entity.Carbon_monoxide_average, value, v => Entity.Carbon_monoxide_average = v, nameof(Carbon_monoxide_average)); }
        public float Deg_satn { get => Entity.Deg_satn; set => Set(Entity.Deg_satn, value, v => Entity.Deg_satn = v, nameof(Deg_satn)); }
        public float Delay_control_average { get => Entity.Delay_control_average; set => Set(Entity.Delay_control_average, value, v => Entity.Delay_control_average = v, nameof(Delay_control_average)); }
        public float Delay_stopline_average { get => Entity.Delay_stopline_average; set => Set(Entity.Delay_stopline_average, value, v => Entity.Delay_stopline_average = v, nameof(Delay_stopline_average)); }
        public float Duality_gap { get => Entity.Duality_gap; set => Set(Entity.Duality_gap, value, v => Entity.Duality_gap = v, nameof(Duality_gap)); }
        public float Flow_total { get => Entity.Flow_total; set => Set(Entity.Flow_total, value, v => Entity.Flow_total = v, nameof(Flow_total)); }
        public float Flow_total_assigned { get => Entity.Flow_total_assigned; set => Set(Entity.Flow_total_assigned, value, v => Entity.Flow_total_assigned = v, nameof(Flow_total_assigned)); }
        public float Flow_total_fixed { get => Entity.Flow_total_fixed; set => Set(Entity.Flow_total_fixed, value, v => Entity.Flow_total_fixed = v, nameof(Flow_total_fixed)); }
        public float Fuel_consumption_average { get => Entity.Fuel_consumption_average; set => Set(Entity.Fuel_consumption_average, value, v => Entity.Fuel_consumption_average = v, nameof(Fuel_consumption_average)); }
        public float Hydrocarbons_average { get => Entity.Hydrocarbons_average; set => Set(Entity.Hydrocarbons_average, value, v => Entity.Hydrocarbons_average = v, nameof(Hydrocarbons_average)); }
        public float Nox_average { get => Entity.Nox_average; set => Set(Entity.Nox_average, value, v => Entity.Nox_average = v, nameof(Nox_average)); }
        public int Number_routes { get => Entity.Number_routes; set => Set(Entity.Number_routes, value, v => Entity.Number_routes = v, nameof(Number_routes)); }
        public float Operating_cost_average { get => Entity.Operating_cost_average; set => Set(Entity.Operating_cost_average, value, v => Entity.Operating_cost_average = v, nameof(Operating_cost_average)); }
        public float Travel_distance_average { get => Entity.Travel_distance_average; set => Set(Entity.Travel_distance_average, value, v => Entity.Travel_distance_average = v, nameof(Travel_distance_average)); }
        public float Travel_speed { get => Entity.Travel_speed; set => Set(Entity.Travel_speed, value, v => Entity.Travel_speed = v, nameof(Travel_speed)); }
        public float Travel_time_average { get => Entity.Travel_time_average; set => Set(Entity.Travel_time_average, value, v => Entity.Travel_time_average = v, nameof(Travel_time_average)); }
        public int OutputAssignODPerformance_id { get => Entity.OutputAssignODPerformance_id; set => Set(Entity.OutputAssignODPerformance_id, value, v => Entity.OutputAssignODPerformance_id = v, nameof(OutputAssignODPerformance_id)); }
        public int OutputAssignOD_id { get => Entity.OutputAssignOD_id; set => Set(Entity.OutputAssignOD_id, value, v => Entity.OutputAssignOD_id = v, nameof(OutputAssignOD_id)); }

        internal OutputAssignOD _OutputAssignOD;

        public OutputAssignOD OutputAssignOD
        {
            get => _OutputAssignOD;
            set
            {
                if (_OutputAssignOD == value)
                    return;
                SendPropertyChanging();
                if (_OutputAssignOD != null)
                {
                    _OutputAssignOD.Entity.OutputAssignODPerformances.Remove(Entity);
                    _OutputAssignOD.OutputAssignODPerformances.Remove(this);
                }
                _OutputAssignOD = value;
                Entity.OutputAssignOD = value?.Entity;
                if (value != null)
                {
                    value.OutputAssignODPerformances.Add(this);
                    if (!value.Entity.OutputAssignODPerformances.Contains(Entity))
                        value.Entity.OutputAssignODPerformances.Add(Entity);
                }
                SendPropertyChanged(nameof(OutputAssignOD));
            }
        }

        private HashSet<OutputAssignODPerformanceMC> _OutputAssignODPerformanceMCs;

        public HashSet<OutputAssignODPerformanceMC> OutputAssignODPerformanceMCs
        {
            get
            {
                if (_OutputAssignODPerformanceMCs == null)
                {
                    _OutputAssignODPerformanceMCs = new HashSet<OutputAssignODPerformanceMC>();
                    foreach (AlroVex.SI.Entities.ProjectDB.OutputAssignODPerformanceMC childEntity in Entity.OutputAssignODPerformanceMCs.ToList())
                        _OutputAssignODPerformanceMCs.Add(new OutputAssignODPerformanceMC(childEntity) { _OutputAssignODPerformance = this });
                }
                return _OutputAssignODPerformanceMCs;
            }
        }
    }
}
