/*
 * Exposes a model's movement-control and network child collections as lazily built hash sets of
 * wrapper objects. Each getter creates its empty set on first read and then runs the matching Load
 * method. When a backing Entity exists, Load wraps every child entity whose IsDeleted is false and
 * sets the wrapper's Model to this model. Neither Load nor the Add methods insert into a set
 * themselves; they only assign Model. Without an Entity, a getter returns an empty set.
 */
using AlroVex.SI.Entities.ResourcesDB;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ComponentModel;

namespace AlroVex.SI.Convert.ResModel.ModelV9
{
    public partial class Model : INotifyPropertyChanging, INotifyPropertyChanged
    {
		
		/// <summary>
		/// Reads _Model_movement_vehicle_od_roundabouts directly, so it relies on that field
		/// already holding a set; a null field would make the final Select throw
		/// ArgumentNullException.
		/// </summary>
		private void LoadModel_movement_vehicle_od_roundabouts()
		{
			if(Entity != null)
			{
				// Only children with IsDeleted false are wrapped; flagged children stay on the
				// entity but are never wrapped here.
				var currentEntities = Entity.Model_movement_vehicle_od_roundabouts.Where(o => o.IsDeleted == false).ToList();			
				foreach(var o in currentEntities)
				{
					var w = new Model_movement_vehicle_od_roundabout(o);
					w.Model = this;
				}			
				currentEntities = _Model_movement_vehicle_od_roundabouts.Select(o => o.Entity).ToList();
			}
		}
		
		/// <summary>
		/// Attaches obj only by assigning this model as its Model; a null obj throws
		/// NullReferenceException.
		/// </summary>
		public void AddModel_movement_vehicle_od_roundabout(Model_movement_vehicle_od_roundabout obj)
		{
			obj.Model = this;
		}
		
		/// <summary>
		/// With EmitDefaultValue false, the serializer omits this member only when it is null; the
		/// getter never returns null, so serializing reads it and triggers the load.
		/// </summary>
		[DataMember(EmitDefaultValue = false)]
		public HashSet<Model_movement_vehicle_od_signalised> Model_movement_vehicle_od_signaliseds
		{
			get
			{
				if(_Model_movement_vehicle_od_signaliseds == null)
				{
					// The field is assigned before Load runs, so any read of this property during
					// loading finds a non-null set instead of starting a second load.
					_Model_movement_vehicle_od_signaliseds = new HashSet<Model_movement_vehicle_od_signalised>();
					LoadModel_movement_vehicle_od_signaliseds();
				}
				return _Model_movement_vehicle_od_signaliseds;
			}
			
		}
		
		private void LoadModel_movement_vehicle_od_signaliseds()
		{
			if(Entity != null)
			{
				var currentEntities = Entity.Model_movement_vehicle_od_signaliseds.Where(o => o.IsDeleted == false).ToList();			
				foreach(var o in currentEntities)
				{
					var w = new Model_movement_vehicle_od_signalised(o);
					w.Model = this;
				}			
				currentEntities = _Model_movement_vehicle_od_signaliseds.Select(o => o.Entity).ToList();
			}
		}
		
		public void AddModel_movement_vehicle_od_signalised(Model_movement_vehicle_od_signalised obj)
		{
			obj.Model = this;
		}
		
		[DataMember(EmitDefaultValue = false)]
		public HashSet<Model_movement_vehicle_od_signcontrolled> Model_movement_vehicle_od_signcontrolleds
		{
			get
			{
				if(_Model_movement_vehicle_od_signcontrolleds == null)
				{
					_Model_movement_vehicle_od_signcontrolleds = new HashSet<Model_movement_vehicle_od_signcontrolled>();
					LoadModel_movement_vehicle_od_signcontrolleds();
				}
				return _Model_movement_vehicle_od_signcontrolleds;
			}
			
		}
		
		private void LoadModel_movement_vehicle_od_signcontrolleds()
		{
			if(Entity != null)
			{
				var currentEntities = Entity.Model_movement_vehicle_od_signcontrolleds.Where(o => o.IsDeleted == false).ToList();			
				foreach(var o in currentEntities)
				{
					var w = new Model_movement_vehicle_od_signcontrolled(o);
					w.Model = this;
				}			
				currentEntities = _Model_movement_vehicle_od_signcontrolleds.Select(o => o.Entity).ToList();
			}
		}
		
		public void AddModel_movement_vehicle_od_signcontrolled(Model_movement_vehicle_od_signcontrolled obj)
		{
			obj.Model = this;
		}
		
		[DataMember(EmitDefaultValue = false)]
		public HashSet<Model_Network> Model_Networks
		{
			get
			{
				if(_Model_Networks == null)
				{
					_Model_Networks = new HashSet<Model_Network>();
					LoadModel_Networks();
				}
				return _Model_Networks;
			}
			
		}
		
		private void LoadModel_Networks()
		{
			if(Entity != null)
			{
				var currentEntities = Entity.Model_Networks.Where(o => o.IsDeleted == false).ToList();			
				foreach(var o in currentEntities)
				{
					var w = new Model_Network(o);
					w.Model = this;
				}			
				currentEntities = _Model_Networks.Select(o => o.Entity).ToList();
			}
		}
		
		public void AddModel_Network(Model_Network obj)
		{
			obj.Model = this;
		}
		
		[DataMember(EmitDefaultValue = false)]
		public HashSet<Model_NetworkCCG> Model_NetworkCCGs
		{
			get
			{
				// As with the other getters, only the first read loads; later reads return the
				// cached set, so later changes to Entity's collection are not picked up.
				if(_Model_NetworkCCGs == null)
				{
					_Model_NetworkCCGs = new HashSet<Model_NetworkCCG>();
					LoadModel_NetworkCCGs();
				}
				return _Model_NetworkCCGs;
			}
			
		}

    }
    
}
