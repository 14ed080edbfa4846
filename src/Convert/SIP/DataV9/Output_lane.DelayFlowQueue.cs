/*
 * Exposes lane delay, flow, queue and blockage values as serializable properties that read and
 * write straight through to the Entity object, with no storage of their own in this part of the
 * class. Every setter follows the same guarded sequence. It compares the incoming value with the
 * one held in Entity and does nothing when they are equal. Otherwise it calls
 * SendPropertyChanging, assigns the new value to Entity, then calls SendPropertyChanged with the
 * property's own name. Listeners therefore see the change announced before and after the write,
 * and only when the value actually differs.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel;

namespace AlroVex.SI.Convert.SIP.DataV9
{
    public partial class Output_lane : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// [DataMember] opts each property into data contract serialization, and because the getter
        /// reads Entity directly, serialized output reflects whatever Entity holds at that moment.
        /// </summary>
        [DataMember]
        public float Delay_model_2 { get { return Entity.Delay_model_2; } set { if (Entity.Delay_model_2 != value) { SendPropertyChanging(); Entity.Delay_model_2 = value; SendPropertyChanged("Delay_model_2"); } } }
        [DataMember]
        public float Delay_n { get { return Entity.Delay_n; } set { if (Entity.Delay_n != value) { SendPropertyChanging(); Entity.Delay_n = value; SendPropertyChanged("Delay_n"); } } }
        [DataMember]
        public float Delay_q { get { return Entity.Delay_q; } set { if (Entity.Delay_q != value) { SendPropertyChanging(); Entity.Delay_q = value; SendPropertyChanged("Delay_q"); } } }
        /// <summary>
        /// The name string passed to SendPropertyChanged must match the property name exactly, or
        /// bound listeners will not match the notification to this property.
        /// </summary>
        [DataMember]
        public float Flow_total { get { return Entity.Flow_total; } set { if (Entity.Flow_total != value) { SendPropertyChanging(); Entity.Flow_total = value; SendPropertyChanged("Flow_total"); } } }
        [DataMember]
        public float Flow_LV { get { return Entity.Flow_LV; } set { if (Entity.Flow_LV != value) { SendPropertyChanging(); Entity.Flow_LV = value; SendPropertyChanged("Flow_LV"); } } }
        [DataMember]
        public float Flow_HV { get { return Entity.Flow_HV; } set { if (Entity.Flow_HV != value) { SendPropertyChanging(); Entity.Flow_HV = value; SendPropertyChanged("Flow_HV"); } } }
        [DataMember]
        public float Flow_HV_pct { get { return Entity.Flow_HV_pct; } set { if (Entity.Flow_HV_pct != value) { SendPropertyChanging(); Entity.Flow_HV_pct = value; SendPropertyChanged("Flow_HV_pct"); } } }
        [DataMember]
        public float Flow_total_capconstr { get { return Entity.Flow_total_capconstr; } set { if (Entity.Flow_total_capconstr != value) { SendPropertyChanging(); Entity.Flow_total_capconstr = value; SendPropertyChanged("Flow_total_capconstr"); } } }
        [DataMember]
        public float Flow_LV_capconstr { get { return Entity.Flow_LV_capconstr; } set { if (Entity.Flow_LV_capconstr != value) { SendPropertyChanging(); Entity.Flow_LV_capconstr = value; SendPropertyChanged("Flow_LV_capconstr"); } } }
        [DataMember]
        public float Flow_HV_capconstr { get { return Entity.Flow_HV_capconstr; } set { if (Entity.Flow_HV_capconstr != value) { SendPropertyChanging(); Entity.Flow_HV_capconstr = value; SendPropertyChanged("Flow_HV_capconstr"); } } }
        [DataMember]
        public float Flow_HV_pct_capconstr { get { return Entity.Flow_HV_pct_capconstr; } set { if (Entity.Flow_HV_pct_capconstr != value) { SendPropertyChanging(); Entity.Flow_HV_pct_capconstr = value; SendPropertyChanged("Flow_HV_pct_capconstr"); } } }
        /// <summary>
        /// Arrival_flow_flag is an int, so its guard is an exact integer comparison, unlike the
        /// float properties around it.
        /// </summary>
        [DataMember]
        public int Arrival_flow_flag { get { return Entity.Arrival_flow_flag; } set { if (Entity.Arrival_flow_flag != value) { SendPropertyChanging(); Entity.Arrival_flow_flag = value; SendPropertyChanged("Arrival_flow_flag"); } } }
        [DataMember]
        public float Prop_queued { get { return Entity.Prop_queued; } set { if (Entity.Prop_queued != value) { SendPropertyChanging(); Entity.Prop_queued = value; SendPropertyChanged("Prop_queued"); } } }
        [DataMember]
        public float Prob_blockage { get { return Entity.Prob_blockage; } set { if (Entity.Prob_blockage != value) { SendPropertyChanging(); Entity.Prob_blockage = value; SendPropertyChanged("Prob_blockage"); } } }
        [DataMember]
        public float Queue_space { get { return Entity.Queue_space; } set { if (Entity.Queue_space != value) { SendPropertyChanging(); Entity.Queue_space = value; SendPropertyChanged("Queue_space"); } } }
        [DataMember]
        public float Queue_cycav_1 { get { return Entity.Queue_cycav_1; } set { if (Entity.Queue_cycav_1 != value) { SendPropertyChanging(); Entity.Queue_cycav_1 = value; SendPropertyChanged("Queue_cycav_1"); } } }
        /// <summary>
        /// Queue_cycav_2 follows the same guarded write-through pattern as every property above.
        /// </summary>
        [DataMember]
        public float Queue_cycav_2 { get { return Entity.Queue_cycav_2; } set { if (Entity.Queue_cycav_2 != value) { SendPropertyChanging(); Entity.Queue_cycav_2 = value; SendPropertyChanged("Queue_cycav_2"); } } }

    }

}
