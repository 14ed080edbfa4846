/*
 * Exposes these lane output values as data-contract properties that hold no storage of their own:
 * each getter reads the matching member of Entity, and each setter writes to it. A setter acts
 * only when the new value differs from the stored one. It calls SendPropertyChanging before the
 * write and SendPropertyChanged with the property's name after it, so listeners are told of the
 * coming change while the old value is still in place.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using AlroVex.SI.Entities.ProjectDB;

namespace AlroVex.SI.Convert.SIP.DataV9
{
    public partial class Output_lane
        : INotifyPropertyChanging, INotifyPropertyChanged
    {
		/// <summary>
		/// The string passed to SendPropertyChanged is typed by hand and must match the property
		/// name exactly, or listeners that filter by name will miss the change.
		/// </summary>
		[DataMember] public float Delay_queue_moveup { get { return Entity.Delay_queue_moveup; } set {  if (Entity.Delay_queue_moveup != value) { SendPropertyChanging(); Entity.Delay_queue_moveup = value; SendPropertyChanged("Delay_queue_moveup"); } } }
		[DataMember] public float Queue_storage_ratio_percentile { get { return Entity.Queue_storage_ratio_percentile; } set {  if (Entity.Queue_storage_ratio_percentile != value) { SendPropertyChanging(); Entity.Queue_storage_ratio_percentile = value; SendPropertyChanged("Queue_storage_ratio_percentile"); } } }
		[DataMember] public float Queue_storage_ratio_avg { get { return Entity.Queue_storage_ratio_avg; } set {  if (Entity.Queue_storage_ratio_avg != value) { SendPropertyChanging(); Entity.Queue_storage_ratio_avg = value; SendPropertyChanged("Queue_storage_ratio_avg"); } } }
		/// <summary>
		/// Float setters compare with !=, so 0 and -0 count as equal and skip notification, while
		/// NaN never equals itself, so assigning NaN writes and notifies on every call even when
		/// NaN is already stored.
		/// </summary>
		[DataMember] public float Total_stops { get { return Entity.Total_stops; } set {  if (Entity.Total_stops != value) { SendPropertyChanging(); Entity.Total_stops = value; SendPropertyChanged("Total_stops"); } } }
		/// <summary>
		/// Int and bool setters use object.Equals, which boxes both values but gives the same
		/// result as == for these types; assigning an unchanged value raises no events.
		/// </summary>
		[DataMember] public int Flag_na { get { return Entity.Flag_na; } set {  if (!Equals(Entity.Flag_na, value)) { SendPropertyChanging(); Entity.Flag_na = value; SendPropertyChanged("Flag_na"); } } }
		[DataMember] public float Satn_speed { get { return Entity.Satn_speed; } set {  if (Entity.Satn_speed != value) { SendPropertyChanging(); Entity.Satn_speed = value; SendPropertyChanged("Satn_speed"); } } }
		[DataMember] public float Satn_flow { get { return Entity.Satn_flow; } set {  if (Entity.Satn_flow != value) { SendPropertyChanging(); Entity.Satn_flow = value; SendPropertyChanged("Satn_flow"); } } }
		[DataMember] public float Satn_headway { get { return Entity.Satn_headway; } set {  if (Entity.Satn_headway != value) { SendPropertyChanging(); Entity.Satn_headway = value; SendPropertyChanged("Satn_headway"); } } }
		[DataMember] public float Satn_spacing { get { return Entity.Satn_spacing; } set {  if (Entity.Satn_spacing != value) { SendPropertyChanging(); Entity.Satn_spacing = value; SendPropertyChanged("Satn_spacing"); } } }
		[DataMember] public float Average_queue_space { get { return Entity.Average_queue_space; } set {  if (Entity.Average_queue_space != value) { SendPropertyChanging(); Entity.Average_queue_space = value; SendPropertyChanged("Average_queue_space"); } } }
		[DataMember] public float Driver_response_time { get { return Entity.Driver_response_time; } set {  if (Entity.Driver_response_time != value) { SendPropertyChanging(); Entity.Driver_response_time = value; SendPropertyChanged("Driver_response_time"); } } }
		[DataMember] public float Lane_block_adj { get { return Entity.Lane_block_adj; } set {  if (Entity.Lane_block_adj != value) { SendPropertyChanging(); Entity.Lane_block_adj = value; SendPropertyChanged("Lane_block_adj"); } } }
		[DataMember] public bool Is_dominant { get { return Entity.Is_dominant; } set {  if (!Equals(Entity.Is_dominant, value)) { SendPropertyChanging(); Entity.Is_dominant = value; SendPropertyChanged("Is_dominant"); } } }
		[DataMember] public float Capacity_adj { get { return Entity.Capacity_adj; } set {  if (Entity.Capacity_adj != value) { SendPropertyChanging(); Entity.Capacity_adj = value; SendPropertyChanged("Capacity_adj"); } } }
		/// <summary>
		/// Capacity_adj and Capacity_adj_flag have separate setters; changing one neither reads nor
		/// updates the other and raises notifications only under its own name.
		/// </summary>
		[DataMember] public int Capacity_adj_flag { get { return Entity.Capacity_adj_flag; } set {  if (!Equals(Entity.Capacity_adj_flag, value)) { SendPropertyChanging(); Entity.Capacity_adj_flag = value; SendPropertyChanged("Capacity_adj_flag"); } } }
		[DataMember] public float Initial_demand_vol { get { return Entity.Initial_demand_vol; } set {  if (Entity.Initial_demand_vol != value) { SendPropertyChanging(); Entity.Initial_demand_vol = value; SendPropertyChanged("Initial_demand_vol"); } } }
		/// <summary>
		/// No property here is derived from another, so they can be assigned in any order, and each
		/// assignment raises its own pair of notifications.
		/// </summary>
		[DataMember] public float Residual_demand_vol { get { return Entity.Residual_demand_vol; } set {  if (Entity.Residual_demand_vol != value) { SendPropertyChanging(); Entity.Residual_demand_vol = value; SendPropertyChanged("Residual_demand_vol"); } } }
    }
}
