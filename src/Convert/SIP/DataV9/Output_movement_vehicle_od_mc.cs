/*
 * Wraps an Entities.ProjectDB Output_movement_vehicle_od_mc record in a serializable object that
 * raises change notifications. Each data property reads and writes straight through to the wrapped
 * record and keeps no copy of its own, so the record is the one store of values. Each setter
 * compares the new value with the record's value. Only when they differ does it raise
 * PropertyChanging, write the record, then raise PropertyChanged with the property's name. Both
 * constructors hand over to Initialize. The Entity accessor lets code in the same assembly read or
 * replace the wrapped record, and the IsReference data contract makes a serializer keep repeated
 * references to one instance as one object.
 */
namespace AlroVex.SI.Convert.SIP.DataV9
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using System.Runtime.Serialization;
    using System.Diagnostics.CodeAnalysis;

    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    public partial class Output_movement_vehicle_od_mc : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// One shared static argument object goes with every PropertyChanging call. Its property
        /// name is always the empty string, so a listener cannot tell from the arguments which
        /// property is about to change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        /// <summary>
        /// Backing store for every data property. No getter or setter checks it for null, so a
        /// record must be in place before any of them is used.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private AlroVex.SI.Entities.ProjectDB.Output_movement_vehicle_od_mc entity;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangingEventHandler onFieldChanging;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangedEventHandler onFieldChanged;
        private Output_movement_vehicle_od _Output_movement_vehicle_od;
        private HashSet<Output_movement_vehicle_od_mc_gp> _Output_movement_vehicle_od_mc_gps;

        public Output_movement_vehicle_od_mc()
        {
            // Hands over to the same Initialize path as the other constructor, with no record to
            // wrap.
            this.Initialize(null);
        }

        public Output_movement_vehicle_od_mc(AlroVex.SI.Entities.ProjectDB.Output_movement_vehicle_od_mc entity)
        {
            // Wraps the given record through Initialize, like the parameterless constructor.
            this.Initialize(entity);
        }

        /// <summary>
        /// Gives access to the underlying entity
        /// </summary>
        internal AlroVex.SI.Entities.ProjectDB.Output_movement_vehicle_od_mc Entity
        {
            get
            {
                return this.entity;
            }
            // Replacing the record raises no events, even though every property's value may change
            // at once.
            set
            {
                this.entity = value;
            }
        }

        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2109:ReviewVisibleEventHandlers", MessageId = "1#")]
        public event PropertyChangingEventHandler PropertyChanging
        {
            // Synchronized takes a lock on this instance, so handlers added or removed from
            // several threads are not lost.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this.onFieldChanging += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this.onFieldChanging -= value; }
        }

        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2109:ReviewVisibleEventHandlers", MessageId = "1#")]
        public event PropertyChangedEventHandler PropertyChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this.onFieldChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this.onFieldChanged -= value; }
        }

        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
        protected virtual void SendPropertyChanging()
        {
            // With no subscribers the delegate is null, and the check skips the call.
            if ((this.onFieldChanging != null))
            {
                this.onFieldChanging(this, Output_movement_vehicle_od_mc.emptyChangingEventArgs);
            }
        }

        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
        protected virtual void SendPropertyChanged(String propertyName)
        {
            // Builds new arguments on each call so that listeners get the name of the property
            // that changed, unlike the shared empty arguments sent before the change.
            if ((this.onFieldChanged != null))
            {
                this.onFieldChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// DataMember puts the value in the data contract, and Key marks this id as the record's
        /// key.
        /// </summary>
        [DataMember]
        [Key]
        public int Output_movement_vehicle_od_mc_id
        {
            get
            {
                return this.Entity.Output_movement_vehicle_od_mc_id;
            }
            set
            {
                // Setting the current value does nothing: no events fire and the record is not
                // written.
                if ((this.Entity.Output_movement_vehicle_od_mc_id != value))
                {
                    // The order matters. Listeners see PropertyChanging while the record still
                    // holds the old value, and see PropertyChanged only after the write.
                    this.SendPropertyChanging();
                    this.Entity.Output_movement_vehicle_od_mc_id = value;
                    this.SendPropertyChanged("Output_movement_vehicle_od_mc_id");
                }
            }
        }

        [DataMember]
        public int Output_movement_vehicle_od_id
        {
            get
            {
                return this.Entity.Output_movement_vehicle_od_id;
            }
            set
            {
                if ((this.Entity.Output_movement_vehicle_od_id != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Output_movement_vehicle_od_id = value;
                    this.SendPropertyChanged("Output_movement_vehicle_od_id");
                }
            }
        }

        [DataMember]
        public int MC_class
        {
            get
            {
                return this.Entity.MC_class;
            }
            set
            {
                if ((this.Entity.MC_class != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.MC_class = value;
                    this.SendPropertyChanged("MC_class");
                }
            }
        }

        [DataMember]
        public bool Calc_exists
        {
            get
            {
                return this.Entity.Calc_exists;
            }
            set
            {
                if ((this.Entity.Calc_exists != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Calc_exists = value;
                    this.SendPropertyChanged("Calc_exists");
                }
            }
        }

        [DataMember]
        public float Flow
        {
            get
            {
                return this.Entity.Flow;
            }
            set
            {
                // Floats compare exactly. For example, with Flow at 12.5, setting 12.5 raises
                // nothing, while setting 13 raises PropertyChanging, stores 13 and raises
                // PropertyChanged("Flow"). NaN never equals itself, so assigning NaN raises both
                // events every time.
                if ((this.Entity.Flow != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Flow = value;
                    this.SendPropertyChanged("Flow");
                }
            }
        }

        [DataMember]
        public float Flow_capconstr
        {
            get
            {
                return this.Entity.Flow_capconstr;
            }
            set
            {
                if ((this.Entity.Flow_capconstr != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Flow_capconstr = value;
                    this.SendPropertyChanged("Flow_capconstr");
                }
            }
        }

        [DataMember]
        public int Arrival_flow_flag
        {
            get
            {
                return this.Entity.Arrival_flow_flag;
            }
            set
            {
                // Any int is accepted. The only test is equality with the stored value, with no
                // range check.
                if ((this.Entity.Arrival_flow_flag != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Arrival_flow_flag = value;
                    this.SendPropertyChanged("Arrival_flow_flag");
                }
            }
        }

        [DataMember]
        public float Capacity_mov
        {
            get
            {
                return this.Entity.Capacity_mov;
            }
            set
            {
                // Stored as given. Nothing here derives Capacity_mov from Flow or Flow_capconstr,
                // or checks it against them.
                if ((this.Entity.Capacity_mov != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Capacity_mov = value;
                    this.SendPropertyChanged("Capacity_mov");
                }
            }
        }

        [DataMember]
        public float Deg_satn
        {
            get
            {
                return this.Entity.Deg_satn;
            }
            set
            {
                // Nothing here computes Deg_satn from Flow and Capacity_mov, so a caller that
                // changes either of those must also set this value if it is to match.
                if ((this.Entity.Deg_satn != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Deg_satn = value;
                    this.SendPropertyChanged("Deg_satn");
                }
            }
        }

        [DataMember]
        public int X1_flag
        {
            get
            {
                return this.Entity.X1_flag;
            }
            set
            {
                // Same pattern as the other int flags: the value is written unchanged and the
                // events fire only when it differs from the stored one.
                if ((this.Entity.X1_flag != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.X1_flag = value;
                    this.SendPropertyChanged("X1_flag");
                }
            }
        }
    }
}
