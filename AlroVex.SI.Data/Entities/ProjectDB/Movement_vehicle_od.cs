using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Movement_vehicle_od.
    /// </summary>
    public partial class Movement_vehicle_od
    {
        public int Movement_vehicle_od_id { get; set; }
        public float Critical_gap { get; set; }
        public int Destination { get; set; }
        public string Display_ltr_id { get; set; }
        public string Display_od_id { get; set; }
        public float End_departures { get; set; }
        public bool Exists { get; set; }
        public float Exit_flow_effect { get; set; }
        public float Followup_headway { get; set; }
        public bool Is_TWSC_adj_applied { get; set; }
        public bool Is_gap_acceptance_usergiven { get; set; }
        public float Minimum_departures { get; set; }
        public float Opposing_ped_effect_critical_gap { get; set; }
        public float Opposing_ped_effect_followup_headway { get; set; }
        public int Opposing_ped_effect_option { get; set; }
        public int Opposing_ped_effect_option_signals { get; set; }
        public int Opposing_ped_effect_start_loss { get; set; }
        public int Origin { get; set; }
        public float Percent_opposed_by_nearest { get; set; }
        public int Site_id { get; set; }
        public int Staged_crossing_type { get; set; }
        public double Total_volume { get; set; }
        public int Turndesignation { get; set; }
        public float Zebra_ped_critical_gap { get; set; }
        public float Zebra_ped_followup_headway { get; set; }
        public int Zebra_ped_gap_acceptance_option { get; set; }
        public float Zebra_ped_minimum_departures { get; set; }
        public float Approach_speed { get; set; }
        public float Exit_speed { get; set; }
        public float Negotiation_speed { get; set; }
        public bool Negotiation_speed_user { get; set; }
        public float Negotiation_distance { get; set; }
        public bool Negotiation_distance_user { get; set; }
        public int Negotiation_radius_option { get; set; }
        public float Negotiation_radius { get; set; }
        public float Exit_distance { get; set; }
        public bool Exit_distance_user { get; set; }
        public int Coordination_type { get; set; }
        public int Arrival_type { get; set; }
        public float Arrival_percentage { get; set; }
        public int Stopline_travel_time { get; set; }
        public bool Stopline_travel_time_user { get; set; }
        public bool Turn_on_red { get; set; }
        public bool Is_high_priority { get; set; }
        public int Start_loss { get; set; }
        public int End_gain { get; set; }
        public int Minimum_green_time { get; set; }
        public bool Minimum_green_time_user { get; set; }
        public int Maximum_green_time { get; set; }
        public bool Maximum_green_time_user { get; set; }
        public int Phase_actuation_option { get; set; }
        public float Phase_actuation_percent { get; set; }
        public virtual Site Site { get; set; }
        public virtual ICollection<Movement_vehicle_od_mc> Movement_vehicle_od_mcs { get; set; } = new HashSet<Movement_vehicle_od_mc>();
        public virtual ICollection<Opposingmovement_ped> Opposingmovement_peds { get; set; } = new HashSet<Opposingmovement_ped>();
        public virtual ICollection<Opposingmovement_vehicle> Opposingmovement_vehicles { get; set; } = new HashSet<Opposingmovement_vehicle>();
    }
}
