/*
 * Exposes per-movement vehicle output values as properties that read and write straight through to
 * a backing Entity object, so the wrapper holds none of the values itself. Each setter compares
 * the new value with the entity's current one and does nothing when they are equal. Otherwise it
 * calls SendPropertyChanging before writing and SendPropertyChanged with the property's name
 * after, so listeners see the old value on the first notice and the new one on the second. The
 * name strings passed in match the declared property names, and a listener that filters by name
 * relies on that match.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace AlroVex.SI.Convert.SIP.DataV9;

public partial class Output_movement_vehicle_od : INotifyPropertyChanged, INotifyPropertyChanging
{
    /// <summary>
    /// Float setters compare with !=, so assigning the current number raises nothing. Assigning NaN
    /// always notifies, because NaN never equals itself.
    /// </summary>
    [DataMember]
	public float Flow_HV_capconstr { get => Entity.Flow_HV_capconstr; set { if (Entity.Flow_HV_capconstr != value) { SendPropertyChanging(); Entity.Flow_HV_capconstr = value; SendPropertyChanged("Flow_HV_capconstr"); } } }

    [DataMember]
	public float Flow_HV_pct_capconstr { get => Entity.Flow_HV_pct_capconstr; set { if (Entity.Flow_HV_pct_capconstr != value) { SendPropertyChanging(); Entity.Flow_HV_pct_capconstr = value; SendPropertyChanged("Flow_HV_pct_capconstr"); } } }

    /// <summary>
    /// The int flag is written through as given, with no range check in this setter.
    /// </summary>
    [DataMember]
	public int Arrival_flow_flag { get => Entity.Arrival_flow_flag; set { if (Entity.Arrival_flow_flag != value) { SendPropertyChanging(); Entity.Arrival_flow_flag = value; SendPropertyChanged("Arrival_flow_flag"); } } }

    [DataMember]
	public float Capacity_mov { get => Entity.Capacity_mov; set { if (Entity.Capacity_mov != value) { SendPropertyChanging(); Entity.Capacity_mov = value; SendPropertyChanged("Capacity_mov"); } } }

    [DataMember]
	public int Capacity_data_type { get => Entity.Capacity_data_type; set { if (Entity.Capacity_data_type != value) { SendPropertyChanging(); Entity.Capacity_data_type = value; SendPropertyChanged("Capacity_data_type"); } } }

    /// <summary>
    /// Like every property here, the getter reads Entity on each call, so a change made directly on
    /// the entity shows on the next read but raises no notification through this wrapper.
    /// </summary>
    [DataMember]
	public float Deg_satn { get => Entity.Deg_satn; set { if (Entity.Deg_satn != value) { SendPropertyChanging(); Entity.Deg_satn = value; SendPropertyChanged("Deg_satn"); } } }

    [DataMember]
	public int X1_flag { get => Entity.X1_flag; set { if (Entity.X1_flag != value) { SendPropertyChanging(); Entity.X1_flag = value; SendPropertyChanged("X1_flag"); } } }

    [DataMember]
	public float Practical_spare_capacity { get => Entity.Practical_spare_capacity; set { if (Entity.Practical_spare_capacity != value) { SendPropertyChanging(); Entity.Practical_spare_capacity = value; SendPropertyChanged("Practical_spare_capacity"); } } }

    [DataMember]
	public float Delay_control_average { get => Entity.Delay_control_average; set { if (Entity.Delay_control_average != value) { SendPropertyChanging(); Entity.Delay_control_average = value; SendPropertyChanged("Delay_control_average"); } } }

    [DataMember]
	public float Delay_control_average_worstlane { get => Entity.Delay_control_average_worstlane; set { if (Entity.Delay_control_average_worstlane != value) { SendPropertyChanging(); Entity.Delay_control_average_worstlane = value; SendPropertyChanged("Delay_control_average_worstlane"); } } }

    [DataMember]
	public float Delay_control_average_worstmov { get => Entity.Delay_control_average_worstmov; set { if (Entity.Delay_control_average_worstmov != value) { SendPropertyChanging(); Entity.Delay_control_average_worstmov = value; SendPropertyChanged("Delay_control_average_worstmov"); } } }

    [DataMember]
	public float Delay_control_total_veh { get => Entity.Delay_control_total_veh; set { if (Entity.Delay_control_total_veh != value) { SendPropertyChanging(); Entity.Delay_control_total_veh = value; SendPropertyChanged("Delay_control_total_veh"); } } }

    /// <summary>
    /// Writing 0f over -0f raises nothing and leaves the stored value as it was, since the two
    /// compare equal as floats.
    /// </summary>
    [DataMember]
	public float Delay_control_total_persons { get => Entity.Delay_control_total_persons; set { if (Entity.Delay_control_total_persons != value) { SendPropertyChanging(); Entity.Delay_control_total_persons = value; SendPropertyChanged("Delay_control_total_persons"); } } }

    [DataMember]
	public float Delay_stopline_average { get => Entity.Delay_stopline_average; set { if (Entity.Delay_stopline_average != value) { SendPropertyChanging(); Entity.Delay_stopline_average = value; SendPropertyChanged("Delay_stopline_average"); } } }

    [DataMember]
	public float Delay_geometric { get => Entity.Delay_geometric; set { if (Entity.Delay_geometric != value) { SendPropertyChanging(); Entity.Delay_geometric = value; SendPropertyChanged("Delay_geometric"); } } }

    /// <summary>
    /// The value is stored as an int, and this class applies no mapping or bounds to it.
    /// </summary>
    [DataMember]
	public int Level_of_service { get => Entity.Level_of_service; set { if (Entity.Level_of_service != value) { SendPropertyChanging(); Entity.Level_of_service = value; SendPropertyChanged("Level_of_service"); } } }

    /// <summary>
    /// This setter follows the same order as the others: compare, notify changing, write, then
    /// notify changed.
    /// </summary>
    [DataMember]
	public float Queue_cycav_mean { get => Entity.Queue_cycav_mean; set { if (Entity.Queue_cycav_mean != value) { SendPropertyChanging(); Entity.Queue_cycav_mean = value; SendPropertyChanged("Queue_cycav_mean"); } } }
}
