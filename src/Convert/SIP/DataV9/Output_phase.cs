namespace AlroVex.SI.Convert.SIP.DataV9
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq.Expressions;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    /// <summary>
    /// There are no comments for AlroVex.SI.Convert.SIP.DataV9.Output_phase in the schema.
    /// </summary>
    [DataContract(IsReference=true)]
    public class Output_phase : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// One shared args instance with an empty name is sent before every change, so
        /// PropertyChanging listeners cannot tell from the event which property is about to change;
        /// only PropertyChanged carries the name.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        /// <summary>
        /// The entity is hidden from the debugger; its values can be seen through the wrapper's
        /// properties.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private AlroVex.SI.Entities.ProjectDB.Output_phase entity;

        /// <summary>
        /// This link has no DataMember, so it is not serialized; after deserialization it is null
        /// even when Output_sequence_id holds a value.
        /// </summary>
        private Output_sequence _Output_sequence;

        /// <summary>
        /// There are no comments for Output_phase in the schema.
        /// </summary>
        public Output_phase()
        {
            // A new wrapper always owns a fresh entity, so the properties can be read at once
            // without null checks.
            this.Initialize();
        }

        /// <summary>
        /// There are no comments for Output_phase in the schema.
        /// </summary>
        public Output_phase(AlroVex.SI.Entities.ProjectDB.Output_phase entity)
        {
            // The given entity is wrapped, not copied, so writes through this object change that
            // entity directly.
            this.Initialize(entity);
        }

        /// <summary>
        /// The setter raises no events and has no null check; assigning null makes every property
        /// getter and setter throw, and assigning another entity swaps all values silently.
        /// </summary>
        internal AlroVex.SI.Entities.ProjectDB.Output_phase Entity
        {
            get
            {
                return this.entity;
            }
            set
            {
                this.entity = value;
            }
        }
        /// <summary>
        /// The field-like events are hidden from the debugger.
        /// </summary>
        [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public event PropertyChangingEventHandler PropertyChanging;

        [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// There are no comments for PropertyChanging in the schema.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            // With no subscribers nothing is raised, so a property change before any binding goes
            // unreported.
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        /// <summary>
        /// There are no comments for PropertyChanged in the schema.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName)
        {
            // A new args object is made for each change, because it carries the property name.
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// There are no comments for Property Output_phase_id in the schema.
        /// </summary>
        [Key()]
        [DataMember()]
        public int Output_phase_id
        {
            get
            {
                return this.Entity.Output_phase_id;
            }
            set
            {
                // Writing a value equal to the current one raises no events.
                if ((this.Entity.Output_phase_id != value))
                {
                    // Changing is raised before the write, so listeners can still read the old
                    // value; Changed follows only after the entity holds the new one.
                    this.SendPropertyChanging();
                    this.Entity.Output_phase_id = value;
                    // The name passed here must match the property name exactly, or bindings on
                    // this property will not refresh.
                    this.SendPropertyChanged("Output_phase_id");
                }
            }
        }

        /// <summary>
        /// There are no comments for Property Output_sequence_id in the schema.
        /// </summary>
        [DataMember()]
        public int Output_sequence_id
        {
            get
            {
                return this.Entity.Output_sequence_id;
            }
            set
            {
                if ((this.Entity.Output_sequence_id != value))
                {
                    this.SendPropertyChanging();
                    // This changes only the id; the Output_sequence link and the collections are
                    // left alone, so the id and the link can disagree until one is set to match
                    // the other.
                    this.Entity.Output_sequence_id = value;
                    this.SendPropertyChanged("Output_sequence_id");
                }
            }
        }

        /// <summary>
        /// There are no comments for Property Position in the schema.
        /// </summary>
        [DataMember()]
        public int Position
        {
            get
            {
                return this.Entity.Position;
            }
            set
            {
                if ((this.Entity.Position != value))
                {
                    this.SendPropertyChanging();
                    // No range is checked; any int is stored and reported.
                    this.Entity.Position = value;
                    this.SendPropertyChanged("Position");
                }
            }
        }

        /// <summary>
        /// There are no comments for Property IsReferencePhase in the schema.
        /// </summary>
        [DataMember()]
        public bool IsReferencePhase
        {
            get
            {
                return this.Entity.IsReferencePhase;
            }
            set
            {
                if ((this.Entity.IsReferencePhase != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.IsReferencePhase = value;
                    this.SendPropertyChanged("IsReferencePhase");
                }
            }
        }

        /// <summary>
        /// There are no comments for Property Yellow_time in the schema.
        /// </summary>
        [DataMember()]
        public int Yellow_time
        {
            get
            {
                return this.Entity.Yellow_time;
            }
            set
            {
                if ((this.Entity.Yellow_time != value))
                {
                    this.SendPropertyChanging();
                    // The value is passed through as given; negative or zero times are not
                    // rejected here.
                    this.Entity.Yellow_time = value;
                    this.SendPropertyChanged("Yellow_time");
                }
            }
        }

        /// <summary>
        /// There are no comments for Property All_red_time in the schema.
        /// </summary>
        [DataMember()]
        public int All_red_time
        {
            get
            {
                return this.Entity.All_red_time;
            }
            set
            {
                if ((this.Entity.All_red_time != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.All_red_time = value;
                    this.SendPropertyChanged("All_red_time");
                }
            }
        }

        /// <summary>
        /// There are no comments for Property Phase_time in the schema.
        /// </summary>
        [DataMember()]
        public int Phase_time
        {
            get
            {
                return this.Entity.Phase_time;
            }
            set
            {
                if ((this.Entity.Phase_time != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Phase_time = value;
                    this.SendPropertyChanged("Phase_time");
                }
            }
        }

        /// <summary>
        /// There are no comments for Property Displayed_green_time in the schema.
        /// </summary>
        [DataMember()]
        public int Displayed_green_time
        {
            get
            {
                return this.Entity.Displayed_green_time;
            }
            set
            {
                if ((this.Entity.Displayed_green_time != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Displayed_green_time = value;
                    this.SendPropertyChanged("Displayed_green_time");
                }
            }
        }

        /// <summary>
        /// There are no comments for Property Change_time in the schema.
        /// </summary>
        [DataMember()]
        public int Change_time
        {
            get
            {
                return this.Entity.Change_time;
            }
            set
            {
                if ((this.Entity.Change_time != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Change_time = value;
                    this.SendPropertyChanged("Change_time");
                }
            }
        }

        /// <summary>
        /// There are no comments for Property Offset_change_time in the schema.
        /// </summary>
        [DataMember()]
        public int Offset_change_time
        {
            get
            {
                return this.Entity.Offset_change_time;
            }
            set
            {
                if ((this.Entity.Offset_change_time != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Offset_change_time = value;
                    this.SendPropertyChanged("Offset_change_time");
                }
            }
        }

        /// <summary>
        /// There are no comments for Property Green_start in the schema.
        /// </summary>
        [DataMember()]
        public int Green_start
        {
            get
            {
                return this.Entity.Green_start;
            }
            set
            {
                if ((this.Entity.Green_start != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Green_start = value;
                    this.SendPropertyChanged("Green_start");
                }
            }
        }

        /// <summary>
        /// There are no comments for Property Green_end in the schema.
        /// </summary>
        [DataMember()]
        public int Green_end
        {
            get
            {
                return this.Entity.Green_end;
            }
            set
            {
                if ((this.Entity.Green_end != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Green_end = value;
                    this.SendPropertyChanged("Green_end");
                }
            }
        }

        /// <summary>
        /// There are no comments for Property Start_intergreen in the schema.
        /// </summary>
        [DataMember()]
        public int Start_intergreen
        {
            get
            {
                return this.Entity.Start_intergreen;
            }
            set
            {
                if ((this.Entity.Start_intergreen != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Start_intergreen = value;
                    this.SendPropertyChanged("Start_intergreen");
                }
            }
        }

        /// <summary>
        /// There are no comments for Property Terminating_intergreen in the schema.
        /// </summary>
        [DataMember()]
        public int Terminating_intergreen
        {
            get
            {
                return this.Entity.Terminating_intergreen;
            }
            set
            {
                if ((this.Entity.Terminating_intergreen != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Terminating_intergreen = value;
                    this.SendPropertyChanged("Terminating_intergreen");
                }
            }
        }

        /// <summary>
        /// There are no comments for Property Phase_split_percent in the schema.
        /// </summary>
        [DataMember()]
        public float Phase_split_percent
        {
            get
            {
                return this.Entity.Phase_split_percent;
            }
            set
            {
                // The float comparison is exact, so NaN never equals itself and assigning NaN
                // raises both events every time, even when NaN is already stored.
                if ((this.Entity.Phase_split_percent != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Phase_split_percent = value;
                    this.SendPropertyChanged("Phase_split_percent");
                }
            }
        }

        /// <summary>
        /// There are no comments for Property Has_dummy in the schema.
        /// </summary>
        [DataMember()]
        public bool Has_dummy
        {
            get
            {
                return this.Entity.Has_dummy;
            }
            set
            {
                if ((this.Entity.Has_dummy != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Has_dummy = value;
                    this.SendPropertyChanged("Has_dummy");
                }
            }
        }

        /// <summary>
        /// There are no comments for Property Critical_dummy_mov_flag in the schema.
        /// </summary>
        [DataMember()]
        public int Critical_dummy_mov_flag
        {
            get
            {
                return this.Entity.Critical_dummy_mov_flag;
            }
            set
            {
                if ((this.Entity.Critical_dummy_mov_flag != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Critical_dummy_mov_flag = value;
                    this.SendPropertyChanged("Critical_dummy_mov_flag");
                }
            }
        }

        /// <summary>
        /// There are no comments for Property Dummy_lost_time in the schema.
        /// </summary>
        [DataMember()]
        public int Dummy_lost_time
        {
            get
            {
                return this.Entity.Dummy_lost_time;
            }
            set
            {
                if ((this.Entity.Dummy_lost_time != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Dummy_lost_time = value;
                    this.SendPropertyChanged("Dummy_lost_time");
                }
            }
        }

        /// <summary>
        /// There are no comments for Property Dummy_reqd_time in the schema.
        /// </summary>
        [DataMember()]
        public float Dummy_reqd_time
        {
            get
            {
                return this.Entity.Dummy_reqd_time;
            }
            set
            {
                // As with the other float fields, a tiny difference in value counts as a change
                // and raises both events.
                if ((this.Entity.Dummy_reqd_time != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Dummy_reqd_time = value;
                    this.SendPropertyChanged("Dummy_reqd_time");
                }
            }
        }

        /// <summary>
        /// There are no comments for Property Dummy_eff_green in the schema.
        /// </summary>
        [DataMember()]
        public int Dummy_eff_green
        {
            get
            {
                return this.Entity.Dummy_eff_green;
            }
            set
            {
                if ((this.Entity.Dummy_eff_green != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Dummy_eff_green = value;
                    this.SendPropertyChanged("Dummy_eff_green");
                }
            }
        }

        /// <summary>
        /// There are no comments for Property Dummy_adj_lost_time in the schema.
        /// </summary>
        [DataMember()]
        public float Dummy_adj_lost_time
        {
            get
            {
                return this.Entity.Dummy_adj_lost_time;
            }
            set
            {
                if ((this.Entity.Dummy_adj_lost_time != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Dummy_adj_lost_time = value;
                    this.SendPropertyChanged("Dummy_adj_lost_time");
                }
            }
        }

        /// <summary>
        /// There are no comments for Property Dummy_adj_flow_ratio in the schema.
        /// </summary>
        [DataMember()]
        public float Dummy_adj_flow_ratio
        {
            get
            {
                return this.Entity.Dummy_adj_flow_ratio;
            }
            set
            {
                if ((this.Entity.Dummy_adj_flow_ratio != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Dummy_adj_flow_ratio = value;
                    this.SendPropertyChanged("Dummy_adj_flow_ratio");
                }
            }
        }

        /// <summary>
        /// There are no comments for Property Dummy_reqd_green_time_ratio in the schema.
        /// </summary>
        [DataMember()]
        public float Dummy_reqd_green_time_ratio
        {
            get
            {
                return this.Entity.Dummy_reqd_green_time_ratio;
            }
            set
            {
                if ((this.Entity.Dummy_reqd_green_time_ratio != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Dummy_reqd_green_time_ratio = value;
                    this.SendPropertyChanged("Dummy_reqd_green_time_ratio");
                }
            }
        }

        /// <summary>
        /// There are no comments for Property Dummy_tmin in the schema.
        /// </summary>
        [DataMember()]
        public float Dummy_tmin
        {
            get
            {
                return this.Entity.Dummy_tmin;
            }
            set
            {
                if ((this.Entity.Dummy_tmin != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Dummy_tmin = value;
                    this.SendPropertyChanged("Dummy_tmin");
                }
            }
        }

        /// <summary>
        /// There are no comments for Property Dummy_tmax in the schema.
        /// </summary>
        [DataMember()]
        public float Dummy_tmax
        {
            get
            {
                return this.Entity.Dummy_tmax;
            }
            set
            {
                if ((this.Entity.Dummy_tmax != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Dummy_tmax = value;
                    this.SendPropertyChanged("Dummy_tmax");
                }
            }
        }

        /// <summary>
        /// There are no comments for Property Dummy_min_max_flag in the schema.
        /// </summary>
        [DataMember()]
        public int Dummy_min_max_flag
        {
            get
            {
                return this.Entity.Dummy_min_max_flag;
            }
            set
            {
                if ((this.Entity.Dummy_min_max_flag != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Dummy_min_max_flag = value;
                    this.SendPropertyChanged("Dummy_min_max_flag");
                }
            }
        }

        /// <summary>
        /// There are no comments for Property Phase_frequency in the schema.
        /// </summary>
        [DataMember()]
        public float Phase_frequency
        {
            get
            {
                return this.Entity.Phase_frequency;
            }
            set
            {
                if ((this.Entity.Phase_frequency != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Phase_frequency = value;
                    this.SendPropertyChanged("Phase_frequency");
                }
            }
        }

        /// <summary>
        /// There are no comments for Property Phase_frequency_option in the schema.
        /// </summary>
        [DataMember()]
        public int Phase_frequency_option
        {
            get
            {
                return this.Entity.Phase_frequency_option;
            }
            set
            {
                if ((this.Entity.Phase_frequency_option != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Phase_frequency_option = value;
                    this.SendPropertyChanged("Phase_frequency_option");
                }
            }
        }

        /// <summary>
        /// There are no comments for Output_sequence in the schema.
        /// </summary>
        public Output_sequence Output_sequence
        {
            get
            {
                return this._Output_sequence;
            }
            set
            {
                // An assignment of the same sequence does nothing, so the collections are not
                // changed and no events fire.
                if ((this._Output_sequence != value))
                {
                    this.SendPropertyChanging();
                    // The old sequence is kept so both sides of the old link can be undone after
                    // the field changes.
                    Output_sequence previousValue = this._Output_sequence;
                    if ((previousValue != null))
                    {
                        // The entity-level link is removed before the wrapper-level link, so both
                        // layers are detached from the old sequence before anything is attached to
                        // the new one.
                        this.Entity.Output_sequence = null;
                        previousValue.Entity.Output_phases.Remove(this.Entity);
                        // The field is null before the old sequence's wrapper collection is
                        // touched, so any code run by that removal sees this phase as already
                        // detached.
                        this._Output_sequence = null;
                        // Removal from the wrapper list comes after both entity-side steps, so the
                        // old sequence no longer refers to this entity at either layer.
                        previousValue.Output_phases.Remove(this);
                    }
                    // The field holds the new sequence before the Add below, so any code run by
                    // that Add sees the link already in place.
                    this._Output_sequence = value;
                    if ((value != null))
                    {
                        // The wrapper is added without a check, so the wrapper list receives this
                        // phase each time the link is set to a different sequence.
                        value.Output_phases.RemoveWhere(o => o.Entity == Entity);
                        value.Output_phases.Add(this);
                        // If the entity was already linked to this sequence's entity, for example
                        // when this wrapper was built around an existing entity, this guard keeps
                        // the entity from being added to Output_phases a second time.
                        if ((this.Entity.Output_sequence != value.Entity))
                        {
                            this.Entity.Output_sequence = value.Entity;
                            // The entity is added to the new sequence's entity list only when it
                            // was not linked before, keeping that list free of duplicates.
                            value.Entity.Output_phases.Add(this.Entity);
                        }
                    }
                    // When value is null the phase ends up detached at both layers, and the event
                    // is still raised.
                    this.SendPropertyChanged("Output_sequence");
                }
            }
        }

        /// <summary>
        /// There are no comments for Initialize in the schema.
        /// </summary>
        private void Initialize(AlroVex.SI.Entities.ProjectDB.Output_phase entity = null)
        {
            // A null argument gets a new empty entity, because every property reaches through
            // Entity and must never find it null.
            this.Entity = entity ?? new AlroVex.SI.Entities.ProjectDB.Output_phase();
        }

        /// <summary>
        /// DataContractSerializer does not run constructors, so without this hook Entity would be
        /// null when the DataMember setters run and each of them would throw on Entity.
        /// </summary>
        [OnDeserializing()]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            // A fresh entity is created here, so any entity passed to the constructor is not
            // involved in a deserialized copy; all values come from the stream.
            this.Initialize();
        }
    }
}
