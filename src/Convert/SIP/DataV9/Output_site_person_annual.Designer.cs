using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;

namespace AlroVex.SI.Convert.SIP.DataV9
{
    /// <summary>
    /// Annual outputs per person for a site
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    public partial class Output_site_person_annual : INotifyPropertyChanging, INotifyPropertyChanged
    {
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Entities.ProjectDB.Output_site_person_annual _entity;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangingEventHandler _propertyChanging;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangedEventHandler _propertyChanged;

        /// <summary>
        /// Primary key
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.ComponentModel.DataAnnotations.KeyAttribute()]
        public int Output_site_person_annual_id
        {
            get
            {
                return Entity.Output_site_person_annual_id;
            }
            set
            {
                if ((Entity.Output_site_person_annual_id != value))
                {
                    SendPropertyChanging();
                    Entity.Output_site_person_annual_id = value;
                    SendPropertyChanged("Output_site_person_annual_id");
                }
            }
        }

        /// <summary>
        /// Foreign key to outputset table
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Outputset_id
        {
            get
            {
                return Entity.Outputset_id;
            }
            set
            {
                if ((Entity.Outputset_id != value))
                {
                    SendPropertyChanging();
                    Entity.Outputset_id = value;
                    SendPropertyChanged("Outputset_id");
                }
            }
        }

        /// <summary>
        /// Total demand flow
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Single Demand_flow_total
        {
            get
            {
                return Entity.Demand_flow_total;
            }
            set
            {
                if ((Entity.Demand_flow_total != value))
                {
                    SendPropertyChanging();
                    Entity.Demand_flow_total = value;
                    SendPropertyChanged("Demand_flow_total");
                }
            }
        }

        /// <summary>
        /// Total arrival flow
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Single Arrival_flow_total
        {
            get
            {
                return Entity.Arrival_flow_total;
            }
            set
            {
                if ((Entity.Arrival_flow_total != value))
                {
                    SendPropertyChanging();
                    Entity.Arrival_flow_total = value;
                    SendPropertyChanged("Arrival_flow_total");
                }
            }
        }

        /// <summary>
        /// Total control delay
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Single Delay_control_total
        {
            get
            {
                return Entity.Delay_control_total;
            }
            set
            {
                if ((Entity.Delay_control_total != value))
                {
                    SendPropertyChanging();
                    Entity.Delay_control_total = value;
                    SendPropertyChanged("Delay_control_total");
                }
            }
        }

        /// <summary>
        /// Total stops
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Single Stops_total
        {
            get
            {
                return Entity.Stops_total;
            }
            set
            {
                if ((Entity.Stops_total != value))
                {
                    SendPropertyChanging();
                    Entity.Stops_total = value;
                    SendPropertyChanged("Stops_total");
                }
            }
        }

        /// <summary>
        /// Total travel distance
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Single Travel_distance_total
        {
            get
            {
                return Entity.Travel_distance_total;
            }
            set
            {
                if ((Entity.Travel_distance_total != value))
                {
                    SendPropertyChanging();
                    Entity.Travel_distance_total = value;
                    SendPropertyChanged("Travel_distance_total");
                }
            }
        }

        /// <summary>
        /// Total travel time
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Single Travel_time_total
        {
            get
            {
                return Entity.Travel_time_total;
            }
            set
            {
                if ((Entity.Travel_time_total != value))
                {
                    SendPropertyChanging();
                    Entity.Travel_time_total = value;
                    SendPropertyChanged("Travel_time_total");
                }
            }
        }

        /// <summary>
        /// Total operating cost
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Single Operating_cost_total
        {
            get
            {
                return Entity.Operating_cost_total;
            }
            set
            {
                if ((Entity.Operating_cost_total != value))
                {
                    SendPropertyChanging();
                    Entity.Operating_cost_total = value;
                    SendPropertyChanged("Operating_cost_total");
                }
            }
        }

        /// <summary>
        /// m>1 One-to-many relationship 'Outputset_Output_site_person_annuals'
        /// </summary>
        public Outputset Outputset
        {
            get
            {
                return _Outputset;
            }
            set
            {
                if ((_Outputset != value))
                {
                    SendPropertyChanging();
                    Outputset previous = _Outputset;
                    if ((previous != null))
                    {
                        Entity.Outputset = null;
                        previous.Entity.Output_site_person_annuals.Remove(Entity);
                        this._Outputset = null;
                        previous.Output_site_person_annuals.Remove(this);
                    }
                    this._Outputset = value;
                    if ((value != null))
                    {
                        value.Output_site_person_annuals.RemoveWhere(o => o.Entity == Entity);
                        value.Output_site_person_annuals.Add(this);
                        if ((Entity.Outputset != value.Entity))
                        {
                            Entity.Outputset = value.Entity;
                            value.Entity.Output_site_person_annuals.Add(Entity);
                        }
                    }
                    SendPropertyChanged("Outputset");
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the Output_site_person_annual class.
        /// </summary>
        public Output_site_person_annual()
        {
            Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the Output_site_person_annual class around the given entity.
        /// </summary>
        public Output_site_person_annual(Entities.ProjectDB.Output_site_person_annual entity)
        {
            Initialize(entity);
        }

        internal Entities.ProjectDB.Output_site_person_annual Entity
        {
            get
            {
                return this._entity;
            }
            set
            {
                this._entity = value;
            }
        }

        /// <summary>
        /// Occurs before a change to any property value of the entity.
        /// </summary>
        public event PropertyChangingEventHandler PropertyChanging
        {
            add
            {
                PropertyChangingEventHandler h = _propertyChanging;
                PropertyChangingEventHandler a;
                do
                {
                    a = h;
                    PropertyChangingEventHandler b = (PropertyChangingEventHandler)Delegate.Combine(a, value);
                    h = Interlocked.CompareExchange(ref _propertyChanging, b, a);
                } while (!(ReferenceEquals(h, a)));
            }
            remove
            {
                PropertyChangingEventHandler h = _propertyChanging;
                PropertyChangingEventHandler a;
                do
                {
                    a = h;
                    PropertyChangingEventHandler b = (PropertyChangingEventHandler)Delegate.Remove(a, value);
                    h = Interlocked.CompareExchange(ref _propertyChanging, b, a);
                } while (!(ReferenceEquals(h, a)));
            }
        }

        /// <summary>
        /// Occurs after a change has been made to a property value of the entity.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler h = _propertyChanged;
                PropertyChangedEventHandler a;
                do
                {
                    a = h;
                    PropertyChangedEventHandler b = (PropertyChangedEventHandler)Delegate.Combine(a, value);
                    h = Interlocked.CompareExchange(ref _propertyChanged, b, a);
                } while (!(ReferenceEquals(h, a)));
            }
            remove
            {
                PropertyChangedEventHandler h = _propertyChanged;
                PropertyChangedEventHandler a;
                do
                {
                    a = h;
                    PropertyChangedEventHandler b = (PropertyChangedEventHandler)Delegate.Remove(a, value);
                    h = Interlocked.CompareExchange(ref _propertyChanged, b, a);
                } while (!(ReferenceEquals(h, a)));
            }
        }

        /// <summary>
        /// Raises the PropertyChanging event.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if ((this._propertyChanging != null))
            {
                this._propertyChanging(this, emptyChangingEventArgs);
            }
        }

        /// <summary>
        /// Raises the PropertyChanged event with the given property name.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((this._propertyChanged != null))
            {
                this._propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private void Initialize(Entities.ProjectDB.Output_site_person_annual entity = null)
        {
            Entity = entity ?? new Entities.ProjectDB.Output_site_person_annual();
        }

        [global::System.Runtime.Serialization.OnDeserializingAttribute()]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnDeserializing(global::System.Runtime.Serialization.StreamingContext context)
        {
            Initialize();
        }

        private Outputset _Outputset;
    }
}
