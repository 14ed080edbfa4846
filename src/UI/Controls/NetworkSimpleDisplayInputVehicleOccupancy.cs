/*
 * Shows vehicle occupancy inputs on a simple network display, with one number on each link for the
 * selected vehicle class (MCClass). For each leg, it takes the movements whose origin is that
 * leg's orientation and flattens them into their current per-class entries. It keeps only entries
 * of MCClass that are possible and existing, and sorts them by occupancy, highest first. A link
 * shows the shared occupancy when every kept entry agrees, "..." when they differ, and "NA" when
 * none qualify. Any superscript text on a link is added to the footnotes. Output values and arrow
 * colours are not used by this display and return empty text or gray.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Documents;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Controls
{
	/// <summary>
	/// Fills link labels from input occupancy, not from model output, so the movement output
	/// arguments the base class passes in are ignored.
	/// </summary>
	internal class NetworkSimpleDisplayInputVehicleOccupancy : NetworkDisplay
	{


		#region Constructor ......................................................................................


		public NetworkSimpleDisplayInputVehicleOccupancy()
		{

		}


		#endregion
		#region Set Link Display Text ............................................................................

		protected override void SetInternalLinkControlText
		(
			SimpleDisplayNodeCurvedLink approachLinkControl,
			SimpleDisplayNodeCurvedLink exitLinkControl,
			object movement1Output,
			object movement2Output, 
			Output_leg leg1Output, 
			Output_leg leg2Output, 
			NetworkLegConnection connection,
			object movementMC1Output,
			object movementMC2Output
		)
		{
		   // Leg 1 feeds the exit link and leg 2 feeds the approach link. The two blocks below run
		   // the same steps, one for each leg.
		   var leg1 = connection.NetworkLeg1.Leg;
			var leg2 = connection.NetworkLeg2.Leg;

			// These flags start true, so a leg with no movements still reaches the "NA" branch and
			// not "...".
			var exitSameOccupancy = true;
			var approachSameOccupancy = true;

		   var exitText = leg1.SortedExistingMovVehODs.Count() > 0;
			var approachText = leg2.SortedExistingMovVehODs.Count() > 0;

			var exitOccupancy = 0f;
			var approachOccupancy = 0f;

			// A leg with no movements at all, or with movements none of the chosen class, shows
			// "NA".
			if (leg1.SortedExistingMovVehODs.Count() > 0)
			{
				// Because the list is sorted descending, its first entry holds the highest
				// occupancy of the chosen class on this leg.
				var exitOccupancyHigherVolumeMovements = leg1.SortedExistingMovVehODs.Where(m => m.Origin == leg1.Orientation)
																											.SelectMany(mv => mv.CurrentVersionMovementVehicleODMCs)
																											.Where(i => i.MC_class == MCClass && i.IsPossibleAndExisting)
																											.OrderByDescending(o => o.Occupancy);

				var exitOccupancyHigherVolumeMovement = exitOccupancyHigherVolumeMovements?.FirstOrDefault(m => m.MC_class == MCClass);

				if (exitOccupancyHigherVolumeMovement != null)
				{
					// All entries must equal the first one for a single value to be shown. For
					// example, 1.2 and 1.2 show "1.2", while 1.2 and 1.5 show "...".
					if (exitOccupancyHigherVolumeMovements.All(mv => mv.Occupancy == exitOccupancyHigherVolumeMovement.Occupancy)) exitOccupancy = exitOccupancyHigherVolumeMovement.Occupancy;
					else exitSameOccupancy = false;
				}
				else exitText = false;
			}

			if (leg2.SortedExistingMovVehODs.Count() > 0)
			{
				var approachOccupancyHigherVolumeMovements = leg2.SortedExistingMovVehODs.Where(m => m.Origin == leg2.Orientation)
																												 .SelectMany(mv => mv.CurrentVersionMovementVehicleODMCs)
																												 .Where(i => i.MC_class == MCClass && i.IsPossibleAndExisting)
																												 .OrderByDescending(o => o.Occupancy);

				var approachOccupancyHigherVolumeMovement = approachOccupancyHigherVolumeMovements?.FirstOrDefault(m => m.MC_class == MCClass);

				if (approachOccupancyHigherVolumeMovement != null)
				{
					if (approachOccupancyHigherVolumeMovements.All(mv => mv.Occupancy == approachOccupancyHigherVolumeMovement.Occupancy)) approachOccupancy = approachOccupancyHigherVolumeMovement.Occupancy;
					else approachSameOccupancy = false;
				}
				else approachText = false;
			}

			// The "0.0#" format always keeps one decimal and at most two, so 2 shows "2.0" and
			// 1.25 shows "1.25". A shown value enables the text button and popup, while "NA"
			// disables both.
			if (exitSameOccupancy)
			{
				exitLinkControl.Text = exitText ? exitOccupancy.ToString("0.0#") : "NA";
				exitLinkControl.IsTextButton = exitLinkControl.PopupButtonEnabled = exitText;
			}
			else
			{
				// The "..." label turns off the text button but leaves PopupButtonEnabled as it
				// was.
				exitLinkControl.Text = "...";
				exitLinkControl.IsTextButton = false;
			}

			if (approachSameOccupancy)
			{
				approachLinkControl.Text = approachText ? approachOccupancy.ToString("0.0#") : "NA";
				approachLinkControl.IsTextButton = approachLinkControl.PopupButtonEnabled = approachText;
			}
			else
			{
				approachLinkControl.Text = "...";
				approachLinkControl.IsTextButton = false;
			}

			// Only non-empty superscript text is registered in the shared footnote dictionary, so
			// plain links add no footnote.
			if (!string.IsNullOrEmpty(approachLinkControl.SuperRunText))
			{
				addFootnote(fnDict, approachLinkControl.SuperRunText);
			}

			if (!string.IsNullOrEmpty(exitLinkControl.SuperRunText))
			{
				addFootnote(fnDict, exitLinkControl.SuperRunText);
			}
		}

		/// <summary>
		/// Labels a link that touches only one leg, using the same filter and agreement test as the
		/// internal links.
		/// </summary>
		protected override void SetExternalLinkControlText(NetworkLeg networkLeg, object movement2Output, SimpleDisplayLinkCanvas approachLinkControl, object movementMC2Output)
		{
			var arrowColourConverter = new MovementDisplayArrowColorConverter();

			// Links outside the current route keep whatever text they already have.
			if (approachLinkControl.NotInRoute) return;

			var movement_MC1 = networkLeg.Leg.SortedExistingMovVehODs.Where(m => m.Origin == networkLeg.Leg.Orientation)
																		.SelectMany(mv => mv.CurrentVersionMovementVehicleODMCs)
																		.Where(i => i.MC_class == MCClass && i.IsPossibleAndExisting)
                                                                        .OrderByDescending(o => o.Occupancy);
                                                                        
			var movement_MC1Output = movement_MC1?.FirstOrDefault(m => m.MC_class == MCClass);

			if (movement_MC1Output != null)
			{
				if (movement_MC1.All(mv => mv.Occupancy == movement_MC1Output.Occupancy))
				{
					approachLinkControl.Text = movement_MC1Output.Occupancy.ToString("0.0#");
					approachLinkControl.IsTextButton = true;
				}
				else
				{
					approachLinkControl.Text = "...";
					approachLinkControl.IsTextButton = false;
				}
			}
			else
			{
				// Unlike internal links, "NA" here keeps the text button on and only disables the
				// popup.
				approachLinkControl.Text = "NA";
				approachLinkControl.IsTextButton = true;
				approachLinkControl.PopupButtonEnabled = false;
			}

			if (!string.IsNullOrEmpty(approachLinkControl.SuperRunText))
			{
				addFootnote(fnDict, approachLinkControl.SuperRunText);
			}
		}


		#endregion
		#region Menu Options and Highlights ......................................................................


		public override bool PopupsEnabled()
		{
			return true;
		}

		public override bool HighlightsEnabled()
		{
			return false;
		}

		#endregion
		#region Display Element ..................................................................................


		public override void DisplayMC(FlowDocument doc)
		{
			// Text block 1 is used only when neither a single route nor a route set is set, and
			// block 2 is used otherwise.
			if (Route == null && Routes == null)
			{
				AddMCTextBlock(1, doc);
			}
			else
			{
				AddMCTextBlock(2, doc);
			}
		}

		#endregion
		#region Text Values ......................................................................................


		/// <summary>
		/// Uses the same "0.0#" format as the link labels, so a movement's popup value matches its
		/// link text.
		/// </summary>
		public override string GetInputMovementODMCTextValue(Movement_vehicle_od_mc movementODMCInput)
		{
			var occ = movementODMCInput.Occupancy;

			return occ.ToString("0.0#");
		}

		/// <summary>
		/// Output-based text and arrow colours are not used for occupancy, so every movement shows
		/// blank text and a gray arrow.
		/// </summary>
		public override string GetMovementTextValue(Output_movement_vehicle_od movementOutput)
		{
			return "";
		}

		public override string GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput)
		{
			return "";
		}

		public override Brush GetMovementArrowColour(Output_movement_vehicle_od movementOutput)
		{
			return Brushes.Gray;
		}

		public override Brush GetMovementODMCArrowColour(Output_movement_vehicle_od_mc movementODMCOutput)
		{
			return Brushes.Gray;
		}

		public override string GetPopupTitle()
		{
			// The cast gives null if the resource is missing, and throws if the resource is not a
			// string.
			return (string)TryFindResource("reportSimpleDisplayPopupTitleVehicleOccupancy");
		}

		public override bool ShowPedMovements
		{
			get { return false; }
		}


		#endregion

	}
}
