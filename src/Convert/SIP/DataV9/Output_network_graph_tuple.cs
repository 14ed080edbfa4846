#region Using Directives

using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using System.Runtime.CompilerServices;

#endregion //Using Directives

namespace AlroVex.SI.Convert.SIP.DataV9 { 

    // Definition of database table Output_network_graph_tuple
	[DataContract(IsReference = true)]
    /// <summary>
    /// There are no comments for Output_network_graph_tuple in the schema.
    /// </summary>
    public class Output_network_graph_tuple : INotifyPropertyChanging, INotifyPropertyChanged
    {
        
        #region Main Methods
        
        // Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="Output_network_graph_tuple" /> class.
        /// </summary>
        public Output_network_graph_tuple()
        {
            // Starts with a new, empty entity. Every numeric column reads 0, Unsettled reads
            // false, and NetworkOutput is null until it is assigned.
            Initialize();
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="Output_network_graph_tuple" /> class.
        /// </summary>
        /// <param name="entity">The Entity instance.</param>
        public Output_network_graph_tuple(AlroVex.SI.Entities.ProjectDB.Output_network_graph_tuple entity)
        {
            // Wraps the given entity in place. Passing null gives the same result as the
            // parameterless constructor, because Initialize replaces null with a new entity.
            Initialize(entity);
        }
        
        /// <summary>
        /// The Entity instance.
        /// </summary>
        internal AlroVex.SI.Entities.ProjectDB.Output_network_graph_tuple Entity { get; set; }
        
        #region INotifyPropertyChanged Members
        
        /// <summary>
        /// One shared instance serves all PropertyChanging events. Its empty property name tells
        /// listeners that an unspecified property of this object is about to change, so every
        /// PropertyChanging event is raised with the empty name rather than the real one.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        
        /// <summary>
        /// Occurs when a property value is changing.
        /// </summary>
        public event PropertyChangingEventHandler PropertyChanging;
        
        /// <summary>
        /// Called when a property value is changing.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            // With no subscribers, setters still write the value and simply skip the notification.
            if ((this.PropertyChanging != null)) {
                // The handler runs before the entity is written, so it can still read the old
                // value through the getter.
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }
        /// <summary>
        /// Occurs when a property value has changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// Called when a property value has changed.
        /// </summary>
        /// <param name="propertyName">The property name.</param>
        protected virtual void SendPropertyChanged(String propertyName)
        {
            // Reading the delegate field twice is not atomic. This matters only if handlers are
            // removed from another thread, and WPF bindings subscribe on the UI thread.
            if ((PropertyChanged != null)) {
                // A new args object is created per change, because each one carries the specific
                // property name that bound views match against.
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion //INotifyPropertyChanged Members
        
        #endregion //Main Methods
        
        #region Properties

        #region Output_network_graph_tuple_id
        // Definition of database table Output_network_graph_tuple index column Output_network_graph_tuple_id of type Int32
        /// <summary>
        /// Gets or sets the Output_network_graph_tuple_id value.
        /// </summary>
        [DataMember]
        [Key]
        public int Output_network_graph_tuple_id
        {
            get
            {
                // Every property reads straight from Entity, with no backing field here. The
                // wrapper holds no column state of its own.
                return Entity.Output_network_graph_tuple_id;
            }
            set
            {
                // Values are written and reported only when they differ. With float columns, NaN
                // never equals itself, so assigning NaN to a property that already holds NaN still
                // raises both events each time. For example, setting Deg_satn = float.NaN twice
                // notifies twice. Positive and negative zero compare equal, so switching between
                // them raises nothing and is not stored.
                if ((Entity.Output_network_graph_tuple_id != value))
                {
                    // The order is PropertyChanging, then write, then PropertyChanged. Handlers
                    // rely on this to see the old value first and the new value second. The same
                    // order applies in every setter below.
                    SendPropertyChanging();
                    Entity.Output_network_graph_tuple_id = value;
                    // The property name is passed as a literal and must match the property name
                    // exactly. WPF bindings match on this string, so renaming a property without
                    // changing its literal silently stops its bound views from updating.
                    SendPropertyChanged("Output_network_graph_tuple_id");
                }
            }
        }
        #endregion //Output_network_graph_tuple_id
        #region NetworkOutput_id
        // Definition of database table Output_network_graph_tuple column NetworkOutput_id of type Int32
        /// <summary>
        /// Gets or sets the NetworkOutput_id value.
        /// </summary>
        [DataMember]
        public int NetworkOutput_id
        {
            get
            {
                return Entity.NetworkOutput_id;
            }
            set
            {
                // Changing this id does not re-link the NetworkOutput association. The
                // NetworkOutput property is a separate link and can end up disagreeing with this
                // value.
                if ((Entity.NetworkOutput_id != value))
                {
                    SendPropertyChanging();
                    Entity.NetworkOutput_id = value;
                    SendPropertyChanged("NetworkOutput_id");
                }
            }
        }
        #endregion //NetworkOutput_id
        #region X_value
        // Definition of database table Output_network_graph_tuple column X_value of type Single
        /// <summary>
        /// Gets or sets the X_value value.
        /// </summary>
        [DataMember]
        public float X_value
        {
            get
            {
                return Entity.X_value;
            }
            set
            {
                if ((Entity.X_value != value))
                {
                    SendPropertyChanging();
                    Entity.X_value = value;
                    SendPropertyChanged("X_value");
                }
            }
        }
        #endregion //X_value
        #region Arrival_flow_total
        // Definition of database table Output_network_graph_tuple column Arrival_flow_total of type Single
        /// <summary>
        /// Gets or sets the Arrival_flow_total value.
        /// </summary>
        [DataMember]
        public float Arrival_flow_total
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
        #endregion //Arrival_flow_total
        #region Arrival_flow_total_person
        // Definition of database table Output_network_graph_tuple column Arrival_flow_total_person of type Single
        /// <summary>
        /// Gets or sets the Arrival_flow_total_person value.
        /// </summary>
        [DataMember]
        public float Arrival_flow_total_person
        {
            get
            {
                return Entity.Arrival_flow_total_person;
            }
            set
            {
                if ((Entity.Arrival_flow_total_person != value))
                {
                    SendPropertyChanging();
                    Entity.Arrival_flow_total_person = value;
                    SendPropertyChanged("Arrival_flow_total_person");
                }
            }
        }
        #endregion //Arrival_flow_total_person
        #region SpeedEfficiency
        // Definition of database table Output_network_graph_tuple column SpeedEfficiency of type Single
        /// <summary>
        /// Gets or sets the SpeedEfficiency value.
        /// </summary>
        [DataMember]
        public float SpeedEfficiency
        {
            get
            {
                return Entity.SpeedEfficiency;
            }
            set
            {
                if ((Entity.SpeedEfficiency != value))
                {
                    SendPropertyChanging();
                    Entity.SpeedEfficiency = value;
                    SendPropertyChanged("SpeedEfficiency");
                }
            }
        }
        #endregion //SpeedEfficiency
        #region Demand_flow_total
        // Definition of database table Output_network_graph_tuple column Demand_flow_total of type Single
        /// <summary>
        /// Gets or sets the Demand_flow_total value.
        /// </summary>
        [DataMember]
        public float Demand_flow_total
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
        #endregion //Demand_flow_total
        #region Capacity_effective
        // Definition of database table Output_network_graph_tuple column Capacity_effective of type Single
        /// <summary>
        /// Gets or sets the Capacity_effective value.
        /// </summary>
        [DataMember]
        public float Capacity_effective
        {
            get
            {
                return Entity.Capacity_effective;
            }
            set
            {
                if ((Entity.Capacity_effective != value))
                {
                    SendPropertyChanging();
                    Entity.Capacity_effective = value;
                    SendPropertyChanged("Capacity_effective");
                }
            }
        }
        #endregion //Capacity_effective
        #region Deg_satn
        // Definition of database table Output_network_graph_tuple column Deg_satn of type Single
        /// <summary>
        /// Gets or sets the Deg_satn value.
        /// </summary>
        [DataMember]
        public float Deg_satn
        {
            get
            {
                return Entity.Deg_satn;
            }
            set
            {
                if ((Entity.Deg_satn != value))
                {
                    SendPropertyChanging();
                    Entity.Deg_satn = value;
                    SendPropertyChanged("Deg_satn");
                }
            }
        }
        #endregion //Deg_satn
        #region Practical_spare_capacity
        // Definition of database table Output_network_graph_tuple column Practical_spare_capacity of type Single
        /// <summary>
        /// Gets or sets the Practical_spare_capacity value.
        /// </summary>
        [DataMember]
        public float Practical_spare_capacity
        {
            get
            {
                return Entity.Practical_spare_capacity;
            }
            set
            {
                if ((Entity.Practical_spare_capacity != value))
                {
                    SendPropertyChanging();
                    Entity.Practical_spare_capacity = value;
                    SendPropertyChanged("Practical_spare_capacity");
                }
            }
        }
        #endregion //Practical_spare_capacity
        #region Delay_control_average
        // Definition of database table Output_network_graph_tuple column Delay_control_average of type Single
        /// <summary>
        /// Gets or sets the Delay_control_average value.
        /// </summary>
        [DataMember]
        public float Delay_control_average
        {
            get
            {
                return Entity.Delay_control_average;
            }
            set
            {
                if ((Entity.Delay_control_average != value))
                {
                    SendPropertyChanging();
                    Entity.Delay_control_average = value;
                    SendPropertyChanged("Delay_control_average");
                }
            }
        }
        #endregion //Delay_control_average
        #region Delay_control_average_worstmov
        // Definition of database table Output_network_graph_tuple column Delay_control_average_worstmov of type Single
        /// <summary>
        /// Gets or sets the Delay_control_average_worstmov value.
        /// </summary>
        [DataMember]
        public float Delay_control_average_worstmov
        {
            get
            {
                return Entity.Delay_control_average_worstmov;
            }
            set
            {
                if ((Entity.Delay_control_average_worstmov != value))
                {
                    SendPropertyChanging();
                    Entity.Delay_control_average_worstmov = value;
                    SendPropertyChanged("Delay_control_average_worstmov");
                }
            }
        }
        #endregion //Delay_control_average_worstmov
        #region Level_of_service
        // Definition of database table Output_network_graph_tuple column Level_of_service of type Int32
        /// <summary>
        /// Gets or sets the Level_of_service value.
        /// </summary>
        [DataMember]
        public int Level_of_service
        {
            get
            {
                return Entity.Level_of_service;
            }
            set
            {
                // Level_of_service is an int, so the comparison is exact and repeated assignments
                // of the same value never notify.
                if ((Entity.Level_of_service != value))
                {
                    SendPropertyChanging();
                    Entity.Level_of_service = value;
                    SendPropertyChanged("Level_of_service");
                }
            }
        }
        #endregion //Level_of_service
        #region Stop_rate
        // Definition of database table Output_network_graph_tuple column Stop_rate of type Single
        /// <summary>
        /// Gets or sets the Stop_rate value.
        /// </summary>
        [DataMember]
        public float Stop_rate
        {
            get
            {
                return Entity.Stop_rate;
            }
            set
            {
                if ((Entity.Stop_rate != value))
                {
                    SendPropertyChanging();
                    Entity.Stop_rate = value;
                    SendPropertyChanged("Stop_rate");
                }
            }
        }
        #endregion //Stop_rate
        #region Queue_maxback_percentile
        // Definition of database table Output_network_graph_tuple column Queue_maxback_percentile of type Single
        /// <summary>
        /// Gets or sets the Queue_maxback_percentile value.
        /// </summary>
        [DataMember]
        public float Queue_maxback_percentile
        {
            get
            {
                return Entity.Queue_maxback_percentile;
            }
            set
            {
                if ((Entity.Queue_maxback_percentile != value))
                {
                    SendPropertyChanging();
                    Entity.Queue_maxback_percentile = value;
                    SendPropertyChanged("Queue_maxback_percentile");
                }
            }
        }
        #endregion //Queue_maxback_percentile
        #region Queue_dist_maxback_percentile
        // Definition of database table Output_network_graph_tuple column Queue_dist_maxback_percentile of type Single
        /// <summary>
        /// Gets or sets the Queue_dist_maxback_percentile value.
        /// </summary>
        [DataMember]
        public float Queue_dist_maxback_percentile
        {
            get
            {
                return Entity.Queue_dist_maxback_percentile;
            }
            set
            {
                if ((Entity.Queue_dist_maxback_percentile != value))
                {
                    SendPropertyChanging();
                    Entity.Queue_dist_maxback_percentile = value;
                    SendPropertyChanged("Queue_dist_maxback_percentile");
                }
            }
        }
        #endregion //Queue_dist_maxback_percentile
        #region Performance_index
        // Definition of database table Output_network_graph_tuple column Performance_index of type Single
        /// <summary>
        /// Gets or sets the Performance_index value.
        /// </summary>
        [DataMember]
        public float Performance_index
        {
            get
            {
                return Entity.Performance_index;
            }
            set
            {
                if ((Entity.Performance_index != value))
                {
                    SendPropertyChanging();
                    Entity.Performance_index = value;
                    SendPropertyChanged("Performance_index");
                }
            }
        }
        #endregion //Performance_index
        #region Travel_speed
        // Definition of database table Output_network_graph_tuple column Travel_speed of type Single
        /// <summary>
        /// Gets or sets the Travel_speed value.
        /// </summary>
        [DataMember]
        public float Travel_speed
        {
            get
            {
                return Entity.Travel_speed;
            }
            set
            {
                if ((Entity.Travel_speed != value))
                {
                    SendPropertyChanging();
                    Entity.Travel_speed = value;
                    SendPropertyChanged("Travel_speed");
                }
            }
        }
        #endregion //Travel_speed
        #region Cycle_time
        // Definition of database table Output_network_graph_tuple column Cycle_time of type Single
        /// <summary>
        /// Gets or sets the Cycle_time value.
        /// </summary>
        [DataMember]
        public float Cycle_time
        {
            get
            {
                return Entity.Cycle_time;
            }
            set
            {
                if ((Entity.Cycle_time != value))
                {
                    SendPropertyChanging();
                    Entity.Cycle_time = value;
                    SendPropertyChanged("Cycle_time");
                }
            }
        }
        #endregion //Cycle_time
        #region Fuel_consumption_total
        // Definition of database table Output_network_graph_tuple column Fuel_consumption_total of type Single
        /// <summary>
        /// Gets or sets the Fuel_consumption_total value.
        /// </summary>
        [DataMember]
        public float Fuel_consumption_total
        {
            get
            {
                return Entity.Fuel_consumption_total;
            }
            set
            {
                if ((Entity.Fuel_consumption_total != value))
                {
                    SendPropertyChanging();
                    Entity.Fuel_consumption_total = value;
                    SendPropertyChanged("Fuel_consumption_total");
                }
            }
        }
        #endregion //Fuel_consumption_total
        #region Hydrocarbons_total
        // Definition of database table Output_network_graph_tuple column Hydrocarbons_total of type Single
        /// <summary>
        /// Gets or sets the Hydrocarbons_total value.
        /// </summary>
        [DataMember]
        public float Hydrocarbons_total
        {
            get
            {
                return Entity.Hydrocarbons_total;
            }
            set
            {
                if ((Entity.Hydrocarbons_total != value))
                {
                    SendPropertyChanging();
                    Entity.Hydrocarbons_total = value;
                    SendPropertyChanged("Hydrocarbons_total");
                }
            }
        }
        #endregion //Hydrocarbons_total
        #region Nox_total
        // Definition of database table Output_network_graph_tuple column Nox_total of type Single
        /// <summary>
        /// Gets or sets the Nox_total value.
        /// </summary>
        [DataMember]
        public float Nox_total
        {
            get
            {
                return Entity.Nox_total;
            }
            set
            {
                if ((Entity.Nox_total != value))
                {
                    SendPropertyChanging();
                    Entity.Nox_total = value;
                    SendPropertyChanged("Nox_total");
                }
            }
        }
        #endregion //Nox_total
        #region Carbon_monoxide_total
        // Definition of database table Output_network_graph_tuple column Carbon_monoxide_total of type Single
        /// <summary>
        /// Gets or sets the Carbon_monoxide_total value.
        /// </summary>
        [DataMember]
        public float Carbon_monoxide_total
        {
            get
            {
                return Entity.Carbon_monoxide_total;
            }
            set
            {
                if ((Entity.Carbon_monoxide_total != value))
                {
                    SendPropertyChanging();
                    Entity.Carbon_monoxide_total = value;
                    SendPropertyChanged("Carbon_monoxide_total");
                }
            }
        }
        #endregion //Carbon_monoxide_total
        #region Carbon_dioxide_total
        // Definition of database table Output_network_graph_tuple column Carbon_dioxide_total of type Single
        /// <summary>
        /// Gets or sets the Carbon_dioxide_total value.
        /// </summary>
        [DataMember]
        public float Carbon_dioxide_total
        {
            get
            {
                return Entity.Carbon_dioxide_total;
            }
            set
            {
                if ((Entity.Carbon_dioxide_total != value))
                {
                    SendPropertyChanging();
                    Entity.Carbon_dioxide_total = value;
                    SendPropertyChanged("Carbon_dioxide_total");
                }
            }
        }
        #endregion //Carbon_dioxide_total
        #region Operating_cost_total
        // Definition of database table Output_network_graph_tuple column Operating_cost_total of type Single
        /// <summary>
        /// Gets or sets the Operating_cost_total value.
        /// </summary>
        [DataMember]
        public float Operating_cost_total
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
        #endregion //Operating_cost_total
        #region Unsettled
        // Definition of database table Output_network_graph_tuple column Unsettled of type Boolean
        /// <summary>
        /// Gets or sets the Unsettled value.
        /// </summary>
        [DataMember]
        public bool Unsettled
        {
            get
            {
                return Entity.Unsettled;
            }
            set
            {
                // A bool column, so only a true/false flip writes and notifies.
                if ((Entity.Unsettled != value))
                {
                    SendPropertyChanging();
                    Entity.Unsettled = value;
                    SendPropertyChanged("Unsettled");
                }
            }
        }
        #endregion //Unsettled
        #region Demand_flow_total_ped
        // Definition of database table Output_network_graph_tuple column Demand_flow_total_ped of type Single
        /// <summary>
        /// Gets or sets the Demand_flow_total_ped value.
        /// </summary>
        [DataMember]
        public float Demand_flow_total_ped
        {
            get
            {
                return Entity.Demand_flow_total_ped;
            }
            set
            {
                if ((Entity.Demand_flow_total_ped != value))
                {
                    SendPropertyChanging();
                    Entity.Demand_flow_total_ped = value;
                    SendPropertyChanged("Demand_flow_total_ped");
                }
            }
        }
        #endregion //Demand_flow_total_ped
        #region Demand_flow_total_person
        // Definition of database table Output_network_graph_tuple column Demand_flow_total_person of type Single
        /// <summary>
        /// Gets or sets the Demand_flow_total_person value.
        /// </summary>
        [DataMember]
        public float Demand_flow_total_person
        {
            get
            {
                return Entity.Demand_flow_total_person;
            }
            set
            {
                if ((Entity.Demand_flow_total_person != value))
                {
                    SendPropertyChanging();
                    Entity.Demand_flow_total_person = value;
                    SendPropertyChanged("Demand_flow_total_person");
                }
            }
        }
        #endregion //Demand_flow_total_person
        #region Perc_heavy_veh
        // Definition of database table Output_network_graph_tuple column Perc_heavy_veh of type Single
        /// <summary>
        /// Gets or sets the Perc_heavy_veh value.
        /// </summary>
        [DataMember]
        public float Perc_heavy_veh
        {
            get
            {
                return Entity.Perc_heavy_veh;
            }
            set
            {
                if ((Entity.Perc_heavy_veh != value))
                {
                    SendPropertyChanging();
                    Entity.Perc_heavy_veh = value;
                    SendPropertyChanged("Perc_heavy_veh");
                }
            }
        }
        #endregion //Perc_heavy_veh
        #region Deg_satn_ped
        // Definition of database table Output_network_graph_tuple column Deg_satn_ped of type Single
        /// <summary>
        /// Gets or sets the Deg_satn_ped value.
        /// </summary>
        [DataMember]
        public float Deg_satn_ped
        {
            get
            {
                return Entity.Deg_satn_ped;
            }
            set
            {
                if ((Entity.Deg_satn_ped != value))
                {
                    SendPropertyChanging();
                    Entity.Deg_satn_ped = value;
                    SendPropertyChanged("Deg_satn_ped");
                }
            }
        }
        #endregion //Deg_satn_ped
        #region Delay_control_total_veh
        // Definition of database table Output_network_graph_tuple column Delay_control_total_veh of type Single
        /// <summary>
        /// Gets or sets the Delay_control_total_veh value.
        /// </summary>
        [DataMember]
        public float Delay_control_total_veh
        {
            get
            {
                return Entity.Delay_control_total_veh;
            }
            set
            {
                if ((Entity.Delay_control_total_veh != value))
                {
                    SendPropertyChanging();
                    Entity.Delay_control_total_veh = value;
                    SendPropertyChanged("Delay_control_total_veh");
                }
            }
        }
        #endregion //Delay_control_total_veh
        #region Delay_control_total_ped
        // Definition of database table Output_network_graph_tuple column Delay_control_total_ped of type Single
        /// <summary>
        /// Gets or sets the Delay_control_total_ped value.
        /// </summary>
        [DataMember]
        public float Delay_control_total_ped
        {
            get
            {
                return Entity.Delay_control_total_ped;
            }
            set
            {
                if ((Entity.Delay_control_total_ped != value))
                {
                    SendPropertyChanging();
                    Entity.Delay_control_total_ped = value;
                    SendPropertyChanged("Delay_control_total_ped");
                }
            }
        }
        #endregion //Delay_control_total_ped
        #region Delay_control_total_person
        // Definition of database table Output_network_graph_tuple column Delay_control_total_person of type Single
        /// <summary>
        /// Gets or sets the Delay_control_total_person value.
        /// </summary>
        [DataMember]
        public float Delay_control_total_person
        {
            get
            {
                return Entity.Delay_control_total_person;
            }
            set
            {
                if ((Entity.Delay_control_total_person != value))
                {
                    SendPropertyChanging();
                    Entity.Delay_control_total_person = value;
                    SendPropertyChanged("Delay_control_total_person");
                }
            }
        }
        #endregion //Delay_control_total_person
        #region Delay_control_average_veh
        // Definition of database table Output_network_graph_tuple column Delay_control_average_veh of type Single
        /// <summary>
        /// Gets or sets the Delay_control_average_veh value.
        /// </summary>
        [DataMember]
        public float Delay_control_average_veh
        {
            get
            {
                return Entity.Delay_control_average_veh;
            }
            set
            {
                if ((Entity.Delay_control_average_veh != value))
                {
                    SendPropertyChanging();
                    Entity.Delay_control_average_veh = value;
                    SendPropertyChanged("Delay_control_average_veh");
                }
            }
        }
        #endregion //Delay_control_average_veh
        #region Delay_control_average_ped
        // Definition of database table Output_network_graph_tuple column Delay_control_average_ped of type Single
        /// <summary>
        /// Gets or sets the Delay_control_average_ped value.
        /// </summary>
        [DataMember]
        public float Delay_control_average_ped
        {
            get
            {
                return Entity.Delay_control_average_ped;
            }
            set
            {
                if ((Entity.Delay_control_average_ped != value))
                {
                    SendPropertyChanging();
                    Entity.Delay_control_average_ped = value;
                    SendPropertyChanged("Delay_control_average_ped");
                }
            }
        }
        #endregion //Delay_control_average_ped
        #region Delay_control_average_worstlane
        // Definition of database table Output_network_graph_tuple column Delay_control_average_worstlane of type Single
        /// <summary>
        /// Gets or sets the Delay_control_average_worstlane value.
        /// </summary>
        [DataMember]
        public float Delay_control_average_worstlane
        {
            get
            {
                return Entity.Delay_control_average_worstlane;
            }
            set
            {
                if ((Entity.Delay_control_average_worstlane != value))
                {
                    SendPropertyChanging();
                    Entity.Delay_control_average_worstlane = value;
                    SendPropertyChanged("Delay_control_average_worstlane");
                }
            }
        }
        #endregion //Delay_control_average_worstlane
        #region Delay_control_average_worstmov_ped
        // Definition of database table Output_network_graph_tuple column Delay_control_average_worstmov_ped of type Single
        /// <summary>
        /// Gets or sets the Delay_control_average_worstmov_ped value.
        /// </summary>
        [DataMember]
        public float Delay_control_average_worstmov_ped
        {
            get
            {
                return Entity.Delay_control_average_worstmov_ped;
            }
            set
            {
                if ((Entity.Delay_control_average_worstmov_ped != value))
                {
                    SendPropertyChanging();
                    Entity.Delay_control_average_worstmov_ped = value;
                    SendPropertyChanged("Delay_control_average_worstmov_ped");
                }
            }
        }
        #endregion //Delay_control_average_worstmov_ped
        #region Delay_control_average_worstmov_person
        // Definition of database table Output_network_graph_tuple column Delay_control_average_worstmov_person of type Single
        /// <summary>
        /// Gets or sets the Delay_control_average_worstmov_person value.
        /// </summary>
        [DataMember]
        public float Delay_control_average_worstmov_person
        {
            get
            {
                return Entity.Delay_control_average_worstmov_person;
            }
            set
            {
                if ((Entity.Delay_control_average_worstmov_person != value))
                {
                    SendPropertyChanging();
                    Entity.Delay_control_average_worstmov_person = value;
                    SendPropertyChanged("Delay_control_average_worstmov_person");
                }
            }
        }
        #endregion //Delay_control_average_worstmov_person
        #region Delay_geometric_average
        // Definition of database table Output_network_graph_tuple column Delay_geometric_average of type Single
        /// <summary>
        /// Gets or sets the Delay_geometric_average value.
        /// </summary>
        [DataMember]
        public float Delay_geometric_average
        {
            get
            {
                return Entity.Delay_geometric_average;
            }
            set
            {
                if ((Entity.Delay_geometric_average != value))
                {
                    SendPropertyChanging();
                    Entity.Delay_geometric_average = value;
                    SendPropertyChanged("Delay_geometric_average");
                }
            }
        }
        #endregion //Delay_geometric_average
        #region Delay_stopline_average
        // Definition of database table Output_network_graph_tuple column Delay_stopline_average of type Single
        /// <summary>
        /// Gets or sets the Delay_stopline_average value.
        /// </summary>
        [DataMember]
        public float Delay_stopline_average
        {
            get
            {
                return Entity.Delay_stopline_average;
            }
            set
            {
                if ((Entity.Delay_stopline_average != value))
                {
                    SendPropertyChanging();
                    Entity.Delay_stopline_average = value;
                    SendPropertyChanged("Delay_stopline_average");
                }
            }
        }
        #endregion //Delay_stopline_average
        #region Level_of_service_veh
        // Definition of database table Output_network_graph_tuple column Level_of_service_veh of type Int32
        /// <summary>
        /// Gets or sets the Level_of_service_veh value.
        /// </summary>
        [DataMember]
        public int Level_of_service_veh
        {
            get
            {
                return Entity.Level_of_service_veh;
            }
            set
            {
                if ((Entity.Level_of_service_veh != value))
                {
                    SendPropertyChanging();
                    Entity.Level_of_service_veh = value;
                    SendPropertyChanged("Level_of_service_veh");
                }
            }
        }
        #endregion //Level_of_service_veh
        #region Level_of_service_ped
        // Definition of database table Output_network_graph_tuple column Level_of_service_ped of type Int32
        /// <summary>
        /// Gets or sets the Level_of_service_ped value.
        /// </summary>
        [DataMember]
        public int Level_of_service_ped
        {
            get
            {
                return Entity.Level_of_service_ped;
            }
            set
            {
                if ((Entity.Level_of_service_ped != value))
                {
                    SendPropertyChanging();
                    Entity.Level_of_service_ped = value;
                    SendPropertyChanged("Level_of_service_ped");
                }
            }
        }
        #endregion //Level_of_service_ped
        #region Total_stops_veh
        // Definition of database table Output_network_graph_tuple column Total_stops_veh of type Single
        /// <summary>
        /// Gets or sets the Total_stops_veh value.
        /// </summary>
        [DataMember]
        public float Total_stops_veh
        {
            get
            {
                return Entity.Total_stops_veh;
            }
            set
            {
                if ((Entity.Total_stops_veh != value))
                {
                    SendPropertyChanging();
                    Entity.Total_stops_veh = value;
                    SendPropertyChanged("Total_stops_veh");
                }
            }
        }
        #endregion //Total_stops_veh
        #region Total_stops_ped
        // Definition of database table Output_network_graph_tuple column Total_stops_ped of type Single
        /// <summary>
        /// Gets or sets the Total_stops_ped value.
        /// </summary>
        [DataMember]
        public float Total_stops_ped
        {
            get
            {
                return Entity.Total_stops_ped;
            }
            set
            {
                if ((Entity.Total_stops_ped != value))
                {
                    SendPropertyChanging();
                    Entity.Total_stops_ped = value;
                    SendPropertyChanged("Total_stops_ped");
                }
            }
        }
        #endregion //Total_stops_ped
        #region Total_stops_person
        // Definition of database table Output_network_graph_tuple column Total_stops_person of type Single
        /// <summary>
        /// Gets or sets the Total_stops_person value.
        /// </summary>
        [DataMember]
        public float Total_stops_person
        {
            get
            {
                return Entity.Total_stops_person;
            }
            set
            {
                if ((Entity.Total_stops_person != value))
                {
                    SendPropertyChanging();
                    Entity.Total_stops_person = value;
                    SendPropertyChanged("Total_stops_person");
                }
            }
        }
        #endregion //Total_stops_person
        #region Stop_rate_veh
        // Definition of database table Output_network_graph_tuple column Stop_rate_veh of type Single
        /// <summary>
        /// Gets or sets the Stop_rate_veh value.
        /// </summary>
        [DataMember]
        public float Stop_rate_veh
        {
            get
            {
                return Entity.Stop_rate_veh;
            }
            set
            {
                if ((Entity.Stop_rate_veh != value))
                {
                    SendPropertyChanging();
                    Entity.Stop_rate_veh = value;
                    SendPropertyChanged("Stop_rate_veh");
                }
            }
        }
        #endregion //Stop_rate_veh
        #region Stop_rate_ped
        // Definition of database table Output_network_graph_tuple column Stop_rate_ped of type Single
        /// <summary>
        /// Gets or sets the Stop_rate_ped value.
        /// </summary>
        [DataMember]
        public float Stop_rate_ped
        {
            get
            {
                return Entity.Stop_rate_ped;
            }
            set
            {
                if ((Entity.Stop_rate_ped != value))
                {
                    SendPropertyChanging();
                    Entity.Stop_rate_ped = value;
                    SendPropertyChanged("Stop_rate_ped");
                }
            }
        }
        #endregion //Stop_rate_ped
        #region Prop_queued_veh
        // Definition of database table Output_network_graph_tuple column Prop_queued_veh of type Single
        /// <summary>
        /// Gets or sets the Prop_queued_veh value.
        /// </summary>
        [DataMember]
        public float Prop_queued_veh
        {
            get
            {
                return Entity.Prop_queued_veh;
            }
            set
            {
                if ((Entity.Prop_queued_veh != value))
                {
                    SendPropertyChanging();
                    Entity.Prop_queued_veh = value;
                    SendPropertyChanged("Prop_queued_veh");
                }
            }
        }
        #endregion //Prop_queued_veh
        #region Prop_queued_ped
        // Definition of database table Output_network_graph_tuple column Prop_queued_ped of type Single
        /// <summary>
        /// Gets or sets the Prop_queued_ped value.
        /// </summary>
        [DataMember]
        public float Prop_queued_ped
        {
            get
            {
                return Entity.Prop_queued_ped;
            }
            set
            {
                if ((Entity.Prop_queued_ped != value))
                {
                    SendPropertyChanging();
                    Entity.Prop_queued_ped = value;
                    SendPropertyChanged("Prop_queued_ped");
                }
            }
        }
        #endregion //Prop_queued_ped
        #region Prop_queued_person
        // Definition of database table Output_network_graph_tuple column Prop_queued_person of type Single
        /// <summary>
        /// Gets or sets the Prop_queued_person value.
        /// </summary>
        [DataMember]
        public float Prop_queued_person
        {
            get
            {
                return Entity.Prop_queued_person;
            }
            set
            {
                if ((Entity.Prop_queued_person != value))
                {
                    SendPropertyChanging();
                    Entity.Prop_queued_person = value;
                    SendPropertyChanged("Prop_queued_person");
                }
            }
        }
        #endregion //Prop_queued_person
        #region Performance_index_veh
        // Definition of database table Output_network_graph_tuple column Performance_index_veh of type Single
        /// <summary>
        /// Gets or sets the Performance_index_veh value.
        /// </summary>
        [DataMember]
        public float Performance_index_veh
        {
            get
            {
                return Entity.Performance_index_veh;
            }
            set
            {
                if ((Entity.Performance_index_veh != value))
                {
                    SendPropertyChanging();
                    Entity.Performance_index_veh = value;
                    SendPropertyChanged("Performance_index_veh");
                }
            }
        }
        #endregion //Performance_index_veh
        #region Performance_index_ped
        // Definition of database table Output_network_graph_tuple column Performance_index_ped of type Single
        /// <summary>
        /// Gets or sets the Performance_index_ped value.
        /// </summary>
        [DataMember]
        public float Performance_index_ped
        {
            get
            {
                return Entity.Performance_index_ped;
            }
            set
            {
                if ((Entity.Performance_index_ped != value))
                {
                    SendPropertyChanging();
                    Entity.Performance_index_ped = value;
                    SendPropertyChanged("Performance_index_ped");
                }
            }
        }
        #endregion //Performance_index_ped
        #region Travel_dist_total_veh
        // Definition of database table Output_network_graph_tuple column Travel_dist_total_veh of type Single
        /// <summary>
        /// Gets or sets the Travel_dist_total_veh value.
        /// </summary>
        [DataMember]
        public float Travel_dist_total_veh
        {
            get
            {
                return Entity.Travel_dist_total_veh;
            }
            set
            {
                if ((Entity.Travel_dist_total_veh != value))
                {
                    SendPropertyChanging();
                    Entity.Travel_dist_total_veh = value;
                    SendPropertyChanged("Travel_dist_total_veh");
                }
            }
        }
        #endregion //Travel_dist_total_veh
        #region Travel_dist_total_ped
        // Definition of database table Output_network_graph_tuple column Travel_dist_total_ped of type Single
        /// <summary>
        /// Gets or sets the Travel_dist_total_ped value.
        /// </summary>
        [DataMember]
        public float Travel_dist_total_ped
        {
            get
            {
                return Entity.Travel_dist_total_ped;
            }
            set
            {
                if ((Entity.Travel_dist_total_ped != value))
                {
                    SendPropertyChanging();
                    Entity.Travel_dist_total_ped = value;
                    SendPropertyChanged("Travel_dist_total_ped");
                }
            }
        }
        #endregion //Travel_dist_total_ped
        #region Travel_dist_total_person
        // Definition of database table Output_network_graph_tuple column Travel_dist_total_person of type Single
        /// <summary>
        /// Gets or sets the Travel_dist_total_person value.
        /// </summary>
        [DataMember]
        public float Travel_dist_total_person
        {
            get
            {
                return Entity.Travel_dist_total_person;
            }
            set
            {
                if ((Entity.Travel_dist_total_person != value))
                {
                    SendPropertyChanging();
                    Entity.Travel_dist_total_person = value;
                    SendPropertyChanged("Travel_dist_total_person");
                }
            }
        }
        #endregion //Travel_dist_total_person
        #region Travel_dist_av_veh
        // Definition of database table Output_network_graph_tuple column Travel_dist_av_veh of type Single
        /// <summary>
        /// Gets or sets the Travel_dist_av_veh value.
        /// </summary>
        [DataMember]
        public float Travel_dist_av_veh
        {
            get
            {
                return Entity.Travel_dist_av_veh;
            }
            set
            {
                if ((Entity.Travel_dist_av_veh != value))
                {
                    SendPropertyChanging();
                    Entity.Travel_dist_av_veh = value;
                    SendPropertyChanged("Travel_dist_av_veh");
                }
            }
        }
        #endregion //Travel_dist_av_veh
        #region Travel_dist_av_ped
        // Definition of database table Output_network_graph_tuple column Travel_dist_av_ped of type Single
        /// <summary>
        /// Gets or sets the Travel_dist_av_ped value.
        /// </summary>
        [DataMember]
        public float Travel_dist_av_ped
        {
            get
            {
                return Entity.Travel_dist_av_ped;
            }
            set
            {
                if ((Entity.Travel_dist_av_ped != value))
                {
                    SendPropertyChanging();
                    Entity.Travel_dist_av_ped = value;
                    SendPropertyChanged("Travel_dist_av_ped");
                }
            }
        }
        #endregion //Travel_dist_av_ped
        #region Travel_dist_av_person
        // Definition of database table Output_network_graph_tuple column Travel_dist_av_person of type Single
        /// <summary>
        /// Gets or sets the Travel_dist_av_person value.
        /// </summary>
        [DataMember]
        public float Travel_dist_av_person
        {
            get
            {
                return Entity.Travel_dist_av_person;
            }
            set
            {
                if ((Entity.Travel_dist_av_person != value))
                {
                    SendPropertyChanging();
                    Entity.Travel_dist_av_person = value;
                    SendPropertyChanged("Travel_dist_av_person");
                }
            }
        }
        #endregion //Travel_dist_av_person
        #region Travel_time_total_veh
        // Definition of database table Output_network_graph_tuple column Travel_time_total_veh of type Single
        /// <summary>
        /// Gets or sets the Travel_time_total_veh value.
        /// </summary>
        [DataMember]
        public float Travel_time_total_veh
        {
            get
            {
                return Entity.Travel_time_total_veh;
            }
            set
            {
                if ((Entity.Travel_time_total_veh != value))
                {
                    SendPropertyChanging();
                    Entity.Travel_time_total_veh = value;
                    SendPropertyChanged("Travel_time_total_veh");
                }
            }
        }
        #endregion //Travel_time_total_veh
        #region Travel_time_total_ped
        // Definition of database table Output_network_graph_tuple column Travel_time_total_ped of type Single
        /// <summary>
        /// Gets or sets the Travel_time_total_ped value.
        /// </summary>
        [DataMember]
        public float Travel_time_total_ped
        {
            get
            {
                return Entity.Travel_time_total_ped;
            }
            set
            {
                if ((Entity.Travel_time_total_ped != value))
                {
                    SendPropertyChanging();
                    Entity.Travel_time_total_ped = value;
                    SendPropertyChanged("Travel_time_total_ped");
                }
            }
        }
        #endregion //Travel_time_total_ped
        #region Travel_time_total_person
        // Definition of database table Output_network_graph_tuple column Travel_time_total_person of type Single
        /// <summary>
        /// Gets or sets the Travel_time_total_person value.
        /// </summary>
        [DataMember]
        public float Travel_time_total_person
        {
            get
            {
                return Entity.Travel_time_total_person;
            }
            set
            {
                if ((Entity.Travel_time_total_person != value))
                {
                    SendPropertyChanging();
                    Entity.Travel_time_total_person = value;
                    SendPropertyChanged("Travel_time_total_person");
                }
            }
        }
        #endregion //Travel_time_total_person
        #region Travel_time_av_veh
        // Definition of database table Output_network_graph_tuple column Travel_time_av_veh of type Single
        /// <summary>
        /// Gets or sets the Travel_time_av_veh value.
        /// </summary>
        [DataMember]
        public float Travel_time_av_veh
        {
            get
            {
                return Entity.Travel_time_av_veh;
            }
            set
            {
                if ((Entity.Travel_time_av_veh != value))
                {
                    SendPropertyChanging();
                    Entity.Travel_time_av_veh = value;
                    SendPropertyChanged("Travel_time_av_veh");
                }
            }
        }
        #endregion //Travel_time_av_veh
        #region Travel_time_av_ped
        // Definition of database table Output_network_graph_tuple column Travel_time_av_ped of type Single
        /// <summary>
        /// Gets or sets the Travel_time_av_ped value.
        /// </summary>
        [DataMember]
        public float Travel_time_av_ped
        {
            get
            {
                return Entity.Travel_time_av_ped;
            }
            set
            {
                if ((Entity.Travel_time_av_ped != value))
                {
                    SendPropertyChanging();
                    Entity.Travel_time_av_ped = value;
                    SendPropertyChanged("Travel_time_av_ped");
                }
            }
        }
        #endregion //Travel_time_av_ped
        #region Travel_time_av_person
        // Definition of database table Output_network_graph_tuple column Travel_time_av_person of type Single
        /// <summary>
        /// Gets or sets the Travel_time_av_person value.
        /// </summary>
        [DataMember]
        public float Travel_time_av_person
        {
            get
            {
                return Entity.Travel_time_av_person;
            }
            set
            {
                if ((Entity.Travel_time_av_person != value))
                {
                    SendPropertyChanging();
                    Entity.Travel_time_av_person = value;
                    SendPropertyChanged("Travel_time_av_person");
                }
            }
        }
        #endregion //Travel_time_av_person
        #region Travel_speed_ped
        // Definition of database table Output_network_graph_tuple column Travel_speed_ped of type Single
        /// <summary>
        /// Gets or sets the Travel_speed_ped value.
        /// </summary>
        [DataMember]
        public float Travel_speed_ped
        {
            get
            {
                return Entity.Travel_speed_ped;
            }
            set
            {
                if ((Entity.Travel_speed_ped != value))
                {
                    SendPropertyChanging();
                    Entity.Travel_speed_ped = value;
                    SendPropertyChanged("Travel_speed_ped");
                }
            }
        }
        #endregion //Travel_speed_ped
        #region Travel_speed_person
        // Definition of database table Output_network_graph_tuple column Travel_speed_person of type Single
        /// <summary>
        /// Gets or sets the Travel_speed_person value.
        /// </summary>
        [DataMember]
        public float Travel_speed_person
        {
            get
            {
                return Entity.Travel_speed_person;
            }
            set
            {
                if ((Entity.Travel_speed_person != value))
                {
                    SendPropertyChanging();
                    Entity.Travel_speed_person = value;
                    SendPropertyChanged("Travel_speed_person");
                }
            }
        }
        #endregion //Travel_speed_person
        #region Operating_cost_total_veh
        // Definition of database table Output_network_graph_tuple column Operating_cost_total_veh of type Single
        /// <summary>
        /// Gets or sets the Operating_cost_total_veh value.
        /// </summary>
        [DataMember]
        public float Operating_cost_total_veh
        {
            get
            {
                return Entity.Operating_cost_total_veh;
            }
            set
            {
                if ((Entity.Operating_cost_total_veh != value))
                {
                    SendPropertyChanging();
                    Entity.Operating_cost_total_veh = value;
                    SendPropertyChanged("Operating_cost_total_veh");
                }
            }
        }
        #endregion //Operating_cost_total_veh
        #region Operating_cost_total_ped
        // Definition of database table Output_network_graph_tuple column Operating_cost_total_ped of type Single
        /// <summary>
        /// Gets or sets the Operating_cost_total_ped value.
        /// </summary>
        [DataMember]
        public float Operating_cost_total_ped
        {
            get
            {
                return Entity.Operating_cost_total_ped;
            }
            set
            {
                if ((Entity.Operating_cost_total_ped != value))
                {
                    SendPropertyChanging();
                    Entity.Operating_cost_total_ped = value;
                    SendPropertyChanged("Operating_cost_total_ped");
                }
            }
        }
        #endregion //Operating_cost_total_ped
        #endregion //Properties
        
        #region Associations
        
        /// <summary>
        /// Only the wrapper-level parent is held here. Entity.NetworkOutput holds the entity-level
        /// one, and the setter below keeps the two in step.
        /// </summary>
        private NetworkOutput _NetworkOutput;
        
        /// <summary>
        /// Gets or sets the NetworkOutput object.
        /// </summary>
        public NetworkOutput NetworkOutput
        {
            get
            {
                return _NetworkOutput;
            }
            set
            {
                // Reference comparison, so assigning the same NetworkOutput again raises no events
                // and leaves both collections untouched. Everything below runs only on a real
                // change of parent.
                if ((_NetworkOutput != value))
                {
                    // A single PropertyChanging event covers the whole re-parenting. The
                    // Output_network_graph_tuples collection changes below raise no events of
                    // their own from this class.
                    SendPropertyChanging();
                    // The old parent is captured before the field is cleared, so it can still be
                    // detached after _NetworkOutput no longer points to it.
                    var previousValue = _NetworkOutput;
                    if ((previousValue != null)) {
                        // The old parent is detached at the entity level first. The entity's
                        // reference is cleared before this entity is removed from the old parent
                        // entity's collection, so the two never disagree about the parent.
                        Entity.NetworkOutput = null;
                        previousValue.Entity.Output_network_graph_tuples.Remove(Entity);
                        // The field is nulled before the wrapper is removed from the old parent's
                        // collection. If that Remove calls back into this setter, the setter then
                        // sees the field already cleared and does not detach a second time.
                        _NetworkOutput = null;
                        // Removes this wrapper from the old parent's wrapper collection, so the
                        // previous NetworkOutput no longer lists it.
                        previousValue.Output_network_graph_tuples.Remove(this);
                    }
                    // The new value is stored before it is added to the new parent's collection.
                    // If that Add calls back into this setter with the same value, the reference
                    // check above ends the call early and prevents a loop.
                    _NetworkOutput = value;
                    // Assigning null only detaches. No new parent is linked and the entity keeps a
                    // null NetworkOutput.
                    if ((value != null)) {
                        // The wrapper-level link is added unconditionally on a real change. Only
                        // the entity-level link below is guarded against duplication.
                        value.Output_network_graph_tuples.RemoveWhere(o => o.Entity == Entity);
                        value.Output_network_graph_tuples.Add(this);
                        // The entity may already point at the new parent's entity, for example
                        // when the wrapper was built around an entity loaded with its relation
                        // set. In that case the entity collection is not added to again, which
                        // avoids a duplicate entry.
                        if ((Entity.NetworkOutput != value.Entity)) {
                            Entity.NetworkOutput = value.Entity;
                            value.Entity.Output_network_graph_tuples.Add(Entity);
                        }
                    }
                    // Raised once, after both the wrapper and the entity sides are consistent, so
                    // handlers see the finished association.
                    SendPropertyChanged("NetworkOutput");
                }
            }
        }
        
        #endregion //Associations
        
        /// <summary>
        /// The single place where Entity is assigned. A null argument gets a fresh entity, so
        /// Entity is never null after construction or deserialization, and every property accessor
        /// relies on that.
        /// </summary>
        private void Initialize(AlroVex.SI.Entities.ProjectDB.Output_network_graph_tuple entity = null)
        {
            // Supplying an entity shares it rather than copying it. Changes made through this
            // wrapper write straight into that entity, and changes made to the entity elsewhere
            // show up in the getters without any change notification.
            Entity = entity ?? new AlroVex.SI.Entities.ProjectDB.Output_network_graph_tuple();
        }

        /// <summary>
        /// Data contract deserialization does not run constructors. Without this hook Entity would
        /// stay null, and the first [DataMember] setter applied during deserialization would throw
        /// a NullReferenceException.
        /// </summary>
        [OnDeserializing, EditorBrowsable(EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            // A new, empty entity is created here, before the member values arrive, so each
            // deserialized value lands in it through the normal setters. The _NetworkOutput link
            // is not a [DataMember], so it stays null after deserialization.
            Initialize();
        }
    }
}
