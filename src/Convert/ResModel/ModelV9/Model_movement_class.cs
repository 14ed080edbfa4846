/*
 * Wraps an entity record of the same name and exposes each of its columns as a serializable
 * property that raises change events. Each column property reads straight from the wrapped entity.
 * Its setter compares the new value with the entity's current one, raises PropertyChanging, writes
 * through, then raises PropertyChanged with the property's name. The entity is created in both
 * constructors and again before deserialization, so the column properties can rely on Entity being
 * set. Model is the only property with its own backing field, and it keeps the wrapper-level and
 * entity-level parent links in step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Threading;

namespace AlroVex.SI.Convert.ResModel.ModelV9
{
    /// <summary>
    /// IsReference = true makes the data contract serializer write an instance that appears more
    /// than once in a graph a single time and refer back to it elsewhere. Only members marked
    /// DataMember are serialized, so the event delegates and _Model are not.
    /// </summary>
    [DataContract(IsReference = true)]
    public class Model_movement_class : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// Holds every column value. All public properties except Model read and write through this
        /// field. The reference is shared with whoever supplied it, so writes made here show up in
        /// that entity object too. The attribute only hides it from debugger watch windows.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private AlroVex.SI.Entities.ResourcesDB.Model_movement_class _entity;
        /// <summary>
        /// A single shared argument with an empty property name, passed on every PropertyChanging
        /// raise. Because of this, listeners learn that something is about to change but not which
        /// property. It is built once, in the static constructor.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs;

        /// <summary>
        /// Backing delegate for the PropertyChanging event. Only the event accessors below change
        /// it, using compare-and-swap loops; SendPropertyChanging reads it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangingEventHandler PropertyChangingEvent;

        /// <summary>
        /// Backing delegate for the PropertyChanged event. It is updated the same lock-free way by
        /// its accessors and is read by SendPropertyChanged.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangedEventHandler PropertyChangedEvent;

        /// <summary>
        /// Starts with a new, empty entity, so any property can be read or written right away. Any
        /// default values come from that entity type.
        /// </summary>
        public Model_movement_class()
        {
            Initialize();
        }

        /// <summary>
        /// Wraps the given entity without copying it. A null argument is replaced with a new entity
        /// by Initialize, so Entity is never left null here.
        /// </summary>
        public Model_movement_class(AlroVex.SI.Entities.ResourcesDB.Model_movement_class entity)
        {
            Initialize(entity);
        }

        /// <summary>
        /// Replacing Entity swaps the whole backing record at once. It raises no change events and
        /// does not touch _Model, so bound listeners and the Model link keep their old state.
        /// Assigning null makes every column property throw a NullReferenceException on its next
        /// access.
        /// </summary>
        internal AlroVex.SI.Entities.ResourcesDB.Model_movement_class Entity
        {
            get
            {
                return _entity;
            }

            set
            {
                _entity = value;
            }
        }

        /// <summary>
        /// Custom accessors that add and remove handlers without a lock. Each one takes a snapshot
        /// of the delegate, builds the new combined delegate, and swaps it in only if the field
        /// still holds the snapshot.
        /// </summary>
        public event PropertyChangingEventHandler PropertyChanging
        {
            add
            {
                PropertyChangingEventHandler initialVal;

                // If another thread subscribed between the snapshot and the swap, CompareExchange
                // returns that thread's delegate instead of the snapshot. The loop then retries
                // with a fresh read, so neither handler is lost. For example, with A stored and
                // threads adding B and C at once, one swap succeeds and the other retries on top
                // of it, ending with A+B+C.
                do
                {
                    initialVal = PropertyChangingEvent;
                }
                while ((object)initialVal != Interlocked.CompareExchange(ref PropertyChangingEvent, (PropertyChangingEventHandler)Delegate.Combine(initialVal, value), initialVal));
            }

            // Removal follows the same retry pattern. Delegate.Remove returns null when the last
            // handler is taken out, which leaves the field empty again.
            remove
            {
                PropertyChangingEventHandler initialVal;

                do
                {
                    initialVal = PropertyChangingEvent;

                    // With no handlers stored there is nothing to remove, so the loop exits before
                    // attempting a swap.
                    if ((object)initialVal == null)
                        break;
                }
                while ((object)initialVal != Interlocked.CompareExchange(ref PropertyChangingEvent, (PropertyChangingEventHandler)Delegate.Remove(initialVal, value), initialVal));
            }
        }

        /// <summary>
        /// Same lock-free scheme as PropertyChanging. Here the add accessor reuses the value
        /// returned by CompareExchange as its next snapshot instead of re-reading the field.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler initialVal = PropertyChangedEvent;
                PropertyChangedEventHandler savedVal;

                do
                {
                    savedVal = initialVal;

                    // On success CompareExchange returns savedVal itself, which ends the loop. On
                    // a lost race it returns the other thread's delegate, which becomes the base
                    // for the next combine.
                    initialVal = Interlocked.CompareExchange(ref PropertyChangedEvent, (PropertyChangedEventHandler)Delegate.Combine(savedVal, value), savedVal);
                }
                while (savedVal != (object)initialVal);
            }

            remove
            {
                PropertyChangedEventHandler initialVal;

                do
                {
                    initialVal = PropertyChangedEvent;

                    if ((object)initialVal == null)
                        break;
                }
                while ((object)initialVal != Interlocked.CompareExchange(ref PropertyChangedEvent, (PropertyChangedEventHandler)Delegate.Remove(initialVal, value), initialVal));
            }
        }

        /// <summary>
        /// Called by every setter just before the entity is written, so a handler that reads the
        /// property still sees the old value. It does nothing when there are no subscribers.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if (PropertyChangingEvent != null)
                PropertyChangingEvent(this, emptyChangingEventArgs);
        }

        /// <summary>
        /// Builds a new argument carrying the property name on each call. It runs after the entity
        /// has been written, so handlers see the new value.
        /// </summary>
        protected virtual void SendPropertyChanged(string propertyName)
        {
            if (PropertyChangedEvent != null)
                PropertyChangedEvent(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Key marks this as the identifying column for consumers of data annotations. The pattern
        /// shared by all column setters is as follows. Nothing is raised when the value is
        /// unchanged. Otherwise the order is: PropertyChanging, write to the entity, then
        /// PropertyChanged. During deserialization no handlers exist yet, so these writes notify
        /// nobody.
        /// </summary>
        [DataMember]
        [Key]
        public int Model_movement_class_id
        {
            get
            {
                return Entity.Model_movement_class_id;
            }

            set
            {
                // `!(a == b)` behaves the same as the `!=` test used by the other setters.
                if (!(Entity.Model_movement_class_id == value))
                {
                    SendPropertyChanging();
                    Entity.Model_movement_class_id = value;
                    SendPropertyChanged("Model_movement_class_id");
                }
            }
        }

        /// <summary>
        /// Only the entity's Model_id is written here. Neither _Model nor Entity.Model is changed,
        /// and the Model setter does not change Model_id either. The id and the Model link are
        /// therefore kept independently.
        /// </summary>
        [DataMember]
        public int Model_id
        {
            get
            {
                return Entity.Model_id;
            }

            set
            {
                if (Entity.Model_id != value)
                {
                    SendPropertyChanging();
                    Entity.Model_id = value;
                    SendPropertyChanged("Model_id");
                }
            }
        }

        /// <summary>
        /// A plain int with no range check. Any value, including zero or a negative number, is
        /// stored and announced.
        /// </summary>
        [DataMember]
        public int MC_class
        {
            get
            {
                return Entity.MC_class;
            }

            set
            {
                if (Entity.MC_class != value)
                {
                    SendPropertyChanging();
                    Entity.MC_class = value;
                    SendPropertyChanged("MC_class");
                }
            }
        }

        /// <summary>
        /// String `!=` compares contents, so assigning an equal string held in a different instance
        /// raises nothing. Null and the empty string count as different, so switching between them
        /// notifies.
        /// </summary>
        [DataMember]
        public string Name
        {
            get
            {
                return Entity.Name;
            }

            set
            {
                if (Entity.Name != value)
                {
                    SendPropertyChanging();
                    Entity.Name = value;
                    SendPropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Stored separately from Name. Setting one never updates or checks the other.
        /// </summary>
        [DataMember]
        public string Name_resourcekey
        {
            get
            {
                return Entity.Name_resourcekey;
            }

            set
            {
                if (Entity.Name_resourcekey != value)
                {
                    SendPropertyChanging();
                    Entity.Name_resourcekey = value;
                    SendPropertyChanged("Name_resourcekey");
                }
            }
        }

        /// <summary>
        /// Same string comparison rules as Name. The value is passed through unchanged, with no
        /// trimming or format check.
        /// </summary>
        [DataMember]
        public string Display_id
        {
            get
            {
                return Entity.Display_id;
            }

            set
            {
                if (Entity.Display_id != value)
                {
                    SendPropertyChanging();
                    Entity.Display_id = value;
                    SendPropertyChanged("Display_id");
                }
            }
        }

        /// <summary>
        /// Independent of Display_id; setting it changes only this column.
        /// </summary>
        [DataMember]
        public string Display_id_resourcekey
        {
            get
            {
                return Entity.Display_id_resourcekey;
            }

            set
            {
                if (Entity.Display_id_resourcekey != value)
                {
                    SendPropertyChanging();
                    Entity.Display_id_resourcekey = value;
                    SendPropertyChanged("Display_id_resourcekey");
                }
            }
        }

        /// <summary>
        /// Same contents-based string comparison as the other text columns. Null is stored as
        /// given.
        /// </summary>
        [DataMember]
        public string Description
        {
            get
            {
                return Entity.Description;
            }

            set
            {
                if (Entity.Description != value)
                {
                    SendPropertyChanging();
                    Entity.Description = value;
                    SendPropertyChanged("Description");
                }
            }
        }

        /// <summary>
        /// Independent of Description; nothing here resolves or validates the key.
        /// </summary>
        [DataMember]
        public string Description_resourcekey
        {
            get
            {
                return Entity.Description_resourcekey;
            }

            set
            {
                if (Entity.Description_resourcekey != value)
                {
                    SendPropertyChanging();
                    Entity.Description_resourcekey = value;
                    SendPropertyChanged("Description_resourcekey");
                }
            }
        }

        /// <summary>
        /// Boolean columns notify only on an actual flip. Setting true when it is already true
        /// raises nothing.
        /// </summary>
        [DataMember]
        public bool Is_userclass
        {
            get
            {
                return Entity.Is_userclass;
            }

            set
            {
                if (Entity.Is_userclass != value)
                {
                    SendPropertyChanging();
                    Entity.Is_userclass = value;
                    SendPropertyChanged("Is_userclass");
                }
            }
        }

        /// <summary>
        /// Stored as a plain int. Nothing here checks that it refers to an existing class or
        /// differs from Model_movement_class_id.
        /// </summary>
        [DataMember]
        public int Base_class
        {
            get
            {
                return Entity.Base_class;
            }

            set
            {
                if (Entity.Base_class != value)
                {
                    SendPropertyChanging();
                    Entity.Base_class = value;
                    SendPropertyChanged("Base_class");
                }
            }
        }

        /// <summary>
        /// Independent of Is_autoimported. Setting either flag leaves the other unchanged, and the
        /// shown code does not check one against the other.
        /// </summary>
        [DataMember]
        public bool Is_autoimported_editable
        {
            get
            {
                return Entity.Is_autoimported_editable;
            }

            set
            {
                if (Entity.Is_autoimported_editable != value)
                {
                    SendPropertyChanging();
                    Entity.Is_autoimported_editable = value;
                    SendPropertyChanged("Is_autoimported_editable");
                }
            }
        }

        /// <summary>
        /// Plain flag with the usual compare-then-notify setter.
        /// </summary>
        [DataMember]
        public bool Is_autoimported
        {
            get
            {
                return Entity.Is_autoimported;
            }

            set
            {
                if (Entity.Is_autoimported != value)
                {
                    SendPropertyChanging();
                    Entity.Is_autoimported = value;
                    SendPropertyChanged("Is_autoimported");
                }
            }
        }

        /// <summary>
        /// Stored independently of Is_included. Neither setter consults the other.
        /// </summary>
        [DataMember]
        public bool Is_included_editable
        {
            get
            {
                return Entity.Is_included_editable;
            }

            set
            {
                if (Entity.Is_included_editable != value)
                {
                    SendPropertyChanging();
                    Entity.Is_included_editable = value;
                    SendPropertyChanged("Is_included_editable");
                }
            }
        }

        /// <summary>
        /// Plain flag. The shown code does not act on Is_included_editable here.
        /// </summary>
        [DataMember]
        public bool Is_included
        {
            get
            {
                return Entity.Is_included;
            }

            set
            {
                if (Entity.Is_included != value)
                {
                    SendPropertyChanging();
                    Entity.Is_included = value;
                    SendPropertyChanged("Is_included");
                }
            }
        }

        /// <summary>
        /// Float columns use the `!=` operator. Because NaN is never equal to itself, assigning NaN
        /// over NaN raises both events every time. By contrast, 0.0 and -0.0 compare equal, so
        /// switching between them raises nothing and keeps the stored sign.
        /// </summary>
        [DataMember]
        public float Volume
        {
            get
            {
                return Entity.Volume;
            }

            set
            {
                if (Entity.Volume != value)
                {
                    SendPropertyChanging();
                    Entity.Volume = value;
                    SendPropertyChanged("Volume");
                }
            }
        }

        /// <summary>
        /// Float, stored unchanged, with no range check.
        /// </summary>
        [DataMember]
        public float Occupancy
        {
            get
            {
                return Entity.Occupancy;
            }

            set
            {
                if (Entity.Occupancy != value)
                {
                    SendPropertyChanging();
                    Entity.Occupancy = value;
                    SendPropertyChanged("Occupancy");
                }
            }
        }

        /// <summary>
        /// Float with the same NaN and negative-zero comparison behaviour as Volume.
        /// </summary>
        [DataMember]
        public float Approach_speed
        {
            get
            {
                return Entity.Approach_speed;
            }

            set
            {
                if (Entity.Approach_speed != value)
                {
                    SendPropertyChanging();
                    Entity.Approach_speed = value;
                    SendPropertyChanged("Approach_speed");
                }
            }
        }

        /// <summary>
        /// Independent of Approach_speed. No ordering between the two speeds is enforced.
        /// </summary>
        [DataMember]
        public float Exit_speed
        {
            get
            {
                return Entity.Exit_speed;
            }

            set
            {
                if (Entity.Exit_speed != value)
                {
                    SendPropertyChanging();
                    Entity.Exit_speed = value;
                    SendPropertyChanged("Exit_speed");
                }
            }
        }

        /// <summary>
        /// Stored separately from the non-freeway approach speed. Neither value is derived from the
        /// other.
        /// </summary>
        [DataMember]
        public float Approach_speed_freeway
        {
            get
            {
                return Entity.Approach_speed_freeway;
            }

            set
            {
                if (Entity.Approach_speed_freeway != value)
                {
                    SendPropertyChanging();
                    Entity.Approach_speed_freeway = value;
                    SendPropertyChanged("Approach_speed_freeway");
                }
            }
        }

        /// <summary>
        /// Stored separately from Exit_speed; it has the plain float setter.
        /// </summary>
        [DataMember]
        public float Exit_speed_freeway
        {
            get
            {
                return Entity.Exit_speed_freeway;
            }

            set
            {
                if (Entity.Exit_speed_freeway != value)
                {
                    SendPropertyChanging();
                    Entity.Exit_speed_freeway = value;
                    SendPropertyChanged("Exit_speed_freeway");
                }
            }
        }

        /// <summary>
        /// Setting this flag does not change Negotiation_speed, and that setter does not change
        /// this flag. The pair is stored independently.
        /// </summary>
        [DataMember]
        public bool Negotiation_speed_user
        {
            get
            {
                return Entity.Negotiation_speed_user;
            }

            set
            {
                if (Entity.Negotiation_speed_user != value)
                {
                    SendPropertyChanging();
                    Entity.Negotiation_speed_user = value;
                    SendPropertyChanged("Negotiation_speed_user");
                }
            }
        }

        /// <summary>
        /// Float. Stored whether or not Negotiation_speed_user is set.
        /// </summary>
        [DataMember]
        public float Negotiation_speed
        {
            get
            {
                return Entity.Negotiation_speed;
            }

            set
            {
                if (Entity.Negotiation_speed != value)
                {
                    SendPropertyChanging();
                    Entity.Negotiation_speed = value;
                    SendPropertyChanged("Negotiation_speed");
                }
            }
        }

        /// <summary>
        /// Paired by name with Minimum_green_time, but each setter writes only its own column.
        /// </summary>
        [DataMember]
        public bool Minimum_green_time_user
        {
            get
            {
                return Entity.Minimum_green_time_user;
            }

            set
            {
                if (Entity.Minimum_green_time_user != value)
                {
                    SendPropertyChanging();
                    Entity.Minimum_green_time_user = value;
                    SendPropertyChanged("Minimum_green_time_user");
                }
            }
        }

        /// <summary>
        /// The getter needs an explicit cast while the setter assigns the int directly. The
        /// entity's column is therefore a type that int converts to implicitly but not back, and
        /// the cast decides what a read returns for values int cannot represent. The setter's
        /// comparison is made after converting value to the entity's type.
        /// </summary>
        [DataMember]
        public int Minimum_green_time
        {
            get
            {
                return (int)Entity.Minimum_green_time;
            }

            set
            {
                if (Entity.Minimum_green_time != value)
                {
                    SendPropertyChanging();
                    Entity.Minimum_green_time = value;
                    SendPropertyChanged("Minimum_green_time");
                }
            }
        }

        /// <summary>
        /// Stored independently of Maximum_green_time.
        /// </summary>
        [DataMember]
        public bool Maximum_green_time_user
        {
            get
            {
                return Entity.Maximum_green_time_user;
            }

            set
            {
                if (Entity.Maximum_green_time_user != value)
                {
                    SendPropertyChanging();
                    Entity.Maximum_green_time_user = value;
                    SendPropertyChanged("Maximum_green_time_user");
                }
            }
        }

        /// <summary>
        /// Uses the same cast-on-read pattern as Minimum_green_time. Nothing here requires the
        /// maximum to be at least the minimum.
        /// </summary>
        [DataMember]
        public int Maximum_green_time
        {
            get
            {
                return (int)Entity.Maximum_green_time;
            }

            set
            {
                if (Entity.Maximum_green_time != value)
                {
                    SendPropertyChanging();
                    Entity.Maximum_green_time = value;
                    SendPropertyChanged("Maximum_green_time");
                }
            }
        }

        /// <summary>
        /// Float, stored unchanged.
        /// </summary>
        [DataMember]
        public float Queue_space
        {
            get
            {
                return Entity.Queue_space;
            }

            set
            {
                if (Entity.Queue_space != value)
                {
                    SendPropertyChanging();
                    Entity.Queue_space = value;
                    SendPropertyChanged("Queue_space");
                }
            }
        }

        /// <summary>
        /// Float, stored unchanged with no positivity check.
        /// </summary>
        [DataMember]
        public float Vehicle_length
        {
            get
            {
                return Entity.Vehicle_length;
            }

            set
            {
                if (Entity.Vehicle_length != value)
                {
                    SendPropertyChanging();
                    Entity.Vehicle_length = value;
                    SendPropertyChanged("Vehicle_length");
                }
            }
        }

        /// <summary>
        /// Float, stored as given; the shown code computes nothing from it.
        /// </summary>
        [DataMember]
        public float Pc_equivalent
        {
            get
            {
                return Entity.Pc_equivalent;
            }

            set
            {
                if (Entity.Pc_equivalent != value)
                {
                    SendPropertyChanging();
                    Entity.Pc_equivalent = value;
                    SendPropertyChanged("Pc_equivalent");
                }
            }
        }

        /// <summary>
        /// Float, stored as given.
        /// </summary>
        [DataMember]
        public float Restricted_turn_factor
        {
            get
            {
                return Entity.Restricted_turn_factor;
            }

            set
            {
                if (Entity.Restricted_turn_factor != value)
                {
                    SendPropertyChanging();
                    Entity.Restricted_turn_factor = value;
                    SendPropertyChanged("Restricted_turn_factor");
                }
            }
        }

        /// <summary>
        /// The flag is stored independently of the cost columns below. Setting it false leaves
        /// their values in place.
        /// </summary>
        [DataMember]
        public bool Is_cost_included
        {
            get
            {
                return Entity.Is_cost_included;
            }

            set
            {
                if (Entity.Is_cost_included != value)
                {
                    SendPropertyChanging();
                    Entity.Is_cost_included = value;
                    SendPropertyChanged("Is_cost_included");
                }
            }
        }

        /// <summary>
        /// An int with no range check, so an unrecognised code is stored and announced like any
        /// other value.
        /// </summary>
        [DataMember]
        public int Cost_method
        {
            get
            {
                return Entity.Cost_method;
            }

            set
            {
                if (Entity.Cost_method != value)
                {
                    SendPropertyChanging();
                    Entity.Cost_method = value;
                    SendPropertyChanged("Cost_method");
                }
            }
        }

        /// <summary>
        /// Float, stored unchanged.
        /// </summary>
        [DataMember]
        public float Fuel_pump_price
        {
            get
            {
                return Entity.Fuel_pump_price;
            }

            set
            {
                if (Entity.Fuel_pump_price != value)
                {
                    SendPropertyChanging();
                    Entity.Fuel_pump_price = value;
                    SendPropertyChanged("Fuel_pump_price");
                }
            }
        }

        /// <summary>
        /// Float, stored unchanged.
        /// </summary>
        [DataMember]
        public float Resource_cost_factor
        {
            get
            {
                return Entity.Resource_cost_factor;
            }

            set
            {
                if (Entity.Resource_cost_factor != value)
                {
                    SendPropertyChanging();
                    Entity.Resource_cost_factor = value;
                    SendPropertyChanged("Resource_cost_factor");
                }
            }
        }

        /// <summary>
        /// Float, stored unchanged.
        /// </summary>
        [DataMember]
        public float Run_cost_fuel_ratio
        {
            get
            {
                return Entity.Run_cost_fuel_ratio;
            }

            set
            {
                if (Entity.Run_cost_fuel_ratio != value)
                {
                    SendPropertyChanging();
                    Entity.Run_cost_fuel_ratio = value;
                    SendPropertyChanged("Run_cost_fuel_ratio");
                }
            }
        }

        /// <summary>
        /// Float, stored unchanged.
        /// </summary>
        [DataMember]
        public float Average_income
        {
            get
            {
                return Entity.Average_income;
            }

            set
            {
                if (Entity.Average_income != value)
                {
                    SendPropertyChanging();
                    Entity.Average_income = value;
                    SendPropertyChanged("Average_income");
                }
            }
        }

        /// <summary>
        /// Float, stored unchanged.
        /// </summary>
        [DataMember]
        public float Time_value_factor
        {
            get
            {
                return Entity.Time_value_factor;
            }

            set
            {
                if (Entity.Time_value_factor != value)
                {
                    SendPropertyChanging();
                    Entity.Time_value_factor = value;
                    SendPropertyChanged("Time_value_factor");
                }
            }
        }

        /// <summary>
        /// Flag stored independently of the other inclusion flags.
        /// </summary>
        [DataMember]
        public bool Is_fuel_consumption_included
        {
            get
            {
                return Entity.Is_fuel_consumption_included;
            }

            set
            {
                if (Entity.Is_fuel_consumption_included != value)
                {
                    SendPropertyChanging();
                    Entity.Is_fuel_consumption_included = value;
                    SendPropertyChanged("Is_fuel_consumption_included");
                }
            }
        }

        /// <summary>
        /// Flag stored independently of Is_fuel_consumption_included and Co2_to_fuel_ratio.
        /// </summary>
        [DataMember]
        public bool Is_emissions_included
        {
            get
            {
                return Entity.Is_emissions_included;
            }

            set
            {
                if (Entity.Is_emissions_included != value)
                {
                    SendPropertyChanging();
                    Entity.Is_emissions_included = value;
                    SendPropertyChanged("Is_emissions_included");
                }
            }
        }

        /// <summary>
        /// Float, stored unchanged with no positivity check.
        /// </summary>
        [DataMember]
        public float Mass
        {
            get
            {
                return Entity.Mass;
            }

            set
            {
                if (Entity.Mass != value)
                {
                    SendPropertyChanging();
                    Entity.Mass = value;
                    SendPropertyChanged("Mass");
                }
            }
        }

        /// <summary>
        /// Float, stored unchanged.
        /// </summary>
        [DataMember]
        public float Max_power
        {
            get
            {
                return Entity.Max_power;
            }

            set
            {
                if (Entity.Max_power != value)
                {
                    SendPropertyChanging();
                    Entity.Max_power = value;
                    SendPropertyChanged("Max_power");
                }
            }
        }

        /// <summary>
        /// Float, stored independently of Accel_rate_factor.
        /// </summary>
        [DataMember]
        public float Max_accel_rate
        {
            get
            {
                return Entity.Max_accel_rate;
            }

            set
            {
                if (Entity.Max_accel_rate != value)
                {
                    SendPropertyChanging();
                    Entity.Max_accel_rate = value;
                    SendPropertyChanged("Max_accel_rate");
                }
            }
        }

        /// <summary>
        /// Float, stored independently of Decel_rate_factor.
        /// </summary>
        [DataMember]
        public float Max_decel_rate
        {
            get
            {
                return Entity.Max_decel_rate;
            }

            set
            {
                if (Entity.Max_decel_rate != value)
                {
                    SendPropertyChanging();
                    Entity.Max_decel_rate = value;
                    SendPropertyChanged("Max_decel_rate");
                }
            }
        }

        /// <summary>
        /// Float. It is not compared against DesiredSpeed or any speed column here.
        /// </summary>
        [DataMember]
        public float Max_speed
        {
            get
            {
                return Entity.Max_speed;
            }

            set
            {
                if (Entity.Max_speed != value)
                {
                    SendPropertyChanging();
                    Entity.Max_speed = value;
                    SendPropertyChanged("Max_speed");
                }
            }
        }

        /// <summary>
        /// Float, stored unchanged.
        /// </summary>
        [DataMember]
        public float Max_grade
        {
            get
            {
                return Entity.Max_grade;
            }

            set
            {
                if (Entity.Max_grade != value)
                {
                    SendPropertyChanging();
                    Entity.Max_grade = value;
                    SendPropertyChanged("Max_grade");
                }
            }
        }

        /// <summary>
        /// Float, stored unchanged.
        /// </summary>
        [DataMember]
        public float Co2_to_fuel_ratio
        {
            get
            {
                return Entity.Co2_to_fuel_ratio;
            }

            set
            {
                if (Entity.Co2_to_fuel_ratio != value)
                {
                    SendPropertyChanging();
                    Entity.Co2_to_fuel_ratio = value;
                    SendPropertyChanged("Co2_to_fuel_ratio");
                }
            }
        }

        /// <summary>
        /// Int with no validation; any value is stored.
        /// </summary>
        [DataMember]
        public int Applicable_AFE_model
        {
            get
            {
                return Entity.Applicable_AFE_model;
            }

            set
            {
                if (Entity.Applicable_AFE_model != value)
                {
                    SendPropertyChanging();
                    Entity.Applicable_AFE_model = value;
                    SendPropertyChanged("Applicable_AFE_model");
                }
            }
        }

        /// <summary>
        /// Float, stored separately from Max_accel_rate, with nothing derived between them.
        /// </summary>
        [DataMember]
        public float Accel_rate_factor
        {
            get
            {
                return Entity.Accel_rate_factor;
            }

            set
            {
                if (Entity.Accel_rate_factor != value)
                {
                    SendPropertyChanging();
                    Entity.Accel_rate_factor = value;
                    SendPropertyChanged("Accel_rate_factor");
                }
            }
        }

        /// <summary>
        /// Float, stored separately from Max_decel_rate.
        /// </summary>
        [DataMember]
        public float Decel_rate_factor
        {
            get
            {
                return Entity.Decel_rate_factor;
            }

            set
            {
                if (Entity.Decel_rate_factor != value)
                {
                    SendPropertyChanging();
                    Entity.Decel_rate_factor = value;
                    SendPropertyChanged("Decel_rate_factor");
                }
            }
        }

        /// <summary>
        /// Int stored independently of DesiredSpeed. Changing the method does not reset or
        /// recompute the speed.
        /// </summary>
        [DataMember]
        public int DesiredSpeedMethod
        {
            get
            {
                return Entity.DesiredSpeedMethod;
            }

            set
            {
                if (Entity.DesiredSpeedMethod != value)
                {
                    SendPropertyChanging();
                    Entity.DesiredSpeedMethod = value;
                    SendPropertyChanged("DesiredSpeedMethod");
                }
            }
        }

        /// <summary>
        /// Float. Stored whatever DesiredSpeedMethod holds.
        /// </summary>
        [DataMember]
        public float DesiredSpeed
        {
            get
            {
                return Entity.DesiredSpeed;
            }

            set
            {
                if (Entity.DesiredSpeed != value)
                {
                    SendPropertyChanging();
                    Entity.DesiredSpeed = value;
                    SendPropertyChanged("DesiredSpeed");
                }
            }
        }

        /// <summary>
        /// Float, stored unchanged.
        /// </summary>
        [DataMember]
        public float LowerLimitOfSpeedEfficiency
        {
            get
            {
                return Entity.LowerLimitOfSpeedEfficiency;
            }

            set
            {
                if (Entity.LowerLimitOfSpeedEfficiency != value)
                {
                    SendPropertyChanging();
                    Entity.LowerLimitOfSpeedEfficiency = value;
                    SendPropertyChanged("LowerLimitOfSpeedEfficiency");
                }
            }
        }

        /// <summary>
        /// Int with no uniqueness or range check against other classes.
        /// </summary>
        [DataMember]
        public int Position_in_separate_volumesummary
        {
            get
            {
                return Entity.Position_in_separate_volumesummary;
            }

            set
            {
                if (Entity.Position_in_separate_volumesummary != value)
                {
                    SendPropertyChanging();
                    Entity.Position_in_separate_volumesummary = value;
                    SendPropertyChanged("Position_in_separate_volumesummary");
                }
            }
        }

        /// <summary>
        /// Same as the separate-summary position: no uniqueness or range check.
        /// </summary>
        [DataMember]
        public int Position_in_total_volumesummary
        {
            get
            {
                return Entity.Position_in_total_volumesummary;
            }

            set
            {
                if (Entity.Position_in_total_volumesummary != value)
                {
                    SendPropertyChanging();
                    Entity.Position_in_total_volumesummary = value;
                    SendPropertyChanged("Position_in_total_volumesummary");
                }
            }
        }

        /// <summary>
        /// The only state kept outside the entity. It holds the wrapper-level parent, while
        /// Entity.Model holds the entity-level one. It is not a DataMember, so it is null after
        /// deserialization until it is set again.
        /// </summary>
        private Model _Model;

        /// <summary>
        /// Keeps four links consistent when the parent changes: this wrapper's _Model, the entity's
        /// Model, and the child collections of both the parent wrapper and the parent entity. The
        /// old parent is fully detached before the new one is attached. Only one PropertyChanged,
        /// for "Model", is raised.
        /// </summary>
        public Model Model
        {
            get
            {
                return _Model;
            }

            set
            {
                // Uses Model's `!=`, which is reference comparison unless that type overloads it.
                // Reassigning the same parent is therefore a no-op with no events.
                if (_Model != value)
                {
                    SendPropertyChanging();
                    Model previousValue = _Model;

                    if (previousValue != null)
                    {
                        // Clears the entity-level link and removes the entity from the old parent
                        // entity's collection first, so the entity graph no longer points at the
                        // old parent.
                        Entity.Model = null;
                        previousValue.Entity.Model_movement_classes.Remove(Entity);
                        // _Model is cleared before removing this from the old parent's collection.
                        // If that removal calls back into this setter with null, the check above
                        // finds nothing to change and returns instead of recursing.
                        _Model = null;
                        previousValue.Model_movement_classes.Remove(this);
                    }

                    // Set before adding to the new parent's collection. A callback from that Add
                    // that assigns the same parent back then stops at the equality check.
                    _Model = value;

                    if (value != null)
                    {
                        value.Model_movement_classes.Add(this);

                        // Skips the entity-level link when it already points at the new parent's
                        // entity, so the entity is not added twice. For example, wrapping an
                        // entity loaded with its parent already attached only needs the
                        // wrapper-level Add above.
                        if (Entity.Model != value.Entity)
                        {
                            Entity.Model = value.Entity;
                            value.Entity.Model_movement_classes.Add(Entity);
                        }
                    }

                    // Setting null reaches this point with only the detach done, so listeners
                    // still receive one "Model" change.
                    SendPropertyChanged("Model");
                }
            }
        }

        /// <summary>
        /// The null-coalescing fallback guarantees a non-null Entity for both constructors and
        /// deserialization. A supplied entity is used as is.
        /// </summary>
        private void Initialize(AlroVex.SI.Entities.ResourcesDB.Model_movement_class entity = null)
        {
            Entity = entity ?? new AlroVex.SI.Entities.ResourcesDB.Model_movement_class();
        }

        /// <summary>
        /// The data contract serializer does not run constructors. Without this hook Entity would
        /// be null, and the first DataMember setter called during deserialization would throw. The
        /// attribute makes the serializer call it before any member is set. EditorBrowsable only
        /// hides it from IntelliSense, and it remains public.
        /// </summary>
        [OnDeserializing]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }

        /// <summary>
        /// Runs once, before the type is first used, so emptyChangingEventArgs exists before any
        /// instance can raise PropertyChanging.
        /// </summary>
        static Model_movement_class()
        {
            emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);
        }
    }
}
