using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
namespace AlroVex.SI.Convert.SIP.DataV9
{
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    public class Gapacceptance_specific_app : System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
    {
        
        private static System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs = new global::System.ComponentModel.PropertyChangingEventArgs(String.Empty);
        
        #if !SILVERLIGHT
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        #endif
        private AlroVex.SI.Entities.ProjectDB.Gapacceptance_specific_app _entity;
        #if !SILVERLIGHT
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        #endif
        private System.ComponentModel.PropertyChangingEventHandler _propertyChanging;
        #if !SILVERLIGHT
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        #endif
        private System.ComponentModel.PropertyChangedEventHandler _propertyChanged;
        
        #region Association Properties
        private Site _Site;

        #endregion
        
        public Gapacceptance_specific_app()
        {
            this.Initialize();
        }
        
        public Gapacceptance_specific_app(AlroVex.SI.Entities.ProjectDB.Gapacceptance_specific_app entity)
        {
            this.Initialize(entity);
        }
        
        #region Synchronisation with entity Framework database
        internal AlroVex.SI.Entities.ProjectDB.Gapacceptance_specific_app Entity
        {
            get
            {
                return this._entity;
            }
            set
            {
                this._entity = value;
            }
        }
        #endregion
        
        #region INotifyPropertyChanging Members
        public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging {
            add {
                global::System.ComponentModel.PropertyChangingEventHandler h = this._propertyChanging;
                global::System.ComponentModel.PropertyChangingEventHandler c;
                do {
                    c = h;
                    h = System.Threading.Interlocked.CompareExchange(ref this._propertyChanging, ((global::System.ComponentModel.PropertyChangingEventHandler)(global::System.Delegate.Combine(c, value))), c);
                }
                while ((h != c));
            }
            remove {
                global::System.ComponentModel.PropertyChangingEventHandler h = this._propertyChanging;
                global::System.ComponentModel.PropertyChangingEventHandler c;
                do {
                    c = h;
                    h = System.Threading.Interlocked.CompareExchange(ref this._propertyChanging, ((global::System.ComponentModel.PropertyChangingEventHandler)(global::System.Delegate.Remove(c, value))), c);
                }
                while ((h != c));
            }
        }
        #endregion
        
        #region INotifyPropertyChanged Members
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
            add {
                global::System.ComponentModel.PropertyChangedEventHandler h = this._propertyChanged;
                global::System.ComponentModel.PropertyChangedEventHandler c;
                do {
                    c = h;
                    h = System.Threading.Interlocked.CompareExchange(ref this._propertyChanged, ((global::System.ComponentModel.PropertyChangedEventHandler)(global::System.Delegate.Combine(c, value))), c);
                }
                while ((h != c));
            }
            remove {
                global::System.ComponentModel.PropertyChangedEventHandler h = this._propertyChanged;
                global::System.ComponentModel.PropertyChangedEventHandler c;
                do {
                    c = h;
                    h = System.Threading.Interlocked.CompareExchange(ref this._propertyChanged, ((global::System.ComponentModel.PropertyChangedEventHandler)(global::System.Delegate.Remove(c, value))), c);
                }
                while ((h != c));
            }
        }
        #endregion
        
        #region Private property change notification methods
        protected virtual void SendPropertyChanging()
        {
            if ((this._propertyChanging != null))
            {
                this._propertyChanging(this, emptyChangingEventArgs);
            }
        }
        
        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((this._propertyChanged != null))
            {
                this._propertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
        
        #region Model Properties
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.ComponentModel.DataAnnotations.KeyAttribute()]
        public int Gapacceptance_specific_app_id
        {
            get
            {
                return this.Entity.Gapacceptance_specific_app_id;
            }
            set
            {
                if ((this.Entity.Gapacceptance_specific_app_id != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Gapacceptance_specific_app_id = value;
                    this.SendPropertyChanged("Gapacceptance_specific_app_id");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Site_id
        {
            get
            {
                return this.Entity.Site_id;
            }
            set
            {
                if ((this.Entity.Site_id != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Site_id = value;
                    this.SendPropertyChanged("Site_id");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Type
        {
            get
            {
                return this.Entity.Type;
            }
            set
            {
                if ((this.Entity.Type != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Type = value;
                    this.SendPropertyChanged("Type");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float Critical_gap
        {
            get
            {
                return this.Entity.Critical_gap;
            }
            set
            {
                if ((this.Entity.Critical_gap != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Critical_gap = value;
                    this.SendPropertyChanged("Critical_gap");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float Followup_headway
        {
            get
            {
                return this.Entity.Followup_headway;
            }
            set
            {
                if ((this.Entity.Followup_headway != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Followup_headway = value;
                    this.SendPropertyChanged("Followup_headway");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float Minimum_departures
        {
            get
            {
                return this.Entity.Minimum_departures;
            }
            set
            {
                if ((this.Entity.Minimum_departures != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Minimum_departures = value;
                    this.SendPropertyChanged("Minimum_departures");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float End_departures
        {
            get
            {
                return this.Entity.End_departures;
            }
            set
            {
                if ((this.Entity.End_departures != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.End_departures = value;
                    this.SendPropertyChanged("End_departures");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float Exit_flow_effect
        {
            get
            {
                return this.Entity.Exit_flow_effect;
            }
            set
            {
                if ((this.Entity.Exit_flow_effect != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Exit_flow_effect = value;
                    this.SendPropertyChanged("Exit_flow_effect");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float Percent_opposed_by_nearest
        {
            get
            {
                return this.Entity.Percent_opposed_by_nearest;
            }
            set
            {
                if ((this.Entity.Percent_opposed_by_nearest != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Percent_opposed_by_nearest = value;
                    this.SendPropertyChanged("Percent_opposed_by_nearest");
                }
            }
        }
        #endregion
        
        #region Model Association Properties
        
        public Site Site
        {
            get
            {
                return this._Site;
            }
            set
            {
                if ((this._Site != value))
                {
                    this.SendPropertyChanging();
                    Site previousValue = this._Site;
                    if ((previousValue != null))
                    {
                        this.Entity.Site = null;
                        previousValue.Entity.Gapacceptance_specific_apps.Remove(this.Entity);
                        this._Site = null;
                        previousValue.Gapacceptance_specific_apps.Remove(this);
                    }
                    this._Site = value;
                    if ((value != null))
                    {
                        value.Gapacceptance_specific_apps.RemoveWhere(o => o.Entity == Entity);
                        value.Gapacceptance_specific_apps.Add(this);
                        if ((this.Entity.Site != value.Entity))
                        {
                            this.Entity.Site = value.Entity;
                            value.Entity.Gapacceptance_specific_apps.Add(this.Entity);
                        }
                    }
                    this.SendPropertyChanged("Site");
                }
            }
        }
        #endregion
        
        private void Initialize(AlroVex.SI.Entities.ProjectDB.Gapacceptance_specific_app entity = null)
        {
            this.Entity = entity != null ? entity : new Entities.ProjectDB.Gapacceptance_specific_app();
        }
        
        #region Serialization Handling
        
        [global::System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Never)]
        [global::System.Runtime.Serialization.OnDeserializing()]
        public void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }
        #endregion
    }
}
