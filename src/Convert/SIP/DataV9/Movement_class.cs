/*
 * Wraps a persistence-layer Movement_class entity in a data-contract object that raises change
 * notifications and exposes related records as wrapper collections. Every scalar property reads
 * and writes straight through to the held entity, so the entity remains the one store of values.
 * Each setter fires PropertyChanging and PropertyChanged only when the new value differs from the
 * stored one. The four child collections are built lazily on first read by wrapping the entity's
 * related records. The Site property keeps the wrapper-level and entity-level parent links in step
 * on both sides. Both constructors and the deserialization hook go through Initialize, which
 * leaves Entity non-null.
 */
#pragma warning disable CS8981

namespace AlroVex.SI.Convert.SIP.DataV9
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using System.Linq;
    using System.Runtime.Serialization;
    using AlroVex.SI.Data;
    using AlroVex.SI.Entities.ProjectDB;

    /// <summary>
    /// IsReference = true makes DataContractSerializer preserve object identity, so an instance
    /// reached from several children is written once and the back references from children to this
    /// object can be serialized without looping.
    /// </summary>
    [DataContractAttribute(IsReference = true)]
    public class Movement_class : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// One static instance with an empty property name, reused for every PropertyChanging raise
        /// on every instance; listeners learn only that some property is about to change, not which
        /// one.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        /// <summary>
        /// Backing store for all scalar properties; the getters dereference it without a null
        /// check, so it must be non-null before any property is read.
        /// </summary>
        private Entities.ProjectDB.Movement_class entity;
        /// <summary>
        /// Each of the four collection fields stays null until its getter first runs; null is the
        /// marker meaning the set has not been loaded yet.
        /// </summary>
        private HashSet<Mc_accel_param> _Mc_accel_params;
        private HashSet<Mc_decel_param> _Mc_decel_params;
        private HashSet<Mc_fuel_emission> _Mc_fuel_emissions;
        /// <summary>
        /// Wrapper-level parent; changed only through the Site setter, which also updates the
        /// entity-level link.
        /// </summary>
        private Site _Site;
        private HashSet<Mc_merge_param> _Mc_merge_params;

        /// <summary>
        /// Backs the new object with a fresh, empty entity.
        /// </summary>
        public Movement_class() { Initialize(); }
        /// <summary>
        /// Wraps an existing entity; a null argument falls back to a fresh entity inside
        /// Initialize.
        /// </summary>
        public Movement_class(Entities.ProjectDB.Movement_class entity) { Initialize(entity); }

        /// <summary>
        /// The internal setter swaps the backing object without raising change events and without
        /// resetting collections already loaded or _Site.
        /// </summary>
        internal Entities.ProjectDB.Movement_class Entity { get => entity; set => entity = value; }


        #region Event Management

        [field:System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public event PropertyChangingEventHandler PropertyChanging;
        [field:System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called by every setter before the write, so handlers can still read the old value
        /// through the getter.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            // With no subscribers the event field is null, so the check avoids a
            // NullReferenceException.
            if (PropertyChanging != null)
                PropertyChanging(this, emptyChangingEventArgs);
        }

        /// <summary>
        /// Unlike SendPropertyChanging, this allocates fresh args carrying the property name, so
        /// Changed handlers can tell which property moved.
        /// </summary>
        protected virtual void SendPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion


        #region Property Definitions

        /// <summary>
        /// Key marks this id as the identity member for consumers of the data annotations; its
        /// setter follows the same guarded pattern as the rest.
        /// </summary>
        [DataMember, Key()]
        public int Movement_class_id
        {
            get { return Entity.Movement_class_id; }
            // The setter pattern: an equal value skips both events and the write; otherwise the
            // order is Changing, write to the entity, then Changed.
            set { if (Entity.Movement_class_id != value) { SendPropertyChanging(); Entity.Movement_class_id = value; SendPropertyChanged("Movement_class_id"); } }
        }

        [DataMember]
        public int Site_id
        {
            get { return Entity.Site_id; }
            set { if (Entity.Site_id != value) { SendPropertyChanging(); Entity.Site_id = value; SendPropertyChanged("Site_id"); } }
        }

        [DataMember]
        public int MC_class
        {
            get { return Entity.MC_class; }
            set { if (Entity.MC_class != value) { SendPropertyChanging(); Entity.MC_class = value; SendPropertyChanged("MC_class"); } }
        }

        [DataMember]
        public string Name
        {
            get { return Entity.Name; }
            // String != compares content, so assigning an equal but distinct string raises
            // nothing, while null versus an empty string counts as a change.
            set { if (Entity.Name != value) { SendPropertyChanging(); Entity.Name = value; SendPropertyChanged("Name"); } }
        }

        [DataMember]
        public string Name_resourcekey
        {
            get { return Entity.Name_resourcekey; }
            set { if (Entity.Name_resourcekey != value) { SendPropertyChanging(); Entity.Name_resourcekey = value; SendPropertyChanged("Name_resourcekey"); } }
        }

        [DataMember]
        public string Display_id
        {
            get { return Entity.Display_id; }
            set { if (Entity.Display_id != value) { SendPropertyChanging(); Entity.Display_id = value; SendPropertyChanged("Display_id"); } }
        }

        [DataMember]
        public string Display_id_resourcekey
        {
            get { return Entity.Display_id_resourcekey; }
            set { if (Entity.Display_id_resourcekey != value) { SendPropertyChanging(); Entity.Display_id_resourcekey = value; SendPropertyChanged("Display_id_resourcekey"); } }
        }

        [DataMember]
        public string Description
        {
            get { return Entity.Description; }
            set { if (Entity.Description != value) { SendPropertyChanging(); Entity.Description = value; SendPropertyChanged("Description"); } }
        }

        [DataMember]
        public string Description_resourcekey
        {
            get { return Entity.Description_resourcekey; }
            set { if (Entity.Description_resourcekey != value) { SendPropertyChanging(); Entity.Description_resourcekey = value; SendPropertyChanged("Description_resourcekey"); } }
        }

        [DataMember]
        public bool Is_userclass
        {
            get { return Entity.Is_userclass; }
            set { if (Entity.Is_userclass != value) { SendPropertyChanging(); Entity.Is_userclass = value; SendPropertyChanged("Is_userclass"); } }
        }

        [DataMember]
        public int Base_class
        {
            get { return Entity.Base_class; }
            set { if (Entity.Base_class != value) { SendPropertyChanging(); Entity.Base_class = value; SendPropertyChanged("Base_class"); } }
        }

        [DataMember]
        public bool Is_included_editable
        {
            get { return Entity.Is_included_editable; }
            set { if (Entity.Is_included_editable != value) { SendPropertyChanging(); Entity.Is_included_editable = value; SendPropertyChanged("Is_included_editable"); } }
        }

        [DataMember]
        public bool Is_included
        {
            get { return Entity.Is_included; }
            set { if (Entity.Is_included != value) { SendPropertyChanging(); Entity.Is_included = value; SendPropertyChanged("Is_included"); } }
        }

        [DataMember]
        public float Queue_space
        {
            get { return Entity.Queue_space; }
            // Float != is exact, so 1.0f versus 1.0000001f counts as a change, and NaN never
            // equals itself, so assigning NaN over a stored NaN still writes and raises both
            // events.
            set { if (Entity.Queue_space != value) { SendPropertyChanging(); Entity.Queue_space = value; SendPropertyChanged("Queue_space"); } }
        }

        [DataMember]
        public float Vehicle_length
        {
            get { return Entity.Vehicle_length; }
            set { if (Entity.Vehicle_length != value) { SendPropertyChanging(); Entity.Vehicle_length = value; SendPropertyChanged("Vehicle_length"); } }
        }

        [DataMember]
        public float Pc_equivalent
        {
            get { return Entity.Pc_equivalent; }
            set { if (Entity.Pc_equivalent != value) { SendPropertyChanging(); Entity.Pc_equivalent = value; SendPropertyChanged("Pc_equivalent"); } }
        }

        [DataMember]
        public float Restricted_turn_factor
        {
            get { return Entity.Restricted_turn_factor; }
            set { if (Entity.Restricted_turn_factor != value) { SendPropertyChanging(); Entity.Restricted_turn_factor = value; SendPropertyChanged("Restricted_turn_factor"); } }
        }

        [DataMember]
        public bool Is_cost_included
        {
            get { return Entity.Is_cost_included; }
            set { if (Entity.Is_cost_included != value) { SendPropertyChanging(); Entity.Is_cost_included = value; SendPropertyChanged("Is_cost_included"); } }
        }

        [DataMember]
        public int Cost_method
        {
            get { return Entity.Cost_method; }
            set { if (Entity.Cost_method != value) { SendPropertyChanging(); Entity.Cost_method = value; SendPropertyChanged("Cost_method"); } }
        }

        [DataMember]
        public float Fuel_pump_price
        {
            get { return Entity.Fuel_pump_price; }
            set { if (Entity.Fuel_pump_price != value) { SendPropertyChanging(); Entity.Fuel_pump_price = value; SendPropertyChanged("Fuel_pump_price"); } }
        }

        [DataMember]
        public float Resource_cost_factor
        {
            get { return Entity.Resource_cost_factor; }
            set { if (Entity.Resource_cost_factor != value) { SendPropertyChanging(); Entity.Resource_cost_factor = value; SendPropertyChanged("Resource_cost_factor"); } }
        }

        [DataMember]
        public float Run_cost_fuel_ratio
        {
            get { return Entity.Run_cost_fuel_ratio; }
            set { if (Entity.Run_cost_fuel_ratio != value) { SendPropertyChanging(); Entity.Run_cost_fuel_ratio = value; SendPropertyChanged("Run_cost_fuel_ratio"); } }
        }

        [DataMember]
        public float Average_income
        {
            get { return Entity.Average_income; }
            set { if (Entity.Average_income != value) { SendPropertyChanging(); Entity.Average_income = value; SendPropertyChanged("Average_income"); } }
        }

        [DataMember]
        public float Time_value_factor
        {
            get { return Entity.Time_value_factor; }
            set { if (Entity.Time_value_factor != value) { SendPropertyChanging(); Entity.Time_value_factor = value; SendPropertyChanged("Time_value_factor"); } }
        }

        [DataMember]
        public bool Is_fuel_consumption_included
        {
            get { return Entity.Is_fuel_consumption_included; }
            set { if (Entity.Is_fuel_consumption_included != value) { SendPropertyChanging(); Entity.Is_fuel_consumption_included = value; SendPropertyChanged("Is_fuel_consumption_included"); } }
        }

        [DataMember]
        public bool Is_emissions_included
        {
            get { return Entity.Is_emissions_included; }
            set { if (Entity.Is_emissions_included != value) { SendPropertyChanging(); Entity.Is_emissions_included = value; SendPropertyChanged("Is_emissions_included"); } }
        }

        [DataMember]
        public float Mass
        {
            get { return Entity.Mass; }
            set { if (Entity.Mass != value) { SendPropertyChanging(); Entity.Mass = value; SendPropertyChanged("Mass"); } }
        }

        [DataMember]
        public float Max_power
        {
            get { return Entity.Max_power; }
            set { if (Entity.Max_power != value) { SendPropertyChanging(); Entity.Max_power = value; SendPropertyChanged("Max_power"); } }
        }

        [DataMember]
        public float Max_accel_rate
        {
            get { return Entity.Max_accel_rate; }
            set { if (Entity.Max_accel_rate != value) { SendPropertyChanging(); Entity.Max_accel_rate = value; SendPropertyChanged("Max_accel_rate"); } }
        }

        [DataMember]
        public float Max_decel_rate
        {
            get { return Entity.Max_decel_rate; }
            set { if (Entity.Max_decel_rate != value) { SendPropertyChanging(); Entity.Max_decel_rate = value; SendPropertyChanged("Max_decel_rate"); } }
        }

        [DataMember]
        public float Max_speed
        {
            get { return Entity.Max_speed; }
            set { if (Entity.Max_speed != value) { SendPropertyChanging(); Entity.Max_speed = value; SendPropertyChanged("Max_speed"); } }
        }

        [DataMember]
        public float Max_grade
        {
            get { return Entity.Max_grade; }
            set { if (Entity.Max_grade != value) { SendPropertyChanging(); Entity.Max_grade = value; SendPropertyChanged("Max_grade"); } }
        }

        [DataMember]
        public float Co2_to_fuel_ratio
        {
            get { return Entity.Co2_to_fuel_ratio; }
            set { if (Entity.Co2_to_fuel_ratio != value) { SendPropertyChanging(); Entity.Co2_to_fuel_ratio = value; SendPropertyChanged("Co2_to_fuel_ratio"); } }
        }

        [DataMember]
        public int Applicable_AFE_model
        {
            get { return Entity.Applicable_AFE_model; }
            set { if (Entity.Applicable_AFE_model != value) { SendPropertyChanging(); Entity.Applicable_AFE_model = value; SendPropertyChanged("Applicable_AFE_model"); } }
        }

        [DataMember]
        public float Accel_rate_factor
        {
            get { return Entity.Accel_rate_factor; }
            set { if (Entity.Accel_rate_factor != value) { SendPropertyChanging(); Entity.Accel_rate_factor = value; SendPropertyChanged("Accel_rate_factor"); } }
        }

        [DataMember]
        public float Decel_rate_factor
        {
            get { return Entity.Decel_rate_factor; }
            set { if (Entity.Decel_rate_factor != value) { SendPropertyChanging(); Entity.Decel_rate_factor = value; SendPropertyChanged("Decel_rate_factor"); } }
        }

        [DataMember]
        public int DesiredSpeedMethod
        {
            get { return Entity.DesiredSpeedMethod; }
            set { if (Entity.DesiredSpeedMethod != value) { SendPropertyChanging(); Entity.DesiredSpeedMethod = value; SendPropertyChanged("DesiredSpeedMethod"); } }
        }

        [DataMember]
        public float DesiredSpeed
        {
            get { return Entity.DesiredSpeed; }
            set { if (Entity.DesiredSpeed != value) { SendPropertyChanging(); Entity.DesiredSpeed = value; SendPropertyChanged("DesiredSpeed"); } }
        }

        [DataMember]
        public float LowerLimitOfSpeedEfficiency
        {
            get { return Entity.LowerLimitOfSpeedEfficiency; }
            set { if (Entity.LowerLimitOfSpeedEfficiency != value) { SendPropertyChanging(); Entity.LowerLimitOfSpeedEfficiency = value; SendPropertyChanged("LowerLimitOfSpeedEfficiency"); } }
        }

        [DataMember]
        public int Position_in_separate_volumesummary
        {
            get { return Entity.Position_in_separate_volumesummary; }
            set { if (Entity.Position_in_separate_volumesummary != value) { SendPropertyChanging(); Entity.Position_in_separate_volumesummary = value; SendPropertyChanged("Position_in_separate_volumesummary"); } }
        }

        [DataMember]
        public int Position_in_total_volumesummary
        {
            get { return Entity.Position_in_total_volumesummary; }
            set { if (Entity.Position_in_total_volumesummary != value) { SendPropertyChanging(); Entity.Position_in_total_volumesummary = value; SendPropertyChanged("Position_in_total_volumesummary"); } }
        }

        [DataMember]
        public float Gap_acceptance_factor_sliplane_zebra
        {
            get { return Entity.Gap_acceptance_factor_sliplane_zebra; }
            set { if (Entity.Gap_acceptance_factor_sliplane_zebra != value) { SendPropertyChanging(); Entity.Gap_acceptance_factor_sliplane_zebra = value; SendPropertyChanged("Gap_acceptance_factor_sliplane_zebra"); } }
        }

        [DataMember]
        public float Gap_acceptance_factor_midblock_zebra
        {
            get { return Entity.Gap_acceptance_factor_midblock_zebra; }
            set { if (Entity.Gap_acceptance_factor_midblock_zebra != value) { SendPropertyChanging(); Entity.Gap_acceptance_factor_midblock_zebra = value; SendPropertyChanged("Gap_acceptance_factor_midblock_zebra"); } }
        }

        /// <summary>
        /// This getter has no setter and is read during serialization, so writing this object out
        /// triggers the lazy load.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public HashSet<Mc_accel_param> Mc_accel_params
        {
            get
            {
                // The set is created before loading starts, so a read made during or after
                // LoadMc_accel_params returns the same set and does not load again.
                if (_Mc_accel_params == null)
                {
                    _Mc_accel_params = new HashSet<Mc_accel_param>();
                    LoadMc_accel_params();
                }

                return _Mc_accel_params;
            }
        }

        private void LoadMc_accel_params()
        {
            // This will only execute once per entity.
            if (Entity != null)
            {
                // Snapshot of the entities already wrapped in the set; on the call from the getter
                // the set is still empty, so every related entity is wrapped.
                var currentEntities = _Mc_accel_params.Select(o => o.Entity).ToList();

                // ToList materializes the filtered entities first, so changes the loop body makes
                // to the entity's collection do not disturb the enumeration.
                foreach (Entities.ProjectDB.Mc_accel_param entity in Entity.Mc_accel_params.Where(e => !currentEntities.Contains(e)).ToList())
                {
                    Mc_accel_param obj = new Mc_accel_param(entity);
                    // The loop never adds to _Mc_accel_params itself; the new wrapper is linked
                    // only through its Movement_class property.
                    obj.Movement_class = this;
                }
            }

            return;
        }

        /// <summary>
        /// Attaches by assigning this as the owner; set membership is whatever that assignment
        /// produces, as this method does not touch the set directly.
        /// </summary>
        public void AddMc_accel_param(Mc_accel_param obj) { obj.Movement_class = this; }

        /// <summary>
        /// Same lazy load-on-first-read pattern as Mc_accel_params, applied to deceleration
        /// records.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public HashSet<Mc_decel_param> Mc_decel_params
        {
            get
            {
                if (_Mc_decel_params == null)
                {
                    _Mc_decel_params = new HashSet<Mc_decel_param>();
                    LoadMc_decel_params();
                }

                return _Mc_decel_params;
            }
        }

        /// <summary>
        /// Wraps each related decel entity not already in the set, linking it back through
        /// Movement_class.
        /// </summary>
        private void LoadMc_decel_params()
        {
            // This will only execute once per entity.
            if (Entity != null)
            {
                var currentEntities = _Mc_decel_params.Select(o => o.Entity).ToList();

                foreach (Entities.ProjectDB.Mc_decel_param entity in Entity.Mc_decel_params.Where(e => !currentEntities.Contains(e)).ToList())
                {
                    Mc_decel_param obj = new Mc_decel_param(entity);
                    obj.Movement_class = this;
                }
            }

            return;
        }

        public void AddMc_decel_param(Mc_decel_param obj) { obj.Movement_class = this; }

        /// <summary>
        /// Same lazy pattern again, for fuel and emission records.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public HashSet<Mc_fuel_emission> Mc_fuel_emissions
        {
            get
            {
                if (_Mc_fuel_emissions == null)
                {
                    _Mc_fuel_emissions = new HashSet<Mc_fuel_emission>();
                    LoadMc_fuel_emissions();
                }

                return _Mc_fuel_emissions;
            }
        }

        /// <summary>
        /// Wraps each related fuel-emission entity not yet wrapped; the loop relies on the
        /// Movement_class assignment for linking.
        /// </summary>
        private void LoadMc_fuel_emissions()
        {
            // This will only execute once per entity.
            if (Entity != null)
            {
                var currentEntities = _Mc_fuel_emissions.Select(o => o.Entity).ToList();

                foreach (Entities.ProjectDB.Mc_fuel_emission entity in Entity.Mc_fuel_emissions.Where(e => !currentEntities.Contains(e)).ToList())
                {
                    Mc_fuel_emission obj = new Mc_fuel_emission(entity);
                    obj.Movement_class = this;
                }
            }

            return;
        }

        public void AddMc_fuel_emission(Mc_fuel_emission obj) { obj.Movement_class = this; }

        /// <summary>
        /// Not a DataMember, so the serializer does not write the parent link; after
        /// deserialization _Site is null until assigned.
        /// </summary>
        public Site Site
        {
            get
            {
                return _Site;
            }
            set
            {
                // Reference comparison; assigning the site already held does nothing and raises no
                // events.
                if (_Site != value)
                {
                    SendPropertyChanging();
                    // The old site is kept here because _Site is cleared before this wrapper is
                    // removed from the old site's set.
                    var origSite = _Site;
                    // Detaching runs in order: clear the entity's parent, remove the entity from
                    // the old site entity's collection, clear _Site, then remove this wrapper from
                    // the old site's wrapper set.
                    if (_Site != null)
                    { Entity.Site = null; _Site.Entity.Movement_classes.Remove(Entity); _Site = null; origSite.Movement_classes.Remove(this); }
                    _Site = value;
                    if (value != null)
                    {
                        // Drops any other wrapper around the same entity from the new site's set,
                        // so that set holds at most one wrapper per entity; a stale wrapper of
                        // this entity already there is replaced by this one.
                        value.Movement_classes.RemoveWhere(o => o.Entity == Entity);
                        value.Movement_classes.Add(this);
                        // The entity link is written only when it differs, so an entity that
                        // already points at the new site entity is not added to that site's
                        // collection a second time.
                        if (Entity.Site != value.Entity)
                        {
                            Entity.Site = value.Entity;
                            value.Entity.Movement_classes.Add(Entity);
                        }
                    }
                    // Changed fires once, after both the wrapper and entity sides have been
                    // updated.
                    SendPropertyChanged("Site");
                }
            }
        }

        /// <summary>
        /// Same lazy pattern as the other collections, for merge records.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public HashSet<Mc_merge_param> Mc_merge_params
        {
            get
            {
                if (_Mc_merge_params == null)
                {
                    _Mc_merge_params = new HashSet<Mc_merge_param>();
                    LoadMc_merge_params();
                }

                return _Mc_merge_params;
            }
        }

        /// <summary>
        /// Wraps each related merge entity not yet present, linking it back to this object.
        /// </summary>
        private void LoadMc_merge_params()
        {
            // This will only execute once per entity.
            if (Entity != null)
            {
                var currentEntities = _Mc_merge_params.Select(o => o.Entity).ToList();

                foreach (Entities.ProjectDB.Mc_merge_param entity in Entity.Mc_merge_params.Where(e => !currentEntities.Contains(e)).ToList())
                {
                    Mc_merge_param obj = new Mc_merge_param(entity);
                    obj.Movement_class = this;
                }
            }

            return;
        }

        public void AddMc_merge_param(Mc_merge_param obj) { obj.Movement_class = this; }

        #endregion


        #region Explicit Constructors

        /// <summary>
        /// The optional parameter lets the parameterless constructor and the deserialization hook
        /// share this; only Entity is set, while collections and _Site keep their current values.
        /// </summary>
        private void Initialize(Entities.ProjectDB.Movement_class entity = null)
        {
            Entity = entity ?? new Entities.ProjectDB.Movement_class();
        }

        #endregion


        /// <summary>
        /// DataContractSerializer creates instances without running constructors, so this hook runs
        /// before members are read and gives the property setters a backing entity; EditorBrowsable
        /// hides it from code completion.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [OnDeserializing()]
        public void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }
    }
}
