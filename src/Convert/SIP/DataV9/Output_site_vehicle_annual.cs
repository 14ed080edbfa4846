/*
 * Wraps a database entity of the same name and exposes its columns as data-contract properties
 * that raise change notifications. Each scalar property reads the entity directly and writes
 * straight through to it, so the wrapper keeps no copy of those values. Each setter does nothing
 * unless the value differs; otherwise it raises PropertyChanging, writes, then raises
 * PropertyChanged with the property name. The Outputset property keeps the parent link in step at
 * two levels, between the wrapper objects and between their entities. Both constructors and the
 * deserialization hook go through Initialize, so a backing entity exists before any property is
 * used.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace AlroVex.SI.Convert.SIP.DataV9
{
    /// <summary>
    /// Wrapper for database Entity.Output_site_vehicle_annual
    /// </summary>
    [System.Runtime.Serialization.DataContract( IsReference = true )]
    public partial class Output_site_vehicle_annual : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// One shared instance with an empty property name is reused for every PropertyChanging
        /// event, so no object is allocated per change. Listeners cannot tell from it which
        /// property is about to change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs( String.Empty );

        /// <summary>
        /// Every scalar property dereferences this field. If it is null, any get or set throws a
        /// NullReferenceException.
        /// </summary>
        [DebuggerBrowsable( DebuggerBrowsableState.Never )]
        private AlroVex.SI.Entities.ProjectDB.Output_site_vehicle_annual entity;
        /// <summary>
        /// Gets a new, empty backing entity through Initialize(null).
        /// </summary>
        public Output_site_vehicle_annual()
        {
            this.Initialize( null );
        }

        /// <summary>
        /// Wraps the given entity as-is rather than copying it, so writes through this wrapper
        /// change that same object. A null argument behaves like the parameterless constructor.
        /// </summary>
        public Output_site_vehicle_annual( AlroVex.SI.Entities.ProjectDB.Output_site_vehicle_annual entity )
        {
            this.Initialize( entity );
        }

        /// <summary>
        /// The setter swaps the backing entity without raising any notification and without
        /// touching _Outputset. After a swap, the wrapper's Outputset can disagree with
        /// Entity.Outputset.
        /// </summary>
        internal AlroVex.SI.Entities.ProjectDB.Output_site_vehicle_annual Entity
        {
            get { return this.entity; }
            set { this.entity = value; }
        }

        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called before every write, with the shared empty-name args rather than the property's
        /// name.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            // If nothing has subscribed, the event is skipped instead of invoked on null.
            if ( ( this.PropertyChanging != null ) )
            {
                this.PropertyChanging( this, emptyChangingEventArgs );
            }
        }

        /// <summary>
        /// Unlike the changing event, this allocates new args each time so listeners receive the
        /// actual property name.
        /// </summary>
        protected virtual void SendPropertyChanged( String propertyName )
        {
            if ( ( this.PropertyChanged != null ) )
            {
                this.PropertyChanged( this, new PropertyChangedEventArgs( propertyName ) );
            }
        }

        /// <summary>
        /// Marked as the key. Like every scalar property here, it is serialized through the
        /// entity's value, not through a field of its own.
        /// </summary>
        [DataMember]
        [global::System.ComponentModel.DataAnnotations.Key ]
        public int Output_site_vehicle_annual_id
        {
            get
            {
                return Entity.Output_site_vehicle_annual_id;
            }
            set
            {
                // Assigning the current value raises no events. Otherwise the order is Changing,
                // write, Changed, so Changing listeners still see the old entity value and Changed
                // listeners see the new one.
                if ( ( Entity.Output_site_vehicle_annual_id != value ) )
                {
                    this.SendPropertyChanging();
                    Entity.Output_site_vehicle_annual_id = value;
                    this.SendPropertyChanged( "Output_site_vehicle_annual_id" );
                }
            }
        }

        /// <summary>
        /// This is only the numeric id. Setting it updates neither the Outputset property nor
        /// Entity.Outputset in this class.
        /// </summary>
        [DataMember]
        public int Outputset_id
        {
            get
            {
                return Entity.Outputset_id;
            }
            set
            {
                if ( ( Entity.Outputset_id != value ) )
                {
                    this.SendPropertyChanging();
                    Entity.Outputset_id = value;
                    this.SendPropertyChanged( "Outputset_id" );
                }
            }
        }

        [DataMember]
        public float Flow_total
        {
            get
            {
                return Entity.Flow_total;
            }
            set
            {
                // This is a float comparison, and NaN != NaN is true. So assigning NaN when the
                // value is already NaN still rewrites it and raises both events. The same holds
                // for every float property below.
                if ( ( Entity.Flow_total != value ) )
                {
                    this.SendPropertyChanging();
                    Entity.Flow_total = value;
                    this.SendPropertyChanged( "Flow_total" );
                }
            }
        }

        [DataMember]
        public float Flow_LV
        {
            get
            {
                return Entity.Flow_LV;
            }
            set
            {
                if ( ( Entity.Flow_LV != value ) )
                {
                    this.SendPropertyChanging();
                    Entity.Flow_LV = value;
                    this.SendPropertyChanged( "Flow_LV" );
                }
            }
        }

        [DataMember]
        public float Flow_HV
        {
            get
            {
                return Entity.Flow_HV;
            }
            set
            {
                if ( ( Entity.Flow_HV != value ) )
                {
                    this.SendPropertyChanging();
                    Entity.Flow_HV = value;
                    this.SendPropertyChanged( "Flow_HV" );
                }
            }
        }

        [DataMember]
        public float Flow_HV_pct
        {
            get
            {
                return Entity.Flow_HV_pct;
            }
            set
            {
                // The percentage is stored as given. Nothing here derives it from Flow_HV and
                // Flow_total or checks its range.
                if ( ( Entity.Flow_HV_pct != value ) )
                {
                    this.SendPropertyChanging();
                    Entity.Flow_HV_pct = value;
                    this.SendPropertyChanged( "Flow_HV_pct" );
                }
            }
        }

        [DataMember]
        public float Flow_total_capconstr
        {
            get
            {
                return Entity.Flow_total_capconstr;
            }
            set
            {
                if ( ( Entity.Flow_total_capconstr != value ) )
                {
                    this.SendPropertyChanging();
                    Entity.Flow_total_capconstr = value;
                    this.SendPropertyChanged( "Flow_total_capconstr" );
                }
            }
        }

        [DataMember]
        public float Flow_LV_capconstr
        {
            get
            {
                return Entity.Flow_LV_capconstr;
            }
            set
            {
                if ( ( Entity.Flow_LV_capconstr != value ) )
                {
                    this.SendPropertyChanging();
                    Entity.Flow_LV_capconstr = value;
                    this.SendPropertyChanged( "Flow_LV_capconstr" );
                }
            }
        }

        [DataMember]
        public float Flow_HV_capconstr
        {
            get
            {
                return Entity.Flow_HV_capconstr;
            }
            set
            {
                if ( ( Entity.Flow_HV_capconstr != value ) )
                {
                    this.SendPropertyChanging();
                    Entity.Flow_HV_capconstr = value;
                    this.SendPropertyChanged( "Flow_HV_capconstr" );
                }
            }
        }

        [DataMember]
        public float Flow_HV_pct_capconstr
        {
            get
            {
                return Entity.Flow_HV_pct_capconstr;
            }
            set
            {
                if ( ( Entity.Flow_HV_pct_capconstr != value ) )
                {
                    this.SendPropertyChanging();
                    Entity.Flow_HV_pct_capconstr = value;
                    this.SendPropertyChanged( "Flow_HV_pct_capconstr" );
                }
            }
        }

        [DataMember]
        public float Delay_control_total
        {
            get
            {
                return Entity.Delay_control_total;
            }
            set
            {
                if ( ( Entity.Delay_control_total != value ) )
                {
                    this.SendPropertyChanging();
                    Entity.Delay_control_total = value;
                    this.SendPropertyChanged( "Delay_control_total" );
                }
            }
        }

        [DataMember]
        public float Stops_total
        {
            get
            {
                return Entity.Stops_total;
            }
            set
            {
                if ( ( Entity.Stops_total != value ) )
                {
                    this.SendPropertyChanging();
                    Entity.Stops_total = value;
                    this.SendPropertyChanged( "Stops_total" );
                }
            }
        }

        [DataMember]
        public float Travel_distance_total
        {
            get
            {
                return Entity.Travel_distance_total;
            }
            set
            {
                if ( ( Entity.Travel_distance_total != value ) )
                {
                    this.SendPropertyChanging();
                    Entity.Travel_distance_total = value;
                    this.SendPropertyChanged( "Travel_distance_total" );
                }
            }
        }

        [DataMember]
        public float Travel_time_total
        {
            get
            {
                return Entity.Travel_time_total;
            }
            set
            {
                if ( ( Entity.Travel_time_total != value ) )
                {
                    this.SendPropertyChanging();
                    Entity.Travel_time_total = value;
                    this.SendPropertyChanged( "Travel_time_total" );
                }
            }
        }

        [DataMember]
        public float Operating_cost_total
        {
            get
            {
                return Entity.Operating_cost_total;
            }
            set
            {
                if ( ( Entity.Operating_cost_total != value ) )
                {
                    this.SendPropertyChanging();
                    Entity.Operating_cost_total = value;
                    this.SendPropertyChanged( "Operating_cost_total" );
                }
            }
        }

        [DataMember]
        public float Fuel_consumption_total
        {
            get
            {
                return Entity.Fuel_consumption_total;
            }
            set
            {
                if ( ( Entity.Fuel_consumption_total != value ) )
                {
                    this.SendPropertyChanging();
                    Entity.Fuel_consumption_total = value;
                    this.SendPropertyChanged( "Fuel_consumption_total" );
                }
            }
        }

        [DataMember]
        public float Carbon_dioxide_total
        {
            get
            {
                return Entity.Carbon_dioxide_total;
            }
            set
            {
                if ( ( Entity.Carbon_dioxide_total != value ) )
                {
                    this.SendPropertyChanging();
                    Entity.Carbon_dioxide_total = value;
                    this.SendPropertyChanged( "Carbon_dioxide_total" );
                }
            }
        }

        [DataMember]
        public float Carbon_monoxide_total
        {
            get
            {
                return Entity.Carbon_monoxide_total;
            }
            set
            {
                if ( ( Entity.Carbon_monoxide_total != value ) )
                {
                    this.SendPropertyChanging();
                    Entity.Carbon_monoxide_total = value;
                    this.SendPropertyChanged( "Carbon_monoxide_total" );
                }
            }
        }

        [DataMember]
        public float Hydrocarbons_total
        {
            get
            {
                return Entity.Hydrocarbons_total;
            }
            set
            {
                if ( ( Entity.Hydrocarbons_total != value ) )
                {
                    this.SendPropertyChanging();
                    Entity.Hydrocarbons_total = value;
                    this.SendPropertyChanged( "Hydrocarbons_total" );
                }
            }
        }

        [DataMember]
        public float Nox_total
        {
            get
            {
                return Entity.Nox_total;
            }
            set
            {
                if ( ( Entity.Nox_total != value ) )
                {
                    this.SendPropertyChanging();
                    Entity.Nox_total = value;
                    this.SendPropertyChanged( "Nox_total" );
                }
            }
        }

        /// <summary>
        /// Wrapper-level parent reference, held separately from Entity.Outputset. It has no
        /// DataMember attribute, so it is not serialized and is null after deserialization.
        /// </summary>
        private Outputset _Outputset;

        public Outputset Outputset
        {
            get
            {
                return this._Outputset;
            }
            set
            {
                // Reference comparison: assigning the same parent object again raises no events
                // and changes no collections.
                if ( ( this._Outputset != value ) )
                {
                    // Only one Changing and one Changed event fire, even when switching directly
                    // from one parent to another.
                    this.SendPropertyChanging();
                    if ( ( this._Outputset != null ) )
                    {
                        // The old parent is kept in a local because _Outputset is cleared before
                        // this wrapper is removed from the old parent's collection. Suppose that
                        // removal calls back into this setter with null: the equality check then
                        // stops the call from re-entering.
                        Outputset tempOutputset = this._Outputset;
                        // Detach happens at the entity level first, clearing the entity's parent
                        // and removing it from the old parent entity's collection. The
                        // wrapper-level detach follows.
                        Entity.Outputset = null;
                        tempOutputset.Entity.Output_site_vehicle_annuals.Remove( Entity );
                        this._Outputset = null;
                        tempOutputset.Output_site_vehicle_annuals.Remove( this );
                    }
                    this._Outputset = value;
                    if ( ( value != null ) )
                    {
                        // Attach is the reverse of detach: the wrapper is added to the new
                        // parent's wrapper collection first, then the entities are linked.
                        value.Output_site_vehicle_annuals.Add( this );
                        // The entity link is made only if the entity does not already point at the
                        // new parent's entity. This keeps the entity from being added twice to
                        // that collection. For example, if the wrapped entity already belongs to
                        // parent P and the wrapper is assigned P's wrapper, only the wrapper
                        // collection changes.
                        if ( ( Entity.Outputset != value.Entity ) )
                        {
                            Entity.Outputset = value.Entity;
                            value.Entity.Output_site_vehicle_annuals.Add( Entity );
                        }
                    }
                    // A null value gives a plain detach: the old links are removed and nothing is
                    // added.
                    this.SendPropertyChanged( "Outputset" );
                }
            }
        }

        /// <summary>
        /// A supplied entity is used as-is; only null yields a freshly constructed entity. The
        /// default parameter value lets callers omit the argument.
        /// </summary>
        private void Initialize( AlroVex.SI.Entities.ProjectDB.Output_site_vehicle_annual entity = null )
        {
            // The assignment goes through the Entity property, so no notifications are raised
            // here.
            this.Entity = (entity == null ? new AlroVex.SI.Entities.ProjectDB.Output_site_vehicle_annual() : entity);
        }

        /// <summary>
        /// DataContractSerializer does not run constructors. Without this hook Entity would be
        /// null, and the first DataMember setter the serializer called would throw. It runs before
        /// member values are assigned, so each one is written into the fresh entity. It is hidden
        /// from editor code completion because only the serializer is meant to call it.
        /// </summary>
        [System.ComponentModel.EditorBrowsable( System.ComponentModel.EditorBrowsableState.Never )]
        [System.Runtime.Serialization.OnDeserializing]
        public void OnDeserializing( System.Runtime.Serialization.StreamingContext context )
        {
            this.Initialize( null );
        }
    }
}
