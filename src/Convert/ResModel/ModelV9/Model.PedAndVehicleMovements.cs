/*
 * Exposes a model's pedestrian and vehicle movement children as lazily filled hash sets of wrapper
 * objects. Each property getter creates its set on first read and then calls a matching loader.
 * The loader walks the Entity collection of the same name and builds a wrapper for each child that
 * is not yet wrapped. Wrappers are tied to this model by assigning their Model, which is also all
 * the Add methods do. With a null Entity the sets stay empty.
 */
using System.Collections.Generic;
using System.Linq;

namespace AlroVex.SI.Convert.ResModel.ModelV9
{
    using System.Runtime.Serialization;

    public partial class Model: global::System.ComponentModel.INotifyPropertyChanging, global::System.ComponentModel.INotifyPropertyChanged
    {
		private void LoadModel_movement_peds()
		{
			if (Entity == null)
			{
				return;
			}

			// Entities already wrapped in the set. Contains then uses default equality, so for
			// children A, B and C with A already wrapped, only B and C get new wrappers.
			var currentEntities = _Model_movement_peds.Select(o => o.Entity).ToList();
			// Materialized before the loop, so the loop works on a fixed snapshot of the entity
			// children.
			var newEntities = Entity.Model_movement_peds.Where(o => !currentEntities.Contains(o)).ToList();
			foreach (var child in newEntities)
			{
				var wrapper = new Model_movement_ped(child);
				// The loop never adds the wrapper to the set itself; assigning Model is the only
				// link made here.
				wrapper.Model = this;
			}
		}

        /// <summary>
        /// Adopts an existing wrapper by pointing it at this model, the same step the loader takes.
        /// </summary>
        public void AddModel_movement_ped(Model_movement_ped obj)
        {
            obj.Model = this;
        }
	
        [DataMember(EmitDefaultValue = false)]
		public HashSet<Model_movement_vehicle_od> Model_movement_vehicle_ods
        {
            get
            {
                if (_Model_movement_vehicle_ods == null)
                {
                    // The set must exist before the loader runs, because the loader enumerates
                    // this field and Select throws on a null source.
                    _Model_movement_vehicle_ods = new HashSet<Model_movement_vehicle_od>();
                    LoadModel_movement_vehicle_ods();
                }
                return _Model_movement_vehicle_ods;
            }
        }

		private void LoadModel_movement_vehicle_ods()
		{
			if (Entity == null)
			{
				return;
			}

			// Calling the loader again on a filled set skips entities that already have wrappers.
			var currentEntities = _Model_movement_vehicle_ods.Select(o => o.Entity).ToList();
			var newEntities = Entity.Model_movement_vehicle_ods.Where(o => !currentEntities.Contains(o)).ToList();
			foreach (var child in newEntities)
			{
				var wrapper = new Model_movement_vehicle_od(child);
				wrapper.Model = this;
			}
		}

        public void AddModel_movement_vehicle_od(Model_movement_vehicle_od obj)
        {
            obj.Model = this;
        }
	
        [DataMember(EmitDefaultValue = false)]
		public HashSet<Model_movement_vehicle_od_awsc> Model_movement_vehicle_od_awscs
        {
            get
            {
                // After the first read the field is non-null, so later reads never reload, even if
                // Entity's collection changes.
                if (_Model_movement_vehicle_od_awscs == null)
                {
                    _Model_movement_vehicle_od_awscs = new HashSet<Model_movement_vehicle_od_awsc>();
                    LoadModel_movement_vehicle_od_awscs();
                }
                return _Model_movement_vehicle_od_awscs;
            }
        }

		private void LoadModel_movement_vehicle_od_awscs()
		{
			if (Entity == null)
			{
				return;
			}

			var currentEntities = _Model_movement_vehicle_od_awscs.Select(o => o.Entity).ToList();
			var newEntities = Entity.Model_movement_vehicle_od_awscs.Where(o => !currentEntities.Contains(o)).ToList();
			foreach (var child in newEntities)
			{
				var wrapper = new Model_movement_vehicle_od_awsc(child);
				wrapper.Model = this;
			}
		}

        public void AddModel_movement_vehicle_od_awsc(Model_movement_vehicle_od_awsc obj)
        {
            obj.Model = this;
        }
	
        [DataMember(EmitDefaultValue = false)]
		public HashSet<Model_movement_vehicle_od_mc> Model_movement_vehicle_od_mcs
        {
            get
            {
                if (_Model_movement_vehicle_od_mcs == null)
                {
                    _Model_movement_vehicle_od_mcs = new HashSet<Model_movement_vehicle_od_mc>();
                    LoadModel_movement_vehicle_od_mcs();
                }
                return _Model_movement_vehicle_od_mcs;
            }
        }

		/// <summary>
		/// Follows the same skip-already-wrapped pattern as the other loaders.
		/// </summary>
		private void LoadModel_movement_vehicle_od_mcs()
		{
			if (Entity == null)
			{
				return;
			}

			var currentEntities = _Model_movement_vehicle_od_mcs.Select(o => o.Entity).ToList();
			var newEntities = Entity.Model_movement_vehicle_od_mcs.Where(o => !currentEntities.Contains(o)).ToList();
			foreach (var child in newEntities)
			{
				var wrapper = new Model_movement_vehicle_od_mc(child);
				wrapper.Model = this;
			}
		}

        public void AddModel_movement_vehicle_od_mc(Model_movement_vehicle_od_mc obj)
        {
            obj.Model = this;
        }
	
        [DataMember(EmitDefaultValue = false)]
		public HashSet<Model_movement_vehicle_od_roundabout> Model_movement_vehicle_od_roundabouts
        {
            get
            {
                if (_Model_movement_vehicle_od_roundabouts == null)
                {
                    _Model_movement_vehicle_od_roundabouts = new HashSet<Model_movement_vehicle_od_roundabout>();
                    // The roundabout loader is called the same way, right after its empty set is
                    // created.
                    LoadModel_movement_vehicle_od_roundabouts();
                }
                return _Model_movement_vehicle_od_roundabouts;
            }
        }
    }
}
