/*
 * Exposes a site record held in Entity as bindable properties. Each scalar column reads straight
 * from Entity and writes back to it, raising a changing notice before the write and a changed
 * notice with the column name after, but only when the new value differs. Each child collection is
 * a set of wrapper objects built on first read from the matching collection on Entity. Every new
 * wrapper is attached by assigning its Site to this instance, and the add methods do the same. The
 * sets are never filled directly in this code.
 */
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace AlroVex.SI.Convert.SIP.DataV9
{
    public partial class Site : INotifyPropertyChanging, INotifyPropertyChanged
    {
        //
        // Columns
        //

        [DataMember]
        public float Spare_real_2
        {
            get { return Entity.Spare_real_2; }
            set
            {
                // The equality guard stops a repeated write of the same value from raising either
                // notification; every column below follows this pattern.
                if (Entity.Spare_real_2 != value)
                {
                    // Changing is raised before Entity is written, so listeners still see the old
                    // value at that point.
                    SendPropertyChanging();
                    Entity.Spare_real_2 = value;
                    SendPropertyChanged("Spare_real_2");
                }
            }
        }

        [DataMember]
        public float Spare_real_3
        {
            get { return Entity.Spare_real_3; }
            set
            {
                if (Entity.Spare_real_3 != value)
                {
                    SendPropertyChanging();
                    Entity.Spare_real_3 = value;
                    SendPropertyChanged("Spare_real_3");
                }
            }
        }

        [DataMember]
        public float Spare_real_4
        {
            get { return Entity.Spare_real_4; }
            set
            {
                if (Entity.Spare_real_4 != value)
                {
                    SendPropertyChanging();
                    Entity.Spare_real_4 = value;
                    SendPropertyChanged("Spare_real_4");
                }
            }
        }

        [DataMember]
        public float Spare_real_5
        {
            get { return Entity.Spare_real_5; }
            set
            {
                if (Entity.Spare_real_5 != value)
                {
                    SendPropertyChanging();
                    Entity.Spare_real_5 = value;
                    SendPropertyChanged("Spare_real_5");
                }
            }
        }

        [DataMember]
        public int? SiteFolder_id
        {
            get { return Entity.SiteFolder_id; }
            set
            {
                // The int? comparison is lifted: null against null counts as equal and raises
                // nothing, while null against 5 counts as a change.
                if (Entity.SiteFolder_id != value)
                {
                    SendPropertyChanging();
                    Entity.SiteFolder_id = value;
                    SendPropertyChanged("SiteFolder_id");
                }
            }
        }

        [DataMember]
        public bool Is_multi_sequence_enabled
        {
            get { return Entity.Is_multi_sequence_enabled; }
            set
            {
                if (Entity.Is_multi_sequence_enabled != value)
                {
                    SendPropertyChanging();
                    Entity.Is_multi_sequence_enabled = value;
                    SendPropertyChanged("Is_multi_sequence_enabled");
                }
            }
        }

        //
        // Navigation Properties
        //

        [DataMember(EmitDefaultValue = false)]
        public HashSet<Gapacceptance_specific_app> Gapacceptance_specific_apps
        {
            get
            {
                // The set is built once per instance; later reads return the same set even if
                // Entity's children change, since loading runs only here.
                if (_Gapacceptance_specific_apps == null)
                {
                    _Gapacceptance_specific_apps = new();
                    // The empty set is stored before loading, so the loader can read it and a
                    // nested read of this property during loading gets the set instead of starting
                    // another load.
                    LoadGapacceptance_specific_apps();
                }

                return _Gapacceptance_specific_apps;
            }
        }

        private void LoadGapacceptance_specific_apps()
        {
            // With no Entity the property yields an empty set.
            if (Entity != null)
            {
                // The entities behind existing wrappers are listed so only unwrapped children get
                // new wrappers; when reached from the getter the set is still empty, so every
                // child passes.
                var currentEntities = _Gapacceptance_specific_apps.Select(o => o.Entity).ToList();
                var entities = Entity.Gapacceptance_specific_apps.Where(o => !currentEntities.Contains(o)).ToList();

                foreach (var entityObject in entities)
                {
                    // The wrapper is not added to the set here; assigning Site is the only step
                    // that ties it to this instance.
                    var obj = new Gapacceptance_specific_app(entityObject);
                    obj.Site = this;
                }
            }
        }

        public void AddGapacceptance_specific_app(Gapacceptance_specific_app obj)
        {
            // Only the child's Site is assigned; a null argument throws on this line.
            obj.Site = this;
        }

        [DataMember(EmitDefaultValue = false)]
        public HashSet<Leg> Legs
        {
            get
            {
                if (_Legs == null)
                {
                    _Legs = new();
                    // Same lazy pattern as Gapacceptance_specific_apps: the set is created empty,
                    // filled once from Entity.Legs, then reused.
                    LoadLegs();
                }

                return _Legs;
            }
        }

        private void LoadLegs()
        {
            if (Entity != null)
            {
                var currentEntities = _Legs.Select(o => o.Entity).ToList();
                // List.Contains uses the entity type's default equality, and each check scans the
                // whole list of current entities.
                var entities = Entity.Legs.Where(o => !currentEntities.Contains(o)).ToList();

                foreach (var entityObject in entities)
                {
                    var obj = new Leg(entityObject);
                    obj.Site = this;
                }
            }
        }

        public void AddLeg(Leg obj)
        {
            // Like the other add methods, this only assigns Site; nothing here puts the leg into
            // Legs.
            obj.Site = this;
        }

        [DataMember(EmitDefaultValue = false)]
        public HashSet<Movement_class> Movement_classes
        {
            get
            {
                if (_Movement_classes == null)
                {
                    _Movement_classes = new();
                    // Loaded once from Entity.Movement_classes on first read; a missing Entity
                    // leaves the set empty.
                    LoadMovement_classes();
                }

                return _Movement_classes;
            }
        }

        private void LoadMovement_classes()
        {
            if (Entity != null)
            {
                var currentEntities = _Movement_classes.Select(o => o.Entity).ToList();
                var entities = Entity.Movement_classes.Where(o => !currentEntities.Contains(o)).ToList();

                foreach (var entityObject in entities)
                {
                    var obj = new Movement_class(entityObject);
                    obj.Site = this;
                }
            }
        }

        public void AddMovement_class(Movement_class obj)
        {
            // Attaches the class to this site through its Site property alone.
            obj.Site = this;
        }
    }
}
