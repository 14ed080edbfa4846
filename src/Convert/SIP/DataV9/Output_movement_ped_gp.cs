/*
 * Wraps a ProjectDB Output_movement_ped_gp entity so it can be data-contract serialized and
 * watched for changes. Each data property reads and writes straight through to the wrapped entity.
 * Its setter raises PropertyChanging and then PropertyChanged, but only when the new value differs
 * from the stored one. The event backing fields are updated with lock-free compare-and-swap loops,
 * and the two Send methods are where the notifications fire. The Output_movement_ped reference
 * keeps a parent link consistent on two layers at once: the wrapper collections on parent wrappers
 * and the entity collections on parent entities.
 */
namespace AlroVex.SI.Convert.SIP.DataV9
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.Serialization;
    using System.Diagnostics;

    /// <summary>
    /// IsReference=true makes the serializer keep object identity, so a wrapper reached through
    /// several paths is written once and comes back as the same instance.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    public class Output_movement_ped_gp : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// One shared instance carries an empty property name for every PropertyChanging
        /// notification, so nothing is allocated per set; listeners cannot tell from it which
        /// property is about to change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        /// <summary>
        /// Backing store for every data property; the wrapper keeps no copies of the values itself.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private AlroVex.SI.Entities.ProjectDB.Output_movement_ped_gp _entity;
        
        /// <summary>
        /// Delegate chain for PropertyChanging, modified only through the compare-and-swap loops in
        /// the event accessors below.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangingEventHandler PropertyChangingEvent;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangedEventHandler PropertyChangedEvent;
        /// <summary>
        /// Parent wrapper, held apart from the entity's own parent reference; the
        /// Output_movement_ped setter updates both together.
        /// </summary>
        private Output_movement_ped _Output_movement_ped;

        /// <summary>
        /// Starts with a fresh, empty entity.
        /// </summary>
        public Output_movement_ped_gp()
        { Initialize(); }

        /// <summary>
        /// Wraps the given entity without building a new one, so later sets through this wrapper
        /// change that same entity; null is replaced by a new entity.
        /// </summary>
        public Output_movement_ped_gp(AlroVex.SI.Entities.ProjectDB.Output_movement_ped_gp entity)
        { Initialize(entity); }
        
        /// <summary>
        /// Setting this swaps the backing entity without raising any notification, so listeners are
        /// not told that every property value may now be different.
        /// </summary>
        internal AlroVex.SI.Entities.ProjectDB.Output_movement_ped_gp Entity
        {
            get { return this._entity; }
            set { this._entity = value; }
        }

        /// <summary>
        /// The null-coalescing operator is the only null check: any caller passing null, including
        /// the deserialization callback, gets a newly constructed entity.
        /// </summary>
        private void Initialize(AlroVex.SI.Entities.ProjectDB.Output_movement_ped_gp entity = null)
        { Entity = entity ?? new AlroVex.SI.Entities.ProjectDB.Output_movement_ped_gp(); }
        
        /// <summary>
        /// DataContractSerializer does not run constructors when it materializes an object, so
        /// without this callback _entity would be null and the first property set during
        /// deserialization would throw a NullReferenceException.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        [OnDeserializing]
        public void OnDeserializing(StreamingContext context)
        { Initialize(null); }
        
        public event PropertyChangingEventHandler PropertyChanging
        {
            // Lock-free add: snapshot the current chain, build the combined chain, and publish it
            // only if the field still holds the snapshot. If another thread changed the field in
            // the meantime, CompareExchange returns the newer chain and the loop retries from it,
            // so no concurrent subscription is lost.
            add
            {
                // Snapshot read; the loop works only from this copy and from what CompareExchange
                // returns.
                PropertyChangingEventHandler handler = this.PropertyChangingEvent;
                PropertyChangingEventHandler handler2;
                do
                {
                    handler2 = handler;
                    PropertyChangingEventHandler handler3 = (PropertyChangingEventHandler)Delegate.Combine(handler2, value);
                    // CompareExchange returns the value the field held before the attempt; when
                    // that equals handler2, the swap succeeded.
                    handler = System.Threading.Interlocked.CompareExchange(ref PropertyChangingEvent, handler3, handler2);
                } while(handler != handler2);
            }

            // Same retry loop as add, but with Delegate.Remove. Removing a handler that was never
            // subscribed leaves the chain unchanged, and the loop ends after one pass.
            remove
            {
                PropertyChangingEventHandler handler = this.PropertyChangingEvent;
                PropertyChangingEventHandler handler2;
                do
                {
                    handler2 = handler;
                    // Delegate.Remove returns null when the last handler goes, so the field
                    // returns to null and the Send methods skip raising.
                    PropertyChangingEventHandler handler3 = (PropertyChangingEventHandler)Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref PropertyChangingEvent, handler3, handler2);
                }while(handler != handler2);
            }
        }
        
        /// <summary>
        /// PropertyChanged uses the same compare-and-swap subscription scheme as PropertyChanging,
        /// on its own field.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler handler = this.PropertyChangedEvent;
                PropertyChangedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    PropertyChangedEventHandler handler3 = (PropertyChangedEventHandler)Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref PropertyChangedEvent, handler3, handler2);
                }while(handler != handler2);
            }

            remove
            {
                PropertyChangedEventHandler handler = this.PropertyChangedEvent;
                PropertyChangedEventHandler handler2;
                do
                {
                    handler2 = handler;
                    PropertyChangedEventHandler handler3 = (PropertyChangedEventHandler)Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref PropertyChangedEvent, handler3, handler2);
                }while(handler != handler2);
            }
        }
        
        /// <summary>
        /// Called by each setter before the entity is written, so handlers see the old value; it
        /// takes no property name and always sends the shared empty-name args.
        /// </summary>
        protected virtual void SendPropertyChanging()
        { if (PropertyChangingEvent != null) { PropertyChangingEvent(this, emptyChangingEventArgs); } }
        
        /// <summary>
        /// Called after the entity write, so handlers read the new value; a new args object naming
        /// the changed property is created for each notification.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName)
        { if (PropertyChangedEvent != null)  PropertyChangedEvent(this, new PropertyChangedEventArgs(propertyName)); }
        
        /// <summary>
        /// Marked as the key through DataAnnotations, but like the other properties it only
        /// forwards to the entity and can be changed with the same notifications.
        /// </summary>
        [global::System.ComponentModel.DataAnnotations.KeyAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Output_movement_ped_gp_id
        {
            get { return Entity.Output_movement_ped_gp_id; }
            // Setter pattern used by every data property below. It compares with the entity's
            // current value, and only if they differ does it raise PropertyChanging, write the
            // entity, and raise PropertyChanged with the property's name. Assigning 5 when the
            // value is already 5 raises nothing.
            set { if (Entity.Output_movement_ped_gp_id != value) { SendPropertyChanging(); Entity.Output_movement_ped_gp_id = value; SendPropertyChanged("Output_movement_ped_gp_id"); } }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Output_movement_ped_id
        {
            get { return Entity.Output_movement_ped_id; }
            // The Output_movement_ped setter below links entities by reference and never writes
            // this number, so assigning a parent leaves this value as it was.
            set { if (Entity.Output_movement_ped_id != value) { SendPropertyChanging(); Entity.Output_movement_ped_id = value; SendPropertyChanged("Output_movement_ped_id"); } }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Start_phase
        {
            get { return Entity.Start_phase; }
            set { if (Entity.Start_phase != value) { SendPropertyChanging(); Entity.Start_phase = value; SendPropertyChanged("Start_phase"); } }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int End_phase
        {
            get { return Entity.End_phase; }
            set { if (Entity.End_phase != value) { SendPropertyChanging(); Entity.End_phase = value; SendPropertyChanged("End_phase"); } }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool Priority
        {
            get { return Entity.Priority; }
            // The bool comparison is exact, so toggling false to true and back raises two pairs of
            // notifications.
            set { if (Entity.Priority != value) { SendPropertyChanging(); Entity.Priority = value; SendPropertyChanged("Priority"); } }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Greenperiod
        {
            get { return Entity.Greenperiod; }
            // No setter in this class checks its value: negative or out-of-range numbers, for
            // example Greenperiod = -1, go straight to the entity with normal notifications.
            set { if (Entity.Greenperiod != value) { SendPropertyChanging(); Entity.Greenperiod = value; SendPropertyChanged("Greenperiod"); } }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Eff_start_time
        {
            get { return Entity.Eff_start_time; }
            set { if (Entity.Eff_start_time != value) { SendPropertyChanging(); Entity.Eff_start_time = value; SendPropertyChanged("Eff_start_time"); } }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Eff_end_time
        {
            get { return Entity.Eff_end_time; }
            // Nothing here ties Eff_start_time and Eff_end_time together, so an end below the
            // start is accepted, in either order of setting.
            set { if (Entity.Eff_end_time != value) { SendPropertyChanging(); Entity.Eff_end_time = value; SendPropertyChanged("Eff_end_time"); } }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Lost_time
        {
            get { return Entity.Lost_time; }
            set { if (Entity.Lost_time != value) { SendPropertyChanging(); Entity.Lost_time = value; SendPropertyChanged("Lost_time"); } }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float Reqd_time
        {
            get { return Entity.Reqd_time; }
            // Float properties compare with !=, and NaN never equals anything, itself included.
            // Assigning NaN therefore raises both events and rewrites the entity on every set,
            // even when NaN is already stored. Any other difference, however small, such as 1.0f
            // versus 1.0000001f, also counts as a change.
            set { if (Entity.Reqd_time != value) { SendPropertyChanging(); Entity.Reqd_time = value; SendPropertyChanged("Reqd_time"); } }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Eff_green
        {
            get { return Entity.Eff_green; }
            set { if (Entity.Eff_green != value) { SendPropertyChanging(); Entity.Eff_green = value; SendPropertyChanged("Eff_green"); } }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Adjusted_lost_time
        {
            get { return Entity.Adjusted_lost_time; }
            set { if (Entity.Adjusted_lost_time != value) { SendPropertyChanging(); Entity.Adjusted_lost_time = value; SendPropertyChanged("Adjusted_lost_time"); } }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float Adjusted_flow_ratio
        {
            get { return Entity.Adjusted_flow_ratio; }
            // The NaN and exact-difference behaviour described for Reqd_time applies here and to
            // every other float property.
            set { if (Entity.Adjusted_flow_ratio != value) { SendPropertyChanging(); Entity.Adjusted_flow_ratio = value; SendPropertyChanged("Adjusted_flow_ratio"); } }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float Reqd_green_time_ratio
        {
            get { return Entity.Reqd_green_time_ratio; }
            set { if (Entity.Reqd_green_time_ratio != value) { SendPropertyChanging(); Entity.Reqd_green_time_ratio = value; SendPropertyChanged("Reqd_green_time_ratio"); } }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float Satn_flow
        {
            get { return Entity.Satn_flow; }
            set { if (Entity.Satn_flow != value) { SendPropertyChanging(); Entity.Satn_flow = value; SendPropertyChanged("Satn_flow"); } }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float Flow_ratio
        {
            get { return Entity.Flow_ratio; }
            set { if (Entity.Flow_ratio != value) { SendPropertyChanging(); Entity.Flow_ratio = value; SendPropertyChanged("Flow_ratio"); } }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool Critical_mov
        {
            get { return Entity.Critical_mov; }
            set { if (Entity.Critical_mov != value) { SendPropertyChanging(); Entity.Critical_mov = value; SendPropertyChanged("Critical_mov"); } }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float Tmin
        {
            get { return Entity.Tmin; }
            set { if (Entity.Tmin != value) { SendPropertyChanging(); Entity.Tmin = value; SendPropertyChanged("Tmin"); } }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float Tmax
        {
            get { return Entity.Tmax; }
            set { if (Entity.Tmax != value) { SendPropertyChanging(); Entity.Tmax = value; SendPropertyChanged("Tmax"); } }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Displayed_start_time
        {
            get { return Entity.Displayed_start_time; }
            set { if (Entity.Displayed_start_time != value) { SendPropertyChanging(); Entity.Displayed_start_time = value; SendPropertyChanged("Displayed_start_time"); } }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Displayed_end_time
        {
            get { return Entity.Displayed_end_time; }
            set { if (Entity.Displayed_end_time != value) { SendPropertyChanging(); Entity.Displayed_end_time = value; SendPropertyChanged("Displayed_end_time"); } }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Min_walk_time
        {
            get { return Entity.Min_walk_time; }
            set { if (Entity.Min_walk_time != value) { SendPropertyChanging(); Entity.Min_walk_time = value; SendPropertyChanged("Min_walk_time"); } }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Min_max_flag
        {
            get { return Entity.Min_max_flag; }
            set { if (Entity.Min_max_flag != value) { SendPropertyChanging(); Entity.Min_max_flag = value; SendPropertyChanged("Min_max_flag"); } }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool No_arrival
        {
            get { return Entity.No_arrival; }
            set { if (Entity.No_arrival != value) { SendPropertyChanging(); Entity.No_arrival = value; SendPropertyChanged("No_arrival"); } }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Clearance1_time
        {
            get { return Entity.Clearance1_time; }
            set { if (Entity.Clearance1_time != value) { SendPropertyChanging(); Entity.Clearance1_time = value; SendPropertyChanged("Clearance1_time"); } }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Clearance2_time
        {
            get { return Entity.Clearance2_time; }
            set { if (Entity.Clearance2_time != value) { SendPropertyChanging(); Entity.Clearance2_time = value; SendPropertyChanged("Clearance2_time"); } }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Start_loss
        {
            get { return Entity.Start_loss; }
            set { if (Entity.Start_loss != value) { SendPropertyChanging(); Entity.Start_loss = value; SendPropertyChanged("Start_loss"); } }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int End_gain
        {
            get { return Entity.End_gain; }
            set { if (Entity.End_gain != value) { SendPropertyChanging(); Entity.End_gain = value; SendPropertyChanged("End_gain"); } }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Adjusted_lost_time_noact
        {
            get { return Entity.Adjusted_lost_time_noact; }
            set { if (Entity.Adjusted_lost_time_noact != value) { SendPropertyChanging(); Entity.Adjusted_lost_time_noact = value; SendPropertyChanged("Adjusted_lost_time_noact"); } }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float Tmin_noact
        {
            get { return Entity.Tmin_noact; }
            set { if (Entity.Tmin_noact != value) { SendPropertyChanging(); Entity.Tmin_noact = value; SendPropertyChanged("Tmin_noact"); } }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Clearance1_time_option
        {
            get { return Entity.Clearance1_time_option; }
            // Option values are plain ints; this class maps them to nothing and accepts any int.
            set { if (Entity.Clearance1_time_option != value) { SendPropertyChanging(); Entity.Clearance1_time_option = value; SendPropertyChanged("Clearance1_time_option"); } }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Clearance2_time_option
        {
            get { return Entity.Clearance2_time_option; }
            set { if (Entity.Clearance2_time_option != value) { SendPropertyChanging(); Entity.Clearance2_time_option = value; SendPropertyChanged("Clearance2_time_option"); } }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Clearance_time_total
        {
            get { return Entity.Clearance_time_total; }
            // Not derived from Clearance1_time and Clearance2_time here; each of the three is set
            // and notified on its own.
            set { if (Entity.Clearance_time_total != value) { SendPropertyChanging(); Entity.Clearance_time_total = value; SendPropertyChanged("Clearance_time_total"); } }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Ped_minimum_time
        {
            get { return Entity.Ped_minimum_time; }
            set { if (Entity.Ped_minimum_time != value) { SendPropertyChanging(); Entity.Ped_minimum_time = value; SendPropertyChanged("Ped_minimum_time"); } }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool Ped_minimum_time_user_spec
        {
            get { return Entity.Ped_minimum_time_user_spec; }
            // Setting this flag does not touch Ped_minimum_time; each one is written and notified
            // separately.
            set { if (Entity.Ped_minimum_time_user_spec != value) { SendPropertyChanging(); Entity.Ped_minimum_time_user_spec = value; SendPropertyChanged("Ped_minimum_time_user_spec"); } }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Ped_maximum_time
        {
            get { return Entity.Ped_maximum_time; }
            set { if (Entity.Ped_maximum_time != value) { SendPropertyChanging(); Entity.Ped_maximum_time = value; SendPropertyChanged("Ped_maximum_time"); } }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Ped_negative_end_gain
        {
            get { return Entity.Ped_negative_end_gain; }
            set { if (Entity.Ped_negative_end_gain != value) { SendPropertyChanging(); Entity.Ped_negative_end_gain = value; SendPropertyChanged("Ped_negative_end_gain"); } }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Start_intergrn_noact
        {
            get { return Entity.Start_intergrn_noact; }
            set { if (Entity.Start_intergrn_noact != value) { SendPropertyChanging(); Entity.Start_intergrn_noact = value; SendPropertyChanged("Start_intergrn_noact"); } }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Start_intergrn
        {
            get { return Entity.Start_intergrn; }
            set { if (Entity.Start_intergrn != value) { SendPropertyChanging(); Entity.Start_intergrn = value; SendPropertyChanged("Start_intergrn"); } }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Eff_min_walk_time_noact
        {
            get { return Entity.Eff_min_walk_time_noact; }
            set { if (Entity.Eff_min_walk_time_noact != value) { SendPropertyChanging(); Entity.Eff_min_walk_time_noact = value; SendPropertyChanged("Eff_min_walk_time_noact"); } }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Eff_min_walk_time
        {
            get { return Entity.Eff_min_walk_time; }
            set { if (Entity.Eff_min_walk_time != value) { SendPropertyChanging(); Entity.Eff_min_walk_time = value; SendPropertyChanged("Eff_min_walk_time"); } }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Walk_extension_time
        {
            get { return Entity.Walk_extension_time; }
            set { if (Entity.Walk_extension_time != value) { SendPropertyChanging(); Entity.Walk_extension_time = value; SendPropertyChanged("Walk_extension_time"); } }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Total_walk_time
        {
            // Stored independently of the walk-time parts: setting Min_walk_time or
            // Walk_extension_time does not recompute it, because each setter writes only its own
            // entity field.
            get { return Entity.Total_walk_time; }
            set { if (Entity.Total_walk_time != value) { SendPropertyChanging(); Entity.Total_walk_time = value; SendPropertyChanged("Total_walk_time"); } }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float Prob_ped_arrival
        {
            get { return Entity.Prob_ped_arrival; }
            set { if (Entity.Prob_ped_arrival != value) { SendPropertyChanging(); Entity.Prob_ped_arrival = value; SendPropertyChanged("Prob_ped_arrival"); } }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Prob_ped_arrival_option
        {
            get { return Entity.Prob_ped_arrival_option; }
            set { if (Entity.Prob_ped_arrival_option != value) { SendPropertyChanging(); Entity.Prob_ped_arrival_option = value; SendPropertyChanged("Prob_ped_arrival_option"); } }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Ped_maximum_time_option
        {
            get { return Entity.Ped_maximum_time_option; }
            set { if (Entity.Ped_maximum_time_option != value) { SendPropertyChanging(); Entity.Ped_maximum_time_option = value; SendPropertyChanged("Ped_maximum_time_option"); } }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float Unadj_reqd_time
        {
            get { return Entity.Unadj_reqd_time; }
            // As a float, this follows the NaN rule; it is stored independently of Reqd_time, with
            // no link between the two in this class.
            set { if (Entity.Unadj_reqd_time != value) { SendPropertyChanging(); Entity.Unadj_reqd_time = value; SendPropertyChanged("Unadj_reqd_time"); } }
        }

        /// <summary>
        /// Parent wrapper link. It carries no DataMember attribute, so it is not serialized with
        /// this object; only the values above travel.
        /// </summary>
        public Output_movement_ped Output_movement_ped
        {
            get
            { return _Output_movement_ped; }
            
            set
            { 
                // This is a reference comparison, not an equality check. Assigning the current
                // parent again does nothing and raises no notifications, while a different wrapper
                // around the same entity still counts as a change.
                if (!object.ReferenceEquals(_Output_movement_ped, value)) 
                {
                    // Raised once for the whole re-link, before either layer is touched.
                    SendPropertyChanging();
                    Output_movement_ped previous = _Output_movement_ped;
                    // Detach from the old parent on both layers first, so this wrapper and its
                    // entity are not left in two parents' collections.
                    if ((previous != null))
                    {
                        // Entity side: clear the entity's parent reference and drop the entity
                        // from the old parent entity's collection.
                        Entity.Output_movement_ped = null;
                        previous.Entity.Output_movement_ped_gps.Remove(Entity);
                        // The field is cleared before this wrapper is removed from the old
                        // parent's collection. If that removal calls back into this setter with
                        // null, the reference check finds null already stored and returns without
                        // doing anything.
                        _Output_movement_ped = null;
                        previous.Output_movement_ped_gps.Remove(this);
                    }

                    // When null is assigned, the work ends here after the detach, leaving both the
                    // field and the entity's parent reference null.
                    _Output_movement_ped = value;

                    if ((value != null))
                    {
                        // Drops any other wrapper in the new parent's collection that wraps this
                        // same entity, so after the Add the entity has one wrapper there; an older
                        // wrapper for the entity is replaced by this one.
                        value.Output_movement_ped_gps.RemoveWhere(o => o.Entity == Entity);
                        value.Output_movement_ped_gps.Add(this);
                        // After a detach the entity's parent is null, so this branch normally
                        // runs. It is skipped only when the entity already points at the new
                        // parent entity, for example a wrapper built around an entity that was
                        // loaded already linked. Skipping it avoids adding the entity to that
                        // collection a second time.
                        if (Entity.Output_movement_ped != value.Entity)
                        {
                            Entity.Output_movement_ped = value.Entity;
                            // The parent entity's collection gains the entity only together with
                            // the entity's parent reference being set, which keeps the two
                            // entity-side links paired.
                            value.Entity.Output_movement_ped_gps.Add(Entity);
                        }
                    }

                    // Sent after both layers agree, so handlers see the new parent in both the
                    // wrapper and the entity.
                    SendPropertyChanged("Output_movement_ped");
                } 
            }
        }
    }
}
