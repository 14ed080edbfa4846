namespace AlroVex.SI.Data
{
    public partial class OutputAssignODRoutePerformanceMC
    {
        public int MCClass
        {
            get { return MC_class; }
        }

        public object GetFieldByAssignODPerformanceIDUsingOutputSet(int performanceId)
        {
            return OutputAssignPerformance.Field(performanceId, Flow, Flow_assigned, Flow_fixed, Deg_satn, Travel_speed,
                Travel_distance_average, Travel_time_average, Delay_control_average, Delay_stopline_average, Operating_cost_average,
                Fuel_consumption_average, Carbon_dioxide_average, Hydrocarbons_average, Carbon_monoxide_average, Nox_average);
        }
    }
}
