/*
 * Wraps the child records of an Output_lane entity in view-side objects, building each child set
 * lazily on first read. Each getter shown creates an empty HashSet and then calls its Load method,
 * which walks the entity's matching collection, skips entities already wrapped and wraps the rest,
 * setting each wrapper's Output_lane to this object. The Add methods only set that back-reference.
 * Initialize makes sure an entity exists, including before deserialization fills the object.
 */
namespace AlroVex.SI.Convert.SIP.DataV9;

using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Collections.Generic;

public partial class Output_lane : INotifyPropertyChanging, INotifyPropertyChanged
{
	private void LoadOutput_lane_greenperiods()
	{
		if (Entity != null)
		{
			// These are the entities already wrapped in the set, and Contains compares them using
			// the entity type's own equality.
			List<AlroVex.SI.Entities.ProjectDB.Output_lane_greenperiod> currentEntities = _Output_lane_greenperiods.Select(o => o.Entity).ToList();
			// For example, if the entity holds three children and one is already wrapped, two new
			// wrappers are made.
			List<AlroVex.SI.Entities.ProjectDB.Output_lane_greenperiod> newEntities = Entity.Output_lane_greenperiods.Where(o => !currentEntities.Contains(o)).ToList();
			foreach (AlroVex.SI.Entities.ProjectDB.Output_lane_greenperiod entity in newEntities)
			{
				Output_lane_greenperiod obj = new Output_lane_greenperiod(entity);
				// The wrapper is not added to the set here; only its Output_lane is set.
				obj.Output_lane = this;
			}
		}
	}
	
	public void AddOutput_lane_greenperiod(Output_lane_greenperiod obj)
	{
	    // Only the back-reference is set; the set is not touched here.
	    obj.Output_lane = this;
	}

	[DataMember(EmitDefaultValue = false)]
	public HashSet<Output_lane_mc> Output_lane_mcs
	{
		get
		{
			// A null field means the set was never read, so it is filled once, and later reads
			// return it unchanged even if the entity gains children.
			if (_Output_lane_mcs == null)
			{
				_Output_lane_mcs = new HashSet<Output_lane_mc>();
				LoadOutput_lane_mcs();
			}
			return _Output_lane_mcs;
		}
	}
	
	private void LoadOutput_lane_mcs()
	{
		// With no entity, the set stays empty.
		if (Entity != null)
		{
			List<AlroVex.SI.Entities.ProjectDB.Output_lane_mc> currentEntities = _Output_lane_mcs.Select(o => o.Entity).ToList();
			List<AlroVex.SI.Entities.ProjectDB.Output_lane_mc> newEntities = Entity.Output_lane_mcs.Where(o => !currentEntities.Contains(o)).ToList();
			foreach (AlroVex.SI.Entities.ProjectDB.Output_lane_mc entity in newEntities)
			{
				Output_lane_mc obj = new Output_lane_mc(entity);
				obj.Output_lane = this;
			}
		}
	}
	
	public void AddOutput_lane_mc(Output_lane_mc obj)
	{
	    obj.Output_lane = this;
	}

	[DataMember(EmitDefaultValue = false)]
	public HashSet<Output_lane_od> Output_lane_ods
	{
		get
		{
			if (_Output_lane_ods == null)
			{
				_Output_lane_ods = new HashSet<Output_lane_od>();
				LoadOutput_lane_ods();
			}
			return _Output_lane_ods;
		}
	}
	
	private void LoadOutput_lane_ods()
	{
		if (Entity != null)
		{
			List<AlroVex.SI.Entities.ProjectDB.Output_lane_od> currentEntities = _Output_lane_ods.Select(o => o.Entity).ToList();
			List<AlroVex.SI.Entities.ProjectDB.Output_lane_od> newEntities = Entity.Output_lane_ods.Where(o => !currentEntities.Contains(o)).ToList();
			foreach (AlroVex.SI.Entities.ProjectDB.Output_lane_od entity in newEntities)
			{
				Output_lane_od obj = new Output_lane_od(entity);
				obj.Output_lane = this;
			}
		}
	}
	
	public void AddOutput_lane_od(Output_lane_od obj)
	{
	    obj.Output_lane = this;
	}

	[DataMember(EmitDefaultValue = false)]
	public HashSet<Output_lane_platoon> Output_lane_platoons
	{
		get
		{
			if (_Output_lane_platoons == null)
			{
				_Output_lane_platoons = new HashSet<Output_lane_platoon>();
				LoadOutput_lane_platoons();
			}
			return _Output_lane_platoons;
		}
	}
	
	private void LoadOutput_lane_platoons()
	{
		if (Entity != null)
		{
			List<AlroVex.SI.Entities.ProjectDB.Output_lane_platoon> currentEntities = _Output_lane_platoons.Select(o => o.Entity).ToList();
			List<AlroVex.SI.Entities.ProjectDB.Output_lane_platoon> newEntities = Entity.Output_lane_platoons.Where(o => !currentEntities.Contains(o)).ToList();
			foreach (AlroVex.SI.Entities.ProjectDB.Output_lane_platoon entity in newEntities)
			{
				Output_lane_platoon obj = new Output_lane_platoon(entity);
				obj.Output_lane = this;
			}
		}
	}
	
	public void AddOutput_lane_platoon(Output_lane_platoon obj)
	{
	    obj.Output_lane = this;
	}

    private void Initialize(AlroVex.SI.Entities.ProjectDB.Output_lane entity = null)
    {
        // A null argument gives a new empty entity, so Entity is never null after this runs.
        this.Entity = entity != null ? entity : new AlroVex.SI.Entities.ProjectDB.Output_lane();
    }
    
    [EditorBrowsable(EditorBrowsableState.Never)]
    [OnDeserializing]
    public void OnDeserializing(StreamingContext context)
    {
        // Data contract deserialization does not run constructors, so this gives the object an
        // entity before its members are set.
        Initialize();
    }

    static Output_lane()
    {
        // One shared instance with an empty property name is created once for the type.
        emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
    }
}
