/*
 * Wraps a project-database entity of the same name and exposes each of its fields as a
 * data-contract property that raises change notifications. Every scalar property reads and writes
 * straight through to the entity held in `storage`. A setter does nothing when the value is
 * unchanged; otherwise it raises PropertyChanging, writes, then raises PropertyChanged with the
 * property's name. The two reference properties, Movement_class and Movement_vehicle_od, keep the
 * wrapper-level links, the entity-level links and the child collections on both sides in step.
 * Both constructors and deserialization go through Initialize, so `storage` is set before any
 * property is read or written.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using AlroVex.SI.Entities.ProjectDB;
// ______________________
//
// Turning Movement Class
// ----------------------
// Properties and methods
// ----------------------
//
namespace AlroVex.SI.Convert.SIP.DataV9
{


/// <summary>
/// IsReference = true makes the data-contract serializer keep object identity. An instance reached
/// through several references is written once, and on reading those references point back to one
/// object. This matters here because the class links to a Movement_class and a Movement_vehicle_od,
/// whose collections point back to it, so the objects form a graph rather than a tree.
/// </summary>
[DataContract(IsReference = true)]
public class Movement_vehicle_od_mc : INotifyPropertyChanging, INotifyPropertyChanged
{
    /// <summary>
    /// One shared args object is passed for every PropertyChanging notification. It carries no
    /// property name, so a listener cannot tell from it which property is about to change, and no
    /// new object is allocated per setter call.
    /// </summary>
    private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private AlroVex.SI.Entities.ProjectDB.Movement_vehicle_od_mc storage;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PropertyChangingEventHandler PropertyChangingEvent;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PropertyChangedEventHandler PropertyChangedEvent;
		/// <summary>
		/// This is the wrapper-level link returned by the Movement_class getter. Nothing but that
		/// setter assigns it, so it stays null even when the wrapped entity already points at a
		/// class.
		/// </summary>
		private Movement_class _Movement_class;
    /// <summary>
    /// This is the wrapper-level link returned by the Movement_vehicle_od getter. Like
    /// _Movement_class, it is filled only by its property setter and is not derived from the
    /// entity.
    /// </summary>
    private Movement_vehicle_od _Movement_vehicle_od;


    /// <summary>
    /// Creates a wrapper over a brand-new, empty entity by calling Initialize with no argument.
    /// </summary>
    public Movement_vehicle_od_mc() { Initialize(); }
    /// <summary>
    /// Wraps the given entity object itself; its current field values become the property values at
    /// once. A null argument falls back to a new entity through the null-coalescing step in
    /// Initialize.
    /// </summary>
    public Movement_vehicle_od_mc(AlroVex.SI.Entities.ProjectDB.Movement_vehicle_od_mc entity) { Initialize(entity); }

    /// <summary>
    /// The reference setters use this to reach the entity on the other side of a link. Assigning it
    /// swaps the wrapped object without raising any notification, so bound listeners keep showing
    /// the old values until something else refreshes them.
    /// </summary>
    internal AlroVex.SI.Entities.ProjectDB.Movement_vehicle_od_mc Entity
    {
        get { return this.storage; }
        set { this.storage = value; }
    }

    public event PropertyChangingEventHandler PropertyChanging 
    { 
        // The subscribe step is lock-free. It combines the new handler with the delegate it read,
        // then uses CompareExchange to store the result only if the field still holds that same
        // delegate. If another thread changed the field in between, CompareExchange returns the
        // newer delegate and the loop retries from it, so neither subscriber is lost.
        add { PropertyChangingEventHandler handler = this.PropertyChangingEvent; PropertyChangingEventHandler previous; PropertyChangingEventHandler newHandler; do { previous = handler; newHandler = (PropertyChangingEventHandler)Delegate.Combine(previous, value); handler = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangingEvent, newHandler, previous); } while ((object)handler != (object)previous); } 
        remove { PropertyChangingEventHandler handler = this.PropertyChangingEvent; PropertyChangingEventHandler newHandler; do { newHandler = (PropertyChangingEventHandler)Delegate.Remove(handler, value); handler = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangingEvent, newHandler, handler); } while ((object)handler != (object)newHandler); } 
    }

    public event PropertyChangedEventHandler PropertyChanged
    { 
        // This uses the same compare-and-retry loop as the PropertyChanging add accessor. Both
        // sides are cast to object, so the loop test compares references rather than delegate
        // contents.
        add { PropertyChangedEventHandler handler = this.PropertyChangedEvent; PropertyChangedEventHandler previous; PropertyChangedEventHandler newHandler; do { previous = handler; newHandler = (PropertyChangedEventHandler)Delegate.Combine(previous, value); handler = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEvent, newHandler, previous); } while (handler != (object)previous); } 
        remove { PropertyChangedEventHandler handler = this.PropertyChangedEvent; PropertyChangedEventHandler newHandler; do { newHandler = (PropertyChangedEventHandler)Delegate.Remove(handler, value); handler = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEvent, newHandler, handler); } while (handler != (object)newHandler); } 
    }

    /// <summary>
    /// Called by every setter before the stored value changes. It does nothing when there are no
    /// subscribers. It is virtual, so a subclass can intercept or suppress the notification.
    /// </summary>
    protected virtual void SendPropertyChanging()
    {
        if ((this.PropertyChangingEvent != null))
        {
            this.PropertyChangingEvent(this, emptyChangingEventArgs);
        }
    }

    /// <summary>
    /// Called after the stored value has been written. Each call allocates new args carrying the
    /// name string the setter passes, and each setter passes its own property name.
    /// </summary>
    protected virtual void SendPropertyChanged(String propertyName)
    {
        if ((this.PropertyChangedEvent != null))
        {
            this.PropertyChangedEvent(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// The Key attribute marks this id as the entity key for DataAnnotations-aware consumers. The
    /// setter pattern here is shared by every scalar property. For example, if the id is 5,
    /// assigning 5 raises nothing. Assigning 6 raises PropertyChanging (with no name), stores 6 in
    /// the entity, then raises PropertyChanged("Movement_vehicle_od_mc_id").
    /// </summary>
    [DataMember]
    [Key]
    public int Movement_vehicle_od_mc_id 
    { 
        get { return this.storage.Movement_vehicle_od_mc_id; } 
        set { if (this.storage.Movement_vehicle_od_mc_id != value) { SendPropertyChanging(); this.storage.Movement_vehicle_od_mc_id = value; SendPropertyChanged("Movement_vehicle_od_mc_id"); } } 
    }

    /// <summary>
    /// Writing this id changes only the stored number. Neither the Movement_vehicle_od reference
    /// property nor any collection is updated, so after a direct write the id and the linked object
    /// can refer to different parents.
    /// </summary>
    [DataMember]
    public int Movement_vehicle_od_id 
    { 
        get { return this.storage.Movement_vehicle_od_id; } 
        set { if (this.storage.Movement_vehicle_od_id != value) { SendPropertyChanging(); this.storage.Movement_vehicle_od_id = value; SendPropertyChanged("Movement_vehicle_od_id"); } } 
    }

    /// <summary>
    /// The comparison uses lifted nullable inequality. Null against null counts as equal and raises
    /// nothing, while null against 3 counts as different. Clearing the value or setting it from
    /// null therefore raises both notifications.
    /// </summary>
    [DataMember]
    public Nullable<int> Movement_class_id 
    { 
        get { return this.storage.Movement_class_id; } 
        set { if (this.storage.Movement_class_id != value) { SendPropertyChanging(); this.storage.Movement_class_id = value; SendPropertyChanged("Movement_class_id"); } } 
    }

    [DataMember]
    public bool Exists 
    { 
        get { return this.storage.Exists; } 
        set { if ( this.storage.Exists != value ) { SendPropertyChanging(); this.storage.Exists = value; SendPropertyChanged("Exists"); } } 
    }
    /// <summary>
    /// Volume is stored as a double while the neighbouring measures are float. A value assigned
    /// here is not narrowed, and a maintainer converting between them must cast explicitly.
    /// </summary>
    [DataMember]
    public double Volume 
    { 
        get { return this.storage.Volume; } 
        set { if (this.storage.Volume != value) { SendPropertyChanging(); this.storage.Volume = value; SendPropertyChanged("Volume"); } } 
    }
    /// <summary>
    /// Float fields compare with !=, so NaN never equals itself. Assigning NaN over a stored NaN
    /// therefore passes the check and raises both notifications every time, unlike any other
    /// repeated value.
    /// </summary>
    [DataMember]
    public float Peak_flow_factor 
    { 
        get { return this.storage.Peak_flow_factor; } 
        set { if (this.storage.Peak_flow_factor != value) { SendPropertyChanging(); this.storage.Peak_flow_factor = value; SendPropertyChanged("Peak_flow_factor"); } } 
    }

    [DataMember]
    public float Occupancy
    {
        get { return this.storage.Occupancy; }
        set { if ( this.storage.Occupancy != value ) { SendPropertyChanging(); this.storage.Occupancy = value; SendPropertyChanged("Occupancy"); } }
    }
    [DataMember]
    public float Flow_scale
    {
        get { return this.storage.Flow_scale; }
        set { if ( this.storage.Flow_scale != value ) { SendPropertyChanging(); this.storage.Flow_scale = value; SendPropertyChanged("Flow_scale"); } }
    }
    [DataMember]
    public float Growth_rate
    {
        get { return this.storage.Growth_rate; }
        set { if ( this.storage.Growth_rate != value ) { SendPropertyChanging(); this.storage.Growth_rate = value; SendPropertyChanged("Growth_rate"); } }
    }
    [DataMember]
    public float Approach_speed
    {
        get { return this.storage.Approach_speed; }
        set { if ( this.storage.Approach_speed != value ) { SendPropertyChanging(); this.storage.Approach_speed = value; SendPropertyChanged("Approach_speed"); } }
    }
    [DataMember]
    public float Exit_speed
    {
        get { return this.storage.Exit_speed; }
        set { if ( this.storage.Exit_speed != value ) { SendPropertyChanging(); this.storage.Exit_speed = value; SendPropertyChanged("Exit_speed"); } }
    }
    /// <summary>
    /// Each boolean flag and the value beside it are separate stored fields. Toggling the flag
    /// neither clears nor recalculates the paired value, and each raises notifications only for
    /// itself.
    /// </summary>
    [DataMember]
    public bool Approach_distance_user
    {
        get { return this.storage.Approach_distance_user; }
        set { if ( this.storage.Approach_distance_user != value ) { SendPropertyChanging(); this.storage.Approach_distance_user = value; SendPropertyChanged("Approach_distance_user"); } }
    }
    [DataMember]
    public float Approach_distance
    {
        get { return this.storage.Approach_distance; }
        set { if ( this.storage.Approach_distance != value ) { SendPropertyChanging(); this.storage.Approach_distance = value; SendPropertyChanged("Approach_distance"); } }
    }
    [DataMember]
    public bool Negotiation_speed_user
    {
        get { return this.storage.Negotiation_speed_user; }
        set { if ( this.storage.Negotiation_speed_user != value ) { SendPropertyChanging(); this.storage.Negotiation_speed_user = value; SendPropertyChanged("Negotiation_speed_user"); } }
    }
    [DataMember]
    public float Negotiation_speed
    {
        get { return this.storage.Negotiation_speed; }
        set { if ( this.storage.Negotiation_speed != value ) { SendPropertyChanging(); this.storage.Negotiation_speed = value; SendPropertyChanged("Negotiation_speed"); } }
    }
    [DataMember]
    public bool Negotiation_distance_user
    {
        get { return this.storage.Negotiation_distance_user; }
        set { if ( this.storage.Negotiation_distance_user != value ) { SendPropertyChanging(); this.storage.Negotiation_distance_user = value; SendPropertyChanged("Negotiation_distance_user"); } }
    }
    [DataMember]
    public float Negotiation_distance
    {
        get { return this.storage.Negotiation_distance; }
        set { if ( this.storage.Negotiation_distance != value ) { SendPropertyChanging(); this.storage.Negotiation_distance = value; SendPropertyChanged("Negotiation_distance"); } }
    }
    [DataMember]
    public bool Exit_distance_user
    {
        get { return this.storage.Exit_distance_user; }
        set { if ( this.storage.Exit_distance_user != value ) { SendPropertyChanging(); this.storage.Exit_distance_user = value; SendPropertyChanged("Exit_distance_user"); } }
    }
    [DataMember]
    public float Exit_distance
    {
        get { return this.storage.Exit_distance; }
        set { if ( this.storage.Exit_distance != value ) { SendPropertyChanging(); this.storage.Exit_distance = value; SendPropertyChanged("Exit_distance"); } }
    }

    /// <summary>
    /// Option fields are plain ints with no range check here. Any int, including a negative one, is
    /// stored and announced as given.
    /// </summary>
    [DataMember]
    public int Negotiation_radius_option
    {
        get { return this.storage.Negotiation_radius_option; }
        set { if ( this.storage.Negotiation_radius_option != value ) { SendPropertyChanging(); this.storage.Negotiation_radius_option = value; SendPropertyChanged("Negotiation_radius_option"); } }
    }
    [DataMember]
    public float Negotiation_radius
    {
        get { return this.storage.Negotiation_radius; }
        set { if ( this.storage.Negotiation_radius != value ) { SendPropertyChanging(); this.storage.Negotiation_radius = value; SendPropertyChanged("Negotiation_radius"); } }
    }
    [DataMember]
    public bool Has_extra_midblock_delay
    {
        get { return this.storage.Has_extra_midblock_delay; }
        set { if ( this.storage.Has_extra_midblock_delay != value ) { SendPropertyChanging(); this.storage.Has_extra_midblock_delay = value; SendPropertyChanged("Has_extra_midblock_delay"); } }
    }
    [DataMember]
    public float Extra_midblock_delay
    {
        get { return this.storage.Extra_midblock_delay; }
        set { if ( this.storage.Extra_midblock_delay != value ) { SendPropertyChanging(); this.storage.Extra_midblock_delay = value; SendPropertyChanged("Extra_midblock_delay"); } }
    }
    [DataMember]
    public float Queue_space
    {
        get { return this.storage.Queue_space; }
        set { if ( this.storage.Queue_space != value ) { SendPropertyChanging(); this.storage.Queue_space = value; SendPropertyChanged("Queue_space"); } }
    }
    /// <summary>
    /// Stored as given, with no check against Queue_space or any other field. Keeping the values
    /// mutually consistent is left to the code that writes them.
    /// </summary>
    [DataMember]
    public float Vehicle_length
    {
        get { return this.storage.Vehicle_length; }
        set { if ( this.storage.Vehicle_length != value ) { SendPropertyChanging(); this.storage.Vehicle_length = value; SendPropertyChanged("Vehicle_length"); } }
    }

    [DataMember]
    public int Turn_veh_effect_option
    {
        get { return this.storage.Turn_veh_effect_option; }
        set { if ( this.storage.Turn_veh_effect_option != value ) { SendPropertyChanging(); this.storage.Turn_veh_effect_option = value; SendPropertyChanged("Turn_veh_effect_option"); } }
    }
    [DataMember]
    public float Turning_veh_factor
    {
        get { return this.storage.Turning_veh_factor; }
        set { if ( this.storage.Turning_veh_factor != value ) { SendPropertyChanging(); this.storage.Turning_veh_factor = value; SendPropertyChanged("Turning_veh_factor"); } }
    }
    [DataMember]
    public float Turn_radius
    {
        get { return this.storage.Turn_radius; }
        set { if ( this.storage.Turn_radius != value ) { SendPropertyChanging(); this.storage.Turn_radius = value; SendPropertyChanged("Turn_radius"); } }
    }
    [DataMember]
    public float Gap_acceptance_factor
    {
        get { return this.storage.Gap_acceptance_factor; }
        set { if ( this.storage.Gap_acceptance_factor != value ) { SendPropertyChanging(); this.storage.Gap_acceptance_factor = value; SendPropertyChanged("Gap_acceptance_factor"); } }
    }
    [DataMember]
    public float Opposing_veh_factor
    {
        get { return this.storage.Opposing_veh_factor; }
        set { if ( this.storage.Opposing_veh_factor != value ) { SendPropertyChanging(); this.storage.Opposing_veh_factor = value; SendPropertyChanged("Opposing_veh_factor"); } }
    }


    /// <summary>
    /// This int option and the critical-gap and follow-up-headway floats after it are stored
    /// independently. Changing the option leaves those values untouched.
    /// </summary>
    [DataMember]
    public int Opposing_ped_effect_option
    {
        get { return this.storage.Opposing_ped_effect_option; }
        set { if ( this.storage.Opposing_ped_effect_option != value ) { SendPropertyChanging(); this.storage.Opposing_ped_effect_option = value; SendPropertyChanged("Opposing_ped_effect_option"); } }
    }
    [DataMember]
    public float Opposing_ped_effect_critical_gap
    {
        get { return this.storage.Opposing_ped_effect_critical_gap; }
        set { if ( this.storage.Opposing_ped_effect_critical_gap != value ) { SendPropertyChanging(); this.storage.Opposing_ped_effect_critical_gap = value; SendPropertyChanged("Opposing_ped_effect_critical_gap"); } }
    }
    [DataMember]
    public float Opposing_ped_effect_followup_headway
    {
        get { return this.storage.Opposing_ped_effect_followup_headway; }
        set { if ( this.storage.Opposing_ped_effect_followup_headway != value ) { SendPropertyChanging(); this.storage.Opposing_ped_effect_followup_headway = value; SendPropertyChanged("Opposing_ped_effect_followup_headway"); } }
    }

    [DataMember]
    public bool Practical_degree_of_saturation_user
    {
        get { return this.storage.Practical_degree_of_saturation_user; }
        set { if ( this.storage.Practical_degree_of_saturation_user != value ) { SendPropertyChanging(); this.storage.Practical_degree_of_saturation_user = value; SendPropertyChanged("Practical_degree_of_saturation_user"); } }
    }
    /// <summary>
    /// Stored independently of its _user flag above. Setting this value does not set the flag, so
    /// code that checks the flag sees no change.
    /// </summary>
    [DataMember]
    public float Practical_degree_of_saturation
    {
        get { return this.storage.Practical_degree_of_saturation; }
        set { if ( this.storage.Practical_degree_of_saturation != value ) { SendPropertyChanging(); this.storage.Practical_degree_of_saturation = value; SendPropertyChanged("Practical_degree_of_saturation"); } }
    }

    [DataMember]
    public int Coordination_type
    {
        get { return this.storage.Coordination_type; }
        set { if ( this.storage.Coordination_type != value ) { SendPropertyChanging(); this.storage.Coordination_type = value; SendPropertyChanged("Coordination_type"); } }
    }
    [DataMember]
    public int Arrival_type
    {
        get { return this.storage.Arrival_type; }
        set { if ( this.storage.Arrival_type != value ) { SendPropertyChanging(); this.storage.Arrival_type = value; SendPropertyChanged("Arrival_type"); } }
    }
    [DataMember]
    public float Arrival_percentage
    {
        get { return this.storage.Arrival_percentage; }
        set { if ( this.storage.Arrival_percentage != value ) { SendPropertyChanging(); this.storage.Arrival_percentage = value; SendPropertyChanged("Arrival_percentage"); } }
    }

    [DataMember]
    public bool Stopline_travel_time_user
    {
        get { return this.storage.Stopline_travel_time_user; }
        set { if ( this.storage.Stopline_travel_time_user != value ) { SendPropertyChanging(); this.storage.Stopline_travel_time_user = value; SendPropertyChanged("Stopline_travel_time_user"); } }
    }
    /// <summary>
    /// Unlike most timing values in this class, this is an int, so fractional values cannot be held
    /// here.
    /// </summary>
    [DataMember]
    public int Stopline_travel_time
    {
        get { return this.storage.Stopline_travel_time; }
        set { if ( this.storage.Stopline_travel_time != value ) { SendPropertyChanging(); this.storage.Stopline_travel_time = value; SendPropertyChanged("Stopline_travel_time"); } }
    }
    [DataMember]
    public bool Non_actuated
    {
        get { return this.storage.Non_actuated; }
        set { if ( this.storage.Non_actuated != value ) { SendPropertyChanging(); this.storage.Non_actuated = value; SendPropertyChanged("Non_actuated"); } }
    }
    [DataMember]
    public bool Turn_on_red
    {
        get { return this.storage.Turn_on_red; }
        set { if ( this.storage.Turn_on_red != value ) { SendPropertyChanging(); this.storage.Turn_on_red = value; SendPropertyChanged("Turn_on_red"); } }
    }
    [DataMember]
    public bool Is_high_priority
    {
        get { return this.storage.Is_high_priority; }
        set { if ( this.storage.Is_high_priority != value ) { SendPropertyChanging(); this.storage.Is_high_priority = value; SendPropertyChanged("Is_high_priority"); } }
    }

    /// <summary>
    /// This is a separate stored field from Opposing_ped_effect_option. Each raises notifications
    /// only under its own name, so a listener bound to one is not told when the other changes.
    /// </summary>
    [DataMember]
    public int Opposing_ped_effect_option_signals
    {
        get { return this.storage.Opposing_ped_effect_option_signals; }
        set { if ( this.storage.Opposing_ped_effect_option_signals != value ) { SendPropertyChanging(); this.storage.Opposing_ped_effect_option_signals = value; SendPropertyChanged("Opposing_ped_effect_option_signals"); } }
    }
    [DataMember]
    public int Opposing_ped_effect_start_loss
    {
        get { return this.storage.Opposing_ped_effect_start_loss; }
        set { if ( this.storage.Opposing_ped_effect_start_loss != value ) { SendPropertyChanging(); this.storage.Opposing_ped_effect_start_loss = value; SendPropertyChanged("Opposing_ped_effect_start_loss"); } }
    }
    [DataMember]
    public bool Hook_turn
    {
        get { return this.storage.Hook_turn; }
        set { if ( this.storage.Hook_turn != value ) { SendPropertyChanging(); this.storage.Hook_turn = value; SendPropertyChanged("Hook_turn"); } }
    }
    [DataMember]
    public bool Is_early_cutoff
    {
        get { return this.storage.Is_early_cutoff; }
        set { if ( this.storage.Is_early_cutoff != value ) { SendPropertyChanging(); this.storage.Is_early_cutoff = value; SendPropertyChanged("Is_early_cutoff"); } }
    }
    /// <summary>
    /// Stored independently of Is_early_cutoff. The number is kept even when the flag is false, and
    /// the late-release pair below behaves the same way.
    /// </summary>
    [DataMember]
    public float Early_cutoff
    {
        get { return this.storage.Early_cutoff; }
        set { if ( this.storage.Early_cutoff != value ) { SendPropertyChanging(); this.storage.Early_cutoff = value; SendPropertyChanged("Early_cutoff"); } }
    }
    [DataMember]
    public bool Is_late_release
    {
        get { return this.storage.Is_late_release; }
        set { if ( this.storage.Is_late_release != value ) { SendPropertyChanging(); this.storage.Is_late_release = value; SendPropertyChanged("Is_late_release"); } }
    }
    [DataMember]
    public float Late_release
    {
        get { return this.storage.Late_release; }
        set { if ( this.storage.Late_release != value ) { SendPropertyChanging(); this.storage.Late_release = value; SendPropertyChanged("Late_release"); } }
    }
    [DataMember]
    public int Start_loss
    {
        get { return this.storage.Start_loss; }
        set { if ( this.storage.Start_loss != value ) { SendPropertyChanging(); this.storage.Start_loss = value; SendPropertyChanged("Start_loss"); } }
    }
    [DataMember]
    public int End_gain
    {
        get { return this.storage.End_gain; }
        set { if ( this.storage.End_gain != value ) { SendPropertyChanging(); this.storage.End_gain = value; SendPropertyChanged("End_gain"); } }
    }

    [DataMember]
    public bool Minimum_green_time_user
    {
        get { return this.storage.Minimum_green_time_user; }
        set { if ( this.storage.Minimum_green_time_user != value ) { SendPropertyChanging(); this.storage.Minimum_green_time_user = value; SendPropertyChanged("Minimum_green_time_user"); } }
    }
    [DataMember]
    public int Minimum_green_time
    {
        get { return this.storage.Minimum_green_time; }
        set { if ( this.storage.Minimum_green_time != value ) { SendPropertyChanging(); this.storage.Minimum_green_time = value; SendPropertyChanged("Minimum_green_time"); } }
    }
    [DataMember]
    public bool Maximum_green_time_user
    {
        get { return this.storage.Maximum_green_time_user; }
        set { if ( this.storage.Maximum_green_time_user != value ) { SendPropertyChanging(); this.storage.Maximum_green_time_user = value; SendPropertyChanged("Maximum_green_time_user"); } }
    }
    [DataMember]
    public int Maximum_green_time
    {
        get { return this.storage.Maximum_green_time; }
        set { if ( this.storage.Maximum_green_time != value ) { SendPropertyChanging(); this.storage.Maximum_green_time = value; SendPropertyChanged("Maximum_green_time"); } }
    }

		/// <summary>
		/// Stored independently of Phase_actuation_percent below. Setting the option does not
		/// change the percentage, and any int is accepted.
		/// </summary>
		[DataMember]
    public int Phase_actuation_option
    {
        get { return this.storage.Phase_actuation_option; }
        set { if ( this.storage.Phase_actuation_option != value ) { SendPropertyChanging(); this.storage.Phase_actuation_option = value; SendPropertyChanged("Phase_actuation_option"); } }
    }
    [DataMember]
    public float Phase_actuation_percent
    {
        get { return this.storage.Phase_actuation_percent; }
        set { if ( this.storage.Phase_actuation_percent != value ) { SendPropertyChanging(); this.storage.Phase_actuation_percent = value; SendPropertyChanged("Phase_actuation_percent"); } }
    }
    [DataMember]
    public bool Is_major_mov
    {
        get { return this.storage.Is_major_mov; }
        set { if ( this.storage.Is_major_mov != value ) { SendPropertyChanging(); this.storage.Is_major_mov = value; SendPropertyChanged("Is_major_mov"); } }
    }

    // EntityRef
    public Movement_class Movement_class
    {
        // This returns only the wrapper-level field, never a wrapper built from
        // Entity.Movement_class. A freshly wrapped, already-linked entity therefore reports null
        // here until the setter is used.
        get { return this._Movement_class; }
        set
        {
            // Assigning the object already held raises nothing and changes no collection.
            if ((this._Movement_class != value))
            {
                SendPropertyChanging();
                // The old link is detached at entity level before the new one is attached. The
                // entity's own Movement_class is cleared and the entity is removed from the
                // previous class entity's collection, so it never sits in two parents'
                // collections.
                Movement_class previous = this._Movement_class;
                if ((previous != null)) { this.Entity.Movement_class = null; previous.Entity.Movement_vehicle_od_mcs.Remove(this.Entity); }
                this._Movement_class = value;
                // The new link is added to the entity collection only when the entity does not
                // already point at value.Entity, which avoids a duplicate entry. Two cases show
                // this. If a previous class was detached, the entity link is now null, so the add
                // always happens. If the wrapper had no previous class but its entity already
                // pointed at value.Entity, the add is skipped. Assigning null stops after the
                // detach, leaving both links null.
                if ((value != null)) { if ((this.Entity.Movement_class != value.Entity)) { this.Entity.Movement_class = value.Entity; value.Entity.Movement_vehicle_od_mcs.Add(this.Entity); } }
                SendPropertyChanged("Movement_class");
            }
        }
    }

    // EntityRef
    public Movement_vehicle_od Movement_vehicle_od
    {
        // Like the Movement_class getter, this returns only the wrapper-level field.
        get { return this._Movement_vehicle_od; }
        set
        {
            if ((this._Movement_vehicle_od != value))
            {
                SendPropertyChanging();
                Movement_vehicle_od previous = this._Movement_vehicle_od;
                // The previous parent is detached on both levels. This clears the entity link,
                // removes the entity from the previous parent entity's collection, clears the
                // wrapper field, and removes this wrapper from the previous parent's wrapper
                // collection. The wrapper collection must be cleaned here because, unlike
                // Movement_class, the wrapper side is also maintained.
                if ((previous != null)) { this.Entity.Movement_vehicle_od = null; previous.Entity.Movement_vehicle_od_mcs.Remove(this.Entity); this._Movement_vehicle_od = null; previous.Movement_vehicle_od_mcs.Remove(this); }
                this._Movement_vehicle_od = value;
                // RemoveWhere first drops any wrapper in the new parent's collection that wraps
                // this same entity, including this wrapper, before adding this one. That keeps one
                // wrapper per entity. For example, if wrapper B over the same entity is already
                // present, B is removed and this wrapper takes its place. The entity-level add is
                // again skipped when the entity already points at value.Entity.
                if ((value != null)) { value.Movement_vehicle_od_mcs.RemoveWhere(o => o.Entity == Entity); value.Movement_vehicle_od_mcs.Add(this); if ((this.Entity.Movement_vehicle_od != value.Entity)) { this.Entity.Movement_vehicle_od = value.Entity; value.Entity.Movement_vehicle_od_mcs.Add(this.Entity); } }
                SendPropertyChanged("Movement_vehicle_od");
            }
        }
    }



    /// <summary>
    /// The optional parameter lets the parameterless constructor and OnDeserializing share this
    /// path. Only the entity is set; the two wrapper-level links and the event lists are left as
    /// they are.
    /// </summary>
    private void Initialize(AlroVex.SI.Entities.ProjectDB.Movement_vehicle_od_mc entity = null)
    {

        this.Entity = entity ?? new AlroVex.SI.Entities.ProjectDB.Movement_vehicle_od_mc();
    }

    /// <summary>
    /// The data-contract serializer builds instances without running a constructor, so `storage`
    /// would still be null when the [DataMember] setters are called. Those setters would then
    /// throw. Running Initialize in OnDeserializing gives them a fresh entity to write into first.
    /// </summary>
    [System.Runtime.Serialization.OnDeserializing]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void OnDeserializing(StreamingContext context)
    {
        Initialize();
    }


}
}
