using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class Output_multisequence_analysis : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Output_multisequence_analysis>
    {
        public Output_multisequence_analysis()
            : this(null)
        {
        }

        public Output_multisequence_analysis(AlroVex.SI.Entities.ProjectDB.Output_multisequence_analysis entity)
            : base(entity)
        {
        }

        public float Capacity_effective { get => Entity.Capacity_effective; set => Set(Entity.Capacity_effective, value, v => Entity.Capacity_effective = v, nameof(Capacity_effective)); }
        public float Carbon_dioxide_total { get => Entity.Carbon_dioxide_total; set => Set(Entity.Carbon_dioxide_total, value, v => Entity.Carbon_dioxide_total = v, nameof(Carbon_dioxide_total)); }
        public float Carbon_monoxide_total { get => Entity.Carbon_monoxide_total; set => Set(Entity.Carbon_monoxide_total, value, v => Entity.Carbon_monoxide_total = v, nameof(Carbon_monoxide_total)); }
        public float Cycle_time { get => Entity.Cycle_time; set => Set(Entity.Cycle_time, value, v => Entity.Cycle_time = v, nameof(Cycle_time)); }
        public float Deg_satn { get => Entity.Deg_satn; set => Set(Entity.Deg_satn, value, v => Entity.Deg_satn = v, nameof(Deg_satn)); }
        public float Delay_control_average { get => Entity.Delay_control_average; set => Set(Entity.Delay_control_average, value, v => Entity.Delay_control_average = v, nameof(Delay_control_average)); }
        public float Fuel_consumption_total { get => Entity.Fuel_consumption_total; set => Set(Entity.Fuel_consumption_total, value, v => Entity.Fuel_consumption_total = v, nameof(Fuel_consumption_total)); }
        public float Hydrocarbons_total { get => Entity.Hydrocarbons_total; set => Set(Entity.Hydrocarbons_total, value, v => Entity.Hydrocarbons_total = v, nameof(Hydrocarbons_total)); }
        public float Nox_total { get => Entity.Nox_total; set => Set(Entity.Nox_total, value, v => Entity.Nox_total = v, nameof(Nox_total)); }
        public float Operating_cost_total { get => Entity.Operating_cost_total; set => Set(Entity.Operating_cost_total, value, v => Entity.Operating_cost_total = v, nameof(Operating_cost_total)); }
        public float Performance_index { get => Entity.Performance_index; set => Set(Entity.Performance_index, value, v => Entity.Performance_index = v, nameof(Performance_index)); }
        public float Practical_spare_capacity { get => Entity.Practical_spare_capacity; set => Set(Entity.Practical_spare_capacity, value, v => Entity.Practical_spare_capacity = v, nameof(Practical_spare_capacity)); }
        public float Queue_dist_maxback_percentile { get => Entity.Queue_dist_maxback_percentile; set => Set(Entity.Queue_dist_maxback_percentile, value, v => Entity.Queue_dist_maxback_percentile = v, nameof(Queue_dist_maxback_percentile)); }
        public float Queue_maxback_percentile { get => Entity.Queue_maxback_percentile; set => Set(Entity.Queue_maxback_percentile, value, v => Entity.Queue_maxback_percentile = v, nameof(Queue_maxback_percentile)); }
        public int Seq_position { get => Entity.Seq_position; set => Set(Entity.Seq_position, value, v => Entity.Seq_position = v, nameof(Seq_position)); }
        public float SpeedEfficiency { get => Entity.SpeedEfficiency; set => Set(Entity.SpeedEfficiency, value, v => Entity.SpeedEfficiency = v, nameof(SpeedEfficiency)); }
        public float Stop_rate { get => Entity.Stop_rate; set => Set(Entity.Stop_rate, value, v => Entity.Stop_rate = v, nameof(Stop_rate)); }
        public float Travel_speed { get => Entity.Travel_speed; set => Set(Entity.Travel_speed, value, v => Entity.Travel_speed = v, nameof(Travel_speed)); }
        public int Output_multisequence_analysis_id { get => Entity.Output_multisequence_analysis_id; set => Set(Entity.Output_multisequence_analysis_id, value, v => Entity.Output_multisequence_analysis_id = v, nameof(Output_multisequence_analysis_id)); }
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
                    _Outputset.Entity.Output_multisequence_analyses.Remove(Entity);
                    _Outputset.Output_multisequence_analyses.Remove(this);
                }
                _Outputset = value;
                Entity.Outputset = value?.Entity;
                if (value != null)
                {
                    value.Output_multisequence_analyses.Add(this);
                    if (!value.Entity.Output_multisequence_analyses.Contains(Entity))
                        value.Entity.Output_multisequence_analyses.Add(Entity);
                }
                SendPropertyChanged(nameof(Outputset));
            }
        }
    }
}
