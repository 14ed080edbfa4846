using System.ComponentModel;
using System.Runtime.Serialization;

namespace AlroVex.SI.Convert.SIP.DataV9
{
    /// <summary>
    /// Class representing turning movement vehicle origin-destination (OD) data with multiple control types, adapted for data port conversion.
    /// </summary>
    public partial class Output_movement_vehicle_od_mc : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary> Practical spare capacity (%). This is a saturation measure determined from the average flow rate per approach lane under saturated conditions, rather than a more agure measure based on the capacity of the intersection movment.</summary>
        [DataMember] public float Practical_spare_capacity { get => Entity.Practical_spare_capacity; set { if (Entity.Practical_spare_capacity != value) { SendPropertyChanging(); Entity.Practical_spare_capacity = value; SendPropertyChanged("Practical_spare_capacity"); } } }

        /// <summary> Practical degree of saturation (v/c) ratio. </summary>
        [DataMember] public float Practical_degree_of_saturation { get => Entity.Practical_degree_of_saturation; set { if (Entity.Practical_degree_of_saturation != value) { SendPropertyChanging(); Entity.Practical_degree_of_saturation = value; SendPropertyChanged("Practical_degree_of_saturation"); } } }

        /// <summary> Average delay (seconds per vehilce)  </summary>
        [DataMember] public float Delay_control_average { get => Entity.Delay_control_average; set { if (Entity.Delay_control_average != value) { SendPropertyChanging(); Entity.Delay_control_average = value; SendPropertyChanged("Delay_control_average"); } } }

        /// <summary>
        /// Only a value that differs from the stored one raises PropertyChanging, is written to
        /// Entity, then raises PropertyChanged with this property's name; setting an equal value
        /// raises nothing. Comparison uses float !=, so a NaN always counts as a change and fires
        /// both notifications again.
        /// </summary>
        [DataMember] public float Delay_control_total_veh { get => Entity.Delay_control_total_veh; set { if (Entity.Delay_control_total_veh != value) { SendPropertyChanging(); Entity.Delay_control_total_veh = value; SendPropertyChanged("Delay_control_total_veh"); } } }

        /// <summary>
        /// Same change check and notification order as the per-vehicle total; this value is stored
        /// in its own Entity field and is never derived here from the vehicle total or from the
        /// average.
        /// </summary>
        [DataMember] public float Delay_control_total_persons { get => Entity.Delay_control_total_persons; set { if (Entity.Delay_control_total_persons != value) { SendPropertyChanging(); Entity.Delay_control_total_persons = value; SendPropertyChanged("Delay_control_total_persons"); } } }

        /// <summary> Average delay per vehicle travelling between the bay entry and the stop line. This does not include control delay.  </summary>
        [DataMember] public float Delay_stopline_average { get => Entity.Delay_stopline_average; set { if (Entity.Delay_stopline_average != value) { SendPropertyChanging(); Entity.Delay_stopline_average = value; SendPropertyChanged("Delay_stopline_average"); } } }

        /// <summary>
        /// Read from and written to Entity.Delay_geometric with no range check, so negative or very
        /// large values pass through unchanged to the stored record.
        /// </summary>
        [DataMember] public float Delay_geometric { get => Entity.Delay_geometric; set { if (Entity.Delay_geometric != value) { SendPropertyChanging(); Entity.Delay_geometric = value; SendPropertyChanged("Delay_geometric"); } } }

        /// <summary> Level of service (LOS) </summary>
        [DataMember] public int Level_of_service { get => Entity.Level_of_service; set { if (Entity.Level_of_service != value) { SendPropertyChanging(); Entity.Level_of_service = value; SendPropertyChanged("Level_of_service"); } } }

        /// <summary>
        /// Cycle-average mean queue; the percentile counterpart below is stored separately, so
        /// updating one never updates the other.
        /// </summary>
        [DataMember] public float Queue_cycav_mean { get => Entity.Queue_cycav_mean; set { if (Entity.Queue_cycav_mean != value) { SendPropertyChanging(); Entity.Queue_cycav_mean = value; SendPropertyChanged("Queue_cycav_mean"); } } }

        /// <summary> 85% queue (vehicles) </summary>
        [DataMember] public float Queue_cycav_percentile { get => Entity.Queue_cycav_percentile; set { if (Entity.Queue_cycav_percentile != value) { SendPropertyChanging(); Entity.Queue_cycav_percentile = value; SendPropertyChanged("Queue_cycav_percentile"); } } }

        /// <summary> Mean queue per lane observed to start discharge in its green light interval (vehicles). </summary>
        [DataMember] public float Queue_greenstart_mean { get => Entity.Queue_greenstart_mean; set { if (Entity.Queue_greenstart_mean != value) { SendPropertyChanging(); Entity.Queue_greenstart_mean = value; SendPropertyChanged("Queue_greenstart_mean"); } } }

        /// <summary> Queue per lane observed by 85% of vehicles to start discharge in its green light interval (vehicles).</summary>
        [DataMember] public float Queue_greenstart_percentile { get => Entity.Queue_greenstart_percentile; set { if (Entity.Queue_greenstart_percentile != value) { SendPropertyChanging(); Entity.Queue_greenstart_percentile = value; SendPropertyChanged("Queue_greenstart_percentile"); } } }

        /// <summary> Mean upstream queue (vehicles) </summary>
        [DataMember] public float Queue_maxback_mean { get => Entity.Queue_maxback_mean; set { if (Entity.Queue_maxback_mean != value) { SendPropertyChanging(); Entity.Queue_maxback_mean = value; SendPropertyChanged("Queue_maxback_mean"); } } }

        /// <summary> 85% upstream queue (vehicles) </summary>
        [DataMember] public float Queue_maxback_percentile { get => Entity.Queue_maxback_percentile; set { if (Entity.Queue_maxback_percentile != value) { SendPropertyChanging(); Entity.Queue_maxback_percentile = value; SendPropertyChanged("Queue_maxback_percentile"); } } }

        /// <summary> Average queue distance for vehicles performing manoeuvres in the OD (metres)  </summary>
        [DataMember] public float Queue_dist_cycav_mean { get => Entity.Queue_dist_cycav_mean; set { if (Entity.Queue_dist_cycav_mean != value) { SendPropertyChanging(); Entity.Queue_dist_cycav_mean = value; SendPropertyChanged("Queue_dist_cycav_mean"); } } }

        /// <summary> 85% queue distance (metres) </summary>
        [DataMember] public float Queue_dist_cycav_percentile { get => Entity.Queue_dist_cycav_percentile; set { if (Entity.Queue_dist_cycav_percentile != value) { SendPropertyChanging(); Entity.Queue_dist_cycav_percentile = value; SendPropertyChanged("Queue_dist_cycav_percentile"); } } }
    }
}
