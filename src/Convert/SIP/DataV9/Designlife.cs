namespace AlroVex.SI.Convert.SIP.DataV9
{
    using System;
    using System.ComponentModel;
    using System.Runtime.Serialization;

    /// <summary>
    /// The design life setting of a V9 analysis, wrapping its stored Designlife record as the
    /// flow scale setting does.
    /// </summary>
    [DataContract(IsReference = true)]
    public class Designlife : INotifyPropertyChanging, INotifyPropertyChanged
    {
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        private Analysis _Analysis;

        public Designlife()
        {
            this.Initialize();
        }

        public Designlife(Entities.ProjectDB.Designlife entity)
        {
            this.Initialize(entity);
        }

        internal Entities.ProjectDB.Designlife Entity { get; set; }

        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void SendPropertyChanging()
        {
            PropertyChanging?.Invoke(this, emptyChangingEventArgs);
        }

        protected virtual void SendPropertyChanged(String propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        [global::System.Runtime.Serialization.DataMember]
        public Int32 Designlife_id
        {
            get
            {
                return this.Entity.Designlife_id;
            }
            set
            {
                if ((this.Entity.Designlife_id != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Designlife_id = value;
                    this.SendPropertyChanged("Designlife_id");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMember]
        public Int32 Analysis_id
        {
            get
            {
                return this.Entity.Analysis_id;
            }
            set
            {
                if ((this.Entity.Analysis_id != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Analysis_id = value;
                    this.SendPropertyChanged("Analysis_id");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMember]
        public Int32 Target
        {
            get
            {
                return this.Entity.Target;
            }
            set
            {
                if ((this.Entity.Target != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Target = value;
                    this.SendPropertyChanged("Target");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMember]
        public Int32 Growth_model
        {
            get
            {
                return this.Entity.Growth_model;
            }
            set
            {
                if ((this.Entity.Growth_model != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Growth_model = value;
                    this.SendPropertyChanged("Growth_model");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMember]
        public Single Years
        {
            get
            {
                return this.Entity.Years;
            }
            set
            {
                if ((this.Entity.Years != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Years = value;
                    this.SendPropertyChanged("Years");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMember]
        public Single Constant_num_years
        {
            get
            {
                return this.Entity.Constant_num_years;
            }
            set
            {
                if ((this.Entity.Constant_num_years != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Constant_num_years = value;
                    this.SendPropertyChanged("Constant_num_years");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMember]
        public Boolean Is_constant_num_years_applied
        {
            get
            {
                return this.Entity.Is_constant_num_years_applied;
            }
            set
            {
                if ((this.Entity.Is_constant_num_years_applied != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Is_constant_num_years_applied = value;
                    this.SendPropertyChanged("Is_constant_num_years_applied");
                }
            }
        }

        /// <summary>
        /// Keeps both sides of the link in step: this wrapper and its record, and the analysis
        /// wrapper and its record's Designlifes.
        /// </summary>
        public Analysis Analysis
        {
            get
            {
                return this._Analysis;
            }
            set
            {
                if ((this._Analysis != value))
                {
                    this.SendPropertyChanging();
                    Analysis previousValue = this._Analysis;
                    if (previousValue != null)
                    {
                        this.Entity.Analysis = null;
                        previousValue.Entity.Designlifes.Remove(this.Entity);
                        this._Analysis = null;
                        previousValue.Designlifes.Remove(this);
                    }
                    this._Analysis = value;
                    if (value != null)
                    {
                        value.Designlifes.RemoveWhere(o => o.Entity == Entity);
                        value.Designlifes.Add(this);
                        if (this.Entity.Analysis != value.Entity)
                        {
                            this.Entity.Analysis = value.Entity;
                            value.Entity.Designlifes.Add(this.Entity);
                        }
                    }
                    this.SendPropertyChanged("Analysis");
                }
            }
        }

        private void Initialize(Entities.ProjectDB.Designlife entity = null)
        {
            this.Entity = entity ?? new global::AlroVex.SI.Entities.ProjectDB.Designlife();
        }

        /// <summary>
        /// The serializer runs no constructor, so the record is made before the members are set.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [OnDeserializing]
        public void OnDeserializing(StreamingContext context)
        {
            this.Initialize();
        }
    }
}
