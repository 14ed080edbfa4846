/*
 * Lazily builds a site's wrapper collections from the child lists of its underlying Entity, and
 * keeps the Project link in step on both the wrapper and the entity side. Each collection getter
 * creates an empty HashSet on first read, then its Load method wraps each entity child not yet
 * wrapped and assigns this site to the wrapper. The Add methods only assign Site to the given
 * object. The Project setter first detaches the site from the old project in both layers, then
 * attaches it to the new one, with change notifications around the update.
 */
namespace AlroVex.SI.Convert.SIP.DataV9 {
	using AlroVex.SI.Entities.ProjectDB;
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;
	using System.Runtime.Serialization;

	public partial class Site : INotifyPropertyChanging, INotifyPropertyChanged {

		[DataMember(EmitDefaultValue=false)]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public HashSet<Movement_ped> Movement_peds
		{
			get
			{
				if ((_Movement_peds == null))
				{
					// The field must be set before loading, because the Load method queries the
					// field directly and would otherwise read null.
					this._Movement_peds = new HashSet<Movement_ped>();
					LoadMovement_peds();
				}
				return this._Movement_peds;
			}
		}

		// Load the legacy entities into the collection
		private void LoadMovement_peds()
		{
			if (this.Entity != null)
			{
				// On first load the set is empty, so current is empty; the filter still skips
				// nulls and entities already wrapped. For example, Entity children [A, null, B]
				// with a wrapper for A already present yield only B.
				var current = (from o in this._Movement_peds select o.Entity).ToList();
				var eList = (from o in Entity.Movement_peds where (o != null && !current.Contains(o)) select o).ToList();
				
				// Wrap each legacy entity and attach it to this site
				foreach (var eObj in eList) {
					var cObj = new Movement_ped(eObj);
					// No Add call on the set appears in this loop; assigning Site is the only link
					// made here.
					cObj.Site = this;
				}
			}
		}
		
		/// <summary>
		/// Add an entity to the collection
		/// </summary>
		public void AddMovement_ped(Movement_ped obj) {
			// Assigns Site and does nothing else, matching how the Load method links its wrappers.
			obj.Site = this;
		}
		
		[DataMember(EmitDefaultValue=false)]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public HashSet<Movement_vehicle_od> Movement_vehicle_ods
		{
			get
			{
				if ((_Movement_vehicle_ods == null))
				{
					this._Movement_vehicle_ods = new HashSet<Movement_vehicle_od>();
					// Same lazy pattern as Movement_peds: create the set, then wrap the entity's
					// Movement_vehicle_ods.
					LoadMovement_vehicle_ods();
				}
				return this._Movement_vehicle_ods;
			}
		}

		// Load the legacy entities into the collection
		private void LoadMovement_vehicle_ods()
		{
			if (this.Entity != null)
			{
				var current = (from o in this._Movement_vehicle_ods select o.Entity).ToList();
				var eList = (from o in Entity.Movement_vehicle_ods where (o != null && !current.Contains(o)) select o).ToList();
				
				// Wrap each legacy entity and attach it to this site
				foreach (var eObj in eList) {
					var cObj = new Movement_vehicle_od(eObj);
					cObj.Site = this;
				}
			}
		}
		
		/// <summary>
		/// Add an entity to the collection
		/// </summary>
		public void AddMovement_vehicle_od(Movement_vehicle_od obj) {
			obj.Site = this;
		}
		
		// No attribute
		public Project Project
		{
			get
			{
				return this._Project;
			}
			set
			{
				// Setting the current project again does nothing and raises no notifications.
				if ((this._Project != value))
				{
					this.SendPropertyChanging();
					Project tmpOld = this._Project;
					if ((tmpOld != null))
					{
						// Detach both layers from the old project: clear the entity
						// back-reference, drop the entity from the old project's entity list, then
						// drop this wrapper.
						this.Entity.Project = null;
						tmpOld.Entity.Sites.Remove(this.Entity);
						this._Project = null;
						tmpOld.Sites.Remove(this);
					}
					this._Project = value;
					bool wasAdded = (value != null);
					if ((wasAdded))
					{
						// Removes any other wrapper of the same entity so the new project's set
						// holds only this one.
						value.Sites.RemoveWhere(o => o.Entity == Entity);
						value.Sites.Add(this);
						// Skips relinking when the entity already points at the new project's
						// entity, so its Sites list does not get this entity added twice.
						bool needsAdd = (this.Entity.Project != value.Entity);
						if ((needsAdd))
						{
							 this.Entity.Project = value.Entity;
							 value.Entity.Sites.Add(this.Entity);
						}
					}
					this.SendPropertyChanged("Project");
				}
			}
		}
		
		[DataMember(EmitDefaultValue=false)]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public HashSet<Result_target> Result_targets
		{
			get
			{
				if ((this._Result_targets == null))
				{
					this._Result_targets = new HashSet<Result_target>();
					// Same lazy pattern, for Result_targets.
					LoadResult_targets();
				}
				return this._Result_targets;
			}
		}

		// Load the legacy entities into the collection
		private void LoadResult_targets()
		{
			if (this.Entity != null)
			{
				var current = (from o in this._Result_targets select o.Entity).ToList();
				var eList = (from o in Entity.Result_targets where (o != null && !current.Contains(o)) select o).ToList();
				
				// Wrap each legacy entity and attach it to this site
				foreach (var eObj in eList) {
					var cObj = new Result_target(eObj);
					cObj.Site = this;
				}
			}
		}
		
		/// <summary>
		/// Add an entity to the collection
		/// </summary>
		public void AddResult_target(Result_target obj) {
			obj.Site = this;
		}
		
		[DataMember(EmitDefaultValue=false)]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public HashSet<Sequence> Sequences
		{
			get
			{
				if ((this._Sequences == null))
				{
					this._Sequences = new HashSet<Sequence>();
					// Same lazy pattern, for Sequences.
					LoadSequences();
				}
				return this._Sequences;
			}
		}
	}
}
