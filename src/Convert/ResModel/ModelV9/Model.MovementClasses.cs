/*
 * Exposes an entity's child records as lazily built sets of wrapper objects, one region per child
 * kind. Each collection getter creates its backing set on first read and then calls the matching
 * Load method. That method wraps each entity child that no wrapper in the set already holds.
 * Linking happens only by assigning the wrapper's Model to this instance, both in the Load methods
 * and in the public Add methods; none of them adds to a set directly.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using AlroVex.SI.Resources;
using System;
using System.Runtime.Serialization;
namespace AlroVex.SI.Convert.ResModel.ModelV9
{
	public partial class Model : INotifyPropertyChanging, INotifyPropertyChanged 
	{
		#region Model_MC_decel_params
		/// <summary>
		/// Has no getter in this region, so it only runs when called elsewhere, and it needs
		/// _Model_MC_decel_params to be non-null because it is read without a check.
		/// </summary>
		private void LoadModel_MC_decel_params()
		{
			if (Entity != null)
			{
				// Gathers the entities already wrapped so that a repeated load skips them. For
				// example, 3 entity children with 1 already wrapped give 2 new wrappers.
				List<AlroVex.SI.Entities.ResourcesDB.Model_MC_decel_param> currentEntities = _Model_MC_decel_params.Select(o => o.Entity).ToList();
				// Contains uses the entity type's equality and scans the list for each child, so
				// cost grows with both counts.
				List<AlroVex.SI.Entities.ResourcesDB.Model_MC_decel_param> newEntities = Entity.Model_MC_decel_params.Where(o => !currentEntities.Contains(o)).ToList();

				foreach (AlroVex.SI.Entities.ResourcesDB.Model_MC_decel_param item in newEntities)
				{
					Model_MC_decel_param obj = new Model_MC_decel_param(item);
					// The wrapper is not stored here; assigning Model is the only step that ties
					// it to this instance.
					obj.Model = this;
				}
			}
		}

        /// <summary>
        /// Does the same linking as a load, for a wrapper built by the caller, and does not check
        /// obj for null.
        /// </summary>
        public void AddModel_MC_decel_param(Model_MC_decel_param obj)
        {
            obj.Model = this;
        }

        #endregion 

		#region Model_MC_fuel_emissions
        /// <summary>
        /// Serialization reads this getter, so serializing the model triggers the lazy load.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public HashSet<Model_MC_fuel_emission> Model_MC_fuel_emissions
		{
			get
			{
				if (_Model_MC_fuel_emissions == null)
				{
					// The set must exist before the load runs, because the load calls Select on
					// the field and would throw on null.
					_Model_MC_fuel_emissions = new HashSet<Model_MC_fuel_emission>();
					LoadModel_MC_fuel_emissions();
				}
				return _Model_MC_fuel_emissions;
			}
		}


		private void LoadModel_MC_fuel_emissions()
		{
			// With no Entity, nothing is loaded and the set stays empty. Later reads don't retry,
			// because the field is no longer null.
			if (Entity != null)
			{
				List<AlroVex.SI.Entities.ResourcesDB.Model_MC_fuel_emission> currentEntities = _Model_MC_fuel_emissions.Select(o => o.Entity).ToList();
				List<AlroVex.SI.Entities.ResourcesDB.Model_MC_fuel_emission> newEntities = Entity.Model_MC_fuel_emissions.Where(o => !currentEntities.Contains(o)).ToList();

				foreach (AlroVex.SI.Entities.ResourcesDB.Model_MC_fuel_emission item in newEntities)
				{
					Model_MC_fuel_emission obj = new Model_MC_fuel_emission(item);
					obj.Model = this;
				}
			}
		}

        public void AddModel_MC_fuel_emission(Model_MC_fuel_emission obj)
        {
            obj.Model = this;
        }

        #endregion 

		#region Model_movement_classes
		[DataMember(EmitDefaultValue = false)]
        public HashSet<Model_movement_class> Model_movement_classes
		{
			get
			{
				if (_Model_movement_classes == null)
				{
					_Model_movement_classes = new HashSet<Model_movement_class>();
					LoadModel_movement_classes();
				}
				return _Model_movement_classes;
			}
		}


		private void LoadModel_movement_classes()
		{
			if (Entity != null)
			{
				List<AlroVex.SI.Entities.ResourcesDB.Model_movement_class> currentEntities = _Model_movement_classes.Select(o => o.Entity).ToList();
				List<AlroVex.SI.Entities.ResourcesDB.Model_movement_class> newEntities = Entity.Model_movement_classes.Where(o => !currentEntities.Contains(o)).ToList();

				foreach (AlroVex.SI.Entities.ResourcesDB.Model_movement_class item in newEntities)
				{
					Model_movement_class obj = new Model_movement_class(item);
					obj.Model = this;
				}
			}
		}

        /// <summary>
        /// Accepts any wrapper, including one already linked to this instance.
        /// </summary>
        public void AddModel_movement_class(Model_movement_class obj)
        {
            obj.Model = this;
        }

        #endregion 

		#region Model_movement_class_sitecontroltypes
        [DataMember(EmitDefaultValue = false)]
        public HashSet<Model_movement_class_sitecontroltype> Model_movement_class_sitecontroltypes
		{
			get
			{
				if (_Model_movement_class_sitecontroltypes == null)
				{
					_Model_movement_class_sitecontroltypes = new HashSet<Model_movement_class_sitecontroltype>();
					LoadModel_movement_class_sitecontroltypes();
				}
				return _Model_movement_class_sitecontroltypes;
			}
		}


		private void LoadModel_movement_class_sitecontroltypes()
		{
			if (Entity != null)
			{
				List<AlroVex.SI.Entities.ResourcesDB.Model_movement_class_sitecontroltype> currentEntities = _Model_movement_class_sitecontroltypes.Select(o => o.Entity).ToList();
				List<AlroVex.SI.Entities.ResourcesDB.Model_movement_class_sitecontroltype> newEntities = Entity.Model_movement_class_sitecontroltypes.Where(o => !currentEntities.Contains(o)).ToList();

				foreach (AlroVex.SI.Entities.ResourcesDB.Model_movement_class_sitecontroltype item in newEntities)
				{
					Model_movement_class_sitecontroltype obj = new Model_movement_class_sitecontroltype(item);
					obj.Model = this;
				}
			}
		}

        public void AddModel_movement_class_sitecontroltype(Model_movement_class_sitecontroltype obj)
        {
            obj.Model = this;
        }

        #endregion 

		#region Model_movement_peds
        [DataMember(EmitDefaultValue = false)]
        public HashSet<Model_movement_ped> Model_movement_peds
		{
			get
			{
				if (_Model_movement_peds == null)
				{
					_Model_movement_peds = new HashSet<Model_movement_ped>();
					// Runs once per instance, the first time the set is read, as the other getters
					// do.
					LoadModel_movement_peds();
				}
				return _Model_movement_peds;
			}
		}


        #endregion 

	}

}
