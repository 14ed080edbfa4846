/*
 * Exposes four child lists of an output lane as serializable observable collections. The first
 * assignment to each property adopts the given collection. Each later assignment becomes a diff of
 * additions and removals applied to the matching collection on Inlane, and the local field is not
 * reassigned. Reads go through DatasetHelpers.Getter with the backing field passed by reference.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Runtime.Serialization;

using AlroVex.SI.Entities.ProjectDB;
using AlroVex.SI.Utilities;

namespace AlroVex.SI.Convert.SIP.DataV9
{
	public partial class Output_lane : INotifyPropertyChanging, INotifyPropertyChanged
	{
		#region Backing
		/// <summary>
		/// All four fields start null, which is how each setter tells its first assignment apart
		/// from later ones.
		/// </summary>
		private ObservableCollection<Output_lane_greenperiod> _output_lane_greenperiods = null;
		private ObservableCollection<Output_lane_mc> _output_lane_mcs = null;
		private ObservableCollection<Output_lane_od> _output_lane_ods = null;
		private ObservableCollection<Output_lane_platoon> _output_lane_platoons = null;
		#endregion

		#region Children
		/// <summary>
		/// Marked for data contract serialization, so a deserializer can fill it through the
		/// setter.
		/// </summary>
		[DataMember]
		public ObservableCollection<Output_lane_greenperiod> _Children_Output_lane_greenperiods
		{
			get => DatasetHelpers.Getter(ref _output_lane_greenperiods);
			set
			{
				// While the field is still null, the incoming collection is stored as is, with no
				// diff and no change to Inlane.
				if (_output_lane_greenperiods is null)
				{
					_output_lane_greenperiods = value;
					return;
				}

				// The snapshot keeps the comparison fixed even if the Inlane edits change this
				// collection during the loops.
				List<Output_lane_greenperiod> currentEntities = [.. _output_lane_greenperiods];
				// Membership uses default equality. With current {A, B} and value {B, C}, C is
				// added here, A is removed below, and B is left alone.
				foreach (Output_lane_greenperiod addedChild in value.Where(e => !currentEntities.Contains(e)))
				{
					Inlane.Output_lane_greenperiods.Add(addedChild);
				}

				// Removals are computed against the snapshot, not the live collection.
				foreach (Output_lane_greenperiod removedChild in currentEntities.Where(e => !value.Contains(e)))
				{
					Inlane.Output_lane_greenperiods.Remove(removedChild);
				}
			}
		}

		/// <summary>
		/// Same first-assign-then-diff rule, applied to Inlane.Output_lane_mcs.
		/// </summary>
		[DataMember]
		public ObservableCollection<Output_lane_mc> _Children_Output_lane_mcs
		{
			get => DatasetHelpers.Getter(ref _output_lane_mcs);
			set
			{
				if (_output_lane_mcs is null)
				{
					_output_lane_mcs = value;
					return;
				}

				List<Output_lane_mc> currentEntities = [.. _output_lane_mcs];
				foreach (Output_lane_mc addedChild in value.Where(e => !currentEntities.Contains(e)))
				{
					Inlane.Output_lane_mcs.Add(addedChild);
				}

				foreach (Output_lane_mc removedChild in currentEntities.Where(e => !value.Contains(e)))
				{
					Inlane.Output_lane_mcs.Remove(removedChild);
				}
			}
		}

		/// <summary>
		/// Same rule, applied to Inlane.Output_lane_ods.
		/// </summary>
		[DataMember]
		public ObservableCollection<Output_lane_od> _Children_Output_lane_ods
		{
			get => DatasetHelpers.Getter(ref _output_lane_ods);
			set
			{
				if (_output_lane_ods is null)
				{
					_output_lane_ods = value;
					return;
				}

				List<Output_lane_od> currentEntities = [.. _output_lane_ods];
				foreach (Output_lane_od addedChild in value.Where(e => !currentEntities.Contains(e)))
				{
					Inlane.Output_lane_ods.Add(addedChild);
				}

				foreach (Output_lane_od removedChild in currentEntities.Where(e => !value.Contains(e)))
				{
					Inlane.Output_lane_ods.Remove(removedChild);
				}
			}
		}

		/// <summary>
		/// Same rule, applied to Inlane.Output_lane_platoons.
		/// </summary>
		[DataMember]
		public ObservableCollection<Output_lane_platoon> _Children_Output_lane_platoons
		{
			get => DatasetHelpers.Getter(ref _output_lane_platoons);
			set
			{
				if (_output_lane_platoons is null)
				{
					_output_lane_platoons = value;
					return;
				}

				List<Output_lane_platoon> currentEntities = [.. _output_lane_platoons];
				foreach (Output_lane_platoon addedChild in value.Where(e => !currentEntities.Contains(e)))
				{
					Inlane.Output_lane_platoons.Add(addedChild);
				}

				foreach (Output_lane_platoon removedChild in currentEntities.Where(e => !value.Contains(e)))
				{
					Inlane.Output_lane_platoons.Remove(removedChild);
				}
			}
		}
		#endregion
	}
}
