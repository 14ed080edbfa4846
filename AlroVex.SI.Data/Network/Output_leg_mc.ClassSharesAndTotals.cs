using System.Linq;

namespace AlroVex.SI.Data
{
    public partial class Output_leg_mc
    {
        /// <summary>
        /// The share (%) of the leg's approach flow that this class makes.
        /// </summary>
        public float Flow_percent
        {
            get { return Percent(Flow, Output_leg?.Flow_total ?? 0); }
        }

        public float Flow_capconstr_percent
        {
            get { return Percent(Flow_capconstr, Output_leg?.Flow_total_capconstr ?? 0); }
        }

        public float Exiting_flow_percent
        {
            get { return Percent(Exiting_flow, Output_leg?.Exiting_flow ?? 0); }
        }

        public float Exiting_flow_capconstr_percent
        {
            get { return Percent(Exiting_flow_capconstr, Output_leg?.Exiting_flow_capconstr ?? 0); }
        }

        private static float Percent(float part, float total)
        {
            return total == 0 ? 0 : 100f * part / total;
        }

        public Movement_class MovementClass
        {
            get { return Output_leg?.Outputset?.Site?.Movement_classes.FirstOrDefault(m => m.MC_class == MC_class); }
        }

        public bool Is_LOS_highlighted
        {
            get { return Outputset.IsWorseThanTarget(Output_leg?.Outputset, Level_of_service); }
        }

        public string LOS
        {
            get { return OutputColours.LevelOfServiceText(Level_of_service); }
        }

        public float SpeedEfficiencyRatioSiteOrNetwork
        {
            get { return SpeedEfficiency; }
        }

        public float SpeedEfficiencyRatioRoute(params object[] values)
        {
            return SpeedEfficiency;
        }

        /// <summary>
        /// The class's totals on the leg: the sums of its rows of the movements entering by the leg
        /// (the averages weighted by their flows).
        /// </summary>
        public float StopsTotal => MovementsTotal(c => c.Stops_total);
        public float OperatingCostTotal => MovementsTotal(c => c.Operating_cost_total);
        public float FuelConsumptionTotal => MovementsTotal(c => c.Fuel_consumption_total);
        public float CarbonDioxideTotal => MovementsTotal(c => c.Carbon_dioxide_total);
        public float CarbonMonoxideTotal => MovementsTotal(c => c.Carbon_monoxide_total);
        public float HydrocarbonsTotal => MovementsTotal(c => c.Hydrocarbons_total);
        public float NoxTotal => MovementsTotal(c => c.Nox_total);
        public float TravelDistanceTotal => MovementsTotal(c => c.Travel_distance_total);
        public float TravelTimeTotal => MovementsTotal(c => c.Travel_time_total);
        public float TravelDistanceAverage => Flow == 0 ? 0 : MovementsTotal(c => c.Travel_distance_average * c.Flow) / Flow;
        public float TravelTimeAverage => Flow == 0 ? 0 : MovementsTotal(c => c.Travel_time_average * c.Flow) / Flow;

        private float MovementsTotal(System.Func<Output_movement_vehicle_od_mc, float> value)
        {
            return Output_leg == null ? 0 : Output_leg.Output_movement_vehicle_ods_exists.SelectMany(m => m.Output_movement_vehicle_od_mcs).Where(c => c.MC_class == MC_class).Sum(value);
        }
    }
}
