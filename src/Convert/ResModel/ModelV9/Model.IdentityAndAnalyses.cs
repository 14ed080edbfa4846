/*
 * Exposes an underlying Entity's identity and audit fields (name, description, creator, modifier,
 * date strings, resource name and versions) as serializable properties that raise change
 * notifications. Each setter compares the new value with the entity's current value. Only when
 * they differ does it raise the changing notification, write the value through to the entity,
 * raise the changed notification with the property's name and, for some properties, call a
 * per-property hook. Model_analyses is built lazily: the first read creates an empty set and then
 * wraps each of the entity's analyses, assigning this model as the owner.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using AlroVex.SI.Entities.ResourcesDB;
namespace AlroVex.SI.Convert.ResModel.ModelV9
{
    public partial class Model : INotifyPropertyChanging, INotifyPropertyChanged
    {
        [DataMember]
        public string Name
        {
            [global::System.Diagnostics.DebuggerStepThrough]
            get
            {
                return Entity.Name;
            }
            [global::System.Diagnostics.DebuggerStepThrough]
            set
            {
                // The comparison uses string equality, so assigning an equal value, or null when
                // the value is already null, raises no notification and skips the hook.
                if((Entity.Name != value))
                {
                    // The changing notification comes before the write, so its listeners still
                    // read the old value through the getter.
                    SendPropertyChanging();
                    Entity.Name = value;
                    SendPropertyChanged("Name");
                    // The hook runs only after both notifications, so by then it sees the new
                    // value and listeners have already been told.
                    OnNameChanged();
                }
            }
        }
        [DataMember]
        public string Description
        {
            [global::System.Diagnostics.DebuggerStepThrough]
            get
            {
                return Entity.Description;
            }
            [global::System.Diagnostics.DebuggerStepThrough]
            set
            {
                if((Entity.Description != value))
                {
                    SendPropertyChanging();
                    Entity.Description = value;
                    SendPropertyChanged("Description");
                    OnDescriptionChanged();
                }
            }
        }
        /// <summary>
        /// This setter raises both notifications but calls no hook, unlike Name and Description.
        /// </summary>
        [DataMember]
        public bool Usermodel
        {
            [global::System.Diagnostics.DebuggerStepThrough]
            get
            {
                return Entity.Usermodel;
            }
            [global::System.Diagnostics.DebuggerStepThrough]
            set
            {
                if((Entity.Usermodel != value))
                {
                    SendPropertyChanging();
                    Entity.Usermodel = value;
                    SendPropertyChanged("Usermodel");
                }
            }
        }
        [DataMember]
        public string Createdbyname
        {
            [global::System.Diagnostics.DebuggerStepThrough]
            get
            {
                return Entity.Createdbyname;
            }
            [global::System.Diagnostics.DebuggerStepThrough]
            set
            {
                if((Entity.Createdbyname != value))
                {
                    SendPropertyChanging();
                    Entity.Createdbyname = value;
                    SendPropertyChanged("Createdbyname");
                    OnCreatedbynameChanged();
                }
            }
        }
        [DataMember]
        public string Createdbycompany
        {
            [global::System.Diagnostics.DebuggerStepThrough]
            get
            {
                return Entity.Createdbycompany;
            }
            [global::System.Diagnostics.DebuggerStepThrough]
            set
            {
                if((Entity.Createdbycompany != value))
                {
                    SendPropertyChanging();
                    Entity.Createdbycompany = value;
                    SendPropertyChanged("Createdbycompany");
                    OnCreatedbycompanyChanged();
                }
            }
        }
        /// <summary>
        /// The date is kept as a string and passed through unchanged. No parsing or validation
        /// happens here, so any text, including null, is stored as given.
        /// </summary>
        [DataMember]
        public string Createddate_string
        {
            [global::System.Diagnostics.DebuggerStepThrough]
            get
            {
                return Entity.Createddate_string;
            }
            [global::System.Diagnostics.DebuggerStepThrough]
            set
            {
                if((Entity.Createddate_string != value))
                {
                    SendPropertyChanging();
                    Entity.Createddate_string = value;
                    SendPropertyChanged("Createddate_string");
                }
            }
        }
        [DataMember]
        public string Lastmodifiedbyname
        {
            [global::System.Diagnostics.DebuggerStepThrough]
            get
            {
                return Entity.Lastmodifiedbyname;
            }
            [global::System.Diagnostics.DebuggerStepThrough]
            set
            {
                if((Entity.Lastmodifiedbyname != value))
                {
                    SendPropertyChanging();
                    Entity.Lastmodifiedbyname = value;
                    SendPropertyChanged("Lastmodifiedbyname");
                    OnLastmodifiedbynameChanged();
                }
            }
        }
        [DataMember]
        public string Lastmodifiedbycompany
        {
            [global::System.Diagnostics.DebuggerStepThrough]
            get
            {
                return Entity.Lastmodifiedbycompany;
            }
            [global::System.Diagnostics.DebuggerStepThrough]
            set
            {
                if((Entity.Lastmodifiedbycompany != value))
                {
                    SendPropertyChanging();
                    Entity.Lastmodifiedbycompany = value;
                    SendPropertyChanged("Lastmodifiedbycompany");
                    OnLastmodifiedbycompanyChanged();
                }
            }
        }
        [DataMember]
        public string Lastmodifieddate_string
        {
            [global::System.Diagnostics.DebuggerStepThrough]
            get
            {
                return Entity.Lastmodifieddate_string;
            }
            [global::System.Diagnostics.DebuggerStepThrough]
            set
            {
                if((Entity.Lastmodifieddate_string != value))
                {
                    SendPropertyChanging();
                    Entity.Lastmodifieddate_string = value;
                    SendPropertyChanged("Lastmodifieddate_string");
                }
            }
        }
        /// <summary>
        /// This setter calls no hook, as with Usermodel and the date strings.
        /// </summary>
        [DataMember]
        public string Resource_name
        {
            [global::System.Diagnostics.DebuggerStepThrough]
            get
            {
                return Entity.Resource_name;
            }
            [global::System.Diagnostics.DebuggerStepThrough]
            set
            {
                if((Entity.Resource_name != value))
                {
                    SendPropertyChanging();
                    Entity.Resource_name = value;
                    SendPropertyChanged("Resource_name");
                }
            }
        }
        [DataMember]
        public string Resource_description
        {
            [global::System.Diagnostics.DebuggerStepThrough]
            get
            {
                return Entity.Resource_description;
            }

            // This setter has no DebuggerStepThrough attribute, so the debugger steps into it.
            // Otherwise it follows the same compare, notify and write order as the other setters.
            set
            {
                if((Entity.Resource_description != value))
                {
                    SendPropertyChanging();
                    Entity.Resource_description = value;
                    SendPropertyChanged("Resource_description");
                }
            }
        }

        [DataMember]
        public string Created_version
        {
            [global::System.Diagnostics.DebuggerStepThrough]
            get
            {
                return Entity.Created_version;
            }

            set
            {
                if((Entity.Created_version != value))
                {
                    SendPropertyChanging();
                    Entity.Created_version = value;
                    SendPropertyChanged("Created_version");
                }
            }
        }


        [DataMember]
        public string Modified_version
        {
            [global::System.Diagnostics.DebuggerStepThrough]
            get
            {
                return Entity.Modified_version;
            }

            set
            {
                if((Entity.Modified_version != value))
                {
                    SendPropertyChanging();
                    Entity.Modified_version = value;
                    SendPropertyChanged("Modified_version");
                }
            }
        }

        /// <summary>
        /// The getter never returns null, so EmitDefaultValue has no null to omit when the value is
        /// read through it. Reading the property, including during serialization, triggers the
        /// first load.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public HashSet<Model_analysis> Model_analyses
        {
            [global::System.Diagnostics.DebuggerStepThrough]
            get
            {
                // The field is assigned before LoadModel_analyses runs because that method queries
                // _Model_analyses. A null field there would throw instead of matching nothing.
                if (_Model_analyses == null)
                {
                    _Model_analyses = new HashSet<Model_analysis>();
                    LoadModel_analyses();
                }
                return this._Model_analyses;
            }
        }
    
        private void LoadModel_analyses()
        {
            // When Entity is null, nothing is loaded and the set stays empty.
            if ((Entity != null))
            {
                // This query is deferred. Each Contains call below runs it again over the set's
                // current contents.
                var currentEntities = from o in _Model_analyses
                                      select o.Entity;
                // ToList finishes the filtered pass over the entity's collection before any
                // wrapper is created, so building wrappers cannot disturb that enumeration. For
                // example, if the entity holds analyses A and B and the set already wraps A, only
                // B gets a new wrapper.
                foreach (var cp in Entity.Model_analyses.Where((bi) => (!(currentEntities.Contains(bi)))).ToList())
                {
                    // The wrapper is linked to this model only through the Model assignment in the
                    // initializer. The loop itself puts nothing into _Model_analyses.
                    var complexObject = new Model_analysis(cp) { Model = this };
                }
            }
        }

        /// <summary>
        /// The only step here is assigning this model as the owner, the same step the lazy load
        /// performs for each entity analysis. The method writes nothing to _Model_analyses itself.
        /// </summary>
        public void AddModel_analysis(Model_analysis obj)
        {
            obj.Model = this;
        }
    }
}
