using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class Output_site_vehicle_annual
    {
        public int Output_site_vehicle_annual_id { get; set; }
        public float Carbon_dioxide_total { get; set; }
        public float Carbon_monoxide_total { get; set; }
        public float Delay_control_total { get; set; }
        public float Flow_HV { get; set; }
        public float Flow_HV_capconstr { get; set; }
        public float Flow_HV_pct { get; set; }
        public float Flow_HV_pct_capconstr { get; set; }
        public float Flow_LV { get; set; }
        public float Flow_LV_capconstr { get; set; }
        public float Flow_total { get; set; }
        public float Flow_total_capconstr { get; set; }
        public float Fuel_consumption_total { get; set; }
        public float Hydrocarbons_total { get; set; }
        public float Nox_total { get; set; }
        public float Operating_cost_total { get; set; }
        public int Outputset_id { get; set; }
        public float Stops_total { get; set; }
        public float Travel_distance_total { get; set; }
        public float Travel_time_total { get; set; }
        public virtual Outputset Outputset { get; set; }
    }
}
