/*
 * Copies settings from a version-9 site into a new site in three areas: gap-acceptance values,
 * two-way sign-control gap and headway adjustments, and late-start and early-cutoff timing on
 * phase movements. Each method reads the old site and writes only into rows the new site already
 * holds, matching rows by key fields.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using System;
using System.Linq;
using SIP9 = AlroVex.SI.Convert.SIP.DataV9;

namespace AlroVex.SI.Convert.SIP
{
	internal partial class SIP9Importer
	{
		#region gap acceptance specific apps

		private void ConvertGapAcceptSpecificAppData(SIP9.Site oldSite, Site newSite)
		{
			// First throws if the old site has no Type 1 row, and Single throws unless the new
			// site has exactly one.
			var oldData = oldSite.Gapacceptance_specific_apps.First(o => o.Type == 1);
			var newData = newSite.Gapacceptance_specific_apps.Single(o => o.Type == 1);

			ObjectReflector.CopySIDataClassToClass(oldData, newData, false,
			[
				"Gapacceptance_specific_app_id",
				"Site_id",
				"Type"
			]);
		}

		#endregion

		#region SIGNCONTROLQ

		private void ConvertTWSCAdjData(SIP9.Site oldSite, Site newSite)
		{
			// For sites that are not sign-controlled, the new adjustment rows keep their current
			// values.
			if (newSite.IsSignControlled)
			{
				foreach (var newData in newSite.Twoway_signcontrol_adj_major_num_lanes)
				{
					// The first old row with the same lane count wins; with no match, the new row
					// keeps its existing adjustments.
					var oldData = oldSite.Twoway_signcontrol_adj_major_num_lanes.FirstOrDefault(e => e.Major_num_lane == newData.Major_num_lane);
					if (oldData != null)
					{
						newData.Critical_gap_adj = oldData.Critical_gap_adj;
						newData.Followup_headway_adj = oldData.Followup_headway_adj;
					}
				}

				foreach (var newData in newSite.Twoway_signcontrol_adj_geometry_controls)
				{
					// Rows are matched on Type, with the same fallback as above.
					var oldData = oldSite.Twoway_signcontrol_adj_geometry_controls.FirstOrDefault(e => e.Type == newData.Type);
					if (oldData != null)
					{
						newData.Critical_gap_adj = oldData.Critical_gap_adj;
						newData.Followup_headway_adj = oldData.Followup_headway_adj;
					}
				}
			}
		}

		#endregion

		#region SIGNALS

		private void CopyLateStartEarlyCutOffDataToPhaseMov(SIP9.Site oldSite, Site newSite)
		{
			foreach (var oldMovODMC in oldSite.Movement_vehicle_ods.Where(m => m.IsPossibleAndExisting).SelectMany(o => o.Movement_vehicle_od_mcs.Where(m => ((m.Exists && m.Movement_class.Is_included)
																			&& (m.Is_late_release == true || m.Is_early_cutoff == true)))))
			{
				// Every phase in every sequence with the same origin, destination and class is
				// updated, so one old movement can set several phase movements.
				foreach (var pMov in newSite.Sequences.SelectMany(s => s.Phases).SelectMany(p => p.Phasemovement_vehicles).Where(p => (int)p.Movement_vehicle_origin == oldMovODMC.Movement_vehicle_od.Origin
																			&& (int)p.Movement_vehicle_destination == oldMovODMC.Movement_vehicle_od.Destination && p.MC_class == oldMovODMC.Movement_class.MC_class))
				{
					// Each flag is handled on its own; a false flag leaves the target's existing
					// values as they were.
					if (oldMovODMC.Is_late_release)
					{
						pMov.Is_late_start = true;
						pMov.Late_start = oldMovODMC.Late_release;
					}

					if (oldMovODMC.Is_early_cutoff)
					{
						pMov.Is_early_cutoff = true;
						pMov.Early_cutoff = oldMovODMC.Early_cutoff;
					}
				}
			}
		}

		#endregion
	}
}
