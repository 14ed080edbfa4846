using System.Linq;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.Data;
using System.Windows.Documents;
using System.Windows.Media;

namespace AlroVex.SI.UI.Controls
{
	/// <summary>
	/// NetworkSimpleDisplayInputTurningVehicleFactor - User control with input displays values at network level.
	/// </summary>
	internal class NetworkSimpleDisplayInputTurningVehicleFactor : NetworkDisplay
    {
		public NetworkSimpleDisplayInputTurningVehicleFactor()
		{
		}
		
		//============================================= OVERRIDDEN EVENT METHODS ============================================

		/// <summary>
		/// Set text for internal links with network level output.
		/// </summary>						
		protected override void SetInternalLinkControlText(SimpleDisplayNodeCurvedLink approachLinkControl, SimpleDisplayNodeCurvedLink exitLinkControl, object movement1Output, object movement2Output, Output_leg leg1Output, Output_leg leg2Output, NetworkLegConnection connection, object movementMC1Output, object movementMC2Output)
		{
			Leg Leg1 = connection.NetworkLeg1.Leg;
			Leg Leg2 = connection.NetworkLeg2.Leg;
			
			bool Enabled1 = true;
			bool Enabled2 = true;
			
			bool ShowMC1Value = Leg1.SortedExistingMovVehODs.Count() > 0;
			bool ShowMC2Value = Leg2.SortedExistingMovVehODs.Count() > 0;
			
			float mc1_factor = 0;
			float mc2_factor = 0;

			// A leg with no movements stays enabled but shows no value, so the link reads "NA".
			if (Leg1.SortedExistingMovVehODs.Count() > 0)
			{
				Movement_vehicle_od_mc mov_mc1 = null;

				// Only movements leaving this leg, for the display's movement class, that exist.
				// Sorting by factor puts the largest first, so any mismatch shows up in the All
				// check below.
				var mc_values = Leg1.SortedExistingMovVehODs.Where(m => m.Origin == Leg1.Orientation)
					.SelectMany(mv => mv.CurrentVersionMovementVehicleODMCs).Where(i => i.MC_class == MCClass && i.IsPossibleAndExisting)
					.OrderByDescending(o => o.Turning_veh_factor);
				mov_mc1 = mc_values?.FirstOrDefault(m => m.MC_class == MCClass);

				if (mov_mc1 != null)
				{
					// Every matching movement must share one factor to show a single number. For
					// example, factors 1.0 and 1.5 disable the link and it shows "...". If they
					// are all 1.5, it shows "1.5".
					if (mc_values.All(mv => mv.Turning_veh_factor == mov_mc1.Turning_veh_factor))
					{
						mc1_factor = mov_mc1.Turning_veh_factor;
					}
					else
					{
						Enabled1 = false;
					}
				}
				else
				{
					// No movement of this class exists on a leg that has movements, so the link
					// shows "NA" with no popup.
					ShowMC1Value = false;
				}
			}

			if (Leg2.SortedExistingMovVehODs.Count() > 0)
			{
				Movement_vehicle_od_mc mov_mc2 = null;

				var mc_values = Leg2.SortedExistingMovVehODs.Where(m => m.Origin == Leg2.Orientation)
					.SelectMany(mv => mv.CurrentVersionMovementVehicleODMCs).Where(i => i.MC_class == MCClass && i.IsPossibleAndExisting)
					.OrderByDescending(o => o.Turning_veh_factor);
				mov_mc2 = mc_values?.FirstOrDefault(m => m.MC_class == MCClass);

				if (mov_mc2 != null)
				{
					if (mc_values.All(mv => mv.Turning_veh_factor == mov_mc2.Turning_veh_factor))
					{
						mc2_factor = mov_mc2.Turning_veh_factor;
					}
					else
					{
						Enabled2 = false;
					}
				}
				else
				{
					ShowMC2Value = false;
				}
			}

			// Leg1's value goes on the exit link and Leg2's on the approach link. Swapping them
			// would show each factor on the wrong side of the connection.
			if (Enabled1)
			{
				// "0.0#" gives at least one and at most two decimals, so 1 shows as "1.0" and
				// 1.257 as "1.26".
				exitLinkControl.Text = ShowMC1Value ? mc1_factor.ToString("0.0#") : "NA";
				// The text is a button with a popup only when a real value is shown, never for
				// "NA".
				exitLinkControl.IsTextButton = exitLinkControl.PopupButtonEnabled = ShowMC1Value;
			}
			else
			{
				// Mixed factors cannot be edited as one value here, so the text button is turned
				// off.
				exitLinkControl.Text = "...";
				exitLinkControl.IsTextButton = false;
			}

			if (Enabled2)
			{
				approachLinkControl.Text = ShowMC2Value ? mc2_factor.ToString("0.0#") : "NA";
				approachLinkControl.IsTextButton = approachLinkControl.PopupButtonEnabled = ShowMC2Value;
			}
			else
			{
				approachLinkControl.Text = "...";
				approachLinkControl.IsTextButton = false;
			}

			// A footnote is collected only when the link has superscript text, so empty markers
			// add nothing to fnDict.
			if (!string.IsNullOrEmpty(approachLinkControl.SuperRunText)) addFootnote(fnDict, approachLinkControl.SuperRunText);

			if (!string.IsNullOrEmpty(exitLinkControl.SuperRunText)) addFootnote(fnDict, exitLinkControl.SuperRunText);
		} // End of SetInternalLinkControlText()
		

		/// <summary>
		/// Set text for external links with network level output.
		/// </summary>				
		protected override void SetExternalLinkControlText(NetworkLeg networkLeg, object movement2Output, SimpleDisplayLinkCanvas approachLinkControl, object movementMC2Output)
		{
			// Create an instance of MovementDisplayArrowColorConverter
			MovementDisplayArrowColorConverter arrowColorConverter = new MovementDisplayArrowColorConverter();
			
			// Legs outside the current route get no text or footnote.
			if (approachLinkControl.NotInRoute)
				return;

			Movement_vehicle_od_mc mov_mc1 = null;
			float mc1_factor = 0;
			
			var mc_values = networkLeg.Leg.SortedExistingMovVehODs.Where(m => m.Origin == networkLeg.Leg.Orientation)
				.SelectMany(mv => mv.CurrentVersionMovementVehicleODMCs).Where(i => i.MC_class == MCClass && i.IsPossibleAndExisting)
				.OrderByDescending(o => o.Turning_veh_factor);
			mov_mc1 = mc_values?.FirstOrDefault(m => m.MC_class == MCClass);
			
			if (mov_mc1 == null)
			{
				// Unlike internal links, "NA" here stays a text button but with its popup
				// disabled.
				approachLinkControl.Text = "NA";
				approachLinkControl.IsTextButton = true;
				approachLinkControl.PopupButtonEnabled = false;
			}
			else if (mc_values.All(mv => mv.Turning_veh_factor == mov_mc1.Turning_veh_factor))
			{
				mc1_factor = mov_mc1.Turning_veh_factor;
				approachLinkControl.Text = mc1_factor.ToString("0.0#");
				approachLinkControl.IsTextButton = true;
			}
			else
			{
				approachLinkControl.Text = "...";
				approachLinkControl.IsTextButton = false;
			}
			
			if (!string.IsNullOrEmpty(approachLinkControl.SuperRunText)) addFootnote(fnDict, approachLinkControl.SuperRunText);
		} // End of SetExternalLinkControlText()
		
		
		// ====================================== OVERRIDDEN EVENTS - PUBLIC ========================================

		/// <summary>
		/// Return true if popups are enabled
		/// </summary>
		public override bool PopupsEnabled()
		{
			return true;
		}
		
		/// <summary>
		/// Return true if highlights are enabled
		/// </summary>
		public override bool HighlightsEnabled()
		{
			return false;
		}
		
		/// <summary>
		/// Display movement class information text on diagram box 
		/// </summary>
		public override void DisplayMC(FlowDocument doc)
		{
			// Passes 2 when a route or route set is active and 1 otherwise, so the movement class
			// text matches the display mode.
			if (Routes != null || Route != null)
				AddMCTextBlock(2, doc);
			else
				AddMCTextBlock(1, doc);
		} // End of DisplayMC()


		/// <summary>
		/// Return movement value as a string
		/// Route/OD/ODMC overriden methods are used to display input at link level.
		/// </summary>
		public override string GetInputMovementODMCTextValue(Movement_vehicle_od_mc movementODMCInput)
		{			
			// Same "0.0#" format as the link text, so popup and diagram values agree.
			float mc_factor = movementODMCInput.Turning_veh_factor;
			return mc_factor.ToString("0.0#");
		} // End of GetInputMovementODMCTextValue()
		
		
		/// <summary>
		/// Return movement value as a string.
		/// Route/OD/ODMC overriden methods are used to display itput at link level.
		/// </summary>
		public override string GetMovementTextValue(Output_movement_vehicle_od movementOutput)
		{
			// Empty because values come from input at link level, not from movement output.
			return "";
		} // End of GetMovementTextValue()

		
		/// <summary>
		/// Return movement value as a string
		/// Route/OD/ODMC overriden methods are used to display itput at link level.
		/// </summary>
		public override string GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput)
		{
			return "";
		} // End of GetMovementODMCTextValue()
		
		
		/// <summary>
		///  To determine the arrow colour
		/// </summary>
		public override Brush GetMovementArrowColour(Output_movement_vehicle_od movementOutput)
		{
			// All movement arrows are grey because this display shows input factors, not
			// output-based colouring.
			return Brushes.Gray;
		} // End of GetMovementArrowColour()
		
		
		/// <summary>
		///  To determine the arrow colour
		/// </summary>
		public override Brush GetMovementODMCArrowColour(Output_movement_vehicle_od_mc movementODMCOutput)
		{
			return Brushes.Gray;
		} // End of GetMovementODMCArrowColour()
		

		/// <summary>
		/// Return title string for popup window.
		/// </summary>
		public override string GetPopupTitle()
		{
			// The cast gives null if the resource is missing, and throws if the resource is not a
			// string.
			return (string)TryFindResource("reportSimpleDisplayPopupTitleTurningVehicleFactor");
		} // End of GetPopupTitle()

		/// <summary>
		/// Returns whether or not to show pedestrian movements
		/// </summary>
		public override bool ShowPedMovements
		{
			//  Override ShowPedMovements to exclude pedestrian movements explicitly.
			get
			{
				return false;
			}
		}
	}
}
