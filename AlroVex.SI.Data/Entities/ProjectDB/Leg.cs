using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Leg.
    /// </summary>
    public partial class Leg
    {
        public int Leg_id { get; set; }
        public int Approach_control { get; set; }
        public float Approach_distance { get; set; }
        public float Area_type_factor { get; set; }
        public float Driver_population_adjustment { get; set; }
        public float Exit_distance { get; set; }
        public bool Exit_distance_user { get; set; }
        public float Extra_bunching { get; set; }
        public float Extra_bunching_nw { get; set; }
        public bool Extra_bunching_nw_user { get; set; }
        public bool Extra_bunching_user { get; set; }
        public bool Is_departure_headway_awsc_applied { get; set; }
        public bool Is_uturn_before_intersection { get; set; }
        public bool Is_uturn_before_intersection_excluded_from_signal_analysis { get; set; }
        public string Name { get; set; }
        public int Orientation { get; set; }
        public int Site_id { get; set; }
        public int LegGeometry { get; set; }
        public double LayoutAngle { get; set; }
        public bool Exit_start_point_user { get; set; }
        public bool Exit_end_point_user { get; set; }
        public int? Approach_start_point_id { get; set; }
        public int? Approach_end_point_id { get; set; }
        public int? Exit_start_point_id { get; set; }
        public int? Exit_end_point_id { get; set; }
        public int PedMainCrossingVolumeOption { get; set; }
        public virtual MapCoordinate Approach_start_point { get; set; }
        public virtual MapCoordinate Approach_end_point { get; set; }
        public virtual MapCoordinate Exit_start_point { get; set; }
        public virtual MapCoordinate Exit_end_point { get; set; }
        public virtual Site Site { get; set; }
        public virtual ICollection<Leg_item> Leg_items { get; set; } = new HashSet<Leg_item>();
        public virtual ICollection<Leg_roundabout> Leg_roundabouts { get; set; } = new HashSet<Leg_roundabout>();
        public virtual ICollection<NetworkLeg> NetworkLegs { get; set; } = new HashSet<NetworkLeg>();
    }
}
