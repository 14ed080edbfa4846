/*
 * Wraps a persisted Model_analysis entity so its values can be serialized as a data contract and
 * watched through change notifications. Each scalar property reads and writes straight through to
 * the internal Entity. Each raises PropertyChanging before and PropertyChanged after a write, and
 * only when the value differs. The Model property keeps two parallel links in step: this wrapper's
 * parent Model wrapper, and the entity's parent entity, with both collections updated. A
 * constructor or the deserialization hook must set Entity before any property is used, because
 * every accessor dereferences it.
 */
namespace AlroVex.SI.Convert.ResModel.ModelV9
{
    /// <summary>
    /// IsReference = true keeps object identity, so a wrapper reached more than once in a graph is
    /// written once and referenced after that.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference = true)]
    public class Model_analysis :
        global::System.ComponentModel.INotifyPropertyChanging,
        global::System.ComponentModel.INotifyPropertyChanged
    {
        #region fields
        private Model _Model;
        #endregion

        /// <summary>
        /// One shared instance with an empty property name is reused for every changing event, so
        /// PropertyChanging listeners cannot tell which property is about to change.
        /// </summary>
        private static readonly global::System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs = new global::System.ComponentModel.PropertyChangingEventArgs(string.Empty);
        public Model_analysis()
        {
            Initialize();
        }

        /// <summary>
        /// Wraps the given entity rather than copying it, so writes through this wrapper change
        /// that entity directly.
        /// </summary>
        public Model_analysis(global::AlroVex.SI.Entities.ResourcesDB.Model_analysis entity)
        {
            Initialize(entity);
        }


        #region EDMX properties

        [global::System.ComponentModel.DataAnnotations.KeyAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Model_analysis_id
        {
            get
            {
                return Entity.Model_analysis_id;
            }
            set
            {
                // Assigning the current value raises no events; setting 5 over 5 does nothing at
                // all.
                if (Entity.Model_analysis_id != value)
                {
                    SendPropertyChanging();
                    Entity.Model_analysis_id = value;
                    SendPropertyChanged(nameof(Model_analysis_id));
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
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
                    SendPropertyChanged(nameof(Model_id));
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Owner_type
        {
            get
            {
                return Entity.Owner_type;
            }
            set
            {
                if (Entity.Owner_type != value)
                {
                    SendPropertyChanging();
                    Entity.Owner_type = value;
                    SendPropertyChanged(nameof(Owner_type));
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Analysis_option
        {
            get
            {
                return Entity.Analysis_option;
            }
            set
            {
                if (Entity.Analysis_option != value)
                {
                    SendPropertyChanging();
                    Entity.Analysis_option = value;
                    SendPropertyChanged(nameof(Analysis_option));
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Selected_sensitivity_groupno
        {
            get
            {
                return Entity.Selected_sensitivity_groupno;
            }
            set
            {
                if (Entity.Selected_sensitivity_groupno != value)
                {
                    SendPropertyChanging();
                    Entity.Selected_sensitivity_groupno = value;
                    SendPropertyChanged(nameof(Selected_sensitivity_groupno));
                }
            }
        }

        /// <summary>
        /// Model carries no DataMember attribute, so data contract serialization skips it and it
        /// stays null after deserialization.
        /// </summary>
        public Model Model
        {
            get
            {
                return _Model;
            }
            set
            {
                if (_Model != value)
                {
                    SendPropertyChanging();

                    var previousValue = _Model;

                    // The old parent is detached on both sides first. _Model is cleared before
                    // this wrapper leaves the old parent's collection, so the old parent is no
                    // longer reported while that removal runs.
                    if (previousValue != null)
                    {
                        Entity.Model = null;
                        previousValue.Entity.Model_analyses.Remove(Entity);
                        _Model = null;
                        previousValue.Model_analyses.Remove(this);
                    }

                    _Model = value;

                    if (value != null)
                    {
                        value.Model_analyses.Add(this);
                        // The entity link is set only if it does not already point at
                        // value.Entity. This keeps an entity that was already attached to that
                        // parent from being added twice to its Model_analyses.
                        if (Entity.Model != value.Entity)
                        {
                            Entity.Model = value.Entity;
                            value.Entity.Model_analyses.Add(Entity);
                        }
                    }

                    SendPropertyChanged(nameof(Model));
                }
            }
        }

        #endregion

        /// <summary>
        /// Set by every constructor and by the deserialization hook, so it is not null once
        /// construction or deserialization has begun.
        /// </summary>
        internal global::AlroVex.SI.Entities.ResourcesDB.Model_analysis Entity { get; set; }

        public event global::System.ComponentModel.PropertyChangingEventHandler PropertyChanging;

        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected virtual void SendPropertyChanging()
        {
            if ((PropertyChanging != null))
            {
                PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        protected virtual void SendPropertyChanged(string propertyName)
        {
            if ((PropertyChanged != null))
            {
                PropertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        private void Initialize(global::AlroVex.SI.Entities.ResourcesDB.Model_analysis entity = null)
        {
            // A null argument creates a fresh default entity, so the parameterless constructor
            // yields an unattached record.
            Entity = entity ?? new global::AlroVex.SI.Entities.ResourcesDB.Model_analysis();
        }

        /// <summary>
        /// Data contract deserialization does not run constructors, so this hook supplies a fresh
        /// Entity before members are read. The DataMember setters then write the incoming values
        /// into it.
        /// </summary>
        [global::System.Runtime.Serialization.OnDeserializingAttribute()]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public void OnDeserializing(global::System.Runtime.Serialization.StreamingContext context)
        {

            Initialize();
        }
    }
}
