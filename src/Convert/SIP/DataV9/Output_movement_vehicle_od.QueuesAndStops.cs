#pragma warning disable 1591

namespace AlroVex.SI.Convert.SIP.DataV9 {
	
	
	public partial class Output_movement_vehicle_od : object, global::System.ComponentModel.INotifyPropertyChanging, global::System.ComponentModel.INotifyPropertyChanged {
		
		/// <summary>
		/// Because DataMember sits on the property and not on a field, deserializing runs the
		/// setter below and takes the same compare-and-notify path as any other assignment.
		/// </summary>
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public float Queue_cycav_percentile {
			get {
				// Reads straight through with no cached copy, so a change made directly on Entity
				// is seen here but raises no notification from this class.
				return this.Entity.Queue_cycav_percentile;
			}
			set {
				// Float != is true when both sides are NaN, so assigning NaN over a stored NaN
				// still writes and fires both notifications. Because -0.0 and 0.0 compare equal,
				// assigning -0.0 over 0.0 is skipped and the stored sign stays.
				if ((this.Entity.Queue_cycav_percentile != value)) {
					// Called before the write, so handlers of the changing event still find the
					// old value in Entity.
					this.SendPropertyChanging();
					this.Entity.Queue_cycav_percentile = value;
					// The literal must match the property name exactly, since listeners that
					// filter on the name would otherwise miss this change.
					this.SendPropertyChanged("Queue_cycav_percentile");
				}
			}
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public float Queue_greenstart_mean {
			get {
				return this.Entity.Queue_greenstart_mean;
			}
			set {
				// An equal value, such as 3.5f over a stored 3.5f, returns without calling either
				// notification.
				if ((this.Entity.Queue_greenstart_mean != value)) {
					this.SendPropertyChanging();
					this.Entity.Queue_greenstart_mean = value;
					this.SendPropertyChanged("Queue_greenstart_mean");
				}
			}
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public float Queue_greenstart_percentile {
			get {
				return this.Entity.Queue_greenstart_percentile;
			}
			set {
				if ((this.Entity.Queue_greenstart_percentile != value)) {
					this.SendPropertyChanging();
					this.Entity.Queue_greenstart_percentile = value;
					this.SendPropertyChanged("Queue_greenstart_percentile");
				}
			}
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public float Queue_maxback_mean {
			get {
				return this.Entity.Queue_maxback_mean;
			}
			set {
				if ((this.Entity.Queue_maxback_mean != value)) {
					this.SendPropertyChanging();
					this.Entity.Queue_maxback_mean = value;
					this.SendPropertyChanged("Queue_maxback_mean");
				}
			}
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public float Queue_maxback_percentile {
			get {
				return this.Entity.Queue_maxback_percentile;
			}
			set {
				if ((this.Entity.Queue_maxback_percentile != value)) {
					this.SendPropertyChanging();
					this.Entity.Queue_maxback_percentile = value;
					this.SendPropertyChanged("Queue_maxback_percentile");
				}
			}
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public float Queue_dist_cycav_mean {
			get {
				return this.Entity.Queue_dist_cycav_mean;
			}
			set {
				if ((this.Entity.Queue_dist_cycav_mean != value)) {
					this.SendPropertyChanging();
					this.Entity.Queue_dist_cycav_mean = value;
					this.SendPropertyChanged("Queue_dist_cycav_mean");
				}
			}
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public float Queue_dist_cycav_percentile {
			get {
				return this.Entity.Queue_dist_cycav_percentile;
			}
			set {
				if ((this.Entity.Queue_dist_cycav_percentile != value)) {
					this.SendPropertyChanging();
					this.Entity.Queue_dist_cycav_percentile = value;
					this.SendPropertyChanged("Queue_dist_cycav_percentile");
				}
			}
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public float Queue_dist_greenstart_mean {
			get {
				return this.Entity.Queue_dist_greenstart_mean;
			}
			set {
				if ((this.Entity.Queue_dist_greenstart_mean != value)) {
					this.SendPropertyChanging();
					this.Entity.Queue_dist_greenstart_mean = value;
					this.SendPropertyChanged("Queue_dist_greenstart_mean");
				}
			}
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public float Queue_dist_greenstart_percentile {
			get {
				return this.Entity.Queue_dist_greenstart_percentile;
			}
			set {
				if ((this.Entity.Queue_dist_greenstart_percentile != value)) {
					this.SendPropertyChanging();
					this.Entity.Queue_dist_greenstart_percentile = value;
					this.SendPropertyChanged("Queue_dist_greenstart_percentile");
				}
			}
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public float Queue_dist_maxback_mean {
			get {
				return this.Entity.Queue_dist_maxback_mean;
			}
			set {
				if ((this.Entity.Queue_dist_maxback_mean != value)) {
					this.SendPropertyChanging();
					this.Entity.Queue_dist_maxback_mean = value;
					this.SendPropertyChanged("Queue_dist_maxback_mean");
				}
			}
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public float Queue_dist_maxback_percentile {
			get {
				return this.Entity.Queue_dist_maxback_percentile;
			}
			set {
				if ((this.Entity.Queue_dist_maxback_percentile != value)) {
					this.SendPropertyChanging();
					this.Entity.Queue_dist_maxback_percentile = value;
					this.SendPropertyChanged("Queue_dist_maxback_percentile");
				}
			}
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public float Queue_storage_ratio_avg {
			get {
				return this.Entity.Queue_storage_ratio_avg;
			}
			set {
				if ((this.Entity.Queue_storage_ratio_avg != value)) {
					this.SendPropertyChanging();
					this.Entity.Queue_storage_ratio_avg = value;
					this.SendPropertyChanged("Queue_storage_ratio_avg");
				}
			}
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public float Queue_storage_ratio_percentile {
			get {
				return this.Entity.Queue_storage_ratio_percentile;
			}
			set {
				if ((this.Entity.Queue_storage_ratio_percentile != value)) {
					this.SendPropertyChanging();
					this.Entity.Queue_storage_ratio_percentile = value;
					this.SendPropertyChanged("Queue_storage_ratio_percentile");
				}
			}
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public float Stop_rate {
			get {
				return this.Entity.Stop_rate;
			}
			set {
				if ((this.Entity.Stop_rate != value)) {
					this.SendPropertyChanging();
					this.Entity.Stop_rate = value;
					this.SendPropertyChanged("Stop_rate");
				}
			}
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public float Stops_total {
			get {
				return this.Entity.Stops_total;
			}
			set {
				// As a float, whole numbers are exact only up to 16,777,216. Assigning 16777217f
				// rounds to 16777216f, so if that is already stored the comparison finds them
				// equal and nothing is written or raised.
				if ((this.Entity.Stops_total != value)) {
					this.SendPropertyChanging();
					this.Entity.Stops_total = value;
					this.SendPropertyChanged("Stops_total");
				}
			}
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public float Proportion_queued {
			get {
				return this.Entity.Proportion_queued;
			}
			set {
				// No setter here checks ranges, so any float, including negatives or values above
				// 1, is written through as given.
				if ((this.Entity.Proportion_queued != value)) {
					this.SendPropertyChanging();
					this.Entity.Proportion_queued = value;
					this.SendPropertyChanged("Proportion_queued");
				}
			}
		}
	}
}
#pragma warning restore 1591
