using System;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Dynamic;
using System.Windows;
namespace AlroVex.SI.Convert.SIP.DataV9
{
    public partial class Output_leg : INotifyPropertyChanging, INotifyPropertyChanged
    {
		/// <summary>
		/// There are no comments for Flow_HV_pct_capconstr in the schema.
		/// </summary>
		[DataMember]
		public float Flow_HV_pct_capconstr
		{
			get
			{
				return Entity.Flow_HV_pct_capconstr;
			}
			set
			{
				// Float comparison with != means a NaN value never equals itself, so assigning NaN
				// raises both notifications on every set, even when the stored value is already
				// NaN.
				if(Entity.Flow_HV_pct_capconstr != value)
				{
					// The changing notice goes out before the stored value is replaced, so
					// listeners can still read the old value; moving it after the assignment would
					// show them the new value instead.
					SendPropertyChanging();
					// The value lives only on Entity, so the getter and setter must reach the same
					// Entity; this property keeps no copy of its own.
					Entity.Flow_HV_pct_capconstr = value;
					// The string must match the property name exactly, or bindings listening for
					// this property will not refresh; renaming the property without changing this
					// string stops updates silently.
					SendPropertyChanged("Flow_HV_pct_capconstr");
				}
			}
		}
		/// <summary>
		/// There are no comments for Arrival_flow_flag in the schema.
		/// </summary>
		[DataMember]
		public System.Int32 Arrival_flow_flag
		{
			get
			{
				return Entity.Arrival_flow_flag;
			}
			set
			{
				// Integer comparison is exact, so setting the same flag value again raises no
				// notifications.
				if(Entity.Arrival_flow_flag != value)
				{
					SendPropertyChanging();
					Entity.Arrival_flow_flag = value;
					SendPropertyChanged("Arrival_flow_flag");
				}
			}
		}
		/// <summary>
		/// There are no comments for Capacity_effective in the schema.
		/// </summary>
		[DataMember]
		public float Capacity_effective
		{
			get
			{
				return Entity.Capacity_effective;
			}
			set
			{
				// Positive and negative zero compare equal, so switching between them neither
				// stores the new value nor raises a notification.
				if(Entity.Capacity_effective != value)
				{
					SendPropertyChanging();
					Entity.Capacity_effective = value;
					SendPropertyChanged("Capacity_effective");
				}
			}
		}
		/// <summary>
		/// There are no comments for Capacity_lane_total in the schema.
		/// </summary>
		[DataMember]
		public float Capacity_lane_total
		{
			get
			{
				return Entity.Capacity_lane_total;
			}
			set
			{
				if(Entity.Capacity_lane_total != value)
				{
					SendPropertyChanging();
					Entity.Capacity_lane_total = value;
					SendPropertyChanged("Capacity_lane_total");
				}
			}
		}
		/// <summary>
		/// There are no comments for Capacity_mov_total in the schema.
		/// </summary>
		[DataMember]
		public float Capacity_mov_total
		{
			get
			{
				return Entity.Capacity_mov_total;
			}
			set
			{
				if(Entity.Capacity_mov_total != value)
				{
					SendPropertyChanging();
					Entity.Capacity_mov_total = value;
					SendPropertyChanged("Capacity_mov_total");
				}
			}
		}
		/// <summary>
		/// There are no comments for Deg_satn in the schema.
		/// </summary>
		[DataMember]
		public float Deg_satn
		{
			get
			{
				return Entity.Deg_satn;
			}
			set
			{
				if(Entity.Deg_satn != value)
				{
					// Degree of saturation follows the same pattern: the value is stored and
					// change notices are raised only when the new value differs from the stored
					// one.
					SendPropertyChanging();
					Entity.Deg_satn = value;
					SendPropertyChanged("Deg_satn");
				}
			}
		}
		/// <summary>
		/// There are no comments for Delay_control_average in the schema.
		/// </summary>
		[DataMember]
		public float Delay_control_average
		{
			get
			{
				return Entity.Delay_control_average;
			}
			set
			{
				if(Entity.Delay_control_average != value)
				{
					SendPropertyChanging();
					Entity.Delay_control_average = value;
					SendPropertyChanged("Delay_control_average");
				}
			}
		}
		/// <summary>
		/// There are no comments for Delay_control_average_worstlane in the schema.
		/// </summary>
		[DataMember]
		public float Delay_control_average_worstlane
		{
			get
			{
				return Entity.Delay_control_average_worstlane;
			}
			set
			{
				if(Entity.Delay_control_average_worstlane != value)
				{
					SendPropertyChanging();
					Entity.Delay_control_average_worstlane = value;
					SendPropertyChanged("Delay_control_average_worstlane");
				}
			}
		}
		/// <summary>
		/// There are no comments for Delay_control_average_worstmov in the schema.
		/// </summary>
		[DataMember]
		public float Delay_control_average_worstmov
		{
			get
			{
				return Entity.Delay_control_average_worstmov;
			}
			set
			{
				if(Entity.Delay_control_average_worstmov != value)
				{
					SendPropertyChanging();
					Entity.Delay_control_average_worstmov = value;
					SendPropertyChanged("Delay_control_average_worstmov");
				}
			}
		}
		/// <summary>
		/// There are no comments for Delay_control_total in the schema.
		/// </summary>
		[DataMember]
		public float Delay_control_total
		{
			get
			{
				return Entity.Delay_control_total;
			}
			set
			{
				if(Entity.Delay_control_total != value)
				{
					SendPropertyChanging();
					Entity.Delay_control_total = value;
					SendPropertyChanged("Delay_control_total");
				}
			}
		}
		/// <summary>
		/// There are no comments for Delay_geometric in the schema.
		/// </summary>
		[DataMember]
		public float Delay_geometric
		{
			get
			{
				return Entity.Delay_geometric;
			}
			set
			{
				if(Entity.Delay_geometric != value)
				{
					SendPropertyChanging();
					Entity.Delay_geometric = value;
					SendPropertyChanged("Delay_geometric");
				}
			}
		}
		/// <summary>
		/// There are no comments for Delay_stopline_average in the schema.
		/// </summary>
		[DataMember]
		public float Delay_stopline_average
		{
			get
			{
				return Entity.Delay_stopline_average;
			}
			set
			{
				if(Entity.Delay_stopline_average != value)
				{
					SendPropertyChanging();
					Entity.Delay_stopline_average = value;
					SendPropertyChanged("Delay_stopline_average");
				}
			}
		}
		/// <summary>
		/// There are no comments for Level_of_service in the schema.
		/// </summary>
		[DataMember]
		public System.Int32 Level_of_service
		{
			get
			{
				return Entity.Level_of_service;
			}
			set
			{
				// Any Int32 is accepted here; the setter does not check that the value falls
				// within a range of service levels.
				if(Entity.Level_of_service != value)
				{
					// Listeners hear nothing when the value is unchanged, so refreshing the
					// display with equal values costs no notifications.
					SendPropertyChanging();
					Entity.Level_of_service = value;
					SendPropertyChanged("Level_of_service");
				}
			}
		}
		/// <summary>
		/// There are no comments for Queue_cycav_mean in the schema.
		/// </summary>
		[DataMember]
		public float Queue_cycav_mean
		{
			get
			{
				return Entity.Queue_cycav_mean;
			}
			set
			{
				if(Entity.Queue_cycav_mean != value)
				{
					SendPropertyChanging();
					Entity.Queue_cycav_mean = value;
					SendPropertyChanged("Queue_cycav_mean");
				}
			}
		}
		/// <summary>
		/// There are no comments for Queue_cycav_percentile in the schema.
		/// </summary>
		[DataMember]
		public float Queue_cycav_percentile
		{
			get
			{
				return Entity.Queue_cycav_percentile;
			}
			set
			{
				if(Entity.Queue_cycav_percentile != value)
				{
					SendPropertyChanging();
					Entity.Queue_cycav_percentile = value;
					SendPropertyChanged("Queue_cycav_percentile");
				}
			}
		}
		/// <summary>
		/// There are no comments for Queue_greenstart_mean in the schema.
		/// </summary>
		[DataMember]
		public float Queue_greenstart_mean
		{
			get
			{
				return Entity.Queue_greenstart_mean;
			}
			set
			{
				if(Entity.Queue_greenstart_mean != value)
				{
					SendPropertyChanging();
					Entity.Queue_greenstart_mean = value;
					SendPropertyChanged("Queue_greenstart_mean");
				}
			}
		}
	}
}
