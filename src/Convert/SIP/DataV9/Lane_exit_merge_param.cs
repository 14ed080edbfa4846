/*
 * Wraps a ProjectDB Lane_exit_merge_param entity as a serializable data contract object that
 * raises change notifications. Each scalar property reads and writes straight through to the
 * wrapped entity. Before a write it raises PropertyChanging and after it raises PropertyChanged,
 * but only when the value actually differs. The Lane_exit property keeps this object's parent link
 * and the entity's parent link in step with the parent's wrapper and entity collections. Both
 * constructors and the deserialization hook install an entity first, because the property
 * accessors dereference Entity without a null check.
 */
using System;

namespace AlroVex.SI.Convert.SIP.DataV9
{
    /// <summary>
    /// A data transfer access object for the Lane_exit_merge_param entity.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    public class Lane_exit_merge_param : System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Shared by every instance and every raise of PropertyChanging. Its property name is
        /// empty, so subscribers learn only that some property of the sender is about to change,
        /// not which one.
        /// </summary>
        private static System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs = new System.ComponentModel.PropertyChangingEventArgs(String.Empty);
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private AlroVex.SI.Entities.ProjectDB.Lane_exit_merge_param attr;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.ComponentModel.PropertyChangingEventHandler propertyChangingHandler;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.ComponentModel.PropertyChangedEventHandler propertyChangedHandler;
        /// <summary>
        /// Wrapper-side link to the parent. It is held separately from the entity's own Lane_exit
        /// link, and the Lane_exit setter keeps the two in step.
        /// </summary>
        private Lane_exit _Lane_exit;

        public Lane_exit_merge_param()
        {
            Initialize();
        }

        /// <summary>
        /// Wraps the given entity rather than copying it, so writes through this object change that
        /// entity. A null argument gets a new empty entity instead.
        /// </summary>
        public Lane_exit_merge_param(AlroVex.SI.Entities.ProjectDB.Lane_exit_merge_param entity)
        {
            Initialize(entity);
        }

        internal AlroVex.SI.Entities.ProjectDB.Lane_exit_merge_param Entity
        {
            get
            {
                return this.attr;
            }
            // Swapping the backing entity here raises no change event and leaves the wrapper-side
            // Lane_exit link as it was.
            set
            {
                this.attr = value;
            }
        }

        /// <summary>
        /// Occurs before a property value changes.
        /// </summary>
        public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging
        {
            add
            {
                // Lock-free add: snapshot the delegate, build the combined one, and install it
                // with CompareExchange only if the field still holds the snapshot. If another
                // thread changed the field in between, CompareExchange returns the newer value and
                // the loop retries with it, so neither thread's handler is lost.
                System.ComponentModel.PropertyChangingEventHandler h = this.propertyChangingHandler;
                System.ComponentModel.PropertyChangingEventHandler _h;
                do
                {
                    _h = h;
                    System.ComponentModel.PropertyChangingEventHandler _d = (System.ComponentModel.PropertyChangingEventHandler)System.Delegate.Combine(_h, value);
                    h = System.Threading.Interlocked.CompareExchange<System.ComponentModel.PropertyChangingEventHandler>(ref this.propertyChangingHandler, _d, _h);
                }
                while ((object)h != (object)_h);
            }
            remove
            {
                // Same retry loop as add, but using Delegate.Remove. Removing a handler that was
                // never added leaves the invocation list unchanged.
                System.ComponentModel.PropertyChangingEventHandler h = this.propertyChangingHandler;
                System.ComponentModel.PropertyChangingEventHandler _h;
                do
                {
                    _h = h;
                    System.ComponentModel.PropertyChangingEventHandler _d = (System.ComponentModel.PropertyChangingEventHandler)System.Delegate.Remove(_h, value);
                    h = System.Threading.Interlocked.CompareExchange<System.ComponentModel.PropertyChangingEventHandler>(ref this.propertyChangingHandler, _d, _h);
                }
                while ((object)h != (object)_h);
            }
        }

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // Same compare-and-swap pattern as PropertyChanging, applied to the
                // PropertyChanged delegate.
                System.ComponentModel.PropertyChangedEventHandler h = this.propertyChangedHandler;
                System.ComponentModel.PropertyChangedEventHandler _h;
                do
                {
                    _h = h;
                    System.ComponentModel.PropertyChangedEventHandler _d = (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Combine(_h, value);
                    h = System.Threading.Interlocked.CompareExchange<System.ComponentModel.PropertyChangedEventHandler>(ref this.propertyChangedHandler, _d, _h);
                }
                while ((object)h != (object)_h);
            }
            remove
            {
                System.ComponentModel.PropertyChangedEventHandler h = this.propertyChangedHandler;
                System.ComponentModel.PropertyChangedEventHandler _h;
                do
                {
                    _h = h;
                    System.ComponentModel.PropertyChangedEventHandler _d = (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Remove(_h, value);
                    h = System.Threading.Interlocked.CompareExchange<System.ComponentModel.PropertyChangedEventHandler>(ref this.propertyChangedHandler, _d, _h);
                }
                while ((object)h != (object)_h);
            }
        }

        /// <summary>
        /// Raises the PropertyChanging event.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            // With no subscribers nothing is raised.
            if ((propertyChangingHandler != null))
            {
                propertyChangingHandler(this, emptyChangingEventArgs);
            }
        }

        /// <summary>
        /// Raises the PropertyChanged event.
        /// </summary>
        protected virtual void SendPropertyChanged(string propertyName)
        {
            // A new PropertyChangedEventArgs carrying the property name is built on each raise,
            // and only when someone is subscribed.
            if ((propertyChangedHandler != null))
            {
                propertyChangedHandler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        [System.ComponentModel.DataAnnotations.Key]
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Lane_exit_merge_param_id
        {
            get
            {
                // Reads come straight from the entity, so a change made directly on the entity
                // shows here but raises no event.
                return Entity.Lane_exit_merge_param_id;
            }
            set
            {
                // Events fire only on a real change, so setting the same id again is silent.
                // Changing is raised before the write, which lets handlers still read the old
                // value.
                if ((Entity.Lane_exit_merge_param_id != value))
                {
                    SendPropertyChanging();
                    Entity.Lane_exit_merge_param_id = value;
                    SendPropertyChanged("Lane_exit_merge_param_id");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Lane_exit_id
        {
            get
            {
                return Entity.Lane_exit_id;
            }
            set
            {
                if ((Entity.Lane_exit_id != value))
                {
                    SendPropertyChanging();
                    Entity.Lane_exit_id = value;
                    SendPropertyChanged("Lane_exit_id");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Merge_type
        {
            get
            {
                return Entity.Merge_type;
            }
            set
            {
                if ((Entity.Merge_type != value))
                {
                    SendPropertyChanging();
                    Entity.Merge_type = value;
                    SendPropertyChanged("Merge_type");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public float Percent_opposing_shortlane
        {
            get
            {
                return Entity.Percent_opposing_shortlane;
            }
            set
            {
                // Float comparison with !=: setting 0.5 over 0.5 raises nothing. Because NaN never
                // equals itself, assigning NaN over NaN raises both events every time.
                if ((Entity.Percent_opposing_shortlane != value))
                {
                    SendPropertyChanging();
                    Entity.Percent_opposing_shortlane = value;
                    SendPropertyChanged("Percent_opposing_shortlane");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public float Percent_opposing_mergelane
        {
            get
            {
                return Entity.Percent_opposing_mergelane;
            }
            set
            {
                if ((Entity.Percent_opposing_mergelane != value))
                {
                    SendPropertyChanging();
                    Entity.Percent_opposing_mergelane = value;
                    SendPropertyChanged("Percent_opposing_mergelane");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public float Critical_gap
        {
            get
            {
                return Entity.Critical_gap;
            }
            set
            {
                if ((Entity.Critical_gap != value))
                {
                    SendPropertyChanging();
                    Entity.Critical_gap = value;
                    SendPropertyChanged("Critical_gap");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public float Followup_headway
        {
            get
            {
                return Entity.Followup_headway;
            }
            set
            {
                if ((Entity.Followup_headway != value))
                {
                    SendPropertyChanging();
                    Entity.Followup_headway = value;
                    SendPropertyChanged("Followup_headway");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public float Minimum_departures
        {
            get
            {
                return Entity.Minimum_departures;
            }
            set
            {
                if ((Entity.Minimum_departures != value))
                {
                    SendPropertyChanging();
                    Entity.Minimum_departures = value;
                    SendPropertyChanged("Minimum_departures");
                }
            }
        }

        public Lane_exit Lane_exit
        {
            get
            {
                return this._Lane_exit;
            }
            set
            {
                // Setting the same parent again does nothing. Otherwise the old link is fully
                // undone before the new one is made.
                if ((this._Lane_exit != value))
                {
                    SendPropertyChanging();
                    // track the initial state
                    Lane_exit previousValue = this._Lane_exit;
                    bool previousValueNotNull = (previousValue != null);
                    if ((previousValueNotNull == true))
                    {
                        // remove references to this instance
                        this.Entity.Lane_exit = null;
                        // Both sides of the old relationship are cleared. First the entity's
                        // parent reference and its entry in the old parent's entity collection go,
                        // then this object's parent field and its entry in the old parent's
                        // wrapper collection.
                        previousValue.Entity.Lane_exit_merge_params.Remove(this.Entity);
                        this._Lane_exit = null;
                        previousValue.Lane_exit_merge_params.Remove(this);
                    }
                    // When the value is null, the work ends after this assignment and the detach
                    // above, leaving no parent on either side.
                    this._Lane_exit = value;
                    bool currentValueNotNull = (value != null);
                    if ((currentValueNotNull == true))
                    {
                        // ensure that the inverse reference is set
                        value.Lane_exit_merge_params.RemoveWhere(o => o.Entity == Entity);
                        value.Lane_exit_merge_params.Add(this);
                        // The entity link is written only when it differs. This keeps the entity
                        // from being added a second time to the parent's entity collection when it
                        // already points at value.Entity.
                        if ((this.Entity.Lane_exit != value.Entity))
                        {
                            this.Entity.Lane_exit = value.Entity;
                            value.Entity.Lane_exit_merge_params.Add(this.Entity);
                        }
                    }
                    // Raised once for the whole relink, after both sides are consistent, so
                    // handlers never see a half-updated link.
                    SendPropertyChanged("Lane_exit");
                }
            }
        }

        private void Initialize(AlroVex.SI.Entities.ProjectDB.Lane_exit_merge_param entity = default(AlroVex.SI.Entities.ProjectDB.Lane_exit_merge_param))
        {
            // Falls back to a fresh entity when none is supplied. Both the parameterless
            // constructor and deserialization take this path.
            this.Entity = entity ?? new AlroVex.SI.Entities.ProjectDB.Lane_exit_merge_param();
        }

        /// <exclude />
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Runtime.Serialization.OnDeserializingAttribute()]
        public void OnDeserializing(System.Runtime.Serialization.StreamingContext context)
        {
            // Data contract deserialization does not run constructors, so this hook gives the
            // object a fresh entity before member values are assigned through the property
            // setters. Without it, the first setter would dereference a null Entity.
            Initialize();
        }
    }
}
