using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;
using System.ComponentModel;
using System.Runtime.Serialization;
namespace AlroVex.SI.Convert.SIP.DataV9
{
///
///A <see cref="Network"/> will be created in the network model, to represent configuration information relating to calculation of capacity for a desired network. 
///
public partial class Network : INotifyPropertyChanging, INotifyPropertyChanged
{
	///Property SpeedEfficiencyLOSUpperLimit_F.
	[DataMember]
	public float SpeedEfficiencyLOSUpperLimit_F
	{
		get
		{
			return Entity.SpeedEfficiencyLOSUpperLimit_F;
		}
		set
		{
			// The comparison is exact float equality, so any differing value, however small the
			// difference, raises notifications. Equal values raise none.
			if (Entity.SpeedEfficiencyLOSUpperLimit_F != value)
			{
				// Changing is raised before the entity is written, so listeners can still read the
				// old value.
				SendPropertyChanging();
				Entity.SpeedEfficiencyLOSUpperLimit_F = value;
				SendPropertyChanged("SpeedEfficiencyLOSUpperLimit_F");
			}
		}
	}
	///Property IsExpanded.
	/// (optional, default: false). 
	///Primarily used by the user interface to control display behavior.
	/// 
	///The property does not affect analysis.
	/// 
	[DataMember]
	public bool IsExpanded
	{
		get
		{
			return Entity.IsExpanded;
		}
		set
		{
			if (Entity.IsExpanded != value)
			{
				SendPropertyChanging();
				Entity.IsExpanded = value;
				SendPropertyChanged("IsExpanded");
			}
		}
	}
	///Property Is_geometric_delay_excluded.
	///Set to false if the geometric delay model should be implemented. 
	///If the geometric delay model is not implemented then geometric delay model settings in other 
	///model object types are ignored. Geometric delay applied to each user class can be set in other 
	///modelling data objects but will not apply unless this flag is set to false.
	///
	[DataMember]
	public bool Is_geometric_delay_excluded
	{
		get
		{
			return Entity.Is_geometric_delay_excluded;
		}
		set
		{
			if (Entity.Is_geometric_delay_excluded != value)
			{
				SendPropertyChanging();
				Entity.Is_geometric_delay_excluded = value;
				SendPropertyChanged("Is_geometric_delay_excluded");
			}
		}
	}
	///Property Is_hcm_delay_formula_applied.
	/// (optional, default: false). 
	///When set to true iteratively invokes the HCM2010 delay formula.
	/// Queuing delay is computed on the basis of arrival flow rate and lane capacity (the latter of which is iteratively estimated from control stops and stop-time delay in each cycle). 
	/// Generally, delay does not correlate well with flow rate at n = 1. With oversaturation, for example, at higher flow rates, estimated queue delay can be near zero, and then increases substantially on both sides of the optimum 
	/// flow rate to provide a U-shaped curve. Consequently, delay estimates based on arrival flow rate can be ambiguous where higher user class flow rates generate lower delays than lower user class flow rates. 
	/// Therefore, where HCM2010 queue delay estimates are required they should be flagged at all lanes and assessed based on the arrival flow rates of congested user class flow rates. In such cases the property Is_hcm_delay_formula_applied should be set to true. 
	/// Finally, it must be emphasised that queue delay estimates can differ substantially for different user classes, because delay depends on their relative composition in each lane, on their relative effective green times, and on their adjustment factors.
	/// 
	[DataMember]
	public bool Is_hcm_delay_formula_applied
	{
		get
		{
			return Entity.Is_hcm_delay_formula_applied;
		}
		set
		{
			if (Entity.Is_hcm_delay_formula_applied != value)
			{
				SendPropertyChanging();
				Entity.Is_hcm_delay_formula_applied = value;
				SendPropertyChanged("Is_hcm_delay_formula_applied");
			}
		}
	}
	///Property Is_hcm_queue_formula_applied.
	///Set to true if the HCM queueing model should be implemented. The value of 
	///this property depends on whether the mixed equilibrium or HCM queueing model is to be implemented.
	///
	[DataMember]
	public bool Is_hcm_queue_formula_applied
	{
		get
		{
			return Entity.Is_hcm_queue_formula_applied;
		}
		set
		{
			if (Entity.Is_hcm_queue_formula_applied != value)
			{
				SendPropertyChanging();
				Entity.Is_hcm_queue_formula_applied = value;
				SendPropertyChanged("Is_hcm_queue_formula_applied");
			}
		}
	}
	///Property IsLaneBlockageModelApplied.
	///This flag is used to switch the states (flags) of blockage and downstream disutility of all lanes to true, if setting in this object is true. 
	///If it is false, then corresponded settings at lane level would still have an influence.
	///
	[DataMember]
	public bool IsLaneBlockageModelApplied
	{
		get
		{
			return Entity.IsLaneBlockageModelApplied;
		}
		set
		{
			if (Entity.IsLaneBlockageModelApplied != value)
			{
				SendPropertyChanging();
				Entity.IsLaneBlockageModelApplied = value;
				SendPropertyChanged("IsLaneBlockageModelApplied");
			}
		}
	}
	///Reference to object Project.
	public Project Project
	{
		get
		{
			return _Project;
		}
		set
		{
			// Unchanged references are skipped, so no change notifications are raised when the
			// same project is assigned again.
			if (value != _Project)
			{
				SendPropertyChanging();
				var previous = _Project;
				// The link to the old project is removed on both sides, wrapper and entity, before
				// the new one is attached.
				if (previous != null)
				{
					Entity.Project = null;
					previous.Entity.Networks.Remove(Entity);
					// _Project is cleared before removing this from the old project's collection,
					// so any code run by that removal sees this network as detached rather than
					// still owned.
					_Project = null;
					previous.Networks.Remove(this);
				}
				_Project = value;
				if (value != null)
				{
					// Networks is added to before the entity link is checked; if it is a HashSet,
					// adding the same network twice has no effect.
					value.Networks.RemoveWhere(o => o.Entity == Entity);
					value.Networks.Add(this);
					// This check stops the entity from being added twice to the project's entity
					// list when it is already linked, for example during loading.
					if (Entity.Project != value.Entity)
					{
						Entity.Project = value.Entity;
						value.Entity.Networks.Add(Entity);
					}
				}
				SendPropertyChanged("Project");
			}
		}
	}
	///Collection containing objects of type NetworkCCG.
	[DataMember(EmitDefaultValue = false)]
	public HashSet<NetworkCCG> NetworkCCGs
	{
		get
		{
			if (_NetworkCCGs == null)
			{
				// The set is assigned before loading, so a child's Network setter that reads
				// NetworkCCGs finds this set instead of starting another load.
				_NetworkCCGs = new HashSet<NetworkCCG>();
				LoadNetworkCCGs();
			}
			return _NetworkCCGs;
		}
	}
	///Load NetworkCCGs
	private void LoadNetworkCCGs() 
	{
		// With no Entity the collection stays empty, and it is not loaded again because the field
		// is no longer null.
		if (Entity != null)
		{
			// Entities flagged SYS_DELETED are skipped, so deleted groups never appear. ToList
			// takes a snapshot, so the loop is not broken if a child's setter changes the entity
			// collection while it runs.
			foreach (var entity in Entity.NetworkCCGs.Where(o => o.SYS_DELETED == false).ToList())
			{
				var ef = new NetworkCCG(entity);
				// The loop never adds to the set itself; each wrapper is linked by setting its
				// Network.
				ef.Network = this;
			}
			var currentEntities = _NetworkCCGs.Select(o => o.Entity).ToList();
		}
    }
	///Add a single NetworkCCG to the network. Simplifies inserting into collection.
	public void AddNetworkCCG(NetworkCCG obj)
	{
		// Linking goes through the child's Network setter, which keeps both sides consistent.
		obj.Network = this;
	}
	///Collection containing objects of type NetworkResultTarget.
	[DataMember(EmitDefaultValue = false)]
	public HashSet<NetworkResultTarget> NetworkResultTargets
	{
		get
		{
			if (_NetworkResultTargets == null)
			{
				// Assigned before loading for the same reason as NetworkCCGs, to avoid a second
				// load.
				_NetworkResultTargets = new HashSet<NetworkResultTarget>();
				LoadNetworkResultTargets();
			}
			return _NetworkResultTargets;
		}
	}
	///Load NetworkResultTargets
	private void LoadNetworkResultTargets() 
	{
		if (Entity != null)
		{
			// Deleted result targets are skipped; the snapshot guards against changes to the
			// collection during the loop.
			foreach (var entity in Entity.NetworkResultTargets.Where(o => o.SYS_DELETED == false).ToList())
			{
				var ef = new NetworkResultTarget(entity);
				ef.Network = this;
			}
			var currentEntities = _NetworkResultTargets.Select(o => o.Entity).ToList();
		}
    }
	///Add a single NetworkResultTarget to the network. Simplifies inserting into collection.
	public void AddNetworkResultTarget(NetworkResultTarget obj)
	{
		// Goes through the child's setter so both sides stay in step.
		obj.Network = this;
	}
	///Collection containing objects of type NetworkSite.
	[DataMember(EmitDefaultValue = false)]
	public HashSet<NetworkSite> NetworkSites
	{
		get
		{
			if (_NetworkSites == null)
			{
				// Assigned before LoadNetworkSites so that re-entrant reads see this set.
				_NetworkSites = new HashSet<NetworkSite>();
				LoadNetworkSites();
			}
			return _NetworkSites;
		}
	}
}
}
