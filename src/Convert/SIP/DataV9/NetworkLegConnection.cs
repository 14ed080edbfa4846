/*
 * Wraps a ProjectDB NetworkLegConnection entity as a data-contract object that raises change
 * notifications. Every scalar property reads and writes straight through to the wrapped entity,
 * and raises PropertyChanging before and PropertyChanged after a write only when the new value
 * differs. The two NetworkLeg properties keep their wrappers in fields and keep the entity-level
 * references and the legs' entity collections in step with them. Initialize supplies an entity
 * when none is given. It also runs before data-contract deserialization, because the serializer
 * builds the object without calling a constructor, and every property would otherwise dereference
 * a null Entity.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using AlroVex.SI.Entities.ProjectDB;

namespace AlroVex.SI.Convert.SIP.DataV9
{
    /// <summary>
    /// IsReference = true makes the data-contract serializer keep object identity. A connection
    /// reached twice in a graph is written once and referenced afterwards, and cyclic references
    /// are allowed.
    /// </summary>
    [DataContract(IsReference = true)]
    public class NetworkLegConnection : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// One shared args instance with an empty property name serves every PropertyChanging
        /// raise, so listeners cannot tell from it which property is about to change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        /// <summary>
        /// Every DataMember property dereferences this field, so it must be non-null before any
        /// property is read or written. Both constructors and OnDeserializing set it through
        /// Initialize.
        /// </summary>
        private AlroVex.SI.Entities.ProjectDB.NetworkLegConnection _Entity;
        /// <summary>
        /// The leg wrappers are not data members, so they are not serialized. Within this class
        /// they are assigned only by the NetworkLeg1 and NetworkLeg2 setters.
        /// </summary>
        private NetworkLeg _NetworkLeg2;
        private NetworkLeg _NetworkLeg1;
        public NetworkLegConnection()
        {
            this.Initialize();
        }
        /// <summary>
        /// A null entity is accepted: Initialize then creates a fresh one, just as the
        /// parameterless constructor does.
        /// </summary>
        public NetworkLegConnection(AlroVex.SI.Entities.ProjectDB.NetworkLegConnection entity)
        {
            this.Initialize(entity);
        }
        /// <summary>
        /// Replacing the entity raises no notifications and leaves the cached leg wrappers
        /// unchanged, so they may no longer match the new entity's references.
        /// </summary>
        internal AlroVex.SI.Entities.ProjectDB.NetworkLegConnection Entity
        {
            get
            {
                return _Entity;
            }
            set
            {
                this._Entity = value;
            }
        }
        public event PropertyChangingEventHandler PropertyChanging;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Called before the entity field is written, so PropertyChanging listeners still see the
        /// old value.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }

        }

        /// <summary>
        /// Unlike the changing event, this allocates new args that carry the property name on each
        /// raise.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }

        }

        /// <summary>
        /// Each scalar property follows the same pattern: compare with the entity's value, then
        /// raise changing, write and raise changed. Assigning the current value raises nothing.
        /// </summary>
        [DataMemberAttribute()]
        [Key]
        public int NetworkLegConnection_id
        {
            get
            {
                return this.Entity.NetworkLegConnection_id;
            }
            set
            {
                if ((this.Entity.NetworkLegConnection_id != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.NetworkLegConnection_id = value;
                    this.SendPropertyChanged("NetworkLegConnection_id");
                }

            }
        }


        [DataMemberAttribute()]
        public int NetworkLeg1_id
        {
            get
            {
                return this.Entity.NetworkLeg1_id;
            }
            set
            {
                if ((this.Entity.NetworkLeg1_id != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.NetworkLeg1_id = value;
                    this.SendPropertyChanged("NetworkLeg1_id");
                }
            }
        }


        /// <summary>
        /// The != on Nullable&lt;int&gt; is lifted. Null over null counts as equal and raises
        /// nothing, while null over 0 counts as a change and raises both events.
        /// </summary>
        [DataMemberAttribute()]
        public System.Nullable<int> NetworkLeg2_id
        {
            get
            {
                return this.Entity.NetworkLeg2_id;
            }
            set
            {
                if ((this.Entity.NetworkLeg2_id != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.NetworkLeg2_id = value;
                    this.SendPropertyChanged("NetworkLeg2_id");
                }

            }
        }


        [DataMemberAttribute()]
        public int Leg1Orientation
        {
            get
            {
                return this.Entity.Leg1Orientation;
            }
            set
            {
                if ((this.Entity.Leg1Orientation != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Leg1Orientation = value;
                    this.SendPropertyChanged("Leg1Orientation");
                }
            }
        }


        [DataMemberAttribute()]
        public int Leg2Orientation
        {
            get
            {
                return this.Entity.Leg2Orientation;
            }
            set
            {
                if ((this.Entity.Leg2Orientation != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Leg2Orientation = value;
                    this.SendPropertyChanged("Leg2Orientation");
                }
            }
        }


        [DataMemberAttribute()]
        public int ConnectionType
        {
            get
            {
                return this.Entity.ConnectionType;
            }
            set
            {
                if ((this.Entity.ConnectionType != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.ConnectionType = value;
                    this.SendPropertyChanged("ConnectionType");
                }
            }
        }


        [DataMemberAttribute()]
        public int ZIndex
        {
            get
            {
                return this.Entity.ZIndex;
            }
            set
            {
                if ((this.Entity.ZIndex != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.ZIndex = value;
                    this.SendPropertyChanged("ZIndex");
                }
            }
        }


        [DataMemberAttribute()]
        public int Spare_int_1
        {
            get
            {
                return this.Entity.Spare_int_1;
            }
            set
            {
                if ((this.Entity.Spare_int_1 != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Spare_int_1 = value;
                    this.SendPropertyChanged("Spare_int_1");
                }
            }
        }


        [DataMemberAttribute()]
        public int Spare_int_2
        {
            get
            {
                return this.Entity.Spare_int_2;
            }
            set
            {
                if ((this.Entity.Spare_int_2 != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Spare_int_2 = value;
                    this.SendPropertyChanged("Spare_int_2");
                }
            }
        }


        [DataMemberAttribute()]
        public int Spare_int_3
        {
            get
            {
                return this.Entity.Spare_int_3;
            }
            set
            {
                if ((this.Entity.Spare_int_3 != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Spare_int_3 = value;
                    this.SendPropertyChanged("Spare_int_3");
                }
            }
        }


        [DataMemberAttribute()]
        public int Spare_int_4
        {
            get
            {
                return this.Entity.Spare_int_4;
            }
            set
            {
                if ((this.Entity.Spare_int_4 != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Spare_int_4 = value;
                    this.SendPropertyChanged("Spare_int_4");
                }
            }
        }


        [DataMemberAttribute()]
        public int Spare_int_5
        {
            get
            {
                return this.Entity.Spare_int_5;
            }
            set
            {
                if ((this.Entity.Spare_int_5 != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Spare_int_5 = value;
                    this.SendPropertyChanged("Spare_int_5");
                }
            }
        }


        /// <summary>
        /// The float comparison treats NaN as unequal to itself, so assigning NaN when the value is
        /// already NaN writes again and raises both events on every assignment. The same holds for
        /// the other Spare_real properties.
        /// </summary>
        [DataMemberAttribute()]
        public float Spare_real_1
        {
            get
            {
                return this.Entity.Spare_real_1;
            }
            set
            {
                if ((this.Entity.Spare_real_1 != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Spare_real_1 = value;
                    this.SendPropertyChanged("Spare_real_1");
                }
            }
        }


        [DataMemberAttribute()]
        public float Spare_real_2
        {
            get
            {
                return this.Entity.Spare_real_2;
            }
            set
            {
                if ((this.Entity.Spare_real_2 != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Spare_real_2 = value;
                    this.SendPropertyChanged("Spare_real_2");
                }
            }
        }


        [DataMemberAttribute()]
        public float Spare_real_3
        {
            get
            {
                return this.Entity.Spare_real_3;
            }
            set
            {
                if ((this.Entity.Spare_real_3 != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Spare_real_3 = value;
                    this.SendPropertyChanged("Spare_real_3");
                }
            }
        }


        [DataMemberAttribute()]
        public float Spare_real_4
        {
            get
            {
                return this.Entity.Spare_real_4;
            }
            set
            {
                if ((this.Entity.Spare_real_4 != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Spare_real_4 = value;
                    this.SendPropertyChanged("Spare_real_4");
                }
            }
        }


        [DataMemberAttribute()]
        public float Spare_real_5
        {
            get
            {
                return this.Entity.Spare_real_5;
            }
            set
            {
                if ((this.Entity.Spare_real_5 != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Spare_real_5 = value;
                    this.SendPropertyChanged("Spare_real_5");
                }
            }
        }


        [DataMemberAttribute()]
        public bool IsShortNetworkSection
        {
            get
            {
                return this.Entity.IsShortNetworkSection;
            }
            set
            {
                if ((this.Entity.IsShortNetworkSection != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.IsShortNetworkSection = value;
                    this.SendPropertyChanged("IsShortNetworkSection");
                }
            }
        }




        /// <summary>
        /// Only entity-level links change here: the entity reference and the leg entity's
        /// NetworkLegConnection2s collection. No wrapper-side collection on NetworkLeg is touched.
        /// </summary>
        public NetworkLeg NetworkLeg2
        {
            get
            {
                return this._NetworkLeg2;
            }
            set
            {
                if ((this._NetworkLeg2 != value))
                {
                    this.SendPropertyChanging();
                    NetworkLeg previousValue = this._NetworkLeg2;
                    bool wasSet = (previousValue != null);
                    if (wasSet)
                    {
                        // The old link is undone on both sides, first the reference and then the
                        // old leg entity's collection, so the previous leg no longer lists this
                        // connection.
                        this.Entity.NetworkLeg2 = null;
                        previousValue.Entity.NetworkLegConnection2s.Remove(this.Entity);
                    }
                    this._NetworkLeg2 = value;
                    if ((value != null))
                    {
                        // If the entity already points at the new leg's entity, for example when
                        // the wrapper was built over an entity loaded with that leg, both the
                        // reference assignment and the collection Add are skipped.
                        if ((this.Entity.NetworkLeg2 != value.Entity))
                        {
                            this.Entity.NetworkLeg2 = value.Entity;
                            value.Entity.NetworkLegConnection2s.Add(this.Entity);
                        }
                    }
                    this.SendPropertyChanged("NetworkLeg2");
                }
            }
        }

        /// <summary>
        /// Keeps four links consistent: the entity reference, the leg entity's
        /// NetworkLegConnection1s, this wrapper field, and the leg wrapper's own
        /// NetworkLegConnection1s set.
        /// </summary>
        public NetworkLeg NetworkLeg1
        {
            get
            {
                return this._NetworkLeg1;
            }
            set
            {
                if ((this._NetworkLeg1 != value))
                {
                    this.SendPropertyChanging();
                    NetworkLeg previousValue = this._NetworkLeg1;
                    bool wasSet = (previousValue != null);
                    if (wasSet)
                    {
                        this.Entity.NetworkLeg1 = null;
                        previousValue.Entity.NetworkLegConnection1s.Remove(this.Entity);
                        // The field is cleared while the previous leg wrapper's set is updated,
                        // and right after that it takes the new value.
                        this._NetworkLeg1 = null;
                        previousValue.NetworkLegConnection1s.Remove(this);
                    }
                    this._NetworkLeg1 = value;
                    if ((value != null))
                    {
                        // Removes any wrapper in the new leg's set that wraps this same entity
                        // before adding this one. For example, if the leg holds wrapper A over
                        // entity E and wrapper B over E is assigned, A is dropped and only B
                        // remains, so E is represented once.
                        value.NetworkLegConnection1s.RemoveWhere(o => o.Entity == Entity);
                        value.NetworkLegConnection1s.Add(this);
                        // The entity-level link is written only when it differs, so the entity is
                        // not added a second time to the leg entity's collection when the
                        // reference was already correct.
                        if ((this.Entity.NetworkLeg1 != value.Entity))
                        {
                            this.Entity.NetworkLeg1 = value.Entity;
                            value.Entity.NetworkLegConnection1s.Add(this.Entity);
                        }
                    }

                    this.SendPropertyChanged("NetworkLeg1");
                }
                
            }
        }

        /// <summary>
        /// Only Entity is set here. The cached leg wrappers keep whatever they held, which is null
        /// after construction or deserialization.
        /// </summary>
        private void Initialize(AlroVex.SI.Entities.ProjectDB.NetworkLegConnection entity = null)
        {
            this.Entity = entity ?? new AlroVex.SI.Entities.ProjectDB.NetworkLegConnection();
        }

        /// <summary>
        /// Hidden from editor listings because the serializer calls it, not user code. It runs
        /// before any DataMember setter is applied, so the setters find a non-null Entity to write
        /// into.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [OnDeserializing]
        public void OnDeserializing(StreamingContext context)
        {
            this.Initialize();
        }
    }
}
