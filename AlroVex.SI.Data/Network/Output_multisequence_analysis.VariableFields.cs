namespace AlroVex.SI.Data
{
    public partial class Output_multisequence_analysis
    {
        /// <summary>
        /// The value of the variable-run column (by its ID) for this sequence; any other ID gives
        /// the sequence's place.
        /// </summary>
        public object GetFieldByVariableIDUsingOutputSet(int variableId)
        {
            switch (variableId)
            {
                case 1: return Deg_satn;
                case 2: return Delay_control_average;
                case 3: return Queue_maxback_percentile;
                case 4: return Stop_rate;
                case 5: return Performance_index;
                case 6: return Travel_speed;
                case 7: return SpeedEfficiency;
                case 8: return Practical_spare_capacity;
                case 9: return Capacity_effective;
                case 11: return Operating_cost_total;
                case 12: return Fuel_consumption_total;
                case 13: return Carbon_dioxide_total;
                case 14: return Carbon_monoxide_total;
                case 15: return Hydrocarbons_total;
                case 16: return Nox_total;
                case 17: return Cycle_time;
                case 18: return Queue_dist_maxback_percentile;
                default: return Seq_position;
            }
        }
    }
}
