/*
 * Builds the cells of a two-site comparison table for a list of named properties, adding one cell
 * per name to each row. For each name the method reads a value from each object by reflection and
 * rewrites a few coded values into display forms. When _compareUnderlyingModel is set, it then
 * replaces the second value with one taken from _site2.Model, and membership of NAList or
 * IgnoredList decides how. Each pair is wrapped in a ValueComparer and turned into text through
 * TryGetResource. Equal pairs become plain cells, and differing pairs become red and blue
 * highlighted cells. The return value tells the caller whether any pair in the list differed.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

using static AlroVex.SI.UI.Controls.BaseSite2FlowDocument;

namespace AlroVex.SI.UI.Reports
{
	/// <summary>
	/// Produce the flow documents for side-by-side comparison of inputs to two sites
	/// </summary>
	public partial class InputComparison : BaseSite2FlowDocument
	{
		/// <summary>
		/// Add the comparison cells for the listed properties to the table rows
		/// </summary>
		/// <param name="firstObject">the objects to be used to get the first set of input data</param>
		/// <param name="secondObject">the objects to be used to get the second set of input data</param>
		/// <param name="tablerow1">the table row to receive the first input</param>
		/// <param name="tablerow2">the table row to receive the second input</param>
		/// <param name="propertyNameList">list of properties to be compared</param>
		/// <returns>a boolean indicating whether the view has differences</returns>
		private bool CreateRowWithProperties(
			object firstObject,
			object secondObject,
			TableRow tablerow1,
			TableRow tablerow2,
			params string[] propertyNameList)
		{
			// This flag is set to true by any differing property and is never reset, so one
			// difference anywhere in the list makes the whole call return true.
			var isDifferent = false;
			// Declared outside the loop, so a speed found for one entry stays available to later
			// entries; it holds 0 until an Approach_speed lookup runs.
			float tempApproachSpeed = 0f;
			// Plays the same role as tempApproachSpeed: it is filled by the Exit_speed lookup and
			// reused when the second object is missing.
			float tempExitSpeed = 0f;

			// Each entry yields exactly one cell in each row, so cell order follows the order of
			// the names passed in.
			foreach (string propertyNameFull in propertyNameList)
			{
				// An entry may carry a format after a pipe, so "Length|{0:F1}" splits into the
				// name "Length" and the format "{0:F1}".
				string[] propertyNameSplit = propertyNameFull.Split('|');
				var propertyName = propertyNameSplit[0];
				// Without a pipe the format defaults to "{0}"; only the first part after a pipe is
				// used, so any text after a second pipe is ignored.
				string propertyFormat = propertyNameSplit.Count() > 1 ? propertyNameSplit[1] : "{0}";

				// Both values stay null when their object is null, and they are then handed to the
				// comparer as null.
				object firstValue = null, secondValue = null;

				// Insert custom logic to deal with speed differences between freeway and ramps

				if (firstObject != null)
				{
					// For SiteVolumeMovVehODMC the three snake_case names are mapped to that
					// type's own property names before the reflection lookup.
					if ((propertyName == "Peak_flow_factor" || propertyName == "Flow_scale" || propertyName == "Growth_rate") &&
					    firstObject is SiteVolumeMovVehODMC)
					{
						// Special cases

						if (propertyName == "Peak_flow_factor")
						{
							// The rewritten name stays in propertyName for the rest of this
							// iteration, so the second object's lookup, the list checks and the
							// resource lookup all see the new name.
							propertyName = $"{nameof(SiteVolumeMovVehODMC.PeakFlowFactor)}";
						}
						else if (propertyName == "Flow_scale")
						{
							propertyName = $"{nameof(SiteVolumeMovVehODMC.FlowScale)}";
						}
						else if (propertyName == "Growth_rate")
						{
							propertyName = $"{nameof(SiteVolumeMovVehODMC.GrowthRate)}";
						}

						// This branch does not apply any of the special-case rewrites that follow
						// in the else branch.
						firstValue = firstObject.GetType().GetProperty(propertyName).GetValue(firstObject, null);
					}
					else if (firstObject.GetType().GetProperty(propertyName) == null)
					{
						// "EmptyValue" marks a property that this object's type does not have; the
						// rendering steps at the end turn it into "-".
						firstValue = "EmptyValue";
					}
					else
					{
						// The value comes back boxed as object, so the checks below compare it
						// through Convert.ToInt32 or ToString whatever its numeric type.
						firstValue = firstObject.GetType().GetProperty(propertyName).GetValue(firstObject, null);

						// Special cases

						if (propertyName == "Island_no")
						{
							// The displayed number is the stored one plus one, so a stored 0
							// appears as 1.
							firstValue = System.Convert.ToInt32(firstValue) + 1;
						}

						// A value of 2 on a site flagged Hcm is replaced by the distinct key
						// "2_HCM", so it no longer equals a plain 2 from a site without the flag.
						if (propertyName == "Sitetype" && System.Convert.ToInt32(firstValue) == 2 &&
						    firstObject is Site && ((Site)firstObject).Hcm)
						{
							firstValue = "2_HCM";
						}

						// Same substitution as for Sitetype, but here the Hcm flag is read through
						// the leg's site.
						if (propertyName == "Approach_control" && firstValue.ToString() == "2" &&
						    firstObject is Leg && ((Leg)firstObject).Site.Hcm)
						{
							firstValue = "2_HCM";
						}

						// Here the Hcm flag is reached from the lane through its leg to the site.
						if (propertyName == "Control_type" && firstValue.ToString() == "2" &&
						    firstObject is Lane && ((Lane)firstObject).Leg.Site.Hcm)
						{
							firstValue = "2_HCM";
						}

						// Option 1 is shown as the "do not apply" resource text; TryFindResource
						// gives null when the key is not found.
						if (propertyName == "Shortlane_capacity_option" && firstValue.ToString() == "1")
						{
							firstValue = TryFindResource("stringComboBoxItemDoNotApply") as string;
						}
						else if (propertyName == "Shortlane_capacity_option" && firstValue.ToString() == "2")
						{
							// For option 2 the cell shows the factor value itself in place of the
							// option code, so the comparison is made on the factors.
							firstValue = firstObject.GetType().GetProperty("Shortlane_capacity_factor").GetValue(firstObject, null);
						}

						// Only the value 50 gets this label; other percentiles are shown as
						// stored.
						if (propertyName == "Percentile_queue" && firstValue.ToString() == "50")
						{
							firstValue = "50 (Average)";
						}
					}
				}

				if (secondObject != null)
				{
					// The second object goes through the same mapping, except when the first
					// object has already renamed propertyName; the new name then no longer matches
					// these checks, and the plain lookup below handles it.
					if ((propertyName == "Peak_flow_factor" || propertyName == "Flow_scale" || propertyName == "Growth_rate") &&
					    secondObject is SiteVolumeMovVehODMC)
					{
						// Special cases

						if (propertyName == "Peak_flow_factor")
						{
							propertyName = $"{nameof(SiteVolumeMovVehODMC.PeakFlowFactor)}";
						}
						else if (propertyName == "Flow_scale")
						{
							propertyName = $"{nameof(SiteVolumeMovVehODMC.FlowScale)}";
						}
						else if (propertyName == "Growth_rate")
						{
							propertyName = $"{nameof(SiteVolumeMovVehODMC.GrowthRate)}";
						}

						secondValue = secondObject.GetType().GetProperty(propertyName).GetValue(secondObject, null);
					}
					else if (secondObject.GetType().GetProperty(propertyName) == null)
					{
						// Same marker as on the first side; both sides can carry it when neither
						// type has the property.
						secondValue = "EmptyValue";
					}
					else
					{
						secondValue = secondObject.GetType().GetProperty(propertyName).GetValue(secondObject, null);

						// Special cases

						if (propertyName == "Island_no")
						{
							secondValue = System.Convert.ToInt32(secondValue) + 1;
						}

						if (propertyName == "Sitetype" && System.Convert.ToInt32(secondValue) == 2 &&
						    firstObject is Site && ((Site)firstObject).Hcm)
						{
							secondValue = "2_HCM";
						}

						if (propertyName == "Approach_control" && secondValue.ToString() == "2" &&
						    firstObject is Leg && ((Leg)firstObject).Site.Hcm)
						{
							secondValue = "2_HCM";
						}

						if (propertyName == "Control_type" && secondValue.ToString() == "2" &&
						    firstObject is Lane && ((Lane)firstObject).Leg.Site.Hcm)
						{
							secondValue = "2_HCM";
						}

						if (propertyName == "Shortlane_capacity_option" && secondValue.ToString() == "1")
						{
							secondValue = TryFindResource("stringComboBoxItemDoNotApply") as string;
						}
						else if (propertyName == "Shortlane_capacity_option" && secondValue.ToString() == "2")
						{
							// Reads the factor from the second object, following the same rule as
							// the first side.
							secondValue = secondObject.GetType().GetProperty("Shortlane_capacity_factor").GetValue(secondObject, null);
						}

						if (propertyName == "Percentile_queue" && secondValue.ToString() == "50")
						{
							secondValue = "50 (Average)";
						}
					}
				}

				// Apply input preferences to underlying model, used for audit features

				if (_compareUnderlyingModel)
				{
					// Under model comparison the two numbering fields are copied across, so the
					// second side always matches the first.
					if (propertyName == "Laneno_ForDisplay" || propertyName == "Island_no")
					{
						// Already handled above

						secondValue = firstValue;
					}
					else if (propertyName == "Approach_speed" && firstObject is Movement_vehicle_od_mc)
					{
						// The second site's speed comes from the model movement class whose
						// MC_class matches this movement's.
						var tempMvd = firstObject as Movement_vehicle_od_mc;

						// On a freeway site, a freeway-aligned origin leg uses the freeway speed
						// and any other leg uses the ramp speed; on an SPUI site, the aligned leg
						// uses the ramp speed and any other leg uses the plain speed.
						if (_site2.IsFreeway)
						{
							if (tempMvd.MovVehOD.OriginLeg.IsFreewayAlignedLeg)
							{
								// The chained assignment keeps the value in tempApproachSpeed for
								// the missing-object case further down.
								secondValue = tempApproachSpeed = _site2.Model.Model_movement_classes.FirstOrDefault
									(o => o.MC_class == tempMvd.MC_class).Approach_speed_freeway;
							}
							else
							{
								secondValue = tempApproachSpeed = _site2.Model.Model_movement_classes.FirstOrDefault
									(o => o.MC_class == tempMvd.MC_class).Approach_speed_ramp;
							}
						}
						else if (_site2.IsSPUI)
						{
							if (tempMvd.MovVehOD.OriginLeg.IsFreewayAlignedLeg)
							{
								secondValue = tempApproachSpeed = _site2.Model.Model_movement_classes.FirstOrDefault
									(o => o.MC_class == tempMvd.MC_class).Approach_speed_ramp;
							}
							else
							{
								secondValue = tempApproachSpeed = _site2.Model.Model_movement_classes.FirstOrDefault
									(o => o.MC_class == tempMvd.MC_class).Approach_speed;
							}
						}
						else
						{
							// Sites that are neither freeway nor SPUI use the plain Approach_speed
							// for every leg.
							secondValue = tempApproachSpeed = _site2.Model.Model_movement_classes.FirstOrDefault
								(o => o.MC_class == tempMvd.MC_class).Approach_speed;
						}
					}
					else if (propertyName == "Exit_speed" && firstObject is Movement_vehicle_od_mc)
					{
						// Same choice as for Approach_speed, but keyed on the destination leg and
						// using the exit speed fields.
						var tempMvd = firstObject as Movement_vehicle_od_mc;

						if (_site2.IsFreeway)
						{
							if (tempMvd.MovVehOD.DestinationLeg.IsFreewayAlignedLeg)
							{
								secondValue = tempExitSpeed = _site2.Model.Model_movement_classes.FirstOrDefault
									(o => o.MC_class == tempMvd.MC_class).Exit_speed_freeway;
							}
							else
							{
								secondValue = tempExitSpeed = _site2.Model.Model_movement_classes.FirstOrDefault
									(o => o.MC_class == tempMvd.MC_class).Exit_speed_ramp;
							}
						}
						else if (_site2.IsSPUI)
						{
							if (tempMvd.MovVehOD.DestinationLeg.IsFreewayAlignedLeg)
							{
								secondValue = tempExitSpeed = _site2.Model.Model_movement_classes.FirstOrDefault
									(o => o.MC_class == tempMvd.MC_class).Exit_speed_ramp;
							}
							else
							{
								secondValue = tempExitSpeed = _site2.Model.Model_movement_classes.FirstOrDefault
									(o => o.MC_class == tempMvd.MC_class).Exit_speed;
							}
						}
						else
						{
							secondValue = tempExitSpeed = _site2.Model.Model_movement_classes.FirstOrDefault
								(o => o.MC_class == tempMvd.MC_class).Exit_speed;
						}
					}

					// Insert custom logic to deal with n/a

					if (NAList.Contains(propertyName))
					{
						// NAList names are inputs that may not apply to one site. With no first
						// object, both sides become "EmptyValue", and each side then renders as
						// "-" whichever branch draws the cells.
						if (firstObject == null)
						{
							firstValue = "EmptyValue";
							secondValue = firstValue;

							if (propertyName == "Merge_type")
							{
								// Resetting to the plain format passes the "EmptyValue" marker
								// through without any format the entry carried.
								propertyFormat = "{0}";
							}
						}
						else if (firstValue != null && firstValue.ToString() != "EmptyValue" && secondObject == null)
						{
							// Move object being displayed in the left-hand panel (firstObject)
							// to the right-hand panel (secondObject), i.e. secondValue, and continue

							if (propertyName == "Length")
							{
								// Reached only when the first side has a real value and the second
								// object is missing. The second value then comes from
								// _site2.Model, so the input is compared with the model's value
								// rather than with a blank. For Length, the model's approach lane
								// segment numbered 0 supplies it.
								secondValue = _site2.Model.Model_lane_segments
									.FirstOrDefault(o => o.Is_approach_lane && o.Segment_no == 0).Length;
							}
							else if (propertyName == "Free_queue")
							{
								// Free_queue is compared against 0 here.
								secondValue = 0f;
							}
							else if (propertyName == "Is_uturn_before_intersection")
							{
								// The U-turn, HCM, FHWA, saturation flow and slip lane flags below
								// each come from a single model record, not from one matched to
								// the first object.
								secondValue = _site2.Model.ModelLeg.Is_uturn_before_intersection;
							}
							else if (propertyName == "Is_uturn_before_intersection_excluded_from_signal_analysis")
							{
								secondValue = _site2.Model.ModelLeg.Is_uturn_before_intersection_excluded_from_signal_analysis;
							}
							else if (propertyName == "Is_hcm6_extended_applied")
							{
								secondValue = _site2.Model.ModelSiteModelSetting.Is_hcm6_extended_applied;
							}
							else if (propertyName == "Rou_fhwa_2000_urban_compact_applied")
							{
								secondValue = _site2.Model.ModelSiteModelSetting.Rou_fhwa_2000_urban_compact_applied;
							}
							else if (propertyName == "Is_satn_flow_estimation_applied")
							{
								secondValue = _site2.Model.ModelLaneApproach.Is_satn_flow_estimation_applied;
							}
							else if (propertyName == "Is_sliplane_excluded_from_signal_analysis")
							{
								secondValue = _site2.Model.ModelLaneApproach.Is_sliplane_excluded_from_signal_analysis;
							}
							else if (propertyName == "Is_sliplane_included_in_entry_lane_count")
							{
								secondValue = _site2.Model.ModelLaneApproach.Is_sliplane_included_in_entry_lane_count;
							}
							else if (propertyName == "Approach_speed")
							{
								// Reuses the speed stored earlier; if no Approach_speed lookup has
								// run in this or an earlier iteration, the value is 0.
								secondValue = tempApproachSpeed;
							}
							else if (propertyName == "Exit_speed")
							{
								secondValue = tempExitSpeed;
							}
							else if (propertyName == "End_departures")
							{
								// End_departures only gets a model value on signalised sites;
								// other site types leave secondValue null, so that side has
								// nothing to show.
								if (_site2.IsSignals)
								{
									// The model row is matched on Local_dest equal to the first
									// movement's LocalDestination.
									secondValue = _site2.Model.Model_movement_vehicle_od_signaliseds.FirstOrDefault
									(o => o.Local_dest == (firstObject as Movement_vehicle_od)?.LocalDestination).End_departures;
								}
							}
							else if (propertyName == "Exit_flow_effect")
							{
								// Exit_flow_effect is read from the signalised, sign-controlled or
								// roundabout table, whichever matches the second site's control
								// type.
								if (_site2.IsSignals)
								{
									secondValue = _site2.Model.Model_movement_vehicle_od_signaliseds.FirstOrDefault
									(o => o.Local_dest == (firstObject as Movement_vehicle_od)?.LocalDestination).Exit_flow_effect;
								}
								else if (_site2.IsSignControlled)
								{
									secondValue = _site2.Model.Model_movement_vehicle_od_signcontrolleds.FirstOrDefault
									(o => o.Local_dest == (firstObject as Movement_vehicle_od)?.LocalDestination).Exit_flow_effect;
								}
								else if (_site2.IsRoundabout)
								{
									secondValue = _site2.Model.Model_movement_vehicle_od_roundabouts.FirstOrDefault
									(o => o.Local_dest == (firstObject as Movement_vehicle_od)?.LocalDestination).Exit_flow_effect;
								}
							}
							else if (propertyName == "Minimum_departures")
							{
								// Minimum_departures has no source for signalised sites, so their
								// second value stays null.
								if (_site2.IsSignControlled)
								{
									secondValue = _site2.Model.Model_movement_vehicle_od_signcontrolleds.FirstOrDefault
									(o => o.Local_dest == (firstObject as Movement_vehicle_od)?.LocalDestination).Minimum_departures;
								}
								else if (_site2.IsRoundabout)
								{
									secondValue = _site2.Model.Model_movement_vehicle_od_roundabouts.FirstOrDefault
									(o => o.Local_dest == (firstObject as Movement_vehicle_od)?.LocalDestination).Minimum_departures;
								}
							}
							else if (propertyName == "Percent_opposed_by_nearest")
							{
								if (_site2.IsSignals)
								{
									secondValue = _site2.Model.Model_movement_vehicle_od_signaliseds.FirstOrDefault
									(o => o.Local_dest == (firstObject as Movement_vehicle_od)?.LocalDestination).Percent_opposed_by_nearest;
								}
								else if (_site2.IsSignControlled)
								{
									secondValue = _site2.Model.Model_movement_vehicle_od_signcontrolleds.FirstOrDefault
									(o => o.Local_dest == (firstObject as Movement_vehicle_od)?.LocalDestination).Percent_opposed_by_nearest;
								}
								else if (_site2.IsRoundabout)
								{
									secondValue = _site2.Model.Model_movement_vehicle_od_roundabouts.FirstOrDefault
									(o => o.Local_dest == (firstObject as Movement_vehicle_od)?.LocalDestination).Percent_opposed_by_nearest;
								}
							}
							else if (propertyName == "Opposing_ped_effect_option_signals")
							{
								if (_site2.IsSignals)
								{
									// Only signalised sites supply
									// Opposing_ped_effect_option_signals; the start loss and
									// option entries below are read whatever the control type.
									secondValue = _site2.Model.ModelMovementVehicleOD.Opposing_ped_effect_option_signals;
								}
							}
							else if (propertyName == "Opposing_ped_effect_start_loss")
							{
								secondValue = _site2.Model.ModelMovementVehicleOD.Opposing_ped_effect_start_loss;
							}
							else if (propertyName == "Opposing_ped_effect_option")
							{
								secondValue = _site2.Model.ModelMovementVehicleOD.Opposing_ped_effect_option;
							}
							else if (propertyName == "Merge_type")
							{
								// A Merge_type of 1 selects the priority merge parameters, and any
								// other value selects the zipper parameters; the next two names
								// follow the same rule.
								secondValue = _site2.Model.ModelLaneExit.Merge_type == 1
									? _site2.Model.ModelLaneExitMergeParamPriority.Merge_type
									: _site2.Model.ModelLaneExitMergeParamZipper.Merge_type;
							}
							else if (propertyName == "Percent_opposing_shortlane")
							{
								secondValue = _site2.Model.ModelLaneExit.Merge_type == 1
									? _site2.Model.ModelLaneExitMergeParamPriority.Percent_opposing_shortlane
									: _site2.Model.ModelLaneExitMergeParamZipper.Percent_opposing_shortlane;
							}
							else if (propertyName == "Percent_opposing_mergelane")
							{
								secondValue = _site2.Model.ModelLaneExit.Merge_type == 1
									? _site2.Model.ModelLaneExitMergeParamPriority.Percent_opposing_mergelane
									: _site2.Model.ModelLaneExitMergeParamZipper.Percent_opposing_mergelane;
							}
							else if (propertyName == "Zebra_ped_minimum_departures")
							{
								secondValue = _site2.Model.ModelMovementVehicleOD.Zebra_ped_minimum_departures;
							}

							else if (propertyName == "Critical_gap" || propertyName == "Followup_headway")
							{
								// For movement objects, the gap and headway come from the
								// control-type table matched on destination; for a Lane_exit they
								// always come from the priority merge parameters, whatever the
								// merge type.
								if (firstObject is Movement_vehicle_od)
								{
									if (propertyName == "Critical_gap")
									{
										if (_site2.IsSignals)
										{
											secondValue = _site2.Model.Model_movement_vehicle_od_signaliseds.FirstOrDefault
												(o => o.Local_dest == (firstObject as Movement_vehicle_od)?.LocalDestination).Critical_gap;
										}
										else if (_site2.IsSignControlled)
										{
											secondValue = _site2.Model.Model_movement_vehicle_od_signcontrolleds.FirstOrDefault
												(o => o.Local_dest == (firstObject as Movement_vehicle_od)?.LocalDestination).Critical_gap;
										}
										else if (_site2.IsRoundabout)
										{
											secondValue = _site2.Model.Model_movement_vehicle_od_roundabouts.FirstOrDefault
												(o => o.Local_dest == (firstObject as Movement_vehicle_od)?.LocalDestination).Critical_gap;
										}
									}
									else if (propertyName == "Followup_headway")
									{
										if (_site2.IsSignals)
										{
											secondValue = _site2.Model.Model_movement_vehicle_od_signaliseds.FirstOrDefault
												(o => o.Local_dest == (firstObject as Movement_vehicle_od)?.LocalDestination).Followup_headway;
										}
										else if (_site2.IsSignControlled)
										{
											secondValue = _site2.Model.Model_movement_vehicle_od_signcontrolleds.FirstOrDefault
												(o => o.Local_dest == (firstObject as Movement_vehicle_od)?.LocalDestination).Followup_headway;
										}
										else if (_site2.IsRoundabout)
										{
											secondValue = _site2.Model.Model_movement_vehicle_od_roundabouts.FirstOrDefault
												(o => o.Local_dest == (firstObject as Movement_vehicle_od)?.LocalDestination).Followup_headway;
										}
									}
								}
								else if (firstObject is Lane_exit)
								{
									// Critical_gap or Followup_headway

									if (propertyName == "Critical_gap")
									{
										secondValue = _site2.Model.ModelLaneExitMergeParamPriority.Critical_gap;
									}
									else if (propertyName == "Followup_headway")
									{
										secondValue = _site2.Model.ModelLaneExitMergeParamPriority.Followup_headway;
									}
								}
							}

							else if (propertyName == "Queue_space" ||
							         propertyName == "Vehicle_length" ||
							         propertyName == "Is_walk_time_extended" ||
							         propertyName == "Is_high_priority" ||
							         propertyName == "Minimum_walk_time" ||
							         propertyName == "Minimum_clearance_time" ||
							         propertyName == "Walking_speed" ||
							         propertyName == "Opposing_ped_factor" ||
							         propertyName == "Occupancy" ||
							         propertyName == "Crossing_speed" ||
							         propertyName == "Early_cutoff" ||
							         propertyName == "Late_release" ||

							         propertyName == "Start_loss" ||
							         propertyName == "End_gain" ||

							         propertyName == "Gap_acceptance_factor" ||
							         propertyName == "Opposing_veh_factor" ||

							         propertyName == "Approach_distance" ||
							         propertyName == "Exit_distance" ||
							         propertyName == "Saturation_flow_rate"

							        )
							{
								// Pedestrian movements read these inputs from the single
								// ModelMovementPed record, except Is_walk_time_extended, which
								// comes from the model site of Site2's type. Names in the list
								// with no branch here, such as Vehicle_length, leave secondValue
								// null.
								if (firstObject is Movement_ped)
								{
									if (propertyName == "Opposing_ped_factor")
									{
										secondValue = _site2.Model.ModelMovementPed.Opposing_ped_factor;
									}
									else if (propertyName == "Saturation_flow_rate")
									{
										secondValue = _site2.Model.ModelMovementPed.Saturation_flow_rate;
									}
									else if (propertyName == "Walking_speed")
									{
										secondValue = _site2.Model.ModelMovementPed.Walking_speed;
									}
									else if (propertyName == "Approach_distance")
									{
										secondValue = _site2.Model.ModelMovementPed.Approach_distance;
									}
									else if (propertyName == "Exit_distance")
									{
										secondValue = _site2.Model.ModelMovementPed.Exit_distance;
									}
									else if (propertyName == "Queue_space")
									{
										secondValue = _site2.Model.ModelMovementPed.Queue_space;
									}
									else if (propertyName == "Is_walk_time_extended")
									{
										secondValue = _site2.Model.GetModelSiteByType(Site2.Sitetype).Is_walk_time_extended;
									}
									else if (propertyName == "Is_high_priority")
									{
										secondValue = _site2.Model.ModelMovementPed.Is_high_priority;
									}
									else if (propertyName == "Crossing_speed")
									{
										secondValue = _site2.Model.ModelMovementPed.Crossing_speed;
									}
									else if (propertyName == "Minimum_walk_time")
									{
										secondValue = _site2.Model.ModelMovementPed.Minimum_walk_time;
									}
									else if (propertyName == "Minimum_clearance_time")
									{
										secondValue = _site2.Model.ModelMovementPed.Minimum_clearance_time;
									}
									else if (propertyName == "Start_loss")
									{
										secondValue = _site2.Model.ModelMovementPed.Start_loss;
									}
									else if (propertyName == "End_gain")
									{
										secondValue = _site2.Model.ModelMovementPed.End_gain;
									}
								}
								else if (firstObject is Movement_vehicle_od_mc)
								{
									// Vehicle class movements read per-class values from the model
									// movement class with the same MC_class. Early_cutoff,
									// Late_release and the pedestrian-only names have no branch
									// here.
									if (propertyName == "Start_loss")
									{
										secondValue = _site2.Model.Model_movement_classes.FirstOrDefault
											(o => o.MC_class == (firstObject as Movement_vehicle_od_mc)?.MC_class).Start_loss;
									}
									else if (propertyName == "End_gain")
									{
										secondValue = _site2.Model.Model_movement_classes.FirstOrDefault
											(o => o.MC_class == (firstObject as Movement_vehicle_od_mc)?.MC_class).End_gain;
									}
									else if (propertyName == "Is_high_priority")
									{
										secondValue = _site2.Model.Model_movement_classes.FirstOrDefault
										(o => o.MC_class == (firstObject as Movement_vehicle_od_mc)?.MC_class).Is_high_priority;
									}
									else if (propertyName == "Queue_space")
									{
										secondValue = _site2.Model.Model_movement_classes.FirstOrDefault
										(o => o.MC_class == (firstObject as Movement_vehicle_od_mc)?.MC_class).Queue_space;
									}
									else if (propertyName == "Vehicle_length")
									{
										secondValue = _site2.Model.Model_movement_classes.FirstOrDefault
										(o => o.MC_class == (firstObject as Movement_vehicle_od_mc)?.MC_class).Vehicle_length;
									}
									else if (propertyName == "Occupancy")
									{
										secondValue = _site2.Model.Model_movement_classes.FirstOrDefault
										(o => o.MC_class == (firstObject as Movement_vehicle_od_mc)?.MC_class).Occupancy;
									}
									else if (propertyName == "Gap_acceptance_factor")
									{
										// The three control types run the same query; a site of
										// any other control type keeps a null second value.
										if (_site2.IsSignals)
										{
											secondValue = _site2.Model.Model_movement_class_sitecontroltypes.FirstOrDefault
											(o => o.MC_class == (firstObject as Movement_vehicle_od_mc)?.MC_class).Gap_acceptance_factor;
										}
										else if (_site2.IsRoundabout)
										{
											secondValue = _site2.Model.Model_movement_class_sitecontroltypes.FirstOrDefault
											(o => o.MC_class == (firstObject as Movement_vehicle_od_mc)?.MC_class).Gap_acceptance_factor;
										}
										else if (_site2.isTwoWayStop)
										{
											secondValue = _site2.Model.Model_movement_class_sitecontroltypes.FirstOrDefault
											(o => o.MC_class == (firstObject as Movement_vehicle_od_mc)?.MC_class).Gap_acceptance_factor;
										}
									}
									else if (propertyName == "Opposing_veh_factor")
									{
										if (_site2.IsSignals)
										{
											secondValue = _site2.Model.Model_movement_class_sitecontroltypes.FirstOrDefault
											(o => o.MC_class == (firstObject as Movement_vehicle_od_mc)?.MC_class).Opposing_veh_factor;
										}
										else if (_site2.IsRoundabout)
										{
											secondValue = _site2.Model.Model_movement_class_sitecontroltypes.FirstOrDefault
											(o => o.MC_class == (firstObject as Movement_vehicle_od_mc)?.MC_class).Opposing_veh_factor;
										}
										else if (_site2.isTwoWayStop)
										{
											secondValue = _site2.Model.Model_movement_class_sitecontroltypes.FirstOrDefault
											(o => o.MC_class == (firstObject as Movement_vehicle_od_mc)?.MC_class).Opposing_veh_factor;
										}
									}
								}
							}
							else if (propertyName == "Volume" || propertyName == "Peak_flow_factor" || propertyName == "Flow_scale" || propertyName == "Growth_rate")
							{
								// Vehicle class movements take the three flow factors from
								// ModelMovementVehicleOD and have no Volume branch; pedestrian
								// movements take all four names from ModelMovementPed.
								if (firstObject is Movement_vehicle_od_mc)
								{
									if (propertyName == "Peak_flow_factor")
									{
										secondValue = _site2.Model.ModelMovementVehicleOD.Peak_flow_factor;
									}
									else if (propertyName == "Flow_scale")
									{
										secondValue = _site2.Model.ModelMovementVehicleOD.Flow_scale;
									}
									else if (propertyName == "Growth_rate")
									{
										secondValue = _site2.Model.ModelMovementVehicleOD.Growth_rate;
									}
								}
								else if (firstObject is Movement_ped)
								{
									if (propertyName == "Volume")
									{
										secondValue = _site2.Model.ModelMovementPed.Volume;
									}
									if (propertyName == "Peak_flow_factor")
									{
										secondValue = _site2.Model.ModelMovementPed.Peak_flow_factor;
									}
									else if (propertyName == "Flow_scale")
									{
										secondValue = _site2.Model.ModelMovementPed.Flow_scale;
									}
									else if (propertyName == "Growth_rate")
									{
										secondValue = _site2.Model.ModelMovementPed.Growth_rate;
									}
								}
							}
						}
					}

					// Insert custom logic for NA values that can't just ignore preferences, just pass values through

					if (IgnoredList.Contains(propertyName))
					{
						// This runs after the NAList step and overrides it: IgnoredList names
						// always carry the first value on both sides.
						secondValue = firstValue;

						if (firstObject == null && propertyName == "Slip_control_type")
						{
							propertyFormat = "{0}";
						}
					}
				}

				// The full entry, pipe and format included, goes to the comparer, whose Formatter
				// TryGetResource then uses for both sides.
				var cv = new ValueComparer(propertyNameFull, firstValue, secondValue, propertyFormat);

				string str1 = "-", str2 = "-";

				// A null value becomes "&nbsp;", and the checks below rely on that exact text.
				str1 = cv.FirstValue != null ? TryGetResource(propertyName, cv.FirstValue, cv.Formatter) : "&nbsp;";
				str2 = cv.SecondValue != null ? TryGetResource(propertyName, cv.SecondValue, cv.Formatter) : "&nbsp;";

				// A difference found by the comparer is recorded here; the text checks below can
				// add one the comparer did not report.
				if (!cv.IsEquals)
				{
					isDifferent = true;
				}

				// One side has a value while the other side has none

				if ((str1 == "&nbsp;" && str2 != "&nbsp;" && str2 != "EmptyValue") ||
				    (str1 != "&nbsp;" && str2 == "&nbsp;" && str1 != "EmptyValue"))
				{
					// For example, a missing first object with a second value of 3 gives str1
					// "&nbsp;" and str2 "3"; the pair is marked different and str1 becomes "-". An
					// "EmptyValue" on the other side does not trigger this.
					isDifferent = true;

					if (firstObject == null)
					{
						str1 = "-";
					}
					else if (secondObject == null)
					{
						str2 = "-";
					}
				}

				// The plain-cell branch needs both the comparer's equality and no side already set
				// to "-", so a pair changed at the step above is always highlighted.
				if (cv.IsEquals && str1 != "-" && str2 != "-")
				{
					// Two blanks or two markers are shown as a matching pair of dashes.
					if ((str1 == "EmptyValue" || str1 == "&nbsp;") && (str2 == "EmptyValue" || str2 == "&nbsp;"))
					{
						str1 = "-";
						str2 = "-";
					}

					// The same row passed twice puts both values side by side in one row, left
					// aligned; separate rows get centred cells.
					if (tablerow1 == tablerow2)
					{
						tablerow1.Cells.Add(createValueCell(str1, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
						tablerow2.Cells.Add(createValueCell(str2, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
					}
					else
					{
						tablerow1.Cells.Add(createValueCell(str1, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
						tablerow2.Cells.Add(createValueCell(str2, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
					}
				}
				else
				{
					// In the highlighted branch "EmptyValue" still becomes "-", but "&nbsp;" is
					// kept as it is.
					if (str1 == "EmptyValue")
					{
						str1 = "-";
					}

					if (str2 == "EmptyValue")
					{
						str2 = "-";
					}

					if (tablerow1 == tablerow2)
					{
						// The first site's value is always red and the second site's value blue.
						tablerow1.Cells.Add(createHighLightedCell(str1, TextAlignment.Left, Brushes.Red, true));
						tablerow2.Cells.Add(createHighLightedCell(str2, TextAlignment.Left, Brushes.Blue, true));
					}
					else
					{
						// The start loss carries a label and unit only in the two-row layout; the
						// one-row layout shows the bare numbers.
						if (propertyName.Equals("Opposing_ped_effect_start_loss"))
						{
							str1 = "St Loss (Input): " + str1 + " sec";
							str2 = "St Loss (Input): " + str2 + " sec";
						}

						tablerow1.Cells.Add(createHighLightedCell(str1, TextAlignment.Center, Brushes.Red, true));
						tablerow2.Cells.Add(createHighLightedCell(str2, TextAlignment.Center, Brushes.Blue, true));
					}
				}
			}

			// True when at least one property in the list differed, by the comparer or by the
			// one-sided value check.
			return isDifferent;
		}
	}
}
