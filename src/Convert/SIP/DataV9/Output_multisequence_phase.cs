/*
 * Wraps a data-layer phase entity in a serializable, change-notifying object whose id, analysis id
 * and position properties read and write straight through to that entity. Each setter compares
 * against the entity first and, only on a real change, raises PropertyChanging with a shared
 * empty-name argument before the write and PropertyChanged with the property name after it. The
 * parent analysis link is held on the wrapper and kept in step in both directions, on the wrapper
 * collections and on the entity collections alike. Construction and the start of deserialization
 * each supply an entity, so the forwarding properties can dereference it directly.
 */
namespace AlroVex.SI.Convert.SIP.DataV9
{
    using System;
    using System.Runtime.Serialization;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using System.Diagnostics;
    using System.Collections.Generic;

    [DataContract(IsReference = true)]
    public class Output_multisequence_phase : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// One shared args instance with an empty property name is passed to every PropertyChanging
        /// call, so listeners cannot learn from the args which property is about to change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private AlroVex.SI.Entities.ProjectDB.Output_multisequence_phase _entity;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangingEventHandler _propertyChanging;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangedEventHandler _propertyChanged;

        /// <summary>
        /// Wrapper-side parent reference; it is not a DataMember and is never read from the entity,
        /// so a wrapper built over an existing entity starts with this null even when that entity
        /// already has a parent.
        /// </summary>
        private Output_multisequence_analysis _Output_multisequence_analysis;

        public Output_multisequence_phase()
        {
            Initialize();
        }

        public Output_multisequence_phase(AlroVex.SI.Entities.ProjectDB.Output_multisequence_phase entity)
        {
            Initialize(entity);
        }

        internal AlroVex.SI.Entities.ProjectDB.Output_multisequence_phase Entity
        {
            get { return _entity; }
            set { _entity = value; }
        }

        public event PropertyChangingEventHandler PropertyChanging
        {
            add
            {
                PropertyChangingEventHandler original, updated;

                // Lock-free subscribe: the combined delegate is stored only if no other thread
                // replaced the field since it was read, otherwise the loop retries with the fresh
                // value.
                do
                {
                    original = _propertyChanging;
                    updated = (PropertyChangingEventHandler)Delegate.Combine(original, value);
                }
                while (System.Threading.Interlocked.CompareExchange(ref _propertyChanging, updated, original) != original);
            }
            remove
            {
                PropertyChangingEventHandler original, updated;

                // Same retry pattern for unsubscribing, so a concurrent add or remove is never
                // lost.
                do
                {
                    original = _propertyChanging;
                    updated = (PropertyChangingEventHandler)Delegate.Remove(original, value);
                }
                while (System.Threading.Interlocked.CompareExchange(ref _propertyChanging, updated, original) != original);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler original, updated;
                
                do
                {
                    original = _propertyChanged;
                    updated = (PropertyChangedEventHandler)Delegate.Combine(original, value);
                } while (System.Threading.Interlocked.CompareExchange(ref _propertyChanged, updated, original) != original);
            }
            remove
            {
                PropertyChangedEventHandler original, updated;

                do
                {
                    original = _propertyChanged;
                    updated = (PropertyChangedEventHandler)Delegate.Remove(original, value);
                } while (System.Threading.Interlocked.CompareExchange(ref _propertyChanged, updated, original) != original);
            }
        }

        protected virtual void SendPropertyChanging()
        {
            if ((_propertyChanging != null))
            {
                _propertyChanging(this, emptyChangingEventArgs);
            }
        }

        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((_propertyChanged != null))
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        [DataMember]
        [Key]
        public int Output_multisequence_phase_id
        {
            get { return Entity.Output_multisequence_phase_id; }
            set
            {
                // Equal values return without any notification, so assigning 5 over an existing 5
                // raises neither event.
                if ((Entity.Output_multisequence_phase_id != value))
                {
                    SendPropertyChanging();
                    Entity.Output_multisequence_phase_id = value;
                    SendPropertyChanged("Output_multisequence_phase_id");
                }
            }
        }

        [DataMember]
        public int Output_multisequence_analysis_id
        {
            get { return Entity.Output_multisequence_analysis_id; }
            set
            {
                if ((Entity.Output_multisequence_analysis_id != value))
                {
                    SendPropertyChanging();
                    Entity.Output_multisequence_analysis_id = value;
                    SendPropertyChanged("Output_multisequence_analysis_id");
                }
            }
        }

        [DataMember]
        public int Position
        {
            get { return Entity.Position; }
            set
            {
                if ((Entity.Position != value))
                {
                    SendPropertyChanging();
                    Entity.Position = value;
                    SendPropertyChanged("Position");
                }
            }
        }

        public Output_multisequence_analysis Output_multisequence_analysis
        {
            get
            {
                return _Output_multisequence_analysis;
            }
            set
            {
                Output_multisequence_analysis previousValue = _Output_multisequence_analysis;

                if ((_Output_multisequence_analysis != value))
                {
                    SendPropertyChanging();

                    // Detaching from the old parent clears both the entity link and the wrapper
                    // link and removes this phase from both of the old parent's collections before
                    // it is attached anywhere else.
                    if (previousValue != null)
                    {
                        Entity.Output_multisequence_analysis = null;
                        previousValue.Entity.Output_multisequence_phases.Remove(Entity);

                        _Output_multisequence_analysis = null;
                        previousValue.Output_multisequence_phases.Remove(this);
                    }

                    _Output_multisequence_analysis = value;

                    if (value != null)
                    {
                        // Any wrapper already in the new parent's collection that shares this
                        // entity is removed first, so the collection does not end up with two
                        // wrappers for one entity; then this wrapper is added.
                        value.Output_multisequence_phases.RemoveWhere(o => o.Entity == Entity);
                        value.Output_multisequence_phases.Add(this);

                        // The entity-side link and collection entry are written only when the
                        // entity does not already point at the new parent's entity, which avoids
                        // adding the same entity to that collection a second time.
                        if (!(Entity.Output_multisequence_analysis == value.Entity))
                        {
                            Entity.Output_multisequence_analysis = value.Entity;
                            value.Entity.Output_multisequence_phases.Add(Entity);
                        }
                    }

                    SendPropertyChanged("Output_multisequence_analysis");
                }
            }
        }

        private void Initialize(AlroVex.SI.Entities.ProjectDB.Output_multisequence_phase entity = null)
        {
            // A null argument builds a fresh empty entity, so the parameterless constructor and
            // deserialization both end up with a blank entity rather than null.
            Entity = (entity == null) ? new AlroVex.SI.Entities.ProjectDB.Output_multisequence_phase() : entity;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [OnDeserializing]
        public void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }

        static Output_multisequence_phase()
        {
            // The empty-name args are created once here and reused by every instance's
            // PropertyChanging calls.
            emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        }
    }
}
