/*
 * Wraps a database entity of the same name from the ProjectDB entities namespace and exposes its
 * columns as change-notifying, data-contract-serializable properties. Each scalar property reads
 * and writes straight through the wrapped Entity, so the wrapper keeps no copy of those values. A
 * setter compares the old and new values, raises PropertyChanging, writes the entity, and then
 * raises PropertyChanged with the property name. Apart from the scalar properties, the wrapper
 * keeps its own Outputset link, whose setter keeps the wrapper collections and the entity
 * collections on both sides in step. Entity must be non-null before any property is touched, and
 * the constructors and the deserialization hook both make sure of that.
 */
#pragma warning disable 1591

namespace AlroVex.SI.Convert.SIP.DataV9
{
	using System;
	using System.Collections.Generic;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System.ComponentModel.DataAnnotations;
	using System.Runtime.Serialization;

	[DataContract(IsReference=true)]
	public partial class Output_graph_tuple : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// One PropertyChanging args object with an empty property name, shared by every instance
		/// and every setter. PropertyChanging handlers therefore get no hint of which property is
		/// about to change; only PropertyChanged carries the name.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new System.ComponentModel.PropertyChangingEventArgs(String.Empty);

		/// <summary>
		/// Backing store for every scalar property below. It has no DataMember, so the data
		/// contract serializer does not write it directly. Its values travel through the public
		/// DataMember properties instead, which read from it on serialization and write into it on
		/// deserialization.
		/// </summary>
		private AlroVex.SI.Entities.ProjectDB.Output_graph_tuple _Entity;

		/// <summary>
		/// Wrapper-level parent link, held apart from Entity.Outputset. Only the Outputset setter
		/// changes it, so the two can differ if Entity is replaced or the entity's navigation is
		/// assigned directly.
		/// </summary>
		private Outputset _Outputset;
		
		/// <summary>
		/// Internal access to the wrapped entity. The setter is a plain assignment: it raises no
		/// change events and does not touch _Outputset. Whoever replaces the entity must pass a
		/// non-null one, since every property below dereferences it.
		/// </summary>
		internal AlroVex.SI.Entities.ProjectDB.Output_graph_tuple Entity 
		{
			get
			{
				return this._Entity;
			}
			set
			{
				this._Entity = value;
			}
		}
		
		#region отношения те сущности AlroVex.SI.Entities.ProjectDB.Output_graph_tuple

		#region Entity properties

		#region PROPERTIES (primary and non relation properties)

		/// <summary>
		/// Key marks this column as the identity for DataAnnotations-aware consumers. Like the
		/// other int properties, it compares with object.Equals, which boxes both ints and compares
		/// their values. Setting the same id again therefore raises no events.
		/// </summary>
		[Key]
		[DataMember()]
		public int Output_graph_tuple_id 
		{ 
			get 
			{
				return this.Entity.Output_graph_tuple_id;
			}
			set
			{				
				if (!object.Equals(this.Entity.Output_graph_tuple_id, value))
				{				
					// Order matters here: changing event, then write, then changed event.
					// PropertyChanging handlers still see the old value on the entity, and
					// PropertyChanged handlers see the new one.
					this.SendPropertyChanging();
					this.Entity.Output_graph_tuple_id = value;
					this.SendPropertyChanged("Output_graph_tuple_id");
				}
			}
			
		}
		
		/// <summary>
		/// Holds the parent id as stored on the entity. Assigning it does not update the Outputset
		/// navigation, and assigning Outputset does not set this id, so this class keeps the two
		/// apart.
		/// </summary>
		[DataMember()]
		public int Outputset_id 
		{ 
			get 
			{
				return this.Entity.Outputset_id;
			}
			set
			{				
				if (!object.Equals(this.Entity.Outputset_id, value))
				{				
					this.SendPropertyChanging();
					this.Entity.Outputset_id = value;
					this.SendPropertyChanged("Outputset_id");
				}
			}
			
		}
		
		/// <summary>
		/// Float properties compare with != rather than object.Equals. For ordinary numbers both
		/// give the same answer. A NaN never equals itself under !=, though, so assigning NaN over
		/// NaN raises both events every time, while assigning 1.5f over 1.5f raises none.
		/// </summary>
		[DataMember()]
		public float X_value 
		{ 
			get 
			{
				return this.Entity.X_value;
			}
			set
			{				
				// When the value is unchanged, nothing runs: no event fires and the entity is not
				// written.
				if (this.Entity.X_value != value)
				{				
					this.SendPropertyChanging();
					this.Entity.X_value = value;
					this.SendPropertyChanged("X_value");
				}
			}
			
		}
		
		[DataMember()]
		public float Arrival_flow_total 
		{ 
			get 
			{
				return this.Entity.Arrival_flow_total;
			}
			set
			{				
				if (this.Entity.Arrival_flow_total != value)
				{				
					this.SendPropertyChanging();
					this.Entity.Arrival_flow_total = value;
					this.SendPropertyChanged("Arrival_flow_total");
				}
			}
			
		}
		
		[DataMember()]
		public float Arrival_flow_total_person 
		{ 
			get 
			{
				return this.Entity.Arrival_flow_total_person;
			}
			set
			{				
				if (this.Entity.Arrival_flow_total_person != value)
				{				
					this.SendPropertyChanging();
					this.Entity.Arrival_flow_total_person = value;
					this.SendPropertyChanged("Arrival_flow_total_person");
				}
			}
			
		}
		
		[DataMember()]
		public float SpeedEfficiency 
		{ 
			get 
			{
				return this.Entity.SpeedEfficiency;
			}
			set
			{				
				if (this.Entity.SpeedEfficiency != value)
				{				
					this.SendPropertyChanging();
					this.Entity.SpeedEfficiency = value;
					this.SendPropertyChanged("SpeedEfficiency");
				}
			}
			
		}
		
		[DataMember()]
		public float Demand_flow_total 
		{ 
			get 
			{
				return this.Entity.Demand_flow_total;
			}
			set
			{				
				if (this.Entity.Demand_flow_total != value)
				{				
					this.SendPropertyChanging();
					this.Entity.Demand_flow_total = value;
					this.SendPropertyChanged("Demand_flow_total");
				}
			}
			
		}
		
		[DataMember()]
		public float Capacity_effective 
		{ 
			get 
			{
				return this.Entity.Capacity_effective;
			}
			set
			{				
				if (this.Entity.Capacity_effective != value)
				{				
					this.SendPropertyChanging();
					this.Entity.Capacity_effective = value;
					this.SendPropertyChanged("Capacity_effective");
				}
			}
			
		}
		
		[DataMember()]
		public float Deg_satn 
		{ 
			get 
			{
				return this.Entity.Deg_satn;
			}
			set
			{				
				if (this.Entity.Deg_satn != value)
				{				
					this.SendPropertyChanging();
					this.Entity.Deg_satn = value;
					this.SendPropertyChanged("Deg_satn");
				}
			}
			
		}
		
		[DataMember()]
		public float Practical_spare_capacity 
		{ 
			get 
			{
				return this.Entity.Practical_spare_capacity;
			}
			set
			{				
				if (this.Entity.Practical_spare_capacity != value)
				{				
					this.SendPropertyChanging();
					this.Entity.Practical_spare_capacity = value;
					this.SendPropertyChanged("Practical_spare_capacity");
				}
			}
			
		}
		
		[DataMember()]
		public float Delay_control_average 
		{ 
			get 
			{
				return this.Entity.Delay_control_average;
			}
			set
			{				
				if (this.Entity.Delay_control_average != value)
				{				
					this.SendPropertyChanging();
					this.Entity.Delay_control_average = value;
					this.SendPropertyChanged("Delay_control_average");
				}
			}
			
		}
		
		[DataMember()]
		public float Delay_control_average_worstmov 
		{ 
			get 
			{
				return this.Entity.Delay_control_average_worstmov;
			}
			set
			{				
				if (this.Entity.Delay_control_average_worstmov != value)
				{				
					this.SendPropertyChanging();
					this.Entity.Delay_control_average_worstmov = value;
					this.SendPropertyChanged("Delay_control_average_worstmov");
				}
			}
			
		}
		
		/// <summary>
		/// Unlike most neighbouring results, this is an int. It goes through the boxed
		/// object.Equals path, and the setter enforces no range, so any int is stored as given.
		/// </summary>
		[DataMember()]
		public int Level_of_service 
		{ 
			get 
			{
				return this.Entity.Level_of_service;
			}
			set
			{				
				if (!object.Equals(this.Entity.Level_of_service, value))
				{				
					this.SendPropertyChanging();
					this.Entity.Level_of_service = value;
					this.SendPropertyChanged("Level_of_service");
				}
			}
			
		}
		
		[DataMember()]
		public float Stop_rate 
		{ 
			get 
			{
				return this.Entity.Stop_rate;
			}
			set
			{				
				if (this.Entity.Stop_rate != value)
				{				
					this.SendPropertyChanging();
					this.Entity.Stop_rate = value;
					this.SendPropertyChanged("Stop_rate");
				}
			}
			
		}
		
		/// <summary>
		/// Values are stored on the entity exactly as given, with no rounding, clamping or
		/// validation in this setter.
		/// </summary>
		[DataMember()]
		public float Queue_maxback_percentile 
		{ 
			get 
			{
				return this.Entity.Queue_maxback_percentile;
			}
			set
			{				
				if (this.Entity.Queue_maxback_percentile != value)
				{				
					this.SendPropertyChanging();
					this.Entity.Queue_maxback_percentile = value;
					this.SendPropertyChanged("Queue_maxback_percentile");
				}
			}
			
		}
		
		[DataMember()]
		public float Queue_dist_maxback_percentile 
		{ 
			get 
			{
				return this.Entity.Queue_dist_maxback_percentile;
			}
			set
			{				
				if (this.Entity.Queue_dist_maxback_percentile != value)
				{				
					this.SendPropertyChanging();
					this.Entity.Queue_dist_maxback_percentile = value;
					this.SendPropertyChanged("Queue_dist_maxback_percentile");
				}
			}
			
		}
		
		[DataMember()]
		public float Performance_index 
		{ 
			get 
			{
				return this.Entity.Performance_index;
			}
			set
			{				
				if (this.Entity.Performance_index != value)
				{				
					this.SendPropertyChanging();
					this.Entity.Performance_index = value;
					this.SendPropertyChanged("Performance_index");
				}
			}
			
		}
		
		[DataMember()]
		public float Travel_speed 
		{ 
			get 
			{
				return this.Entity.Travel_speed;
			}
			set
			{				
				if (this.Entity.Travel_speed != value)
				{				
					this.SendPropertyChanging();
					this.Entity.Travel_speed = value;
					this.SendPropertyChanged("Travel_speed");
				}
			}
			
		}
		
		[DataMember()]
		public float Cycle_time 
		{ 
			get 
			{
				return this.Entity.Cycle_time;
			}
			set
			{				
				if (this.Entity.Cycle_time != value)
				{				
					this.SendPropertyChanging();
					this.Entity.Cycle_time = value;
					this.SendPropertyChanged("Cycle_time");
				}
			}
			
		}
		
		[DataMember()]
		public float Fuel_consumption_total 
		{ 
			get 
			{
				return this.Entity.Fuel_consumption_total;
			}
			set
			{				
				if (this.Entity.Fuel_consumption_total != value)
				{				
					this.SendPropertyChanging();
					this.Entity.Fuel_consumption_total = value;
					this.SendPropertyChanged("Fuel_consumption_total");
				}
			}
			
		}
		
		[DataMember()]
		public float Hydrocarbons_total 
		{ 
			get 
			{
				return this.Entity.Hydrocarbons_total;
			}
			set
			{				
				if (this.Entity.Hydrocarbons_total != value)
				{				
					this.SendPropertyChanging();
					this.Entity.Hydrocarbons_total = value;
					this.SendPropertyChanged("Hydrocarbons_total");
				}
			}
			
		}
		
		[DataMember()]
		public float Nox_total 
		{ 
			get 
			{
				return this.Entity.Nox_total;
			}
			set
			{				
				if (this.Entity.Nox_total != value)
				{				
					this.SendPropertyChanging();
					this.Entity.Nox_total = value;
					this.SendPropertyChanged("Nox_total");
				}
			}
			
		}
		
		[DataMember()]
		public float Carbon_monoxide_total 
		{ 
			get 
			{
				return this.Entity.Carbon_monoxide_total;
			}
			set
			{				
				if (this.Entity.Carbon_monoxide_total != value)
				{				
					this.SendPropertyChanging();
					this.Entity.Carbon_monoxide_total = value;
					this.SendPropertyChanged("Carbon_monoxide_total");
				}
			}
			
		}
		
		[DataMember()]
		public float Carbon_dioxide_total 
		{ 
			get 
			{
				return this.Entity.Carbon_dioxide_total;
			}
			set
			{				
				if (this.Entity.Carbon_dioxide_total != value)
				{				
					this.SendPropertyChanging();
					this.Entity.Carbon_dioxide_total = value;
					this.SendPropertyChanged("Carbon_dioxide_total");
				}
			}
			
		}
		
		[DataMember()]
		public float Operating_cost_total 
		{ 
			get 
			{
				return this.Entity.Operating_cost_total;
			}
			set
			{				
				if (this.Entity.Operating_cost_total != value)
				{				
					this.SendPropertyChanging();
					this.Entity.Operating_cost_total = value;
					this.SendPropertyChanged("Operating_cost_total");
				}
			}
			
		}
		
		/// <summary>
		/// The only bool column. object.Equals compares the boxed values, so false over false does
		/// nothing and only a real flip notifies.
		/// </summary>
		[DataMember()]
		public bool Unsettled 
		{ 
			get 
			{
				return this.Entity.Unsettled;
			}
			set
			{				
				if (!object.Equals(this.Entity.Unsettled, value))
				{				
					this.SendPropertyChanging();
					this.Entity.Unsettled = value;
					this.SendPropertyChanged("Unsettled");
				}
			}
			
		}
		
		[DataMember()]
		public float Demand_flow_total_ped 
		{ 
			get 
			{
				return this.Entity.Demand_flow_total_ped;
			}
			set
			{				
				if (this.Entity.Demand_flow_total_ped != value)
				{				
					this.SendPropertyChanging();
					this.Entity.Demand_flow_total_ped = value;
					this.SendPropertyChanged("Demand_flow_total_ped");
				}
			}
			
		}
		
		[DataMember()]
		public float Demand_flow_total_person 
		{ 
			get 
			{
				return this.Entity.Demand_flow_total_person;
			}
			set
			{				
				if (this.Entity.Demand_flow_total_person != value)
				{				
					this.SendPropertyChanging();
					this.Entity.Demand_flow_total_person = value;
					this.SendPropertyChanged("Demand_flow_total_person");
				}
			}
			
		}
		
		[DataMember()]
		public float Perc_heavy_veh 
		{ 
			get 
			{
				return this.Entity.Perc_heavy_veh;
			}
			set
			{				
				if (this.Entity.Perc_heavy_veh != value)
				{				
					this.SendPropertyChanging();
					this.Entity.Perc_heavy_veh = value;
					this.SendPropertyChanged("Perc_heavy_veh");
				}
			}
			
		}
		
		[DataMember()]
		public float Deg_satn_ped 
		{ 
			get 
			{
				return this.Entity.Deg_satn_ped;
			}
			set
			{				
				if (this.Entity.Deg_satn_ped != value)
				{				
					this.SendPropertyChanging();
					this.Entity.Deg_satn_ped = value;
					this.SendPropertyChanged("Deg_satn_ped");
				}
			}
			
		}
		
		/// <summary>
		/// No setter derives or recomputes any other value. For example, setting
		/// Delay_control_total_veh leaves Delay_control_total_person and Delay_control_total_ped as
		/// they were, because each property maps to exactly one entity member.
		/// </summary>
		[DataMember()]
		public float Delay_control_total_veh 
		{ 
			get 
			{
				return this.Entity.Delay_control_total_veh;
			}
			set
			{				
				if (this.Entity.Delay_control_total_veh != value)
				{				
					this.SendPropertyChanging();
					this.Entity.Delay_control_total_veh = value;
					this.SendPropertyChanged("Delay_control_total_veh");
				}
			}
			
		}
		
		[DataMember()]
		public float Delay_control_total_ped 
		{ 
			get 
			{
				return this.Entity.Delay_control_total_ped;
			}
			set
			{				
				if (this.Entity.Delay_control_total_ped != value)
				{				
					this.SendPropertyChanging();
					this.Entity.Delay_control_total_ped = value;
					this.SendPropertyChanged("Delay_control_total_ped");
				}
			}
			
		}
		
		[DataMember()]
		public float Delay_control_total_person 
		{ 
			get 
			{
				return this.Entity.Delay_control_total_person;
			}
			set
			{				
				if (this.Entity.Delay_control_total_person != value)
				{				
					this.SendPropertyChanging();
					this.Entity.Delay_control_total_person = value;
					this.SendPropertyChanged("Delay_control_total_person");
				}
			}
			
		}
		
		[DataMember()]
		public float Delay_control_average_veh 
		{ 
			get 
			{
				return this.Entity.Delay_control_average_veh;
			}
			set
			{				
				if (this.Entity.Delay_control_average_veh != value)
				{				
					this.SendPropertyChanging();
					this.Entity.Delay_control_average_veh = value;
					this.SendPropertyChanged("Delay_control_average_veh");
				}
			}
			
		}
		
		[DataMember()]
		public float Delay_control_average_ped 
		{ 
			get 
			{
				return this.Entity.Delay_control_average_ped;
			}
			set
			{				
				if (this.Entity.Delay_control_average_ped != value)
				{				
					this.SendPropertyChanging();
					this.Entity.Delay_control_average_ped = value;
					this.SendPropertyChanged("Delay_control_average_ped");
				}
			}
			
		}
		
		[DataMember()]
		public float Delay_control_average_worstlane 
		{ 
			get 
			{
				return this.Entity.Delay_control_average_worstlane;
			}
			set
			{				
				if (this.Entity.Delay_control_average_worstlane != value)
				{				
					this.SendPropertyChanging();
					this.Entity.Delay_control_average_worstlane = value;
					this.SendPropertyChanged("Delay_control_average_worstlane");
				}
			}
			
		}
		
		[DataMember()]
		public float Delay_control_average_worstmov_ped 
		{ 
			get 
			{
				return this.Entity.Delay_control_average_worstmov_ped;
			}
			set
			{				
				if (this.Entity.Delay_control_average_worstmov_ped != value)
				{				
					this.SendPropertyChanging();
					this.Entity.Delay_control_average_worstmov_ped = value;
					this.SendPropertyChanged("Delay_control_average_worstmov_ped");
				}
			}
			
		}
		
		[DataMember()]
		public float Delay_control_average_worstmov_person 
		{ 
			get 
			{
				return this.Entity.Delay_control_average_worstmov_person;
			}
			set
			{				
				if (this.Entity.Delay_control_average_worstmov_person != value)
				{				
					this.SendPropertyChanging();
					this.Entity.Delay_control_average_worstmov_person = value;
					this.SendPropertyChanged("Delay_control_average_worstmov_person");
				}
			}
			
		}
		
		[DataMember()]
		public float Delay_geometric_average 
		{ 
			get 
			{
				return this.Entity.Delay_geometric_average;
			}
			set
			{				
				if (this.Entity.Delay_geometric_average != value)
				{				
					this.SendPropertyChanging();
					this.Entity.Delay_geometric_average = value;
					this.SendPropertyChanged("Delay_geometric_average");
				}
			}
			
		}
		
		[DataMember()]
		public float Delay_stopline_average 
		{ 
			get 
			{
				return this.Entity.Delay_stopline_average;
			}
			set
			{				
				if (this.Entity.Delay_stopline_average != value)
				{				
					this.SendPropertyChanging();
					this.Entity.Delay_stopline_average = value;
					this.SendPropertyChanged("Delay_stopline_average");
				}
			}
			
		}
		
		/// <summary>
		/// These per-mode int variants use the same boxed comparison as Level_of_service, and each
		/// is independent of the others.
		/// </summary>
		[DataMember()]
		public int Level_of_service_veh 
		{ 
			get 
			{
				return this.Entity.Level_of_service_veh;
			}
			set
			{				
				if (!object.Equals(this.Entity.Level_of_service_veh, value))
				{				
					this.SendPropertyChanging();
					this.Entity.Level_of_service_veh = value;
					this.SendPropertyChanged("Level_of_service_veh");
				}
			}
			
		}
		
		[DataMember()]
		public int Level_of_service_ped 
		{ 
			get 
			{
				return this.Entity.Level_of_service_ped;
			}
			set
			{				
				if (!object.Equals(this.Entity.Level_of_service_ped, value))
				{				
					this.SendPropertyChanging();
					this.Entity.Level_of_service_ped = value;
					this.SendPropertyChanged("Level_of_service_ped");
				}
			}
			
		}
		
		[DataMember()]
		public float Total_stops_veh 
		{ 
			get 
			{
				return this.Entity.Total_stops_veh;
			}
			set
			{				
				if (this.Entity.Total_stops_veh != value)
				{				
					this.SendPropertyChanging();
					this.Entity.Total_stops_veh = value;
					this.SendPropertyChanged("Total_stops_veh");
				}
			}
			
		}
		
		[DataMember()]
		public float Total_stops_ped 
		{ 
			get 
			{
				return this.Entity.Total_stops_ped;
			}
			set
			{				
				if (this.Entity.Total_stops_ped != value)
				{				
					this.SendPropertyChanging();
					this.Entity.Total_stops_ped = value;
					this.SendPropertyChanged("Total_stops_ped");
				}
			}
			
		}
		
		[DataMember()]
		public float Total_stops_person 
		{ 
			get 
			{
				return this.Entity.Total_stops_person;
			}
			set
			{				
				if (this.Entity.Total_stops_person != value)
				{				
					this.SendPropertyChanging();
					this.Entity.Total_stops_person = value;
					this.SendPropertyChanged("Total_stops_person");
				}
			}
			
		}
		
		[DataMember()]
		public float Stop_rate_veh 
		{ 
			get 
			{
				return this.Entity.Stop_rate_veh;
			}
			set
			{				
				if (this.Entity.Stop_rate_veh != value)
				{				
					this.SendPropertyChanging();
					this.Entity.Stop_rate_veh = value;
					this.SendPropertyChanged("Stop_rate_veh");
				}
			}
			
		}
		
		[DataMember()]
		public float Stop_rate_ped 
		{ 
			get 
			{
				return this.Entity.Stop_rate_ped;
			}
			set
			{				
				if (this.Entity.Stop_rate_ped != value)
				{				
					this.SendPropertyChanging();
					this.Entity.Stop_rate_ped = value;
					this.SendPropertyChanged("Stop_rate_ped");
				}
			}
			
		}
		
		[DataMember()]
		public float Prop_queued_veh 
		{ 
			get 
			{
				return this.Entity.Prop_queued_veh;
			}
			set
			{				
				if (this.Entity.Prop_queued_veh != value)
				{				
					this.SendPropertyChanging();
					this.Entity.Prop_queued_veh = value;
					this.SendPropertyChanged("Prop_queued_veh");
				}
			}
			
		}
		
		[DataMember()]
		public float Prop_queued_ped 
		{ 
			get 
			{
				return this.Entity.Prop_queued_ped;
			}
			set
			{				
				if (this.Entity.Prop_queued_ped != value)
				{				
					this.SendPropertyChanging();
					this.Entity.Prop_queued_ped = value;
					this.SendPropertyChanged("Prop_queued_ped");
				}
			}
			
		}
		
		[DataMember()]
		public float Prop_queued_person 
		{ 
			get 
			{
				return this.Entity.Prop_queued_person;
			}
			set
			{				
				if (this.Entity.Prop_queued_person != value)
				{				
					this.SendPropertyChanging();
					this.Entity.Prop_queued_person = value;
					this.SendPropertyChanged("Prop_queued_person");
				}
			}
			
		}
		
		[DataMember()]
		public float Performance_index_veh 
		{ 
			get 
			{
				return this.Entity.Performance_index_veh;
			}
			set
			{				
				if (this.Entity.Performance_index_veh != value)
				{				
					this.SendPropertyChanging();
					this.Entity.Performance_index_veh = value;
					this.SendPropertyChanged("Performance_index_veh");
				}
			}
			
		}
		
		[DataMember()]
		public float Performance_index_ped 
		{ 
			get 
			{
				return this.Entity.Performance_index_ped;
			}
			set
			{				
				if (this.Entity.Performance_index_ped != value)
				{				
					this.SendPropertyChanging();
					this.Entity.Performance_index_ped = value;
					this.SendPropertyChanged("Performance_index_ped");
				}
			}
			
		}
		
		[DataMember()]
		public float Travel_dist_total_veh 
		{ 
			get 
			{
				return this.Entity.Travel_dist_total_veh;
			}
			set
			{				
				if (this.Entity.Travel_dist_total_veh != value)
				{				
					this.SendPropertyChanging();
					this.Entity.Travel_dist_total_veh = value;
					this.SendPropertyChanged("Travel_dist_total_veh");
				}
			}
			
		}
		
		[DataMember()]
		public float Travel_dist_total_ped 
		{ 
			get 
			{
				return this.Entity.Travel_dist_total_ped;
			}
			set
			{				
				if (this.Entity.Travel_dist_total_ped != value)
				{				
					this.SendPropertyChanging();
					this.Entity.Travel_dist_total_ped = value;
					this.SendPropertyChanged("Travel_dist_total_ped");
				}
			}
			
		}
		
		[DataMember()]
		public float Travel_dist_total_person 
		{ 
			get 
			{
				return this.Entity.Travel_dist_total_person;
			}
			set
			{				
				if (this.Entity.Travel_dist_total_person != value)
				{				
					this.SendPropertyChanging();
					this.Entity.Travel_dist_total_person = value;
					this.SendPropertyChanged("Travel_dist_total_person");
				}
			}
			
		}
		
		[DataMember()]
		public float Travel_dist_av_veh 
		{ 
			get 
			{
				return this.Entity.Travel_dist_av_veh;
			}
			set
			{				
				if (this.Entity.Travel_dist_av_veh != value)
				{				
					this.SendPropertyChanging();
					this.Entity.Travel_dist_av_veh = value;
					this.SendPropertyChanged("Travel_dist_av_veh");
				}
			}
			
		}
		
		[DataMember()]
		public float Travel_dist_av_ped 
		{ 
			get 
			{
				return this.Entity.Travel_dist_av_ped;
			}
			set
			{				
				if (this.Entity.Travel_dist_av_ped != value)
				{				
					this.SendPropertyChanging();
					this.Entity.Travel_dist_av_ped = value;
					this.SendPropertyChanged("Travel_dist_av_ped");
				}
			}
			
		}
		
		[DataMember()]
		public float Travel_dist_av_person 
		{ 
			get 
			{
				return this.Entity.Travel_dist_av_person;
			}
			set
			{				
				if (this.Entity.Travel_dist_av_person != value)
				{				
					this.SendPropertyChanging();
					this.Entity.Travel_dist_av_person = value;
					this.SendPropertyChanged("Travel_dist_av_person");
				}
			}
			
		}
		
		[DataMember()]
		public float Travel_time_total_veh 
		{ 
			get 
			{
				return this.Entity.Travel_time_total_veh;
			}
			set
			{				
				if (this.Entity.Travel_time_total_veh != value)
				{				
					this.SendPropertyChanging();
					this.Entity.Travel_time_total_veh = value;
					this.SendPropertyChanged("Travel_time_total_veh");
				}
			}
			
		}
		
		[DataMember()]
		public float Travel_time_total_ped 
		{ 
			get 
			{
				return this.Entity.Travel_time_total_ped;
			}
			set
			{				
				if (this.Entity.Travel_time_total_ped != value)
				{				
					this.SendPropertyChanging();
					this.Entity.Travel_time_total_ped = value;
					this.SendPropertyChanged("Travel_time_total_ped");
				}
			}
			
		}
		
		[DataMember()]
		public float Travel_time_total_person 
		{ 
			get 
			{
				return this.Entity.Travel_time_total_person;
			}
			set
			{				
				if (this.Entity.Travel_time_total_person != value)
				{				
					this.SendPropertyChanging();
					this.Entity.Travel_time_total_person = value;
					this.SendPropertyChanged("Travel_time_total_person");
				}
			}
			
		}
		
		[DataMember()]
		public float Travel_time_av_veh 
		{ 
			get 
			{
				return this.Entity.Travel_time_av_veh;
			}
			set
			{				
				if (this.Entity.Travel_time_av_veh != value)
				{				
					this.SendPropertyChanging();
					this.Entity.Travel_time_av_veh = value;
					this.SendPropertyChanged("Travel_time_av_veh");
				}
			}
			
		}
		
		[DataMember()]
		public float Travel_time_av_ped 
		{ 
			get 
			{
				return this.Entity.Travel_time_av_ped;
			}
			set
			{				
				if (this.Entity.Travel_time_av_ped != value)
				{				
					this.SendPropertyChanging();
					this.Entity.Travel_time_av_ped = value;
					this.SendPropertyChanged("Travel_time_av_ped");
				}
			}
			
		}
		
		[DataMember()]
		public float Travel_time_av_person 
		{ 
			get 
			{
				return this.Entity.Travel_time_av_person;
			}
			set
			{				
				if (this.Entity.Travel_time_av_person != value)
				{				
					this.SendPropertyChanging();
					this.Entity.Travel_time_av_person = value;
					this.SendPropertyChanged("Travel_time_av_person");
				}
			}
			
		}
		
		[DataMember()]
		public float Travel_speed_ped 
		{ 
			get 
			{
				return this.Entity.Travel_speed_ped;
			}
			set
			{				
				if (this.Entity.Travel_speed_ped != value)
				{				
					this.SendPropertyChanging();
					this.Entity.Travel_speed_ped = value;
					this.SendPropertyChanged("Travel_speed_ped");
				}
			}
			
		}
		
		[DataMember()]
		public float Travel_speed_person 
		{ 
			get 
			{
				return this.Entity.Travel_speed_person;
			}
			set
			{				
				if (this.Entity.Travel_speed_person != value)
				{				
					this.SendPropertyChanging();
					this.Entity.Travel_speed_person = value;
					this.SendPropertyChanged("Travel_speed_person");
				}
			}
			
		}
		
		/// <summary>
		/// Each change notifies only its own name. A listener that wants both the _veh and _ped
		/// costs, or the plain Operating_cost_total, must watch for each name separately.
		/// </summary>
		[DataMember()]
		public float Operating_cost_total_veh 
		{ 
			get 
			{
				return this.Entity.Operating_cost_total_veh;
			}
			set
			{				
				if (this.Entity.Operating_cost_total_veh != value)
				{				
					this.SendPropertyChanging();
					this.Entity.Operating_cost_total_veh = value;
					this.SendPropertyChanged("Operating_cost_total_veh");
				}
			}
			
		}
		
		[DataMember()]
		public float Operating_cost_total_ped 
		{ 
			get 
			{
				return this.Entity.Operating_cost_total_ped;
			}
			set
			{				
				if (this.Entity.Operating_cost_total_ped != value)
				{				
					this.SendPropertyChanging();
					this.Entity.Operating_cost_total_ped = value;
					this.SendPropertyChanged("Operating_cost_total_ped");
				}
			}
			
		}

		#endregion
		
		#region HAS, IS_HAS_FOREIGN, HAS_MANY PROPERTIES

		#region Has / Is Has relation properties

		/// <summary>
		/// Wrapper-level parent. It is not a DataMember, so it is not serialized, and a
		/// deserialized wrapper starts with it null. It compares by reference, so assigning a
		/// different Outputset instance that wraps the same entity still runs the full relink.
		/// </summary>
		public Outputset Outputset 
		{ 
			get 
			{
				return this._Outputset;
			}
			set
			{				
				if (!object.ReferenceEquals(this._Outputset, value))
				{				
					this.SendPropertyChanging();
					// The tuple is detached from the previous parent on both levels before it is
					// attached to the new one, so it never sits in two parents' collections at
					// once.
					var prev = this._Outputset;
					if (prev != null)
					{
						// The entity side goes first: the entity's navigation is cleared and the
						// entity is dropped from the old parent entity's collection.
						this.Entity.Outputset = null;
						prev.Entity.Output_graph_tuples.Remove(this.Entity);
						// The field is cleared before the wrapper is removed from prev's
						// collection. If that removal leads back into this setter with null, the
						// reference check finds null equal to null and returns at once.
						this._Outputset = null;
						prev.Output_graph_tuples.Remove(this);
					}
					// This is assigned even when value is null, which is how Outputset = null
					// detaches the tuple entirely.
					this._Outputset = value;
					if (value != null)
					{
						// Removes every wrapper in the new parent's collection that wraps this
						// same entity, including this instance, before this instance is added.
						// Example: wrappers A and B both wrap entity E and B is already in P;
						// assigning A.Outputset = P removes B and leaves only A for E.
						value.Output_graph_tuples.RemoveWhere(o => o.Entity == Entity);
						value.Output_graph_tuples.Add(this);
						// The entity link is written only when it does not already point at
						// value.Entity. The detach step above nulls Entity.Outputset, so this can
						// be skipped only when there was no previous wrapper parent, for example
						// for a wrapper built around an entity whose navigation already points
						// there. Skipping avoids adding the entity to
						// value.Entity.Output_graph_tuples a second time.
						if (!object.ReferenceEquals(this.Entity.Outputset, value.Entity))
						{
							this.Entity.Outputset = value.Entity;
							value.Entity.Output_graph_tuples.Add(this.Entity);
						}
					}
					// Raised once, after both levels agree, so handlers see the finished link
					// rather than a half-updated state.
					this.SendPropertyChanged("Outputset");
				}
			}
		}

		#endregion

		#endregion

		#endregion

		#endregion

		#region Ctors

		/// <summary>
		/// Creates a wrapper over a newly constructed entity, so the properties report whatever
		/// that new entity holds.
		/// </summary>
		public Output_graph_tuple()
		{
			this.Initialize();
		}

		/// <summary>
		/// Keeps a reference to the given entity, so a change through either object shows up in the
		/// other. _Outputset stays null even when the entity already has a parent; the link is made
		/// only by assigning Outputset.
		/// </summary>
		public Output_graph_tuple(AlroVex.SI.Entities.ProjectDB.Output_graph_tuple entity)
		{
			this.Initialize(entity);
		}

		/// <summary>
		/// Used by both constructors and by the deserialization hook. A null argument, which is the
		/// default, yields a new entity, so Entity is non-null after each of these paths.
		/// </summary>
		private void Initialize(AlroVex.SI.Entities.ProjectDB.Output_graph_tuple entity = null)
		{
			this.Entity = entity ?? new AlroVex.SI.Entities.ProjectDB.Output_graph_tuple();
		}

		#endregion

		#region Serialization & DeSerialization

		/// <summary>
		/// The data contract serializer creates the object without running a constructor, so Entity
		/// would still be null when the DataMember setters are called. This hook runs before any
		/// member is read and gives them a fresh entity to write into. The event fields are still
		/// empty at this point, so the setters' notifications reach no one.
		/// </summary>
		[OnDeserializing]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			this.Initialize();
		}

		#endregion

		#region Events

		/// <summary>
		/// Called by every setter before the write. It passes the shared empty-name args, so it
		/// allocates nothing per change, and it is virtual so a derived class can intercept or
		/// suppress the notification.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			// Invokes only when at least one handler is attached; with no subscribers, a
			// notification costs just this null check.
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Called after the write with the property name as a string literal, allocating a new args
		/// object each time. If a property is renamed, its literal must change with it, or
		/// listeners matching on the name will miss the change.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		#endregion

		#region INotifyPropertyChanged Members

		/// <summary>
		/// The field: target puts the attribute on the compiler-generated delegate field, which
		/// keeps subscribers out of field-based serializers such as BinaryFormatter. The data
		/// contract serializer skips the event anyway, because it is not a DataMember.
		/// </summary>
		[field: NonSerialized()]
		public event PropertyChangedEventHandler PropertyChanged;

		#endregion
		
		#region INotifyPropertyChanging Members

		/// <summary>
		/// The changing event is handled the same way, so after deserialization both events start
		/// with no subscribers.
		/// </summary>
		[field: NonSerialized()]
		public event PropertyChangingEventHandler PropertyChanging;

		#endregion
	}
}
#pragma warning restore 1591
