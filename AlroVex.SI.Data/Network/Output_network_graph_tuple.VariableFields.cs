namespace AlroVex.SI.Data
{
    public partial class Output_network_graph_tuple
    {
        /// <summary>
        /// The value of the variable-run column (by its ID) for this run of the network; any other
        /// ID gives the run's variable (X) value.
        /// </summary>
        public object GetFieldByVariableIDForNetwork(int variableId)
        {
            switch (variableId)
            {
                case 10: return Demand_flow_total;
                case 11: return Operating_cost_total;
                case 12: return Fuel_consumption_total;
                case 13: return Carbon_dioxide_total;
                case 14: return Carbon_monoxide_total;
                case 15: return Hydrocarbons_total;
                case 16: return Nox_total;
                case 19: return Arrival_flow_total;
                case 22: return Delay_control_total_veh;
                case 23: return Total_stops_veh;
                case 24: return Travel_dist_total_veh;
                case 25: return Travel_time_total_veh;
                default: return X_value;
            }
        }
    }
}
