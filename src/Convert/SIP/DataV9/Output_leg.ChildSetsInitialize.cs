/*
 * Wraps a ProjectDB Output_leg entity and keeps its parent link and child collections in step with
 * the entity graph. Each child collection is created empty on first read and filled by wrapping
 * each entity child that is not yet wrapped, then attaching the wrapper through its Output_leg
 * property. The Outputset setter updates both the wrapper sets and the entity sets, detaching from
 * the old parent before attaching to the new one. During deserialization the object gets a fresh
 * entity before its members are read.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;
using System.Runtime.Serialization;

namespace AlroVex.SI.Convert.SIP.DataV9
{
	[DataContract(IsReference = true)]
	public partial class Output_leg : INotifyPropertyChanging, INotifyPropertyChanged
	{
		#region Collections

		private void LoadOutput_lanes()
		{
            if (Entity == null)
                return;
            IEnumerable<AlroVex.SI.Entities.ProjectDB.Output_lane> currentEntities = from o in _Output_lanes
                                                                                            select o.Entity;
            // ToList fixes the list of unwrapped entities before the loop, so collections changed
            // by setting Output_leg cannot disturb the enumeration; currentEntities is lazy and
            // rechecks the set on each test.
            foreach (Entities.ProjectDB.Output_lane e in Entity.Output_lanes.Where(e => !currentEntities.Contains(e)).ToList())
            {
                Output_lane o = new Output_lane(e);
                o.Output_leg = this;
            }
		}
        public void AddOutput_lane(Output_lane obj)
        {
            obj.Output_leg = this;
        }

        [DataMember(EmitDefaultValue = false)]
        public HashSet<Output_lane_exit> Output_lane_exits
		{
			get
			{
				// The field is assigned before loading, so the load query runs over an empty set
				// instead of null, and reads made during the load return this set.
				if (_Output_lane_exits == null)
				{
					_Output_lane_exits = new HashSet<Output_lane_exit>();
					LoadOutput_lane_exits();
				}
				return _Output_lane_exits;
			}
		}
		
		private void LoadOutput_lane_exits()
		{
            if (Entity == null)
                return;
            IEnumerable<AlroVex.SI.Entities.ProjectDB.Output_lane_exit> currentEntities = from o in _Output_lane_exits
                                                                                                 select o.Entity;
            foreach (Entities.ProjectDB.Output_lane_exit e in Entity.Output_lane_exits.Where(e => !currentEntities.Contains(e)).ToList())
            {
                Output_lane_exit o = new Output_lane_exit(e);
                o.Output_leg = this;
            }
		}
        public void AddOutput_lane_exit(Output_lane_exit obj)
        {
            obj.Output_leg = this;
        }
		#endregion Collections

		#region Parents
		
		public Outputset Outputset
		{
			get
			{
				return _Outputset;
			}
			set
			{
				if (!ReferenceEquals(_Outputset, value))
				{
					SendPropertyChanging();
					Outputset oldValue = _Outputset;
					
					// The old parent is detached on both the entity side and the wrapper side.
					if (oldValue != null)
					{
						Entity.Outputset = null;
						oldValue.Entity.Output_legs.Remove(Entity);
						_Outputset = null;
						oldValue.Output_legs.Remove(this);
					}
					
					_Outputset = value;
					
					if (value != null)
					{
						// Dropping any wrapper for the same entity keeps one wrapper per entity in
						// the parent's set.
						value.Output_legs.RemoveWhere(o => o.Entity == Entity);
						value.Output_legs.Add(this);
						
						// Skipped when the entity is already linked, so the entity child is not
						// added twice.
						if (!ReferenceEquals(Entity.Outputset, value.Entity))
						{
							Entity.Outputset = value.Entity;
							value.Entity.Output_legs.Add(Entity);
						}
					}
					
					SendPropertyChanged("Outputset");
				}
			}
		}
		#endregion Parents

		#region Children
		
		[DataMember(EmitDefaultValue = false)]
		public HashSet<Output_leg_mc> Output_leg_mcs
		{
			get
			{
				if (_Output_leg_mcs == null)
				{
					_Output_leg_mcs = new HashSet<Output_leg_mc>();
					LoadOutput_leg_mcs();
				}
				return _Output_leg_mcs;
			}
		}
		
		private void LoadOutput_leg_mcs()
		{
			if (Entity == null)
			    return;
            IEnumerable<AlroVex.SI.Entities.ProjectDB.Output_leg_mc> currentEntities = from o in _Output_leg_mcs
                                                                                             select o.Entity;
            foreach (Entities.ProjectDB.Output_leg_mc e in Entity.Output_leg_mcs.Where(e => !currentEntities.Contains(e)).ToList())
            {
                Output_leg_mc o = new Output_leg_mc(e);
                o.Output_leg = this;
            }
		}
        public void AddOutput_leg_mc(Output_leg_mc obj)
        {
            obj.Output_leg = this;
        }
		#endregion Children

		#region Initialize

		private void Initialize(AlroVex.SI.Entities.ProjectDB.Output_leg entity = null)
		{
            // A null argument, as passed from OnDeserializing, yields a new empty entity.
            Entity = entity ?? new Entities.ProjectDB.Output_leg();
		}

		#endregion Initialize

        //*******************************************************************
        // Methods called by deserialization
        // These make sure that all DataV9 objects have a matching entity
        // if they were created by deserialization from XML
        //*******************************************************************
        [EditorBrowsable(EditorBrowsableState.Never)]
        [OnDeserializing]
        public void OnDeserializing(StreamingContext context)
        {
            // DataContract deserialization does not run constructors, so the entity is created
            // here before members are filled in.
            Initialize();
        }
    }
}
