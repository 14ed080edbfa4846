/*
 * Wraps an `AlroVex.SI.Entities.ProjectDB.Output_network_person_mc` entity in a serializable
 * object that raises change notifications. Each scalar property reads and writes straight through
 * to the wrapped entity. A write raises `PropertyChanging` before it and `PropertyChanged` after
 * it, but only when the new value differs from the stored one. The link to the parent
 * `Output_network_person` is held on the wrapper and mirrored onto the entity, so the wrapper
 * collections and the entity collections on both the old and the new parent stay in step. Both
 * constructors and deserialization go through `Initialize`, which ensures `Entity` is non-null
 * before any property is read or written.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;
using AlroVex.SI.Entities;
using System.Runtime.Serialization;
using System.Linq.Expressions;
using System;

// This file *5DF337B7244CCB076533967DED627D19713CB71486A9CA1166308524CF3FF07A*

namespace AlroVex.SI.Convert.SIP.DataV9
{
    /// <summary>
    /// There are no comments for Output_network_person_mc in the schema.
    /// </summary>
    [DataContract(IsReference = true)]
    public class Output_network_person_mc : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// One shared args instance with an empty property name is passed with every
        /// `PropertyChanging` event. Handlers therefore cannot tell from the event which property
        /// is about to change, but no allocation is made per call.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		/// <summary>
		/// Sole store for every scalar value. The wrapper keeps no copies, so reading a property
		/// always returns the entity's current value, even if the entity was changed directly.
		/// </summary>
		private AlroVex.SI.Entities.ProjectDB.Output_network_person_mc _Entity;
						
		/// <summary>
		/// Wrapper-side parent reference, kept separately from `Entity.Output_network_person` and
		/// synchronised with it only by the `Output_network_person` setter. It has no `DataMember`
		/// attribute, so it is not serialized and is null after deserialization.
		/// </summary>
		private Output_network_person _Output_network_person;

        #region Constructors
        /// <summary>
        /// Creates a fresh, empty entity through `Initialize`, so every property reads its type's
        /// default, such as 0 for `MC_class`.
        /// </summary>
        public Output_network_person_mc()		
		{
			this.Initialize();
		}
		
		/// <summary>
		/// The given entity is wrapped by reference, so changes through this wrapper show on that
		/// same object. Passing null behaves like the parameterless constructor, because
		/// `Initialize` substitutes a new entity.
		/// </summary>
		public Output_network_person_mc(AlroVex.SI.Entities.ProjectDB.Output_network_person_mc entity)	
		{
			this.Initialize(entity);
		}
        #endregion

        /// <summary>
        /// The setter swaps the backing object without raising notifications and without touching
        /// `_Output_network_person` or any parent collection.
        /// </summary>
        internal AlroVex.SI.Entities.ProjectDB.Output_network_person_mc Entity
		{
			get { return _Entity; }
			set { _Entity = value; }
		}

        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Runs before a write. The null check skips the call when nothing has subscribed.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if (PropertyChanging != null)
            {
                PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        /// <summary>
        /// Runs after a write and, unlike `SendPropertyChanging`, allocates new args carrying the
        /// property's name each time.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }


        /// <summary>
        /// Marked as the key. Like every scalar setter here, it compares against the entity's
        /// stored value first: setting 5 when the entity already holds 5 writes nothing and raises
        /// no events.
        /// </summary>
        [DataMember]
        [Key]
        public int Output_network_person_mc_id
        {
			get {return this.Entity.Output_network_person_mc_id; }
            set
            {
                if (this.Entity.Output_network_person_mc_id != value)
                {
                    this.SendPropertyChanging();
this.Entity.Output_network_person_mc_id = value;
                    this.SendPropertyChanged("Output_network_person_mc_id"); 
                }
            }
        }
				
        #region Association Fields

        /// <summary>
        /// Writes only the entity's id value. It does not change the `Output_network_person`
        /// wrapper reference or any collection, so setting this id alone leaves the wrapper-side
        /// parent link as it was.
        /// </summary>
        [DataMember]
		public int Output_network_person_id	
		
        {
			get { return this.Entity.Output_network_person_id; }

            set
            {
				if (this.Entity.Output_network_person_id != value)
                {
                    this.SendPropertyChanging();
                    this.Entity.Output_network_person_id = value;

                    this.SendPropertyChanged("Output_network_person_id");
                }
			}
		}
		
		//PropertyStorageNoFieldsFactory *757CB41CAAB8BD6E54007CF967A51F042A4EA52F33E414E04EDFBDDD9B29D081
		[DataMember]
		public int MC_class	

		{
			// Plain integer compare: any different value, including a negative one, is written and
			// announced.
			get { return this.Entity.MC_class; }
		    set
            {
                if (this.Entity.MC_class != value)
                {
                    this.SendPropertyChanging();
this.Entity.MC_class = value;
                    this.SendPropertyChanged("MC_class"); 
                }
            }
		}
		
		//PropertyStorageNoFieldsFactory *49AC541B16B7F58C15906E0A9A749C6B6078637D20188A07C6A6CEBF90CBFD10
		[DataMember]
		public float ArrivalFlowTotal	

		{
			// Float compare with `!=`: because NaN never equals NaN, assigning NaN over a stored
			// NaN still raises both events and writes. Assigning 0.0 over -0.0 raises nothing,
			// since they compare equal.
			get { return this.Entity.ArrivalFlowTotal; }
		    set
            {
                if (this.Entity.ArrivalFlowTotal != value)
                {
                    this.SendPropertyChanging();
this.Entity.ArrivalFlowTotal = value;
                    this.SendPropertyChanged("ArrivalFlowTotal"); 
                }
            }
		}
		
		//PropertyStorageNoFieldsFactory *69690EDB7978E041E703562F7E87C9B7233DBDB4625FC5FDC7608C1FF20C6877
		[DataMember]
		public float DemandFlowTotal	

		{
			get { return this.Entity.DemandFlowTotal; }
		    set
            {
                if (this.Entity.DemandFlowTotal != value)
                {
                    this.SendPropertyChanging();
this.Entity.DemandFlowTotal = value;
                    this.SendPropertyChanged("DemandFlowTotal"); 
                }
            }
		}
		
		//PropertyStorageNoFieldsFactory *215BD96EFEE15D718A88B35C923D41B6ACB8E0E00B953EC69334DF4F65DFABCB
		[DataMember]
		public float DelayControlTotal	

		{
			get { return this.Entity.DelayControlTotal; }
		    set
            {
                if (this.Entity.DelayControlTotal != value)
                {
                    this.SendPropertyChanging();
this.Entity.DelayControlTotal = value;
                    this.SendPropertyChanged("DelayControlTotal"); 
                }
            }
		}
		
		//PropertyStorageNoFieldsFactory *3CB64F363340E70C610A41F70128618C964957E76C839F5FC6D3C55B72B74D7D
		[DataMember]
		public float DelayControlAverage	

		{
			// Stored as given, with no check of the value's relation to `DelayControlTotal` or any
			// other field.
			get { return this.Entity.DelayControlAverage; }
		    set
            {
                if (this.Entity.DelayControlAverage != value)
                {
                    this.SendPropertyChanging();
this.Entity.DelayControlAverage = value;
                    this.SendPropertyChanged("DelayControlAverage"); 
                }
            }
		}
		
		//PropertyStorageNoFieldsFactory *6140B3E1102AE746DF7297C62B6A315AB65260FEA3A18E7F2C6181619EDE9D9E
		[DataMember]
		public float DelayControlAverageWorstMovement	

		{
			get { return this.Entity.DelayControlAverageWorstMovement; }
		    set
            {
                if (this.Entity.DelayControlAverageWorstMovement != value)
                {
                    this.SendPropertyChanging();
this.Entity.DelayControlAverageWorstMovement = value;
                    this.SendPropertyChanged("DelayControlAverageWorstMovement"); 
                }
            }
		}
		
		//PropertyStorageNoFieldsFactory *26C5A99E25F9667AB6A27AB153C83C93A29D0C414A22F5C2B25CFF34CEE092B7
		[DataMember]
		public float StopsTotal	

		{
			get { return this.Entity.StopsTotal; }
		    set
            {
                if (this.Entity.StopsTotal != value)
                {
                    this.SendPropertyChanging();
this.Entity.StopsTotal = value;
                    this.SendPropertyChanged("StopsTotal"); 
                }
            }
		}
		
		//PropertyStorageNoFieldsFactory *36F34B6FB2343FE91BB8095D5572A49F45CD297C29D2303E3AE1C871AEFEB6E4
		[DataMember]
		public float StopRate	

		{
			// No range check is made, so values outside any expected bounds reach the entity
			// unchanged.
			get { return this.Entity.StopRate; }
		    set
            {
                if (this.Entity.StopRate != value)
                {
                    this.SendPropertyChanging();
this.Entity.StopRate = value;
                    this.SendPropertyChanged("StopRate"); 
                }
            }
		}
		
		//PropertyStorageNoFieldsFactory *734454D93C36BA962384925E2E744B86611A7EA0319494339221298A9236DBDE
		[DataMember]
		public float ProportionQueued	

		{
			get { return this.Entity.ProportionQueued; }
		    set
            {
                if (this.Entity.ProportionQueued != value)
                {
                    this.SendPropertyChanging();
this.Entity.ProportionQueued = value;
                    this.SendPropertyChanged("ProportionQueued"); 
                }
            }
		}
		
		//PropertyStorageNoFieldsFactory *6809208D9E683E29954CCFF9090913D47829682A5F96F89D13110A2416BFB1E4
		[DataMember]
		public float PerformanceIndex	

		{
			get { return this.Entity.PerformanceIndex; }
		    set
            {
                if (this.Entity.PerformanceIndex != value)
                {
                    this.SendPropertyChanging();
this.Entity.PerformanceIndex = value;
                    this.SendPropertyChanged("PerformanceIndex"); 
                }
            }
		}
		
		//PropertyStorageNoFieldsFactory *6F37D72F8585DF287DF2397C3970C45B56B12F34898B826CF1CAFF434295E73F
		[DataMember]
		public float TravelDistanceTotal	

		{
			get { return this.Entity.TravelDistanceTotal; }
		    set
            {
                if (this.Entity.TravelDistanceTotal != value)
                {
                    this.SendPropertyChanging();
this.Entity.TravelDistanceTotal = value;
                    this.SendPropertyChanged("TravelDistanceTotal"); 
                }
            }
		}
		
		//PropertyStorageNoFieldsFactory *7B5BDC176278F856EC9B502843E0E6EA85D4CEFB9570DEA19C6627F067E77BD5
		[DataMember]
		public float TravelDistanceAverage	

		{
			get { return this.Entity.TravelDistanceAverage; }
		    set
            {
                if (this.Entity.TravelDistanceAverage != value)
                {
                    this.SendPropertyChanging();
this.Entity.TravelDistanceAverage = value;
                    this.SendPropertyChanged("TravelDistanceAverage"); 
                }
            }
		}
		
		//PropertyStorageNoFieldsFactory *7C0D990D2DA265869D0BBC44BD5B656D654EC7D22EA64241992595304482E064
		[DataMember]
		public float TravelTimeTotal	

		{
			// Stored independently of `TravelTimeAverage`; neither setter recomputes the other.
			get { return this.Entity.TravelTimeTotal; }
		    set
            {
                if (this.Entity.TravelTimeTotal != value)
                {
                    this.SendPropertyChanging();
this.Entity.TravelTimeTotal = value;
                    this.SendPropertyChanged("TravelTimeTotal"); 
                }
            }
		}
		
		//PropertyStorageNoFieldsFactory *4ABF5FBF22E9A83EBABEC06DC9C2D3DE9057982C464788A204D5BA6306544BEA
		[DataMember]
		public float TravelTimeAverage	

		{
			get { return this.Entity.TravelTimeAverage; }
		    set
            {
                if (this.Entity.TravelTimeAverage != value)
                {
                    this.SendPropertyChanging();
this.Entity.TravelTimeAverage = value;
                    this.SendPropertyChanged("TravelTimeAverage"); 
                }
            }
		}
		
		//PropertyStorageNoFieldsFactory *09B5F45F13FBEAFE7AB7AE8F86D5D9066400CB63934F28B0844A24E9A279CE88
		[DataMember]
		public float TravelSpeed	

		{
			get { return this.Entity.TravelSpeed; }
		    set
            {
                if (this.Entity.TravelSpeed != value)
                {
                    this.SendPropertyChanging();
this.Entity.TravelSpeed = value;
                    this.SendPropertyChanged("TravelSpeed"); 
                }
            }
		}
		
		//PropertyStorageNoFieldsFactory *2AFDE0B25DF32421F6BE44E642CFAEE9A4055FDE341076A2C5755CA4230F827C
		[DataMember]
		public float TravelDelay	

		{
			get { return this.Entity.TravelDelay; }
		    set
            {
                if (this.Entity.TravelDelay != value)
                {
                    this.SendPropertyChanging();
this.Entity.TravelDelay = value;
                    this.SendPropertyChanged("TravelDelay"); 
                }
            }
		}
		
		//PropertyStorageNoFieldsFactory *52E4F0D8FE7D0C9A410337D5F55BA355EB804E1960FD70B87AA151F9D01D7DB6
		[DataMember]
		public float TravelDelayAverage	

		{
			get { return this.Entity.TravelDelayAverage; }
		    set
            {
                if (this.Entity.TravelDelayAverage != value)
                {
                    this.SendPropertyChanging();
this.Entity.TravelDelayAverage = value;
                    this.SendPropertyChanged("TravelDelayAverage"); 
                }
            }
		}
		
		//PropertyStorageNoFieldsFactory *327BCB6B4E5F414D027A21D1ACAF12F647251C074C1935DBE9D1B5AE597F2187
		[DataMember]
		public float OperatingCostTotal	

		{
			// Last scalar pass-through; the same compare, notify, write and notify order applies
			// as above.
			get { return this.Entity.OperatingCostTotal; }
		    set
            {
                if (this.Entity.OperatingCostTotal != value)
                {
                    this.SendPropertyChanging();
this.Entity.OperatingCostTotal = value;
                    this.SendPropertyChanged("OperatingCostTotal"); 
                }
            }
		}
		
		//PropertyAssociationStorageFactory *72A808834A813F248EA16AD476994710ED95488540345E46E038DA4223085FAF
		
		
		
		public Output_network_person Output_network_person
		{
			// Returns the wrapper-side reference only. It is not rebuilt from
			// `Entity.Output_network_person`, so after deserialization or wrapping a loaded entity
			// it is null until assigned.
			get
			{
				return _Output_network_person; 
			}
            set
            {
                // Assigning the parent it already has does nothing and raises no events.
                if (this._Output_network_person != value)
                {
                    // The old parent is kept in a local so it can still be unlinked after the
                    // field is cleared.
                    Output_network_person oldValue = _Output_network_person;
                    // Fires before any unlinking, so handlers still see the old parent.
                    this.SendPropertyChanging();
                    
					// Detaches from the old parent on both sides, in this order: the entity's
					// navigation is cleared, the entity leaves the old parent entity's collection,
					// the field is cleared, and this wrapper leaves the old parent's wrapper
					// collection.
					if (oldValue != null)
					{
						this.Entity.Output_network_person = null;
						oldValue.Entity.Output_network_person_mcs.Remove(this.Entity);
						_Output_network_person = null;
						oldValue.Output_network_person_mcs.Remove(this);
					}


					// Assigning null stops here in effect: the old links are gone and nothing is
					// added, leaving the child unattached on both sides.
					_Output_network_person = value;

					if (value != null)
					{
						// Drops any other wrapper in the new parent's collection that wraps this
						// same entity, so after `Add` exactly one wrapper for this entity remains
						// there.
						value.Output_network_person_mcs.RemoveWhere(o => o.Entity == Entity);
						value.Output_network_person_mcs.Add(this);
						// The entity-side link is written only when the entity does not already
						// point at the new parent's entity. For an entity loaded already attached
						// to that parent, only the wrapper collections change, and the entity is
						// not added to `value.Entity.Output_network_person_mcs` a second time.
						if (!(this.Entity.Output_network_person == value.Entity))
						{
							this.Entity.Output_network_person = value.Entity;
							value.Entity.Output_network_person_mcs.Add(this.Entity);
						}
					}

                    // Fires once, after both the wrapper side and the entity side reflect the new
                    // parent.
                    this.SendPropertyChanged("Output_network_person"); 
                }
            }
		}
        #endregion	
		#region Private Methods
        /// <summary>
        /// The optional null parameter lets both constructors and `OnDeserializing` share one path.
        /// A supplied entity is stored by reference, not copied.
        /// </summary>
        private void Initialize(AlroVex.SI.Entities.ProjectDB.Output_network_person_mc entity = null)
        {
            this.Entity = entity ?? new AlroVex.SI.Entities.ProjectDB.Output_network_person_mc();
        }
		#endregion


		/// <summary>
		/// Hidden from editor completion. `DataContractSerializer` creates the object without
		/// running a constructor and calls this before filling members. Without it, `Entity` would
		/// be null and the first `DataMember` setter would throw a `NullReferenceException`.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[OnDeserializing]
		public void OnDeserializing(StreamingContext context)
		{
			this.Initialize(null);
		}
    }
}

// *5DF337B7244CCB076533967DED627D19713CB71486A9CA1166308524CF3FF07A*
