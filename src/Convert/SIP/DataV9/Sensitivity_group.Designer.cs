using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using AlroVex.SI.Entities.ProjectDB;

namespace AlroVex.SI.Convert.SIP.DataV9
{
    [DataContract(IsReference = true)]
    public class Sensitivity_group : INotifyPropertyChanging, INotifyPropertyChanged
    {
        private static readonly PropertyChangingEventArgs emptyChangingEventArgs = new(string.Empty);

        #region Object
        #region Constructors
        public Sensitivity_group() => Initialize();
        public Sensitivity_group(global::AlroVex.SI.Entities.ProjectDB.Sensitivity_group entity) => Initialize(entity);
        #endregion

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private global::AlroVex.SI.Entities.ProjectDB.Sensitivity_group entity;

        internal global::AlroVex.SI.Entities.ProjectDB.Sensitivity_group Entity { get => entity; set => entity = value; }
        #endregion

        #region Events
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private PropertyChangingEventHandler onPropertyChanging;
        public event PropertyChangingEventHandler PropertyChanging
        {
            add
            {
                PropertyChangingEventHandler existingHandler;
                do
                {
                    existingHandler = onPropertyChanging;
                    var combinedHandler = (PropertyChangingEventHandler)Delegate.Combine(existingHandler, value);

                    if (System.Threading.Interlocked.CompareExchange(ref onPropertyChanging, combinedHandler, existingHandler) == existingHandler)
                        return;

                } while (true);
            }
            remove
            {
                PropertyChangingEventHandler existingHandler;
                do
                {
                    existingHandler = onPropertyChanging;
                    var removedHandler = (PropertyChangingEventHandler)Delegate.Remove(existingHandler, value);

                    if (System.Threading.Interlocked.CompareExchange(ref onPropertyChanging, removedHandler, existingHandler) == existingHandler)
                        return;

                } while (true);
            }
        }

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private PropertyChangedEventHandler onPropertyChanged;
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler existingHandler;
                do
                {
                    existingHandler = onPropertyChanged;
                    var combinedHandler = (PropertyChangedEventHandler)Delegate.Combine(existingHandler, value);

                    if (System.Threading.Interlocked.CompareExchange(ref onPropertyChanged, combinedHandler, existingHandler) == existingHandler)
                        return;

                } while (true);
            }
            remove
            {
                PropertyChangedEventHandler existingHandler;
                do
                {
                    existingHandler = onPropertyChanged;
                    var removedHandler = (PropertyChangedEventHandler)Delegate.Remove(existingHandler, value);

                    if (System.Threading.Interlocked.CompareExchange(ref onPropertyChanged, removedHandler, existingHandler) == existingHandler)
                        return;

                } while (true);
            }
        }
        #endregion

        #region INotifyPropertyChanging Members
        protected virtual void SendPropertyChanging()
        {
            if (onPropertyChanging != null)
                onPropertyChanging(this, emptyChangingEventArgs);
        }
        #endregion

        #region INotifyPropertyChanged Members
        protected virtual void SendPropertyChanged(String propertyName)
        {
            if (onPropertyChanged != null)
                onPropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region Sensitivity_group_id
        [DataMember]
        [global::System.ComponentModel.DataAnnotations.Key]
        public int Sensitivity_group_id
        {
            get => Entity.Sensitivity_group_id;
            set
            {
                if (Entity.Sensitivity_group_id != value)
                {
                    SendPropertyChanging();
                    Entity.Sensitivity_group_id = value;
                    SendPropertyChanged("Sensitivity_group_id");
                }
            }
        }
        #endregion
        #region Analysis_id
        [DataMember]
        public int Analysis_id
        {
            get => Entity.Analysis_id;
            set
            {
                if (Entity.Analysis_id != value)
                {
                    SendPropertyChanging();
                    Entity.Analysis_id = value;
                    SendPropertyChanged("Analysis_id");
                }
            }
        }
        #endregion
        #region Groupno
        [DataMember]
        public int Groupno
        {
            get { return Entity.Groupno; }
            set
            {
                if (Entity.Groupno != value)
                {
                    SendPropertyChanging();
                    Entity.Groupno = value;
                    SendPropertyChanged("Groupno");
                }
            }
        }
        #endregion
        #region Selected_parameter
        [DataMember]
        public int Selected_parameter
        {
            get => Entity.Selected_parameter;
            set
            {
                if (Entity.Selected_parameter != value)
                {
                    SendPropertyChanging();
                    Entity.Selected_parameter = value;
                    SendPropertyChanged("Selected_parameter");
                }
            }
        }
        #endregion
        #region Lower
        [DataMember]
        public float Lower
        {
            get { return Entity.Lower; }
            set
            {
                if (Entity.Lower != value)
                {
                    SendPropertyChanging();
                    Entity.Lower = value;
                    SendPropertyChanged("Lower");
                }
            }
        }
        #endregion
        #region Upper
        [DataMember]
        public float Upper
        {
            get => Entity.Upper;
            set
            {
                if (Entity.Upper != value)
                {
                    SendPropertyChanging();
                    Entity.Upper = value;
                    SendPropertyChanged("Upper");
                }
            }
        }
        #endregion
        #region Increment
        [DataMember]
        public float Increment
        {
            get { return Entity.Increment; }
            set
            {
                if (Entity.Increment != value)
                {
                    SendPropertyChanging();
                    Entity.Increment = value;
                    SendPropertyChanged("Increment");
                }
            }
        }
        #endregion
        #region Is_constant_factor_applied
        [DataMember]
        public bool Is_constant_factor_applied
        {
            get { return Entity.Is_constant_factor_applied; }
            set
            {
                if (Entity.Is_constant_factor_applied != value)
                {
                    SendPropertyChanging();
                    Entity.Is_constant_factor_applied = value;
                    SendPropertyChanged("Is_constant_factor_applied");
                }
            }
        }
        #endregion
        #region Constant_factor
        [DataMember]
        public float Constant_factor
        {
            get { return Entity.Constant_factor; }
            set
            {
                if (Entity.Constant_factor != value)
                {
                    SendPropertyChanging();
                    Entity.Constant_factor = value;
                    SendPropertyChanged("Constant_factor");
                }
            }
        }
        #endregion

        #region Navigation Properties
        private Analysis _Analysis;

        public Analysis Analysis
        {
            get => _Analysis;

            set
            {
                if (!ReferenceEquals(_Analysis, value))
                {
                    SendPropertyChanging();

                    var previousAnalysis = _Analysis;
                    // Detach from the previous parent on both the wrapper and the entity side.
                    if (previousAnalysis != null)
                    {
                        Entity.Analysis = null;
                        previousAnalysis.Entity.Sensitivity_groups.Remove(Entity);

                        _Analysis = null;
                        previousAnalysis.Sensitivity_groups.Remove(this);
                    }

                    _Analysis = value;

                    // Attach to the new parent and keep the underlying entity in sync.
                    if (value != null)
                    {
                        value.Sensitivity_groups.RemoveWhere(o => o.Entity == Entity);
                        value.Sensitivity_groups.Add(this);

                        if (!ReferenceEquals(Entity.Analysis, value.Entity))
                        {
                            Entity.Analysis = value.Entity;
                            value.Entity.Sensitivity_groups.Add(Entity);
                        }
                    }

                    SendPropertyChanged("Analysis");
                }
            }
        }
        #endregion

        #region Private Methods
        [OnDeserializing]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context) => Initialize();

        private void Initialize(global::AlroVex.SI.Entities.ProjectDB.Sensitivity_group entity = null)
        {
            Entity = entity ?? new global::AlroVex.SI.Entities.ProjectDB.Sensitivity_group();
        }
        #endregion
    }
}
