/*
 * Builds and adds the pair of curved arrows drawn between two connected legs of the network
 * display: an approach arrow from the first leg's node to the second and an exit arrow back with
 * the curve angle negated. The leg and movement outputs come from the assignment scheme's output
 * set for each network site when the display has one, otherwise from the site's own output set. A
 * switch on the movement display id first sets labels, strokes and button flags per display. The
 * leg facing west then picks the colours and thicknesses, and the final part handles the exit
 * arrow. Both parts write the shared capacity-adjustment flag and add arrows to Children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Globalization;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Controls {
	public partial class NetworkDisplay : SimpleDisplay, IDisposable {

		/// <summary>
		/// The route summary option the last connection lines were drawn with.
		/// </summary>
		private int RouteSummaryOptionClass;

		/// <summary>
		/// A network's own display, not an assignment scheme's.
		/// </summary>
		private bool IsNetworkDisplay => !IsAssignDisplay;

		/// <summary>
		/// The display of the sites of one selected network site's control group.
		/// </summary>
		private bool IsSiteDisplay => SelectedNetworkSite != null;

		/// <summary>
		/// A display whose movement classes can show "NA" (the display's own setting).
		/// </summary>
		private bool IsNADisplay => MovementDisplayInfo != null && MovementDisplayInfo.HasNAMovClass;

		/// <summary>
		/// The movement (origin-destination) view of the display rather than its approach view.
		/// </summary>
		private bool IsODDisplay => isMovementDisplay;

		/// <summary>
		/// A network split by its control groups, so a sub-network is drawn with the routes.
		/// </summary>
		private bool IsSplitDisplay => NetworkSitesSubNetwork != null && NetworkSitesSubNetwork.Any();

		/// <summary>
		/// The class outputs of the site's movements (most recent output set) that the volume bin
		/// holds a volume record for; all of them without a bin.
		/// </summary>
		private static IEnumerable<Output_movement_vehicle_od_mc> RetrieveSiteMovVehODMCsFromVolumeBin(Site site, SiteVolumeBin volumeBin)
		{
			// A site with no most recent output set yields an empty sequence, so a caller's Any()
			// on the result is false rather than throwing.
			if (site?.Outputset_Mostrecent == null)
				return Enumerable.Empty<Output_movement_vehicle_od_mc>();

			// Flattens the class outputs of every existing movement. With a bin, a class output
			// stays only when it has a volume record in that bin. For example, three class outputs
			// of which one has a record give a sequence of one.
			return site.Outputset_Mostrecent.Output_movement_vehicle_ods_exists
				.SelectMany(o => o.ExistingOutputMovVehODMCs)
				.Where(o => volumeBin == null || o.RetrieveSiteVolumeMovVehODMCFromVolumeBin(volumeBin) != null);
		}

		/// <summary>
		/// The approach and exit arrows are configured in three stages: the display-id switch, the
		/// assembly region keyed on which leg faces west, and the exit region. An arrow reaches
		/// Children only through the Add calls below; an exit arrow that is off the route may be
		/// replaced by a transparent dummy arrow. A null colourPropertyName leaves the strokes the
		/// arrows were built with.
		/// </summary>
		private void AddConnectionLines(string colourPropertyName, string textPropertyName, NetworkLegConnection connection, NetworkDisplayNode legControl1,
			NetworkDisplayNode legControl2, bool approachIsOnRoute, bool exitIsOnRoute, RouteNwSite routeSite1, RouteNwSite routeSite2, double curveAngle,
			bool bShowLastMovementTailApproach, bool bShowLastMovementTailExit) {

			// Cleared so that no value from an earlier connection carries over; the cases below
			// set it true only under their own conditions.
			bHasUserSpecifiedCapacityAdj = false;

			// NotInRoute is the inverse of the route flag passed in; later branches use it to
			// choose between a labelled arrow and a dummy one.
			SimpleDisplayNodeCurvedLink approachLinkControl = new SimpleDisplayNodeCurvedLink(legControl1, connection.NetworkLeg1.Leg.Orientation,
				legControl2, connection.NetworkLeg2.Leg.Orientation, this,
				curveAngle, connection.ZIndex) { NotInRoute = !approachIsOnRoute, Name = "approachLinkControl", bShowMovement = bShowLastMovementTailApproach };

			// Same endpoints swapped and the curve angle negated, so the exit arrow follows the
			// approach arrow's curve in the opposite direction.
			SimpleDisplayNodeCurvedLink exitLinkControl = new SimpleDisplayNodeCurvedLink(legControl2, connection.NetworkLeg2.Leg.Orientation, 
				legControl1, connection.NetworkLeg1.Leg.Orientation, this,
				-curveAngle, connection.ZIndex) { NotInRoute = !exitIsOnRoute, Name = "exitLinkControl", bShowMovement = bShowLastMovementTailExit };

			Output_leg leg1Output = null;
			Output_leg leg2Output = null;
			Output_movement_vehicle_od movVehOD1Output = null;
			Output_movement_vehicle_od movVehOD2Output = null;
			// Declared dynamic, so members such as MovVehOD and Flow_capconstr are bound at run
			// time; reading a member through a null value here throws a runtime binder exception.
			dynamic movementODMCOutput = null;

			// Stays null unless a case or branch fills it; a null value later skips the
			// capacity-adjustment check.
			IEnumerable<Output_movement_vehicle_od_mc> allOutputMovVehODMCs = null;
			// Default summary option; only the branch below for displays that are not movement
			// route displays can replace it.
			RouteSummaryOptionClass = (int) enumSIRouteSummaryOptions.SeeLastSiteInParticularRoute;

			// If we are displaying a "single user-selected route", the value of SelectedRoute will be that route
			// and that value is displayed in the Movementclass and MC classes tables. However, the legend, when
			// it appears, must display the value of MultiRoutesSummaryOption on the Network class because we are
			// not in the process of displaying multiple routes.
				if (isMovementDisplay && Route != null) {
						// A movement display of a single route keeps the per-route option,
						// matching the default set above.
						RouteSummaryOptionClass = (int) enumSIRouteSummaryOptions.SeeLastSiteInParticularRoute;
				}
				else {
					// Without an assignment scheme the default set above is kept.
					if (Network.AssignScheme != null)
						RouteSummaryOptionClass = Network.MultiRoutesSummaryOption;
				}
			
			// The outputs the cases below read, as the arrows below take them: each leg's output, the
			// movement entering by the first leg where it is the leg's only one, and its class row.
			leg1Output = (AssignScheme != null ? AssignScheme.GetNetworkSiteOutputset(connection.NetworkLeg1.NetworkSite) : connection.NetworkLeg1.NetworkSite.SiteOutputset)?.Output_legs.SingleOrDefault(o => o.Leg == connection.NetworkLeg1.Leg);
			// The ?. covers the whole lookup, so a missing output set from either source gives a
			// null leg output. SingleOrDefault throws if two output legs match the same leg.
			leg2Output = (AssignScheme != null ? AssignScheme.GetNetworkSiteOutputset(connection.NetworkLeg2.NetworkSite) : connection.NetworkLeg2.NetworkSite.SiteOutputset)?.Output_legs.SingleOrDefault(o => o.Leg == connection.NetworkLeg2.Leg);
			// A movement is taken only when the leg has exactly one. A leg with three exits gives
			// null here, and the arrows then fall back to the leg output. A null leg output makes
			// the count null, and null == 1 is false.
			movVehOD1Output = leg1Output?.Output_movement_vehicle_ods_exists.Count() == 1 ? leg1Output.Output_movement_vehicle_ods_exists.First() : null;
			// The class row for the display's current MCClass; null when no single movement was
			// found.
			movementODMCOutput = movVehOD1Output?.ExistingOutputMovVehODMCs.FirstOrDefault(o => o.MC_class == MCClass);

			// Each case adjusts the arrows before the assembly region. That region can still
			// overwrite Text, Stroke and IsTextButton set here.
			switch (MovementDisplayInfo.Movementdisplay_id) {
				// Case 3 works on the arrow at the west-facing leg: the approach arrow when the
				// first leg faces west, otherwise the exit arrow. An approach control value of 1
				// gets the "NA (TWSC)" label; otherwise the arrow is coloured only in movement
				// displays and drawn black elsewhere.
				case 3:
					if (connection.NetworkLeg1.Leg.Orientation == enumSILegOrientations.West) {
						if (connection.NetworkLeg1.Leg.Approach_control == 1)
							approachLinkControl.Text = "NA (TWSC)";
						else {
							if (isMovementDisplay) {
								// leg1Output is read without a null check, so this path needs the
								// leg's output to exist. The class rows kept are those whose
								// movement enters by this leg.
								allOutputMovVehODMCs = leg1Output.Outputset.Output_movement_vehicle_ods_exists
									.SelectMany(o => o.ExistingOutputMovVehODMCs)
									.Where(o => o.Output_movement_vehicle_od.Leg1 == leg1Output.Leg);

								// The converter takes a two-element array, the output and the
								// property name to colour by. A leg with no single movement passes
								// its leg output instead.
								approachLinkControl.Stroke = (Brush)(approachLinkControl.parentDisplay.MovementArrowColorConverter.Convert
								  (new object[] { ((movVehOD1Output == null) ? leg1Output : movVehOD1Output), colourPropertyName },
								  typeof(float), null, CultureInfo.CurrentCulture));
							}
							else {
								approachLinkControl.Stroke = Brushes.Black;
							}
						}
						break;
					}
					else {
						if (connection.NetworkLeg2.Leg.Approach_control == 1) {
							exitLinkControl.Text = "NA (TWSC)";
						}
						else {
							if (isMovementDisplay) {
								allOutputMovVehODMCs = leg2Output.Outputset.Output_movement_vehicle_ods_exists
									.SelectMany(o => o.ExistingOutputMovVehODMCs)
									.Where(o => o.Output_movement_vehicle_od.Leg1 == leg2Output.Leg);

								// movVehOD2Output is still null at this point, so the converter
								// always receives leg2Output here.
								exitLinkControl.Stroke = (Brush)(exitLinkControl.parentDisplay.MovementArrowColorConverter.Convert
								  (new object[] { ((movVehOD2Output == null) ? leg2Output : movVehOD2Output), colourPropertyName },
								  typeof(float), null, CultureInfo.CurrentCulture));
							}
							else {
								exitLinkControl.Stroke = Brushes.Black;
							}
						}
					}
					break;
				// Cases 4 and 7 label the west-facing arrow with the site control type name of the
				// movement matching the single movement's origin and destination.
				case 4:
				case 7:
					if (connection.NetworkLeg1.Leg.Orientation == enumSILegOrientations.West) {
						if (connection.NetworkLeg1.Leg.Approach_control == 1)
							approachLinkControl.Text = "NA (TWSC)";
						else {
							if (isMovementDisplay) {
								// The site control type is shown as the label; an undefined type,
								// or no single movement entering by the leg, shows "-".
								Output_movement_vehicle_od movementOutput = leg1Output.Outputset.Output_movement_vehicle_ods_exists.FirstOrDefault(o => o.Origin == movVehOD1Output?.Origin && o.Destination == movVehOD1Output?.Destination);

								approachLinkControl.Text = (movementOutput == null)
								  ? "-"
								  : movementOutput.Leg1.Site.Sitecontroltype != enumSISiteControlTypes.Undefined
									? movementOutput.Leg1.Site.Sitecontroltype.ToString()
									: "-";
							}
							else {
								approachLinkControl.Text = "-";
							}
						}
					}
					else {
						if (connection.NetworkLeg2.Leg.Approach_control == 1) {
							exitLinkControl.Text = "NA (TWSC)";
						}
						else {
							if (isMovementDisplay) {
								// movVehOD2Output has not been assigned before the switch, so this
								// lookup compares each movement with a null origin and
								// destination.
								Output_movement_vehicle_od movementOutput = leg2Output.Outputset.Output_movement_vehicle_ods_exists.FirstOrDefault(o => o.Origin == movVehOD2Output?.Origin && o.Destination == movVehOD2Output?.Destination);

								// This branch reads the control type from the movement's Leg2
								// site, where the approach branch reads it from Leg1.
								exitLinkControl.Text = (movementOutput == null)
								  ? "-"
								  : movementOutput.Leg2.Site.Sitecontroltype != enumSISiteControlTypes.Undefined
									? movementOutput.Leg2.Site.Sitecontroltype.ToString()
									: "-";
							}
							else {
								exitLinkControl.Text = "-";
							}
						}
					}
					break;
				// Case 5 changes only assignment displays, and it checks each leg's approach
				// control independently, so both arrows can get the TWSC label.
				case 5:
					if (IsAssignDisplay) {    // Route assignment results
						if (connection.NetworkLeg1.Leg.Approach_control == 1)
							approachLinkControl.Text = "NA (TWSC)";

						if (connection.NetworkLeg2.Leg.Approach_control == 1)
							exitLinkControl.Text = "NA (TWSC)";
					}
					break;
				// These ids only get the TWSC label here; the assembly region later forces "NA"
				// labels for some of them.
				case 6:
				case 15:
				case 23:
				case 53:
					if (connection.NetworkLeg1.Leg.Orientation == enumSILegOrientations.West) {
						if (connection.NetworkLeg1.Leg.Approach_control == 1)
							approachLinkControl.Text = "NA (TWSC)";
					}
					else if (connection.NetworkLeg2.Leg.Approach_control == 1)
						exitLinkControl.Text = "NA (TWSC)";
					break;
				// Case 9 colours both arrows, whatever the orientation, using the same
				// single-movement or leg fallback as case 3.
				case 9:
					if (isMovementDisplay) {
						approachLinkControl.Stroke = (Brush)(approachLinkControl.parentDisplay.MovementArrowColorConverter.Convert
						  (new object[] { ((movVehOD1Output == null) ? leg1Output : movVehOD1Output), colourPropertyName },
						  typeof(float), null, CultureInfo.CurrentCulture));

						exitLinkControl.Stroke = (Brush)(exitLinkControl.parentDisplay.MovementArrowColorConverter.Convert
						  (new object[] { ((movVehOD2Output == null) ? leg2Output : movVehOD2Output), colourPropertyName },
						  typeof(float), null, CultureInfo.CurrentCulture));
					}
					else {
						approachLinkControl.Stroke = Brushes.Black;
						exitLinkControl.Stroke = Brushes.Black;
					}
					break;
				// All() is true on an empty sequence, so a leg with no movements counts as zero
				// volume. Two movements with volumes 0 and 0 get the label; volumes 0 and 15 do
				// not.
				case 10:
					if (connection.NetworkLeg1.Leg.Orientation == enumSILegOrientations.West) {
						allOutputMovVehODMCs = leg1Output.Outputset.Output_movement_vehicle_ods_exists
							.SelectMany(o => o.ExistingOutputMovVehODMCs)
							.Where(o => o.Output_movement_vehicle_od.Leg1 == leg1Output.Leg);

						if (allOutputMovVehODMCs.All(o => o.MovVehODMC.Volume == 0)) {
							// The NA display takes priority over the OD display. When neither
							// applies the text is left unchanged, but the arrow still becomes a
							// text button.
							if(IsNADisplay)
								approachLinkControl.Text = "NA";
							else if(IsODDisplay)
								approachLinkControl.Text = "0";
								
							approachLinkControl.IsTextButton = true;
						}
					}
					else {
						allOutputMovVehODMCs = leg2Output.Outputset.Output_movement_vehicle_ods_exists
							.SelectMany(o => o.ExistingOutputMovVehODMCs)
							.Where(o => o.Output_movement_vehicle_od.Leg1 == leg2Output.Leg);

						if (allOutputMovVehODMCs.All(o => o.MovVehODMC.Volume == 0)) {
							if (IsNADisplay)
								exitLinkControl.Text = "NA";
							else if (IsODDisplay)
								exitLinkControl.Text = "0";

							exitLinkControl.IsTextButton = true;
						}
					}
					break;
				// Case 18 marks the west-facing arrow "-" when its leg's site is a signalised
				// operating site.
				case 18:
					if (connection.NetworkLeg1.Leg.Orientation == enumSILegOrientations.West) {
						if (leg1Output.Leg.Site.Sitecontroltype == enumSISiteControlTypes.SignalisedOperating)
							approachLinkControl.Text = "-";
					}
					else {
						if (leg2Output.Leg.Site.Sitecontroltype == enumSISiteControlTypes.SignalisedOperating)
							exitLinkControl.Text = "-";
					}
					break;
				// These ids hide the buttons on both arrows.
				case 22:
				case 27:
					approachLinkControl.DisplayButton = false;
					exitLinkControl.DisplayButton = false;
					break;
				// Cases 29 and 51 act only in movement displays. A west-facing first leg checks
				// the approach arrow and any other orientation checks the exit arrow; either
				// becomes a text button when its leg output holds a movement other than the chosen
				// one.
				case 29:
				case 51:
					if (isMovementDisplay) {
						// Id 51 takes both movements from the connection and both legs from the
						// first movement's two output legs. If either leg has another movement,
						// both arrows become text buttons, the flag is set, and break leaves the
						// switch early.
						if (MovementDisplayInfo.Movementdisplay_id == 51) {
							movVehOD1Output = (Output_movement_vehicle_od) connection.MovVehOD1Output;
							movVehOD2Output = (Output_movement_vehicle_od) connection.MovVehOD2Output;

							leg1Output = movVehOD1Output.Output_leg1;
							leg2Output = movVehOD1Output.Output_leg2;

							if (leg1Output.Output_movement_vehicle_ods_exists.Any(o => o != movVehOD1Output)
								|| leg2Output.Output_movement_vehicle_ods_exists.Any(o => o != movVehOD2Output)) {
								approachLinkControl.IsTextButton = true;
								exitLinkControl.IsTextButton = true;
								bHasUserSpecifiedCapacityAdj = true;
								break;
							}
						}
						else {
							// Id 29 reaches the legs through the class row's movement; with no
							// class row the dynamic access throws.
							leg1Output = movementODMCOutput.MovVehOD.Output_leg1;
							leg2Output = movementODMCOutput.MovVehOD.Output_leg2;
						}

						if (connection.NetworkLeg1.Leg.Orientation == enumSILegOrientations.West) {
							if (leg1Output.Output_movement_vehicle_ods_exists.Any(o => o != movVehOD1Output)) {
								approachLinkControl.IsTextButton = true;
							}
						}
						else {
							if (leg2Output.Output_movement_vehicle_ods_exists.Any(o => o != movVehOD2Output)) {
								exitLinkControl.IsTextButton = true;
							}
						}
					}
					break;
				// Case 33 turns the west-facing arrow into a text button when the class row's
				// capacity-constrained flow is exactly zero; with no class row nothing changes.
				case 33:
					if (connection.NetworkLeg1.Leg.Orientation == enumSILegOrientations.West) {
						if (movementODMCOutput != null) {
							if (movementODMCOutput.Flow_capconstr == 0)
								approachLinkControl.IsTextButton = true;
						}
					}
					else {
						if (movementODMCOutput != null) {
							if (movementODMCOutput.Flow_capconstr == 0)
								exitLinkControl.IsTextButton = true;
						}
					}

					break;
				// Case 34: with an assignment scheme the west-facing arrow shows "-". Without one,
				// the flag is true only for a class row whose capacity-constrained flow is zero.
				case 34:
					if (!(Network.AssignScheme == null)) {
						if (connection.NetworkLeg1.Leg.Orientation == enumSILegOrientations.West) {
							approachLinkControl.Text = "-";
						}
						else {
							exitLinkControl.Text = "-";
						}
					}
					else {
						bHasUserSpecifiedCapacityAdj = (movementODMCOutput != null) && (movementODMCOutput.Flow_capconstr == 0F);
					}
						break;
				default:
					break;
			}

			#region Assembling the link controls

			// The first leg faces west, so this region colours and adds the approach arrow. Its
			// label is cleared first, which replaces any label the switch gave it.
			if (connection.NetworkLeg1.Leg.Orientation == enumSILegOrientations.West) {
				approachLinkControl.Text = string.Empty;
				approachLinkControl.StrokeThickness = 2d;

				// The leg output is looked up again with the same two sources as above. The
				// scheme's output set is used here without a null guard.
				leg1Output = (AssignScheme != null)
				  ? AssignScheme.GetNetworkSiteOutputset(connection.NetworkLeg1.NetworkSite).Output_legs.SingleOrDefault(o => o.Leg == connection.NetworkLeg1.Leg)
					: (connection.NetworkLeg1.NetworkSite.SiteOutputset != null)
						? connection.NetworkLeg1.NetworkSite.SiteOutputset.Output_legs.SingleOrDefault(o => o.Leg == connection.NetworkLeg1.Leg)
						: null;

				// The following condition is here to deal with "Site movement display", if requested
				bool bCondition = (colourPropertyName != null && (!connection.NetworkLeg1.Leg.HasPedMov || !ShowPedMovements));
					
				// Colours apply only when the second leg's exit connects back to the first leg,
				// the exit is on the route, and the pedestrian test above passes; otherwise the
				// approach arrow gets the N/A label below.
				if (connection.NetworkLeg2.ExitConnectedLeg == connection.NetworkLeg1 && exitIsOnRoute && bCondition) {

					// This is the second site's movement whose exit leg is the first leg.
					// SingleOrDefault throws if two movements match.
					movVehOD2Output = (AssignScheme != null)
					  ? AssignScheme.GetNetworkSiteOutputset(connection.NetworkLeg2.NetworkSite).Output_movement_vehicle_ods.SingleOrDefault(
						o => o.Leg2 == connection.NetworkLeg1.Leg)
				    : (connection.NetworkLeg2.NetworkSite.SiteOutputset != null)
						  ? connection.NetworkLeg2.NetworkSite.SiteOutputset.Output_movement_vehicle_ods.SingleOrDefault(
							o => o.Leg2 == connection.NetworkLeg1.Leg)
							: null;

					leg2Output = (AssignScheme != null)
					  ? AssignScheme.GetNetworkSiteOutputset(connection.NetworkLeg2.NetworkSite).Output_legs.SingleOrDefault(o => o.Leg == connection.NetworkLeg2.Leg)
						: (connection.NetworkLeg2.NetworkSite.SiteOutputset != null)
							? connection.NetworkLeg2.NetworkSite.SiteOutputset.Output_legs.SingleOrDefault(o => o.Leg == connection.NetworkLeg2.Leg)
							: null;

					// Travel-speed colouring uses a new speed converter for both arrows. Every
					// other property colours only the approach arrow, through the display's own
					// converter.
					if (colourPropertyName == "TravelSpeedColorCode") {
						SpeedEfficiencyArrowColorConverter speedEfficiencyArrowColorConverter = new SpeedEfficiencyArrowColorConverter();

						approachLinkControl.Stroke = (Brush)(speedEfficiencyArrowColorConverter.Convert(
						  new object[] { ((movVehOD1Output == null) ? leg1Output : movVehOD1Output), "TravelSpeedColorCodeSiteOrNetwork" },
						  typeof(float), null, CultureInfo.CurrentCulture));

						exitLinkControl.Stroke = (Brush)(speedEfficiencyArrowColorConverter.Convert(
						  new object[] { ((movVehOD2Output == null) ? leg2Output : movVehOD2Output), "TravelSpeedColorCodeSiteOrNetwork" },
						  typeof(float), null, CultureInfo.CurrentCulture));
					}
					else {
						// "NoColorCode" leaves the list null, and a null list skips the
						// capacity-adjustment check further down.
						allOutputMovVehODMCs = (colourPropertyName != "NoColorCode")
							? connection.NetworkLeg1.Leg.SortedExistingMovVehODs
								.SelectMany(n => n.SortedExistingOutputMovVehODMCs)
							: null;

						// A site display replaces the list with class rows of all movements in the
						// leg's output set whose exit leg is the first leg. This replacement also
						// runs for "NoColorCode", so the capacity check below always runs in this
						// case. The colour comes from the row whose exit output leg is the second
						// leg.
						if (IsSiteDisplay) { 
								allOutputMovVehODMCs = leg1Output.Outputset.Output_movement_vehicle_ods_exists
								    .SelectMany(o => o.Output_movement_vehicle_od_mcs)
								    .Where(o => o.Output_movement_vehicle_od.Leg2 == connection.NetworkLeg1.Leg);

							    approachLinkControl.Stroke = (Brush)(approachLinkControl.parentDisplay.MovementArrowColorConverter.Convert(
								  new object[] { allOutputMovVehODMCs.FirstOrDefault(o => o.Output_movement_vehicle_od.Output_leg2.Leg == connection.NetworkLeg2.Leg), colourPropertyName }
								  ,
								  typeof(float), null, CultureInfo.CurrentCulture));
						}
						else {
							approachLinkControl.Stroke = (Brush)(approachLinkControl.parentDisplay.MovementArrowColorConverter.Convert(
								  new object[] { ((movVehOD1Output == null) ? leg1Output : movVehOD1Output),  colourPropertyName }
								  ,
								  typeof(float), null, CultureInfo.CurrentCulture));
						}
					}

					// Thickness is 2 plus twice the converter's integer result: a result of 3
					// gives 8. The route is passed as a third element for the route variant of the
					// property.
					if (colourPropertyName == "TravelSpeedColorCode") {
						SpeedEfficiencyArrowColorConverter speedEfficiencyArrowColorConverter = new SpeedEfficiencyArrowColorConverter();

						approachLinkControl.StrokeThickness = 2 + 
						  ((colourPropertyName == "NoColorCode") ? 0 : 2 * (int)(speedEfficiencyArrowColorConverter.Convert(
							new object[] { ((movVehOD1Output == null) ? leg1Output : movVehOD1Output), "TravelSpeedLineThicknessRoute", Route },
						  typeof(float), null, CultureInfo.CurrentCulture)));

						exitLinkControl.StrokeThickness = 2 +
						  ((colourPropertyName == "NoColorCode") ? 0 : 2 * (int)(speedEfficiencyArrowColorConverter.Convert(
						  new object[] { ((movVehOD2Output == null) ? leg2Output : movVehOD2Output), "TravelSpeedLineThicknessRoute", Route },
						  typeof(float), null, CultureInfo.CurrentCulture)));
					}
					else {
						// The thickness property name comes from the colour name, so "XColorCode"
						// asks for "XLineThickness". "NoColorCode" keeps thickness 2 without
						// calling the converter. Only the approach arrow's thickness is set here.
						MovementDisplayArrowColorConverter movementDisplayArrowColorConverter = new MovementDisplayArrowColorConverter();

						approachLinkControl.StrokeThickness = 2 +
						((colourPropertyName == "NoColorCode") ? 0 : 2 * (int) movementDisplayArrowColorConverter.Convert(
						  new object[] { ((movVehOD1Output == null) ? leg1Output : movVehOD1Output), colourPropertyName.Replace("ColorCode", "LineThickness") },
						  typeof(float), null, CultureInfo.CurrentCulture));
					}

					// The flag logic runs only when a class list exists. The high flow ratio below
					// is true only when the network and its assignment scheme both exist and the
					// minimum site movement demand is not applied.
					if (allOutputMovVehODMCs != null) {
						bool bHasHighFlowRatio;

						#region Determining bHasHighFlowRatio

						AlroVex.SI.Data.Network network = Network;

						if (network == null) {

							bHasHighFlowRatio = false;
						}
						else {
							AlroVex.SI.Data.AssignScheme assignScheme = network.AssignScheme;

							if (assignScheme == null) {

								bHasHighFlowRatio = false;
							}
							else {

								bHasHighFlowRatio = (!assignScheme.SchemeParameter.IsMinimumSiteMovementDemandApplied);
							}
						}

						#endregion

						// In a network display the flag is true when any class output of the
						// second leg's site that the second site's selected volume bin holds has
						// zero capacity-constrained flow. Outputs of 0 and 12 give true; 5 and 12
						// give false.
						if (IsNetworkDisplay) {
							bHasUserSpecifiedCapacityAdj =
							RetrieveSiteMovVehODMCsFromVolumeBin(connection.NetworkLeg2.Leg.Site, Network.SelectedNetworkScenario
								.GetSiteScenarioByNetworkSite(connection.NetworkLeg2.NetworkSite)
								.SelectedVolumeBin)
							.Where(o => o.Flow_capconstr == 0F).Any();
						}
						else { 
							// Outside the network display, the volume bin comes from the network's
							// selected scenario rather than the display's scenario. Only the first
							// movement class in the list is checked against it (its own volume
							// without a bin); a leg without movements has none.
							var volumeBin = connection.NetworkLeg2.NetworkSite.Network.SelectedNetworkScenario.GetSiteScenarioByNetworkSite(connection.NetworkLeg2.NetworkSite).SelectedVolumeBin;

							// Only the first class row is checked. An empty list gives null, the
							// ?. comparison with 0 is then false, and the flag ends false.
							var MvODMCsFromVolumeBin = allOutputMovVehODMCs.FirstOrDefault()?.MovVehODMC;

							bHasUserSpecifiedCapacityAdj = (MvODMCsFromVolumeBin?.GetVolume(volumeBin) == 0) && bHasHighFlowRatio;
						}
					}
				}
				else {
					// A plain display shows "N/A" on an unconnected or off-route approach; NA, OD
					// and split displays leave it blank.
					approachLinkControl.Text = (!IsNADisplay && !IsODDisplay && !IsSplitDisplay) ? "N/A" : string.Empty;
					approachLinkControl.IsTextButton = false;
				}

				// These ids force an "NA" text button on the approach arrow and add the footnote;
				// id 6 also matches the exit test below, so the footnote is added twice.
				if (approachLinkControl.parentDisplay.MovementDisplayInfo.Movementdisplay_id == 23
				 || approachLinkControl.parentDisplay.MovementDisplayInfo.Movementdisplay_id == 6
				 || approachLinkControl.parentDisplay.MovementDisplayInfo.Movementdisplay_id == 53) {

					AddPopupMovClassNAFootnote();
					approachLinkControl.Text = "NA";
					approachLinkControl.IsTextButton = true;
				}

				// The exit arrow gets the same forced "NA" label for ids 6 and 15, whether or not
				// it is on the route.
				if (exitLinkControl.parentDisplay.MovementDisplayInfo.Movementdisplay_id == 6
				 || exitLinkControl.parentDisplay.MovementDisplayInfo.Movementdisplay_id == 15) {
					AddPopupMovClassNAFootnote();
					exitLinkControl.Text = "NA";
					exitLinkControl.IsTextButton = true;
				}

				// Runs after all the NA overrides above, so it receives the final text and the
				// outputs looked up for this connection: each leg's output (its class row on a class
				// page) where its movement's is missing, as the arrow colours take it.
				SetInternalLinkControlText(approachLinkControl, exitLinkControl, (object) movVehOD1Output ?? leg1Output, (object) movVehOD2Output ?? leg2Output, leg1Output, leg2Output, connection,
				  (movVehOD1Output != null) ? movementODMCOutput : leg1Output?.CurrentVersionOutputLegMCs.FirstOrDefault(o => o.MC_class == MCClass),
				  (movVehOD2Output != null) ? (object) allOutputMovVehODMCs?.FirstOrDefault() : leg2Output?.CurrentVersionOutputLegMCs.FirstOrDefault(o => o.MC_class == MCClass));

				// An off-route exit arrow is only prepared here; this region does not add it to
				// Children. Id 32 adds the footnote first, and a non-dummy arrow is cleared but
				// kept as a text button.
				if (exitLinkControl.NotInRoute) {
					if (exitLinkControl.parentDisplay.MovementDisplayInfo.Movementdisplay_id == 32) {
						AddPopupMovClassNAFootnote();
					}
					if (!(exitLinkControl.IsDummyArrow)) {
						exitLinkControl.Text = string.Empty;
						exitLinkControl.IsTextButton = true;
					}
					exitLinkControl.StrokeThickness = 2d;

				}

				// Applied last so that button icons override any IsTextButton set above.
				if(approachLinkControl.parentDisplay.UseButtonIcons) {
					approachLinkControl.IsTextButton = false;
				}

				// In the west-facing case the approach arrow is added whether or not it was
				// coloured.
				this.Children.Add(approachLinkControl);

			}
			else if (!(connection.NetworkLeg2.NetworkSite == null)) {
				// Here the second leg faces west, so the exit arrow is cleared and thinned first.
				// A connection whose second network site is null adds no approach arrow at all.
				exitLinkControl.Text = string.Empty;
				exitLinkControl.StrokeThickness = 2d;

				// Same two-source leg lookup as the west-facing case.
				leg2Output = (AssignScheme != null)
				  ? AssignScheme.GetNetworkSiteOutputset(connection.NetworkLeg2.NetworkSite).Output_legs.SingleOrDefault(o => o.Leg == connection.NetworkLeg2.Leg)
					: (connection.NetworkLeg2.NetworkSite.SiteOutputset != null)
						? connection.NetworkLeg2.NetworkSite.SiteOutputset.Output_legs.SingleOrDefault(o => o.Leg == connection.NetworkLeg2.Leg)
						: null;

				// Mirror of the west-facing case. It checks that the first leg's approach is
				// connected to the second leg, that the approach is on the route, and that the
				// first leg has no pedestrian movements or the display does not show them.
				if (connection.NetworkLeg1.ApproachConnectedLeg == connection.NetworkLeg2 && approachIsOnRoute && (!connection.NetworkLeg1.Leg.HasPedMov || !ShowPedMovements)) {

					// A leg with several exits has several movements; the approach arrow then
					// takes the leg's output, as where it has none.
					IEnumerable<Output_movement_vehicle_od> leg1Movements = (AssignScheme != null)
					  ? AssignScheme.GetNetworkSiteOutputset(connection.NetworkLeg1.NetworkSite).Output_movement_vehicle_ods
						 .Where(o => o.Leg1 == connection.NetworkLeg1.Leg)
				    : (connection.NetworkLeg1.NetworkSite.SiteOutputset != null)
						  ? connection.NetworkLeg1.NetworkSite.SiteOutputset.Output_movement_vehicle_ods
							.Where(o => o.Leg1 == connection.NetworkLeg1.Leg)
							: null;
					// As with the first lookup, only a single movement is used; zero or several
					// leave it null.
					movVehOD1Output = leg1Movements?.Count() == 1 ? leg1Movements.First() : null;

					// The first leg's output is fetched for the fallback in the converter calls
					// below.
					leg1Output = (AssignScheme != null)
					  ? AssignScheme.GetNetworkSiteOutputset(connection.NetworkLeg1.NetworkSite).Output_legs.SingleOrDefault(o => o.Leg == connection.NetworkLeg1.Leg)
						: (connection.NetworkLeg1.NetworkSite.SiteOutputset != null)
							? connection.NetworkLeg1.NetworkSite.SiteOutputset.Output_legs.SingleOrDefault(o => o.Leg == connection.NetworkLeg1.Leg)
							: null;

					// The approach and exit colour pick and thickness mirror the west-facing case,
					// but the travel-speed thickness uses the site-or-network property and passes
					// no route.
					if (colourPropertyName == "TravelSpeedColorCode") {
						SpeedEfficiencyArrowColorConverter speedEfficiencyArrowColorConverter = new SpeedEfficiencyArrowColorConverter();

						approachLinkControl.Stroke = (Brush)(speedEfficiencyArrowColorConverter.Convert(
						  new object[] { ((movVehOD1Output == null) ? leg1Output : movVehOD1Output), "TravelSpeedColorCodeSiteOrNetwork" },
						  typeof(float), null, CultureInfo.CurrentCulture));

						exitLinkControl.Stroke = (Brush)(speedEfficiencyArrowColorConverter.Convert(
						  new object[] { ((movVehOD2Output == null) ? leg2Output : movVehOD2Output), "TravelSpeedColorCodeSiteOrNetwork" },
						  typeof(float), null, CultureInfo.CurrentCulture));
					}
					// A display that names no colour property (the input displays) leaves the arrows' colour
					// and thickness as they are.
					else if (colourPropertyName != null) {
						allOutputMovVehODMCs = (colourPropertyName != "NoColorCode")
							? connection.NetworkLeg2.Leg.SortedExistingMovVehODs
								.SelectMany(n => n.SortedExistingOutputMovVehODMCs)
							: null;


						if (IsSiteDisplay) { 
								allOutputMovVehODMCs = leg2Output.Outputset.Output_movement_vehicle_ods_exists
							       .SelectMany(o => o.Output_movement_vehicle_od_mcs)
							       .Where(o => o.Output_movement_vehicle_od.Leg2 == connection.NetworkLeg1.Leg);

							approachLinkControl.Stroke = (Brush)(approachLinkControl.parentDisplay.MovementArrowColorConverter.Convert
							  (new object[] { allOutputMovVehODMCs.FirstOrDefault(o => o.Output_movement_vehicle_od.Output_leg2.Leg == connection.NetworkLeg1.Leg), colourPropertyName },
							  typeof(float), null, CultureInfo.CurrentCulture));
						}				
						else {
							approachLinkControl.Stroke = (Brush)(approachLinkControl.parentDisplay.MovementArrowColorConverter.Convert
							  (new object[] { ((movVehOD1Output == null) ? leg1Output : movVehOD1Output), colourPropertyName },
							  typeof(float), null, CultureInfo.CurrentCulture));
						}
					}

					// The exit arrow's thickness is set only for travel speed; for other
					// properties it keeps the 2 set above.
					if (colourPropertyName == "TravelSpeedColorCode") {
						SpeedEfficiencyArrowColorConverter speedEfficiencyArrowColorConverter = new SpeedEfficiencyArrowColorConverter();

						approachLinkControl.StrokeThickness = 2 +
						  ((colourPropertyName == "NoColorCode") ? 0 : 2 * (int) (speedEfficiencyArrowColorConverter.Convert(
						  new object[] { ((movVehOD1Output == null) ? leg1Output : movVehOD1Output), "TravelSpeedLineThicknessSiteOrNetwork" },
						  typeof(float), null, CultureInfo.CurrentCulture)));

						exitLinkControl.StrokeThickness = 2 +
						  ((colourPropertyName == "NoColorCode") ? 0 : 2 * (int)(speedEfficiencyArrowColorConverter.Convert(
						  new object[] { ((movVehOD2Output == null) ? leg2Output : movVehOD2Output), "TravelSpeedLineThicknessSiteOrNetwork" },
						  typeof(float), null, CultureInfo.CurrentCulture)));
					}
					else if (colourPropertyName != null) {
						MovementDisplayArrowColorConverter movementDisplayArrowColorConverter = new MovementDisplayArrowColorConverter();

						approachLinkControl.StrokeThickness = 2 +
						((colourPropertyName == "NoColorCode") ? 0 : 2 * (int)movementDisplayArrowColorConverter.Convert(
						  new object[] { ((movVehOD1Output == null) ? leg1Output : movVehOD1Output), colourPropertyName.Replace("ColorCode", "LineThickness") },
						  typeof(float), null, CultureInfo.CurrentCulture));
					}

					// The TWSC test here reads the second leg's approach control.
					if (connection.NetworkLeg2.Leg.Approach_control == 1) {
						approachLinkControl.Text = "NA (TWSC)";
					}
					else {
						// In NA and OD displays the approach arrow becomes a text button labelled
						// "N/A" or "0" whatever its colour; other displays leave the text empty.
						if (IsNADisplay) {
							approachLinkControl.IsTextButton = true;
							approachLinkControl.Text = "N/A";

						}
						else if (IsODDisplay) {
							approachLinkControl.IsTextButton = true;
							approachLinkControl.Text = "0";
						}

					}

					// Id 2 overrides these with the "NA" footnote label.
					if (approachLinkControl.parentDisplay.MovementDisplayInfo.Movementdisplay_id == 2) {
						AddPopupMovClassNAFootnote();
						approachLinkControl.Text = "NA";
						approachLinkControl.IsTextButton = true;
					}

					// Called after the label overrides, with the same output and class-row
					// fallbacks as the west-facing call.
					SetInternalLinkControlText(approachLinkControl, exitLinkControl, (object) movVehOD1Output ?? leg1Output, (object) movVehOD2Output ?? leg2Output, leg1Output, leg2Output, connection,
					  (movVehOD1Output != null) ? movementODMCOutput : leg1Output?.CurrentVersionOutputLegMCs.FirstOrDefault(o => o.MC_class == MCClass),
					  (movVehOD2Output != null) ? (object) allOutputMovVehODMCs?.FirstOrDefault() : leg2Output?.CurrentVersionOutputLegMCs.FirstOrDefault(o => o.MC_class == MCClass));

					// An off-route exit arrow is turned into a dummy arrow here, so the clean-up
					// after this region clears any text it still holds.
					if (exitLinkControl.NotInRoute) {
						if (!(exitLinkControl.IsDummyArrow))
							exitLinkControl.Text = string.Empty;
						exitLinkControl.StrokeThickness = 2d;
						exitLinkControl.IsTextButton = false;
						exitLinkControl.IsDummyArrow = true;
					}

					if(approachLinkControl.parentDisplay.UseButtonIcons) {
						approachLinkControl.IsTextButton = false;
					}

					this.Children.Add(approachLinkControl);
				}


				else {
					// With no approach connection and the exit off the route, the approach arrow
					// is not added. Ids 32, 53 and 5 add the footnote.
					if (exitLinkControl.NotInRoute) {
						if (exitLinkControl.parentDisplay.MovementDisplayInfo.Movementdisplay_id == 32 || exitLinkControl.parentDisplay.MovementDisplayInfo.Movementdisplay_id == 53 || exitLinkControl.parentDisplay.MovementDisplayInfo.Movementdisplay_id == 5) {
							AddPopupMovClassNAFootnote();
						}
						if (!(exitLinkControl.IsDummyArrow))
							exitLinkControl.Text = string.Empty;
						exitLinkControl.StrokeThickness = 2d;
						exitLinkControl.IsTextButton = false;

						// A separate exit-direction arrow is added in its place and carries the
						// "N.A." label.
						var dummyArrowNode = new SimpleDisplayNodeCurvedLink(legControl2, connection.NetworkLeg2.Leg.Orientation,
						legControl1, connection.NetworkLeg1.Leg.Orientation, this, -curveAngle, connection.ZIndex) {
							NotInRoute = !exitIsOnRoute,
							Name = "exitLinkControl",
							bShowMovement = bShowLastMovementTailExit
						};

						// Transparent stroke and arrowhead fill hide the line, so only the label
						// shows.
						dummyArrowNode.Stroke = Brushes.Transparent;
						dummyArrowNode.ArrowLine.Fill = Brushes.Transparent;
						dummyArrowNode.IsDummyArrow = true;
						dummyArrowNode.Text = "N.A.";
						dummyArrowNode.IsTextButton = false;

						this.Children.Add(dummyArrowNode);

					}
					else {
						// With the exit on the route, the uncoloured approach arrow is added.
						if(approachLinkControl.parentDisplay.UseButtonIcons) {
							approachLinkControl.IsTextButton = false;
						}

						this.Children.Add(approachLinkControl);
					}
				}

			}
			#endregion

			// A dummy exit arrow that still has text is cleared and made a non-button. A null Text
			// also passes the != "" test.
			if (exitLinkControl.NotInRoute && exitLinkControl.Text != "") {
				if (exitLinkControl.IsDummyArrow) {
					exitLinkControl.Text = string.Empty;
					exitLinkControl.IsTextButton = false;
				}
			}

			#region Setting changes to link control appearance

			// The exit arrow is coloured only with the same connection and route test as the
			// approach arrow, except that the pedestrian test uses the second leg.
			if (connection.NetworkLeg2.ExitConnectedLeg == connection.NetworkLeg1 && exitIsOnRoute && (!connection.NetworkLeg2.Leg.HasPedMov || !ShowPedMovements)) {

				// Recomputed here because the west-facing branch may not have set it.
				movVehOD2Output = (AssignScheme != null)
				  ? AssignScheme.GetNetworkSiteOutputset(connection.NetworkLeg2.NetworkSite).Output_movement_vehicle_ods.SingleOrDefault(
					o => o.Leg2 == connection.NetworkLeg1.Leg)
					: (connection.NetworkLeg2.NetworkSite.SiteOutputset != null)
					  ? connection.NetworkLeg2.NetworkSite.SiteOutputset.Output_movement_vehicle_ods.SingleOrDefault(
						o => o.Leg2 == connection.NetworkLeg1.Leg)
					  : null;

				// Unlike the lookups above, this one ignores AssignScheme and reads the site's own
				// output set.
				leg2Output = (connection.NetworkLeg2.NetworkSite.SiteOutputset != null) ?
				  connection.NetworkLeg2.NetworkSite.SiteOutputset.Output_legs.SingleOrDefault(o => o.Leg == connection.NetworkLeg2.Leg)
					: null;

				if (colourPropertyName == "TravelSpeedColorCode") {
					SpeedEfficiencyArrowColorConverter speedEfficiencyArrowColorConverter = new SpeedEfficiencyArrowColorConverter();

					approachLinkControl.Stroke = (Brush)(speedEfficiencyArrowColorConverter.Convert(
					  new object[] { ((movVehOD1Output == null) ? leg1Output : movVehOD1Output), "TravelSpeedColorCodeSiteOrNetwork" },
					  typeof(float), null, CultureInfo.CurrentCulture));

					exitLinkControl.Stroke = (Brush)(speedEfficiencyArrowColorConverter.Convert(
					  new object[] { ((movVehOD2Output == null) ? leg2Output : movVehOD2Output), "TravelSpeedColorCodeSiteOrNetwork" },
					  typeof(float), null, CultureInfo.CurrentCulture));
				}
				// A display that names no colour property (the input displays) leaves the arrows' colour
				// and thickness as they are.
				else if (colourPropertyName != null) {
					// leg2Output is read without a null check here. Its class rows are used unless
					// the property is "NoColorCode".
					allOutputMovVehODMCs = (colourPropertyName != "NoColorCode")
						? leg2Output.Output_movement_vehicle_ods_exists
							.SelectMany(n => n.SortedExistingOutputMovVehODMCs)
						: null;

					// In a site display, a list that is empty or has all volumes zero is coloured
					// from the first row's volume record in the first site's selected volume bin.
					// With no rows, the converter receives null.
					if (IsSiteDisplay) {
						if (allOutputMovVehODMCs == null || allOutputMovVehODMCs.All(o => o.MovVehODMC.Volume == 0))
						{
							var volumeBin = Network.SelectedNetworkScenario.GetSiteScenarioByNetworkSite(connection.NetworkLeg1.NetworkSite).SelectedVolumeBin;

							exitLinkControl.Stroke = (Brush) (exitLinkControl.parentDisplay.MovementArrowColorConverter.Convert
							  (new object[] { allOutputMovVehODMCs?.FirstOrDefault()?.RetrieveSiteVolumeMovVehODMCFromVolumeBin(volumeBin), colourPropertyName },
							  typeof(float), null, CultureInfo.CurrentCulture));
						}
						else {
							// Otherwise the colour comes from the first row whose movement's
							// origin leg is the second leg.
							exitLinkControl.Stroke = (Brush) (exitLinkControl.parentDisplay.MovementArrowColorConverter.Convert(
								  new object[] { allOutputMovVehODMCs.FirstOrDefault(o => o.Output_movement_vehicle_od.Origin_leg == connection.NetworkLeg2.Leg),
								  colourPropertyName },
								  typeof(float), null, CultureInfo.CurrentCulture));
						}
					}
					else {
						// This keys on movVehOD1Output when it is set and falls back to
						// leg2Output.
						exitLinkControl.Stroke = (Brush) (exitLinkControl.parentDisplay.MovementArrowColorConverter.Convert
						  (new object[] { ((movVehOD1Output == null) ? leg2Output : movVehOD1Output), colourPropertyName },
						  typeof(float), null, CultureInfo.CurrentCulture));
					}

				}

				// Exit thickness follows the same rule as the approach: 2 plus twice the
				// converter's integer result, or 2 for "NoColorCode".
				if (colourPropertyName == "TravelSpeedColorCode") {
					SpeedEfficiencyArrowColorConverter speedEfficiencyArrowColorConverter = new SpeedEfficiencyArrowColorConverter();
					exitLinkControl.StrokeThickness = 2 +
					  ((colourPropertyName == "NoColorCode") ? 0 : 2 * (int) (speedEfficiencyArrowColorConverter.Convert(
					  new object[] { ((movVehOD2Output == null) ? leg2Output : movVehOD2Output), "TravelSpeedLineThicknessRoute", Route },
					  typeof(float), null, CultureInfo.CurrentCulture)));

				}
				else if (colourPropertyName != null) {
					MovementDisplayArrowColorConverter movementDisplayArrowColorConverter = new MovementDisplayArrowColorConverter();

					exitLinkControl.StrokeThickness = 2 +
					((colourPropertyName == "NoColorCode") ? 0 : 2 * (int) movementDisplayArrowColorConverter.Convert(
					  new object[] { ((movVehOD2Output == null) ? leg2Output : movVehOD2Output), colourPropertyName.Replace("ColorCode", "LineThickness") },
					  typeof(float), null, CultureInfo.CurrentCulture));
				}

				// The high flow ratio is computed the same way as in the approach branch.
				if (allOutputMovVehODMCs != null) {
					bool bHasHighFlowRatio;

					#region Determining bHasHighFlowRatio

					AlroVex.SI.Data.Network network = Network;

					if(network == null) {

						bHasHighFlowRatio = false;
					} else {
						AlroVex.SI.Data.AssignScheme assignScheme = network.AssignScheme;

						if(assignScheme == null) {

							bHasHighFlowRatio = false;
						} else {

							bHasHighFlowRatio = (!assignScheme.SchemeParameter.IsMinimumSiteMovementDemandApplied);
						}

					}
					
					#endregion

					// Same network-display test as in the approach branch, again on the second
					// leg's site.
					if (IsNetworkDisplay) {
						bHasUserSpecifiedCapacityAdj =
							RetrieveSiteMovVehODMCsFromVolumeBin(connection.NetworkLeg2.Leg.Site, Network.SelectedNetworkScenario
								.GetSiteScenarioByNetworkSite(connection.NetworkLeg2.NetworkSite).SelectedVolumeBin)
							.Where(o => o.Flow_capconstr == 0F).Any();
					}
					else {
						// Outside the network display the flag changes only when all volumes are
						// zero or the class row's flow is zero. It then becomes true only for a
						// zero-flow class row with a high flow ratio, so all-zero volumes with a
						// row flow of 5 set it false.
						if (allOutputMovVehODMCs.All(o => o.MovVehODMC.Volume == 0) || (movementODMCOutput != null && movementODMCOutput.Flow_capconstr == 0F))
							bHasUserSpecifiedCapacityAdj = (movementODMCOutput != null && movementODMCOutput.Flow_capconstr == 0F) && bHasHighFlowRatio;
					}
				}

				// Button icons override text buttons before the exit arrow is added.
				if (exitLinkControl.parentDisplay.UseButtonIcons) {
					exitLinkControl.IsTextButton = false;
				}

				this.Children.Add(exitLinkControl);
			}
			else {  

				// A plain display shows "N/A" on an unconnected or off-route exit; NA, OD and
				// split displays leave it blank.
				exitLinkControl.Text = (!IsNADisplay && !IsODDisplay && !IsSplitDisplay) ? "N/A" : string.Empty;
				exitLinkControl.IsTextButton = false;

				// An off-route exit arrow is never added here. Ids 32, 6 and 53 add a transparent
				// dummy arrow labelled "N.A." in its place; other ids turn it into a dummy arrow.
				if (exitLinkControl.NotInRoute) {
						if (exitLinkControl.parentDisplay.MovementDisplayInfo.Movementdisplay_id == 32 || exitLinkControl.parentDisplay.MovementDisplayInfo.Movementdisplay_id == 6 || exitLinkControl.parentDisplay.MovementDisplayInfo.Movementdisplay_id == 53) {
						AddPopupMovClassNAFootnote();

						exitLinkControl.Text = "NA";
						exitLinkControl.IsTextButton = true;

						// Built like the dummy arrow above, with the reverse endpoints and negated
						// curve angle of the exit arrow.
						var dummyArrowNode = new SimpleDisplayNodeCurvedLink(legControl2, connection.NetworkLeg2.Leg.Orientation,
						legControl1, connection.NetworkLeg1.Leg.Orientation, this, -curveAngle, connection.ZIndex) {
							NotInRoute = !exitIsOnRoute,
							Name = "exitLinkControl",
							bShowMovement = bShowLastMovementTailExit
						};

						dummyArrowNode.Stroke = Brushes.Transparent;
						dummyArrowNode.ArrowLine.Fill = Brushes.Transparent;
						dummyArrowNode.IsDummyArrow = true;

						dummyArrowNode.Text = "N.A.";
						dummyArrowNode.IsTextButton = false;

						this.Children.Add(dummyArrowNode);
					} else  {
						// An arrow that was already a dummy keeps its text here, and the check at
						// the end clears it.
						if (!exitLinkControl.IsDummyArrow)
							exitLinkControl.Text = string.Empty;
						exitLinkControl.StrokeThickness = 2d;
						exitLinkControl.IsTextButton = false;
						exitLinkControl.IsDummyArrow = true;
					}
				}
				else {
						// An exit arrow on the route but not connected is still added, with the
						// label chosen above.
						if (exitLinkControl.parentDisplay.UseButtonIcons) {
							exitLinkControl.IsTextButton = false;
						}

						this.Children.Add(exitLinkControl);
				}
			}

			#endregion

			// Repeats the earlier clean-up, because this region can leave text on a dummy arrow.
			// For example, "N/A" set above survives on an exit arrow already made a dummy at the
			// approach stage.
			if (exitLinkControl.NotInRoute && exitLinkControl.Text != "") {
				if (exitLinkControl.IsDummyArrow) {
					exitLinkControl.Text = string.Empty;
					exitLinkControl.IsTextButton = false;
				}
			}
		}
	}
}
