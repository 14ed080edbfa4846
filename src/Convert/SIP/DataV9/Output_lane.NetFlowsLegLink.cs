/*
 * Adds lane-level results and links to the Output_lane wrapper. Each scalar property reads and
 * writes a field on the wrapped Entity, and raises change notifications only when the new value
 * differs from the stored one. Output_leg keeps two collections in step: the wrapper-level
 * Output_lanes sets and the entity-level ones. Output_lane_greenperiods builds its set on first
 * read.
 */
using AlroVex.SI.Entities.ProjectDB;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace AlroVex.SI.Convert.SIP.DataV9
{
    public partial class Output_lane : INotifyPropertyChanging, INotifyPropertyChanged
    {
        [DataMember]
        public float Uninterrupted_travel_delay
        {
            // Scalar getters read Entity directly, so the value always matches whatever Entity
            // currently holds, including changes made outside the wrapper.
            get { return Entity.Uninterrupted_travel_delay; }
            // The inequality check means that setting an equal value raises no events. The order
            // is fixed: the changing event fires, then Entity is updated, then the changed event
            // fires with the property name. For floats, a NaN value never compares equal, so
            // assigning NaN always goes through.
            set { if (Entity.Uninterrupted_travel_delay != value) { SendPropertyChanging(); Entity.Uninterrupted_travel_delay = value; SendPropertyChanged("Uninterrupted_travel_delay"); } }
        }

        [DataMember]
        public Boolean Is_nw_connected
        {
            get { return Entity.Is_nw_connected; }
            set { if (Entity.Is_nw_connected != value) { SendPropertyChanging(); Entity.Is_nw_connected = value; SendPropertyChanged("Is_nw_connected"); } }
        }

        [DataMember]
        public float Net_inflow
        {
            get { return Entity.Net_inflow; }
            set { if (Entity.Net_inflow != value) { SendPropertyChanging(); Entity.Net_inflow = value; SendPropertyChanged("Net_inflow"); } }
        }

        [DataMember]
        public float Net_inflow_capconstr
        {
            get { return Entity.Net_inflow_capconstr; }
            set { if (Entity.Net_inflow_capconstr != value) { SendPropertyChanging(); Entity.Net_inflow_capconstr = value; SendPropertyChanged("Net_inflow_capconstr"); } }
        }

        [DataMember]
        public float Net_outflow
        {
            get { return Entity.Net_outflow; }
            set { if (Entity.Net_outflow != value) { SendPropertyChanging(); Entity.Net_outflow = value; SendPropertyChanged("Net_outflow"); } }
        }

        [DataMember]
        public float Net_outflow_capconstr
        {
            get { return Entity.Net_outflow_capconstr; }
            set { if (Entity.Net_outflow_capconstr != value) { SendPropertyChanging(); Entity.Net_outflow_capconstr = value; SendPropertyChanged("Net_outflow_capconstr"); } }
        }

        [DataMember]
        public float Queue_unrestr_mean
        {
            get { return Entity.Queue_unrestr_mean; }
            set { if (Entity.Queue_unrestr_mean != value) { SendPropertyChanging(); Entity.Queue_unrestr_mean = value; SendPropertyChanged("Queue_unrestr_mean"); } }
        }

        [DataMember]
        public float Cum_storage_space
        {
            get { return Entity.Cum_storage_space; }
            set { if (Entity.Cum_storage_space != value) { SendPropertyChanging(); Entity.Cum_storage_space = value; SendPropertyChanged("Cum_storage_space"); } }
        }

        [DataMember]
        public Int32 Queue_maxback_mean_flag
        {
            get { return Entity.Queue_maxback_mean_flag; }
            set { if (Entity.Queue_maxback_mean_flag != value) { SendPropertyChanging(); Entity.Queue_maxback_mean_flag = value; SendPropertyChanged("Queue_maxback_mean_flag"); } }
        }

        [DataMember]
        public Int32 Queue_maxback_percentile_flag
        {
            get { return Entity.Queue_maxback_percentile_flag; }
            set { if (Entity.Queue_maxback_percentile_flag != value) { SendPropertyChanging(); Entity.Queue_maxback_percentile_flag = value; SendPropertyChanged("Queue_maxback_percentile_flag"); } }
        }

        [DataMember]
        public Int32 LOS_density
        {
            get { return Entity.LOS_density; }
            set { if (Entity.LOS_density != value) { SendPropertyChanging(); Entity.LOS_density = value; SendPropertyChanged("LOS_density"); } }
        }

        [DataMember]
        public float Density_pcu
        {
            get { return Entity.Density_pcu; }
            set { if (Entity.Density_pcu != value) { SendPropertyChanging(); Entity.Density_pcu = value; SendPropertyChanged("Density_pcu"); } }
        }

        /// <summary>
        /// Not marked DataMember, so the parent link is left out of serialization, unlike the
        /// scalar fields above.
        /// </summary>
        public Output_leg Output_leg
        {
            get { return _Output_leg; }
            set
            {
                // Reference comparison on wrappers: assigning the same Output_leg instance does
                // nothing.
                if (_Output_leg != value)
                {
                    // The changing event fires once, before either the detach or the attach step
                    // runs.
                    SendPropertyChanging();
                    Output_leg previous = _Output_leg;
                    // Detaching clears the entity link and removes the entity from the previous
                    // leg's entity collection. It also clears the field and removes this wrapper
                    // from the previous leg's wrapper set, so neither level still points at the
                    // lane.
                    if (previous != null)
                    { Entity.Output_leg = null; previous.Entity.Output_lanes.Remove(Entity); _Output_leg = null; previous.Output_lanes.Remove(this); }
                    _Output_leg = value;
                    if (value != null)
                    {
                        // Drops any other wrapper around the same Entity before adding this one.
                        // This keeps one wrapper per entity in the leg's set, even when wrappers
                        // differ by reference.
                        value.Output_lanes.RemoveWhere(o => o.Entity == Entity);
                        value.Output_lanes.Add(this);
                        // The entity-level link and add are skipped when Entity already points at
                        // the new leg's entity, which avoids a second add to that collection.
                        // Assigning null only detaches.
                        if (Entity.Output_leg != value.Entity)
                        { Entity.Output_leg = value.Entity; value.Entity.Output_lanes.Add(Entity); }
                    }
                    SendPropertyChanged("Output_leg");
                }
            }
        }

        [DataMember(EmitDefaultValue = false)]
        public HashSet<Output_lane_greenperiod> Output_lane_greenperiods
        {
            get
            {
                // Null marks the set as not yet loaded, so LoadOutput_lane_greenperiods runs only
                // on the first read. The set is assigned before loading, so the load fills the
                // same instance that is then returned.
                if (_Output_lane_greenperiods == null)
                {
                    _Output_lane_greenperiods = new HashSet<Output_lane_greenperiod>();
                    LoadOutput_lane_greenperiods();
                }
                return _Output_lane_greenperiods;
            }
        }
    }
}
