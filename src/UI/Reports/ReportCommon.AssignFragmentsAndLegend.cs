/*
 * Turns numeric report fragment ids into flow-document pages built from an assignment scheme's
 * outputs for a network, a network by routes, a route or a network site, and draws the signal
 * timing legend table. Each id is read as a category (id / 100) and an item (id % 100); the item
 * often picks a display option or resource display. Input and layout pages are handed to the
 * matching non-scheme Insert method. Output pages are added only when the scheme has outputs, and
 * each page object gets its subject, the scheme and any template fragment, has its sections copied
 * into the document, and is added to the caller's dispose list. Site pages of a common control
 * group share the caller's CCGFragments list so that each group page is added once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.ReportFragments.AssignNetworkReportFragments;
using AlroVex.SI.UI.ReportFragments.AssignNetworkRoutesReportFragments;
using AlroVex.SI.UI.ReportFragments.AssignRouteReportFragments;
using AlroVex.SI.UI.ReportFragments.AssignNetworkSiteCCGReportFragments;
using AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.UI.Data;
using AlroVex.SI.Data;
using TextAlignment = System.Windows.TextAlignment;

namespace AlroVex.SI.UI.Reports;

internal static partial class ReportCommon
{
	/// <summary>
	/// Adds the network report page numbered fragmentID (the numbers of InsertNetworkFragment)
	/// with the outputs of the assignment scheme: the input pages (layout, sites, movement
	/// inputs) are the network's; the result pages are the scheme's, when the scheme has
	/// network outputs. An unknown number adds nothing.
	/// </summary>
	public static void InsertAssignNetworkFragment(int fragmentID, Network network, AssignScheme scheme, ref FlowDocument document, ref List<object> _objectToDisposeList, int mClass = 0, bool isUserReport = false, UserReportTemplateReportFragment? userReportTemplateReportFragment = null)
	{
		// The id splits into a category and an item: 20305 is category 203, item 5, so one case
		// covers a whole numbered family of pages.
		int category = fragmentID / 100;
		// These ids go to InsertNetworkFragment with the network and no scheme. They are handled
		// before the output check, so they are added even when the scheme is null or has no
		// network outputs.
		if (fragmentID == 20101 || fragmentID == 20102 || category == 216)
		{
			InsertNetworkFragment(fragmentID, network, ref document, ref _objectToDisposeList, mClass, isUserReport, userReportTemplateReportFragment);
			return;
		}
		// Approach distances and diagnostics are also handled before the output check, so they
		// need the scheme object but not its network outputs.
		if (fragmentID == 21201)
		{
			// Fixed resource display 30. SingleOrDefault throws if two resources share that id; if
			// none has it, the page is still added with a null display.
			AddAssignNetworkFragment(new AssignNetworkApproachDistancesFlowDoc { MovementDisplayInfo = SIResourceManager.ResMovementDisplays.SingleOrDefault(md => md.Movementdisplay_id == 30) },
				"Network Approach Distances", network, scheme, ref document, ref _objectToDisposeList, isUserReport, userReportTemplateReportFragment);
			return;
		}
		if (fragmentID == 21501)
		{
			AddAssignNetworkFragment(new AssignNetworkDiagnosticsFlowDoc(), "Network Diagnostics", network, scheme, ref document, ref _objectToDisposeList, isUserReport, userReportTemplateReportFragment);
			return;
		}

		// Every page below reads the scheme's network outputs.
		NetworkOutput output = scheme?.NetworkOutput;
		// A null scheme or a scheme without network outputs ends the call here, so no later id
		// adds a page, not even an empty one.
		if (output == null)
			return;

		switch (category)
		{
			// Only items 01 (hourly) and 02 (annual) add a page; other items in 202 add nothing.
			// The null title means no heading paragraph in a user report.
			case 202:
				if (fragmentID == 20201)
					AddAssignNetworkFragment(new AssignNetworkSummaryHourlyFlowDoc(), null, network, scheme, ref document, ref _objectToDisposeList, isUserReport, userReportTemplateReportFragment);
				else if (fragmentID == 20202)
					AddAssignNetworkFragment(new AssignNetworkSummaryAnnualFlowDoc(), null, network, scheme, ref document, ref _objectToDisposeList, isUserReport, userReportTemplateReportFragment);
				return;
			case 203:
				{
					// The option is matched on the last two digits of both ids, so 20305 picks the
					// option whose id ends in 05, whatever its hundreds. SingleOrDefault throws if
					// two options share those digits; no match adds nothing.
					Options_ApproachDisplay approachDisplay = UserSettingsManager.Options_ApproachDisplays.SingleOrDefault(opt => opt.ApproachDisplay_id % 100 == fragmentID % 100);
					if (approachDisplay == null)
						return;
					// The same page class serves approach displays here (IsMovementDisplay false)
					// and movement displays in 213 (true).
					AddAssignNetworkFragment(new AssignNetworkDisplayFlowDoc { IsMovementDisplay = false, MovementDisplayInfo = approachDisplay.ResMovDisplay, MCClass = mClass },
						approachDisplay.Name, network, scheme, ref document, ref _objectToDisposeList, isUserReport, userReportTemplateReportFragment);
					return;
				}
			case 204:
				{
					Options_LaneDisplay laneDisplay = UserSettingsManager.Options_LaneDisplays.SingleOrDefault(opt => opt.LaneDisplay_id % 100 == fragmentID % 100);
					if (laneDisplay == null)
						return;
					AddAssignNetworkFragment(new AssignNetworkLaneDisplayFlowDoc { MovementDisplayInfo = laneDisplay.ResMovDisplay },
						laneDisplay.Name, network, scheme, ref document, ref _objectToDisposeList, isUserReport, userReportTemplateReportFragment);
					return;
				}
			case 205:
			case 206:
			case 207:
			case 208:
			case 217:
				{
					// These pages show one fixed display: arrival (01), demand (02) or input (05)
					// values for the flow displays 33 and 29.
					int displayId = category switch { 205 => 31, 206 => 33, 207 => 34, 208 => 29, _ => 51 };
					// SingleOrDefault throws if two resource displays share the id; a missing one
					// adds nothing.
					Res_movementdisplay movementDisplay = SIResourceManager.ResMovementDisplays.SingleOrDefault(o => o.Movementdisplay_id == displayId);
					if (movementDisplay == null)
						return;
					// Worked cases: 20701 gives display 34 with arrival values and the title
					// suffix " - Arrival"; 20705 gives input values and " - Input"; 20802 gives
					// display 29 and " - Demand".
					bool showArrivalValues = (category == 207 || category == 208) && fragmentID % 100 == 1;
					bool showInputValues = category == 207 && fragmentID % 100 == 5;
					// Input values exist only for 207, so 20805 is neither arrival nor input and
					// is titled " - Demand". Categories 205, 206 and 217 get no suffix.
					string titleSuffix = category != 207 && category != 208 ? "" : showArrivalValues ? " - Arrival" : showInputValues ? " - Input" : " - Demand";
					AddAssignNetworkFragment(new AssignNetworkDisplayFlowDoc { MovementDisplayInfo = movementDisplay, ShowArrivalValues = showArrivalValues, ShowInputValues = showInputValues, MCClass = mClass },
						movementDisplay.Name_Approach + titleSuffix, network, scheme, ref document, ref _objectToDisposeList, isUserReport, userReportTemplateReportFragment);
					return;
				}
			case 209:
				if (fragmentID == 20901)
					AddAssignNetworkFragment(new AssignNetworkSignalOffsetsFlowDoc(), "Site Signal Offsets", network, scheme, ref document, ref _objectToDisposeList, isUserReport, userReportTemplateReportFragment);
				else if (fragmentID == 20902)
					AddAssignNetworkFragment(new AssignNetworkSignalOffsetsRouteFlowDoc(), "Route Signal Offsets", network, scheme, ref document, ref _objectToDisposeList, isUserReport, userReportTemplateReportFragment);
				return;
			case 210:
				// Graphs only for item 01 and analysis flag 0. This page is given null in place of
				// the template fragment, so no template fragment is set on it even in a user
				// report.
				if (fragmentID == 21001 && output.Analysis_method_flag == 0)
					AddAssignNetworkFragment(new AssignNetworkGraphFlowDoc(), "Network Graphs", network, scheme, ref document, ref _objectToDisposeList, isUserReport, null);
				return;
			case 211:
				// Variable-run pages need analysis flag 0 too; any other flag adds nothing for all
				// of category 211.
				if (output.Analysis_method_flag != 0)
					return;
				if (fragmentID == 21101)
					AddAssignNetworkFragment(new AssignNetworkVariableRunHourlyFlowDoc(), null, network, scheme, ref document, ref _objectToDisposeList, isUserReport, userReportTemplateReportFragment);
				else if (fragmentID == 21102)
					AddAssignNetworkFragment(new AssignNetworkVariableRunAnnualFlowDoc(), null, network, scheme, ref document, ref _objectToDisposeList, isUserReport, userReportTemplateReportFragment);
				return;
			case 213:
				{
					// FirstOrDefault here: when several options end in the same two digits the
					// first wins, and no exception is thrown.
					Options_MovementDisplay movementDisplay = UserSettingsManager.Options_MovementDisplays.FirstOrDefault(opt => opt.MovementDisplay_id % 100 == fragmentID % 100);
					if (movementDisplay == null)
						return;
					AddAssignNetworkFragment(new AssignNetworkDisplayFlowDoc { IsMovementDisplay = true, MovementDisplayInfo = movementDisplay.ResMovDisplay, MCClass = mClass },
						movementDisplay.Name, network, scheme, ref document, ref _objectToDisposeList, isUserReport, userReportTemplateReportFragment);
					return;
				}
			case 214:
				// Only item 01 adds the signal phase time display; other items in 214 add nothing.
				if (fragmentID == 21401)
					AddAssignNetworkFragment(new AssignNetworkSignalPhaseTimeDisplayFlowDoc(), null, network, scheme, ref document, ref _objectToDisposeList, isUserReport, userReportTemplateReportFragment);
				return;
		}
	}

	/// <summary>
	/// Copies a page of the scheme's network outputs into the document, after its title in a user
	/// report (when it has one), with the user report's template fragment.
	/// </summary>
	private static void AddAssignNetworkFragment(BaseNetworkFlowDocument fragment, string title, Network network, AssignScheme scheme, ref FlowDocument document, ref List<object> _objectToDisposeList,
		bool isUserReport, UserReportTemplateReportFragment? userReportTemplateReportFragment)
	{
		// In a user report the title paragraph is inserted just before the document's current last
		// block, so that block stays at the end. A null title (the summary pages) adds no heading.
		if (isUserReport && title != null)
			document.Blocks.InsertBefore(document.Blocks.LastBlock, AddNetworkReportFragmentName(title, new Paragraph()));
		fragment.Network = network;
		fragment.AssignScheme = scheme;
		// The template fragment is set only for user reports, so a standard report page keeps its
		// own default.
		if (isUserReport && userReportTemplateReportFragment != null)
			fragment.UserRepTemplateReportFragment = userReportTemplateReportFragment;
		CopyAllSectionsToReport(fragment, ref document);
		// The page object is not disposed here; it goes into _objectToDisposeList, and disposing
		// it is left to whoever owns that list.
		_objectToDisposeList.Add(fragment);
	}

	/// <summary>
	/// Adds the network-by-routes report page numbered fragmentID (the numbers of
	/// InsertNetworkByRoutesFragment) with the outputs of the assignment scheme: the layout pages
	/// are the network's; the summaries and displays are the scheme's, when the scheme has network
	/// outputs. An unknown number adds nothing.
	/// </summary>
	public static void InsertAssignNetworkByRoutesFragment(int fragmentID, Network network, AssignScheme scheme, ref FlowDocument document, ref List<object> _objectToDisposeList, int mClass = 0, bool isUserReport = false, UserReportTemplateReportFragment? userReportTemplateReportFragment = null)
	{
		// Example: 20401 is category 204, item 1.
		int category = fragmentID / 100;
		// Category 201 holds the layout pages, handed to InsertNetworkByRoutesFragment without the
		// scheme and before the output check.
		if (category == 201)
		{
			InsertNetworkByRoutesFragment(fragmentID, network, ref document, ref _objectToDisposeList, mClass, isUserReport, userReportTemplateReportFragment);
			return;
		}
		// Every page after this point needs the scheme's network outputs; without them the call
		// adds nothing.
		if (scheme?.NetworkOutput == null)
			return;

		switch (category)
		{
			case 202:
				if (fragmentID == 20201)
					AddAssignNetworkFragment(new AssignNetworkRoutesSummaryHourlyFlowDoc(), null, network, scheme, ref document, ref _objectToDisposeList, isUserReport, userReportTemplateReportFragment);
				else if (fragmentID == 20202)
					AddAssignNetworkFragment(new AssignNetworkRoutesSummaryAnnualFlowDoc(), null, network, scheme, ref document, ref _objectToDisposeList, isUserReport, userReportTemplateReportFragment);
				return;
			case 203:
				{
					// Unlike the network report, the item is used directly as a resource display
					// id: 20331 picks resource display 31. SingleOrDefault throws if two resources
					// share it.
					Res_movementdisplay approachDisplay = SIResourceManager.ResMovementDisplays.SingleOrDefault(o => o.Movementdisplay_id == fragmentID % 100);
					if (approachDisplay == null)
						return;
					AddAssignNetworkFragment(new AssignNetworkRoutesDisplayFlowDoc { MovementDisplayInfo = approachDisplay },
						approachDisplay.Name_Approach, network, scheme, ref document, ref _objectToDisposeList, isUserReport, userReportTemplateReportFragment);
					return;
				}
			case 204:
				{
					// The sorted lane display options are matched on their resource's lane display
					// id, not on the option id; duplicates throw and no match adds nothing.
					Options_LaneDisplay laneDisplay = UserSettingsManager.SortedOptions_LaneDisplays.SingleOrDefault(o => o.ResMovDisplay.Lanedisplay_id == fragmentID % 100);
					if (laneDisplay == null)
						return;
					AddAssignNetworkFragment(new AssignNetworkRoutesLaneDisplayFlowDoc { MovementDisplayInfo = laneDisplay.ResMovDisplay },
						laneDisplay.Name, network, scheme, ref document, ref _objectToDisposeList, isUserReport, userReportTemplateReportFragment);
					return;
				}
			case 205:
			case 206:
			case 207:
			case 208:
			case 217:
				{
					// One fixed display each: arrival (01), demand (02) or input (05) values for the
					// flow displays 34 and 29.
					int displayId = category switch { 205 => 31, 206 => 33, 207 => 34, 208 => 29, _ => 51 };
					Res_movementdisplay movementDisplay = SIResourceManager.ResMovementDisplays.SingleOrDefault(o => o.Movementdisplay_id == displayId);
					if (movementDisplay == null)
						return;
					bool showArrivalValues = (category == 207 || category == 208) && fragmentID % 100 == 1;
					bool showInputValues = category == 207 && fragmentID % 100 == 5;
					AddAssignNetworkFragment(new AssignNetworkRoutesDisplayFlowDoc { MovementDisplayInfo = movementDisplay, ShowArrivalValues = showArrivalValues, ShowInputValues = showInputValues, MCClass = mClass },
						movementDisplay.Name_Approach, network, scheme, ref document, ref _objectToDisposeList, isUserReport, userReportTemplateReportFragment);
					return;
				}
			case 213:
				{
					// The item is matched against the resource's movement display id, and
					// FirstOrDefault takes the first option when several share it.
					int fragmentMovDisplayID = fragmentID % 100;
					Options_MovementDisplay movementDisplay = UserSettingsManager.Options_MovementDisplays
						.FirstOrDefault(o => o.ResMovDisplay.Movementdisplay_id == fragmentMovDisplayID);
					if (movementDisplay == null)
						return;
					AddAssignNetworkFragment(new AssignNetworkRoutesDisplayFlowDoc { IsMovementDisplay = true, MovementDisplayInfo = movementDisplay.ResMovDisplay, MCClass = mClass },
						movementDisplay.Name, network, scheme, ref document, ref _objectToDisposeList, isUserReport, userReportTemplateReportFragment);
					return;
				}
		}
	}

	/// <summary>
	/// Adds the route report page numbered fragmentID (the numbers of InsertRouteFragment) with
	/// the outputs of the assignment scheme, when the scheme has network outputs: the route's
	/// layout, summaries, travel performance, displays and time-distance diagram. An unknown
	/// number adds nothing.
	/// </summary>
	public static void InsertAssignRouteFragment(int fragmentID, Route route, AssignScheme scheme, ref FlowDocument document, ref List<object> _objectToDisposeList, int mClass = 0, bool isUserReport = false, UserReportTemplateReportFragment? userReportTemplateReportFragment = null)
	{
		// The two layout pages need only the route and the scheme object, so they are added before
		// the network output check.
		if (fragmentID == 30101)
		{
			AddAssignRouteFragment(new AssignRouteLayoutFlowDoc(), "Route Layout", route, scheme, ref document, ref _objectToDisposeList, isUserReport, userReportTemplateReportFragment);
			return;
		}
		if (fragmentID == 30102)
		{
			AddAssignRouteFragment(new AssignRouteLayoutSitesFlowDoc(), "Sites in Route", route, scheme, ref document, ref _objectToDisposeList, isUserReport, userReportTemplateReportFragment);
			return;
		}
		// From here on a scheme without network outputs adds nothing.
		if (scheme?.NetworkOutput == null)
			return;

		// Example: 30402 is category 304, item 2.
		int category = fragmentID / 100;
		switch (category)
		{
			case 302:
				// Only items 01 (hourly) and 02 (annual) add a summary page.
				if (fragmentID == 30201)
					AddAssignRouteFragment(new AssignRouteSummaryHourlyFlowDoc(), null, route, scheme, ref document, ref _objectToDisposeList, isUserReport, userReportTemplateReportFragment);
				else if (fragmentID == 30202)
					AddAssignRouteFragment(new AssignRouteSummaryAnnualFlowDoc(), null, route, scheme, ref document, ref _objectToDisposeList, isUserReport, userReportTemplateReportFragment);
				return;
			case 303:
				if (fragmentID == 30301)
					AddAssignRouteFragment(new AssignRouteTravelPerformanceFlowDoc(), null, route, scheme, ref document, ref _objectToDisposeList, isUserReport, userReportTemplateReportFragment);
				else if (fragmentID == 30302)
					AddAssignRouteFragment(new AssignRouteTravelMovementPerformanceFlowDoc(), null, route, scheme, ref document, ref _objectToDisposeList, isUserReport, userReportTemplateReportFragment);
				return;
			case 304:
				{
					// The item is the resource display id itself: 30431 picks resource display 31;
					// duplicates throw and no match adds nothing.
					Res_movementdisplay approachDisplay = SIResourceManager.ResMovementDisplays.SingleOrDefault(md => md.Movementdisplay_id == fragmentID % 100);
					if (approachDisplay == null)
						return;
					AddAssignRouteFragment(new AssignRouteDisplayFlowDoc { MovementDisplayInfo = approachDisplay },
						approachDisplay.Name_Approach, route, scheme, ref document, ref _objectToDisposeList, isUserReport, userReportTemplateReportFragment);
					return;
				}
			case 305:
				{
					// Here the option's own LaneDisplay_id is compared with the item, not the id
					// of its resource display.
					Options_LaneDisplay laneDisplay = UserSettingsManager.SortedOptions_LaneDisplays.SingleOrDefault(o => o.LaneDisplay_id == fragmentID % 100);
					if (laneDisplay == null)
						return;
					AddAssignRouteFragment(new AssignRouteLaneDisplayFlowDoc { MovementDisplayInfo = laneDisplay.ResMovDisplay },
						laneDisplay.Name, route, scheme, ref document, ref _objectToDisposeList, isUserReport, userReportTemplateReportFragment);
					return;
				}
			case 306:
				{
					// The diagram is of a class that runs along the whole route: the class asked for
					// when it does, else the first that does.
					int mc = route.MCClasses_ExistInAllPath.Contains(mClass) ? mClass : route.MCClasses_ExistInAllPath.FirstOrDefault();
					// The class name comes from the resource key "mc_name_" plus the class number,
					// e.g. "mc_name_1". If the key is missing or its value is not a string, mcName
					// is null and the title reads "Time-Distance Diagram ()".
					string mcName = Application.Current.TryFindResource("mc_name_" + mc.ToString()) as string;
					AddAssignRouteFragment(new AssignRouteTimeDistanceDiagramFlowDoc { MCClass = mc },
						"Time-Distance Diagram (" + mcName + ")", route, scheme, ref document, ref _objectToDisposeList, isUserReport, userReportTemplateReportFragment);
					return;
				}
			case 307:
			case 308:
			case 310:
			case 311:
			case 312:
				{
					// One fixed display each: arrival (01), demand (02) or input (05) values for the
					// flow displays 34 and 29; the movement performance display (312) of all classes.
					int displayId = category switch { 307 => 34, 308 => 29, 310 => 31, 311 => 33, _ => 51 };
					Res_movementdisplay movementDisplay = SIResourceManager.ResMovementDisplays.SingleOrDefault(o => o.Movementdisplay_id == displayId);
					if (movementDisplay == null)
						return;
					bool showArrivalValues = (category == 307 || category == 308) && fragmentID % 100 == 1;
					bool showInputValues = category == 307 && fragmentID % 100 == 5;
					// Category 312 is given class 0 whatever class was asked for; the other
					// categories pass mClass on.
					AddAssignRouteFragment(new AssignRouteDisplayFlowDoc { MovementDisplayInfo = movementDisplay, ShowArrivalValues = showArrivalValues, ShowInputValues = showInputValues, MCClass = category == 312 ? 0 : mClass },
						movementDisplay.Name_Approach, route, scheme, ref document, ref _objectToDisposeList, isUserReport, userReportTemplateReportFragment);
					return;
				}
			case 309:
				{
					// The option's own MovementDisplay_id is compared with the item;
					// SingleOrDefault throws when two options share it.
					Options_MovementDisplay movementDisplay = UserSettingsManager.Options_MovementDisplays.SingleOrDefault(o => o.MovementDisplay_id == fragmentID % 100);
					if (movementDisplay == null)
						return;
					AddAssignRouteFragment(new AssignRouteDisplayFlowDoc { IsMovementDisplay = true, MovementDisplayInfo = movementDisplay.ResMovDisplay, MCClass = mClass },
						movementDisplay.Name_Approach, route, scheme, ref document, ref _objectToDisposeList, isUserReport, userReportTemplateReportFragment);
					return;
				}
		}
	}

	/// <summary>
	/// Copies a page of the scheme's route outputs into the document, after its title in a user
	/// report (when it has one), with the user report's template fragment.
	/// </summary>
	private static void AddAssignRouteFragment(BaseRouteFlowDocument fragment, string title, Route route, AssignScheme scheme, ref FlowDocument document, ref List<object> _objectToDisposeList,
		bool isUserReport, UserReportTemplateReportFragment? userReportTemplateReportFragment)
	{
		// As in AddAssignNetworkFragment, the heading goes before the document's last block, and
		// only for a user report with a title.
		if (isUserReport && title != null)
			document.Blocks.InsertBefore(document.Blocks.LastBlock, AddRouteReportFragmentName(title, new Paragraph()));
		fragment.Route = route;
		fragment.AssignScheme = scheme;
		if (isUserReport && userReportTemplateReportFragment != null)
			fragment.UserRepTemplateReportFragment = userReportTemplateReportFragment;
		CopyAllSectionsToReport(fragment, ref document);
		// Disposal of the page is left to the owner of _objectToDisposeList.
		_objectToDisposeList.Add(fragment);
	}

	/// <summary>
	/// Runs the full overload with a new, empty group list and flag, so a group page is never
	/// skipped as a repeat from an earlier call and the caller cannot see whether one was omitted.
	/// </summary>
	public static void InsertAssignNetworkSiteFragment(int fragmentID, NetworkSite nsite, AssignScheme scheme, ref FlowDocument document, ref List<object> _objectToDisposeList, int mClass = 0, bool isRouteSite = false, bool isUserReport = false, UserReportTemplateReportFragment? userReportTemplateReportFragment = null)
	{
		List<Tuple<NetworkCCG, int>> CCGFragments = [];
		bool ccgOmitted = false;
		InsertAssignNetworkSiteFragment(fragmentID, nsite, scheme, ref document, ref _objectToDisposeList, ref CCGFragments, ref ccgOmitted, mClass, isRouteSite, isUserReport);
	}

	/// <summary>
	/// Adds the report section numbered fragmentID for one network site to the end of the document
	/// with the outputs of the assignment scheme, as InsertNetworkSiteFragment does with the
	/// site's own outputs: the input pages are the network site's; every other page is the
	/// scheme's page of the fragment, or, for a site of a common control group, the group's page
	/// once per group (a later site of the group sets ccgOmitted). An unrecognised number, or one
	/// whose site condition fails, adds nothing.
	/// </summary>
	public static void InsertAssignNetworkSiteFragment(int fragmentID, NetworkSite nsite, AssignScheme scheme, ref FlowDocument document, ref List<object> _objectToDisposeList,
		ref List<Tuple<NetworkCCG, int>> CCGFragments, ref bool ccgOmitted, int mClass = 0, bool isRouteSite = false, bool isUserReport = false, UserReportTemplateReportFragment? userReportTemplateReportFragment = null)
	{
		// The site's control type (signals, roundabout, sign control, metering) decides below
		// whether a page applies.
		Site site = nsite.Site;

		// Input fragments: the pages of the network site's input, whatever the scheme.
		switch (fragmentID)
		{
			// Input pages need no scheme outputs and are handed to InsertNetworkSiteFragment with
			// the same group bookkeeping.
			case 10101:
			case 10203:
			case 12301:
			case 12401:
				InsertNetworkSiteFragment(fragmentID, nsite, ref document, ref _objectToDisposeList, ref CCGFragments, ref ccgOmitted, mClass, isRouteSite, isUserReport, userReportTemplateReportFragment);
				return;
		}

		// Every fragment below reads the scheme's outputs of the site.
		Outputset outputset = scheme?.GetNetworkSiteOutputset(nsite);
		if (outputset == null)
			return;

		// Example: 10603 is module 106, the lane display whose resource lane display id is 3.
		int moduleId = fragmentID / 100;
		if (moduleId == 106)
		{
			// FirstOrDefault on the resource's lane display id: the first option with that id wins
			// and no match adds nothing.
			Options_LaneDisplay laneDisplay = UserSettingsManager.Options_LaneDisplays.FirstOrDefault(o => o.ResMovDisplay.Lanedisplay_id == fragmentID % 100);
			if (laneDisplay == null)
				return;
			// Only these two display families write their own heading here; the pages of the
			// switch below get no heading from this method.
			if (isUserReport)
				document.Blocks.InsertBefore(document.Blocks.LastBlock, AddSiteReportFragmentName(laneDisplay.Name, new Paragraph()));
			// A null group factory sends even a site of a common control group down the site page
			// path.
			InsertAssignNetworkSiteOrCCGFragment(fragmentID, nsite, scheme, new AssignNetworkSiteLaneDisplayFlowDoc { MovementDisplayInfo = laneDisplay.ResMovDisplay }, null,
				ref document, ref _objectToDisposeList, ref CCGFragments, ref ccgOmitted, isUserReport ? userReportTemplateReportFragment : null);
			return;
		}
		if (moduleId == 105)
		{
			// Movement displays are matched the same way, on the resource's movement display id,
			// and take the requested class.
			Options_MovementDisplay movementDisplay = UserSettingsManager.Options_MovementDisplays.FirstOrDefault(o => o.ResMovDisplay.Movementdisplay_id == fragmentID % 100);
			if (movementDisplay == null)
				return;
			if (isUserReport)
				document.Blocks.InsertBefore(document.Blocks.LastBlock, AddSiteReportFragmentName(movementDisplay.Name, new Paragraph()));
			InsertAssignNetworkSiteOrCCGFragment(fragmentID, nsite, scheme, new AssignNetworkSiteMovementDisplayFlowDoc { MovementDisplayInfo = movementDisplay.ResMovDisplay, MCClass = mClass }, null,
				ref document, ref _objectToDisposeList, ref CCGFragments, ref ccgOmitted, isUserReport ? userReportTemplateReportFragment : null);
			return;
		}

		// The site's included class with number mClass, or null when the site has none.
		// SingleOrDefault throws if two included classes share the number. Only the phase timing
		// and phasing pages use it.
		Movement_class movementClass = site.IncludedMovementClassesWithAllMC.SingleOrDefault(item => item.MC_class == mClass);
		if (fragmentID == 12501)
		{
			// Diagnostics have no group page, so a group member gets its own site page.
			InsertAssignNetworkSiteOrCCGFragment(fragmentID, nsite, scheme, new AssignNetworkSiteDiagnosticsFlowDoc(), null,
				ref document, ref _objectToDisposeList, ref CCGFragments, ref ccgOmitted, isUserReport ? userReportTemplateReportFragment : null);
			return;
		}
		if (fragmentID == 13102)
		{
			// Pedestrian actuation analysis has a group page, so a group member adds the group's
			// page once per group.
			InsertAssignNetworkSiteOrCCGFragment(fragmentID, nsite, scheme, new AssignNetworkSitePedActuationAnalysisFlowDoc(), () => new AssignNetworkSiteCCGPedActuationAnalysisFlowDoc(),
				ref document, ref _objectToDisposeList, ref CCGFragments, ref ccgOmitted, isUserReport ? userReportTemplateReportFragment : null);
			return;
		}

		// Each case sets a site page and, when the page has a group form, a factory for the group
		// page. A case whose site condition fails, or an id not listed, leaves the site page null
		// and adds nothing.
		BaseNetworkSiteOutputFlowDocument networkSiteReport = null;
		Func<BaseNetworkCCGFlowDocument> ccgReport = null;
		switch (fragmentID)
		{
			// Cases with no group factory, such as intersection summaries, LOS summary and the
			// flow pages, give a site page even for a member of a common control group.
			case 10701:
				networkSiteReport = new AssignNetworkSiteIntersectionSummaryHourlyFlowDoc();
				break;
			case 10702:
				networkSiteReport = new AssignNetworkSiteIntersectionSummaryAnnualFlowDoc();
				break;
			case 10301:
				networkSiteReport = new AssignNetworkSiteMovementSummaryVehFlowDoc();
				ccgReport = () => new AssignNetworkSiteCCGMovementSummaryVehFlowDoc();
				break;
			case 10302:
				// Pedestrian movement summary only for a signalised site with running movement
				// pedestrians.
				if (site.IsSignals && site.HasRunningMovementPeds)
				{
					// The same page classes serve ids 10302 and 13103, told apart by
					// StandardReportID, which equals the id's hundreds: 10302 gives 103, 13103
					// gives 131.
					networkSiteReport = new AssignNetworkSiteMovementSummaryPedFlowDoc { StandardReportID = 103 };
					ccgReport = () => new AssignNetworkSiteCCGMovementSummaryPedFlowDoc { StandardReportID = 103 };
				}
				break;
			case 10801:
				networkSiteReport = new AssignNetworkSiteLaneSummaryFlowDoc();
				ccgReport = () => new AssignNetworkSiteCCGLaneSummaryFlowDoc();
				break;
			case 10802:
				networkSiteReport = new AssignNetworkSiteLaneSummaryMergeAnalysisFlowDoc();
				ccgReport = () => new AssignNetworkSiteCCGLaneSummaryMergeAnalysisFlowDoc();
				break;
			case 10803:
				networkSiteReport = new AssignNetworkSiteLaneSummaryVariableDemandAnalysisFlowDoc();
				ccgReport = () => new AssignNetworkSiteCCGLaneSummaryVariableDemandAnalysisFlowDoc();
				break;
			case 10901:
				networkSiteReport = new AssignNetworkSiteLaneFlowsFlowDoc();
				ccgReport = () => new AssignNetworkSiteCCGLaneFlowsFlowDoc();
				break;
			case 11001:
				networkSiteReport = new AssignNetworkSiteLOSSummaryFlowDoc();
				break;
			case 10201:
				networkSiteReport = new AssignNetworkSiteODDemandFlowsFlowDoc();
				break;
			case 10202:
				networkSiteReport = new AssignNetworkSiteApproachExitFlowsFlowDoc();
				break;
			case 10204:
				// Circulating flows apply only to roundabouts.
				if (site.IsRoundabout)
				{
					networkSiteReport = new AssignNetworkSiteRouCircFlowsFlowDoc();
				}
				break;
			case 10205:
				networkSiteReport = new AssignNetworkSiteODArrivalFlowsFlowDoc();
				break;
			case 10401:
				// Every page from 10401 to 11502 requires a signalised site; on any other site the
				// case leaves the page null.
				if (site.IsSignals)
				{
					networkSiteReport = new AssignNetworkSitePhaseTimingSummaryFlowDoc { MovementClass = movementClass };
					ccgReport = () => new AssignNetworkSiteCCGPhaseTimingSummaryFlowDoc();
				}
				break;
			case 10402:
				if (site.IsSignals)
				{
					networkSiteReport = new AssignNetworkSitePhasingSummaryFlowDoc { MovementClass = movementClass };
					ccgReport = () => new AssignNetworkSiteCCGPhasingSummaryFlowDoc();
				}
				break;
			case 11101:
				if (site.IsSignals)
				{
					networkSiteReport = new AssignNetworkSiteTimingAnalysisMovFlowDoc();
					ccgReport = () => new AssignNetworkSiteCCGTimingAnalysisMovFlowDoc();
				}
				break;
			case 11102:
				if (site.IsSignals)
				{
					networkSiteReport = new AssignNetworkSitePhaseActuationAnalysisFlowDoc();
					ccgReport = () => new AssignNetworkSiteCCGTimingAnalysisPhaseActuationAnalysisFlowDoc();
				}
				break;
			case 11103:
				if (site.IsSignals)
				{
					networkSiteReport = new AssignNetworkSiteTimingAnalysisCritMovFlowDoc();
					ccgReport = () => new AssignNetworkSiteCCGTimingAnalysisCritMovFlowDoc();
				}
				break;
			case 11104:
				if (site.IsSignals)
				{
					networkSiteReport = new AssignNetworkSiteTimingAnalysisPhaseInfoFlowDoc();
					ccgReport = () => new AssignNetworkSiteCCGTimingAnalysisPhaseInfoFlowDoc();
				}
				break;
			case 11105:
				if (site.IsSignals)
				{
					networkSiteReport = new AssignNetworkSiteTimingAnalysisPhaseYRFlowDoc();
					ccgReport = () => new AssignNetworkSiteCCGTimingAnalysisPhaseYRFlowDoc();
				}
				break;
			case 11201:
				if (site.IsSignals)
				{
					networkSiteReport = new AssignNetworkSiteMovTimingFlowDoc();
					ccgReport = () => new AssignNetworkSiteCCGMovTimingFlowDoc();
				}
				break;
			case 11202:
				if (site.IsSignals)
				{
					networkSiteReport = new AssignNetworkSiteMovTimingEffectiveFlowDoc();
					ccgReport = () => new AssignNetworkSiteCCGMovTimingEffectiveFlowDoc();
				}
				break;
			case 11203:
				if (site.IsSignals)
				{
					networkSiteReport = new AssignNetworkSiteMovTimingPedestrianFlowDoc();
					ccgReport = () => new AssignNetworkSiteCCGMovTimingPedestrianFlowDoc();
				}
				break;
			case 11301:
				if (site.IsSignals)
				{
					networkSiteReport = new AssignNetworkSiteCriticalMovementFlowDoc();
					ccgReport = () => new AssignNetworkSiteCCGCriticalMovementFlowDoc();
				}
				break;
			case 11302:
				if (site.IsSignals)
				{
					networkSiteReport = new AssignNetworkSiteCriticalMovementDiagramFlowDoc();
					ccgReport = () => new AssignNetworkSiteCCGCriticalMovementDiagramFlowDoc();
				}
				break;
			case 11401:
				if (site.IsSignals)
				{
					networkSiteReport = new AssignNetworkSiteSaturationFlowsLaneFlowDoc();
					ccgReport = () => new AssignNetworkSiteCCGSaturationFlowsLaneFlowDoc();
				}
				break;
			case 11402:
				if (site.IsSignals)
				{
					networkSiteReport = new AssignNetworkSiteSaturationFlowsPCUEquivFlowDoc();
					ccgReport = () => new AssignNetworkSiteCCGSaturationFlowsPCUEquivFlowDoc();
				}
				break;
			case 11403:
				if (site.IsSignals)
				{
					networkSiteReport = new AssignNetworkSiteSaturationFlowsMovFlowDoc();
					ccgReport = () => new AssignNetworkSiteCCGSaturationFlowsMovFlowDoc();
				}
				break;
			case 11501:
				if (site.IsSignals)
				{
					networkSiteReport = new AssignNetworkSiteSignalCoordinationMovFlowDoc();
					ccgReport = () => new AssignNetworkSiteCCGSignalCoordinationMovFlowDoc();
				}
				break;
			case 11502:
				if (site.IsSignals)
				{
					networkSiteReport = new AssignNetworkSiteSignalCoordinationLaneFlowDoc();
					ccgReport = () => new AssignNetworkSiteCCGSignalCoordinationLaneFlowDoc();
				}
				break;
			case 11601:
				// Sign-control pages require a sign-controlled site.
				if (site.IsSignControlled)
				{
					networkSiteReport = new AssignNetworkSiteSignControlBasicFlowDoc();
				}
				break;
			case 11602:
				if (site.IsSignControlled)
				{
					networkSiteReport = new AssignNetworkSiteSignControlGapParaFlowDoc();
				}
				break;
			case 11603:
				networkSiteReport = new AssignNetworkSiteSignControlGapCycLaneFlowDoc();
				break;
			case 11604:
				if (site.IsSignControlled)
				{
					networkSiteReport = new AssignNetworkSiteSignControlGapCycMovFlowDoc();
				}
				break;
			case 11701:
				// Roundabout analysis pages require a roundabout site.
				if (site.IsRoundabout)
				{
					networkSiteReport = new AssignNetworkSiteRouAnalysisBasicFlowDoc();
				}
				break;
			case 11702:
				if (site.IsRoundabout)
				{
					networkSiteReport = new AssignNetworkSiteRouAnalysisStreamParamFlowDoc();
				}
				break;
			case 11703:
				if (site.IsRoundabout)
				{
					networkSiteReport = new AssignNetworkSiteRouAnalysisCircLaneFlowDoc();
				}
				break;
			case 11704:
				if (site.IsRoundabout)
				{
					networkSiteReport = new AssignNetworkSiteRouAnalysisGapAccLaneFlowDoc();
				}
				break;
			case 11705:
				if (site.IsRoundabout)
				{
					networkSiteReport = new AssignNetworkSiteRouAnalysisGapAccMovFlowDoc();
				}
				break;
			case 11801:
				// Graphs and the variable-run pages need analysis flag 0 in the site's outputset.
				if (outputset.Analysis_method_flag == 0)
				{
					networkSiteReport = new AssignNetworkSiteGraphFlowDoc();
					ccgReport = () => new AssignNetworkSiteCCGGraphFlowDoc();
				}
				break;
			case 11901:
				networkSiteReport = new AssignNetworkSiteLaneBlockageFlowDoc();
				ccgReport = () => new AssignNetworkSiteCCGLaneBlockageFlowDoc();
				break;
			case 12001:
				networkSiteReport = new AssignNetworkSiteLaneChangeFlowDoc();
				ccgReport = () => new AssignNetworkSiteCCGLaneChangeFlowDoc();
				break;
			case 12101:
				// Metering pages require a metered roundabout.
				if (site.IsRoundaboutMetered)
				{
					networkSiteReport = new AssignNetworkSiteMeteringSettingsFlowDoc();
				}
				break;
			case 12102:
				if (site.IsRoundaboutMetered)
				{
					networkSiteReport = new AssignNetworkSiteMeteredApproachFlowDoc();
				}
				break;
			case 12201:
				if (outputset.Analysis_method_flag == 0)
				{
					networkSiteReport = new AssignNetworkSiteVariableRunHourlyFlowDoc();
					ccgReport = () => new AssignNetworkSiteCCGVariableRunHourlyFlowDoc();
				}
				break;
			case 12202:
				if (outputset.Analysis_method_flag == 0)
				{
					networkSiteReport = new AssignNetworkSiteVariableRunAnnualFlowDoc();
					ccgReport = () => new AssignNetworkSiteCCGVariableRunAnnualFlowDoc();
				}
				break;
			case 12601:
				networkSiteReport = new AssignNetworkSiteMultiSequenceAnalysisFlowDoc();
				ccgReport = () => new AssignNetworkSiteCCGMultiSequenceAnalysisFlowDoc();
				break;
			case 12701:
				networkSiteReport = new AssignNetworkSiteQueueAnalysisDistanceFlowDoc();
				ccgReport = () => new AssignNetworkSiteCCGQueueAnalysisDistanceFlowDoc();
				break;
			case 12702:
				networkSiteReport = new AssignNetworkSiteQueueAnalysisVehiclesFlowDoc();
				ccgReport = () => new AssignNetworkSiteCCGQueueAnalysisVehiclesFlowDoc();
				break;
			case 12703:
				networkSiteReport = new AssignNetworkSiteUninterruptedFlowStatsFlowDoc();
				ccgReport = () => new AssignNetworkSiteCCGUninterruptedFlowStatsFlowDoc();
				break;
			case 12704:
				networkSiteReport = new AssignNetworkSiteQueueAnalysisPedestrianFlowDoc();
				ccgReport = () => new AssignNetworkSiteCCGQueueAnalysisPedestrianFlowDoc();
				break;
			case 13101:
				networkSiteReport = new AssignNetworkSitePedTimingInformationFlowDoc();
				ccgReport = () => new AssignNetworkSiteCCGPedTimingInformationFlowDoc();
				break;
			case 13103:
				networkSiteReport = new AssignNetworkSiteMovementSummaryPedFlowDoc { StandardReportID = 131 };
				ccgReport = () => new AssignNetworkSiteCCGMovementSummaryPedFlowDoc { StandardReportID = 131 };
				break;
			case 13105:
				networkSiteReport = new AssignNetworkSitePedMovementDataFlowDoc();
				ccgReport = () => new AssignNetworkSiteCCGPedMovementDataFlowDoc();
				break;
			case 13106:
				networkSiteReport = new AssignNetworkSitePedUnsignalisedCrossingFlowDoc();
				ccgReport = () => new AssignNetworkSiteCCGPedUnsignalisedCrossingFlowDoc();
				break;
			case 13107:
				networkSiteReport = new AssignNetworkSitePedestrianRoundaboutEffectsFlowDoc();
				break;
			case 13108:
				networkSiteReport = new AssignNetworkSitePedestrianRoundaboutExitEffectsFlowDoc();
				break;
			case 13201:
				networkSiteReport = new AssignNetworkSiteFuelEmissionsCostTotalFlowDoc();
				ccgReport = () => new AssignNetworkSiteCCGFuelEmissionsCostTotalFlowDoc();
				break;
			case 13202:
				networkSiteReport = new AssignNetworkSiteFuelEmissionsCostAnnualFlowDoc();
				ccgReport = () => new AssignNetworkSiteCCGFuelEmissionsCostAnnualFlowDoc();
				break;
			case 13203:
				networkSiteReport = new AssignNetworkSiteFuelEmissionsCostRateFlowDoc();
				ccgReport = () => new AssignNetworkSiteCCGFuelEmissionsCostRateFlowDoc();
				break;
		}

		// Nothing matched or the site condition failed, so the document is left as it was.
		if (networkSiteReport == null)
			return;

		// The template fragment is passed only in a user report; a standard report passes null.
		InsertAssignNetworkSiteOrCCGFragment(fragmentID, nsite, scheme, networkSiteReport, ccgReport, ref document, ref _objectToDisposeList, ref CCGFragments, ref ccgOmitted,
			isUserReport ? userReportTemplateReportFragment : null);
	}

	/// <summary>
	/// As InsertNetworkSiteOrCCGFragment, with the outputs of the assignment scheme.
	/// </summary>
	private static void InsertAssignNetworkSiteOrCCGFragment(int fragmentID, NetworkSite nsite, AssignScheme scheme, BaseNetworkSiteOutputFlowDocument networkSiteReport,
		Func<BaseNetworkCCGFlowDocument> ccgReport, ref FlowDocument document, ref List<object> _objectToDisposeList,
		ref List<Tuple<NetworkCCG, int>> CCGFragments, ref bool ccgOmitted, UserReportTemplateReportFragment userReportTemplateReportFragment)
	{
		// The group path is taken only when the site belongs to a common control group and the
		// page has a group form.
		NetworkCCG networkCCG = nsite.NetworkCCG;
		if (networkCCG != null && ccgReport != null)
		{
			// The site page built by the caller is disposed unused, since the group page takes its
			// place.
			networkSiteReport.Dispose();
			// Worked: sites A and B in group G both ask for 10801. A finds no (G, 10801) entry,
			// records it and adds the group page; B finds the entry, sets ccgOmitted and adds
			// nothing.
			if (CCGFragments.Any(f => f.Item1 == networkCCG && f.Item2 == fragmentID))
			{
				ccgOmitted = true;
				return;
			}
			CCGFragments.Add(Tuple.Create(networkCCG, fragmentID));

			// The factory builds the group page only once the repeat check has passed, so no page
			// object is made for a skipped repeat.
			BaseNetworkCCGFlowDocument report = ccgReport();
			// The group page gets the network through the site, plus the group and the scheme.
			report.Network = nsite.Network;
			report.NetworkCCG = networkCCG;
			report.AssignScheme = scheme;
			if (userReportTemplateReportFragment != null)
				report.UserRepTemplateReportFragment = userReportTemplateReportFragment;
			CopyAllSectionsToReport(report, ref document);
			_objectToDisposeList.Add(report);
			return;
		}

		// The site path: the prebuilt page gets the site and scheme, and is kept for disposal like
		// every other page.
		networkSiteReport.NetworkSite = nsite;
		networkSiteReport.AssignScheme = scheme;
		if (userReportTemplateReportFragment != null)
			networkSiteReport.UserRepTemplateReportFragment = userReportTemplateReportFragment;
		CopyAllSectionsToReport(networkSiteReport, ref document);
		_objectToDisposeList.Add(networkSiteReport);
	}

	public static void AddExportDisplayContextMenu(FrameworkElement control)
	{
	}

	/// <summary>
	/// Fills the table with colour swatch rows and phase change arrow rows; a null table is left
	/// alone.
	/// </summary>
	public static void CreateSignalTimingLegend(Table tableLegend, bool displayedTimings = true, bool showSlipLane = true, bool showReduced = true, bool showPed = true)
	{
		if (tableLegend is null)
		{
			return;
		}

		// Clearing first means a second call rebuilds the legend instead of appending to it.
		tableLegend.Columns.Clear();
		tableLegend.RowGroups.Clear();

		// The swatch column is 30 wide, the default width of the legend segments, so each swatch
		// fills its column.
		double greenIntervalSegmentWidth = 30;
		double remainingTextWidth = 200;
		var col = new TableColumn();
		col.Width = new(greenIntervalSegmentWidth);
		tableLegend.Columns.Add(col);
		col = new()
		{
			Width = new(remainingTextWidth)
		};
		tableLegend.Columns.Add(col);

		var trg = new TableRowGroup();
		tableLegend.RowGroups.Add(trg);

		AddLegendRowCell(trg, SignalTimingBarSegmentType.Green, "Green Interval");
		AddLegendRowCell(trg, SignalTimingBarSegmentType.Red, "Red Interval");
		// With displayedTimings false the legend stops after the green and red rows, and the other
		// flags have no effect.
		if (!displayedTimings)
		{
			return;
		}
		// Intergreen is drawn as a split swatch: a yellow piece followed by a red piece.
		AddLegendRowCell(trg, SignalTimingBarSegmentType.Yellow, "Intergreen", SignalTimingBarSegmentType.Red);
		if (showSlipLane)
		{
			AddLegendRowCell(trg, SignalTimingBarSegmentType.SlipLaneIntergreen, "Slip Lane Intergreen", SignalTimingBarSegmentType.SlipLaneRed);
		}
		if (showReduced)
		{
			AddLegendRowCell(trg, SignalTimingBarSegmentType.AveragedIntergreen, "Reduced Intergreen");
		}
		if (showPed)
		{
			// The pedestrian clearance swatch pairs flashing red with the second clearance colour.
			AddLegendRowCell(trg, SignalTimingBarSegmentType.FlashingRed, "Ped Clearance Interval", SignalTimingBarSegmentType.FlashingRedClearance2);
		}
		// Both arrow rows are added whenever displayedTimings is true; the bold arrow stands for
		// the reference phase change.
		AddArrowLegendRowCell(trg, "Phase Change");
		AddArrowLegendRowCell(trg, "Reference Phase Change", true);
	}

	private static void AddArrowLegendRowCell(TableRowGroup trg, string sExplanation, bool bold = false)
	{
		var row = new TableRow();
		trg.Rows.Add(row);
		// The arrow is centred in its cell; the explanation sits in a second cell.
		var arrowCell = new TableCell { TextAlignment = TextAlignment.Center };
		row.Cells.Add(arrowCell);
		var bc = new BlockUIContainer(CreateLegendArrow(bold)) { TextAlignment = TextAlignment.Center };
		arrowCell.Blocks.Add(bc);

		var infoCell = new TableCell();
		row.Cells.Add(infoCell);
		infoCell.Blocks.Add(new Paragraph(new Run(sExplanation)));
		// The 10-unit left padding keeps the text clear of the graphic; the same padding is used
		// for the swatch rows.
		infoCell.Padding = new(10, 0, 0, 0);
	}

	private static Canvas CreateLegendArrow(bool bold = false)
	{
		// The arrow comes from SignalTimingBar. Its render transform is cleared so it is drawn
		// here as measured, without whatever transform it was created with.
		var arrow = SignalTimingBar.CreateArrow(bold);
		arrow.HorizontalAlignment = HorizontalAlignment.Center;

		arrow.RenderTransform = null;

		// Measuring with unbounded space and then arranging at the desired size gives the arrow an
		// ActualWidth and ActualHeight before it is placed in any visual tree; the sizes below
		// depend on them.
		arrow.Measure(new(double.PositiveInfinity, double.PositiveInfinity));
		arrow.Arrange(new(0, 0, arrow.DesiredSize.Width, arrow.DesiredSize.Height));

		double w = arrow.ActualWidth;
		double h = arrow.ActualHeight;
		// The baseline lies at the arrow's bottom (y = h) and reaches 2 units past it on each
		// side, from -2 to w + 2.
		var pathFigure = new PathFigure { StartPoint = new(-2, h) };
		pathFigure.Segments.Add(new LineSegment(new(w + 2, h), true));
		PathGeometry arrowLine = new(new[] { pathFigure });
		Path line = new() { Data = arrowLine };
		line.Stroke = Brushes.Black;
		line.StrokeThickness = 1;

		// The container is 4 wider than the arrow to hold the longer baseline, and 1 taller so the
		// baseline at y = h fits.
		Canvas arrowContainer = new() { Width = w + 4, Height = h + 1, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };
		arrowContainer.Children.Add(arrow);
		arrowContainer.Children.Add(line);

		// Worked: an arrow 10 wide gives a container 14 wide and an offset of 2, so the arrow
		// spans 2 to 12 and the shifted baseline spans 0 to 14.
		double arrowLeft = (arrowContainer.Width - arrow.ActualWidth) / 2;
		Canvas.SetLeft(arrow, arrowLeft);
		Canvas.SetLeft(line, arrowLeft);

		return arrowContainer;
	}

	private static void AddLegendRowCell(TableRowGroup trg, SignalTimingBarSegmentType type, string sExplanation, SignalTimingBarSegmentType transitionType = SignalTimingBarSegmentType.Undefined)
	{
		var row = new TableRow();
		trg.Rows.Add(row);
		var colorCell = new TableCell();
		row.Cells.Add(colorCell);
		// Undefined, the default, means a plain one-colour swatch; any other transition type gives
		// a two-colour split swatch.
		switch (transitionType)
		{
			case SignalTimingBarSegmentType.Undefined:
				colorCell.Blocks.Add(new BlockUIContainer(CreateLegendSegment(type)));
				break;
			default:
				colorCell.Blocks.Add(new BlockUIContainer(CreateSplitLegendSegment(type, transitionType)));
				break;
		}
		var infoCell = new TableCell();
		row.Cells.Add(infoCell);
		infoCell.Blocks.Add(new Paragraph(new Run(sExplanation)));
		infoCell.Padding = new(10, 0, 0, 0);
	}

	/// <summary>
	/// The default branch covers Undefined and every type not listed, giving white. Green and slip
	/// lane red get a new brush on each call.
	/// </summary>
	public static Brush GetPhaseTimingBrush(SignalTimingBarSegmentType type)
	{
		Brush colour;
		switch (type)
		{
			default:
				colour = Brushes.White;
				break;
			case SignalTimingBarSegmentType.Green:
				colour = new SolidColorBrush(Color.FromRgb(81, 255, 81));
				break;
			case SignalTimingBarSegmentType.Yellow:
				// Resource lookups go through Application.Current. TryFindResource gives null when
				// the key is missing, so the swatch is left unfilled, and the cast throws if the
				// resource exists but is not a Brush.
				colour = (Brush)Application.Current.TryFindResource("yellowPhaseTimingBrush");
				break;
			case SignalTimingBarSegmentType.Red:
				colour = Brushes.Red;
				break;
			case SignalTimingBarSegmentType.FlashingRed:
				colour = (Brush)Application.Current.TryFindResource("flashingRedPhaseTimingBrush");
				break;
			case SignalTimingBarSegmentType.FlashingRedClearance2:
				colour = (Brush)Application.Current.TryFindResource("flashingRedClearance2PhaseTimingBrush");
				break;
			case SignalTimingBarSegmentType.SlipLaneIntergreen:
				colour = (Brush)Application.Current.TryFindResource("slipIntergreenPhaseTimingBrush");
				break;
			case SignalTimingBarSegmentType.SlipLaneRed:
				colour = new SolidColorBrush(Color.FromRgb(166, 166, 166));
				break;
			case SignalTimingBarSegmentType.AveragedIntergreen:
				colour = (Brush)Application.Current.TryFindResource("reducedIntergreenPhaseTimingBrush");
				break;
		}
		return colour;
	}

	private static Border CreateLegendSegment(SignalTimingBarSegmentType type, double height = 8, double width = 30)
	{
		// The border has only top and bottom edges, so the swatch shows as a bar outlined above
		// and below, with a 1-unit margin above and below it.
		var rect = new Rectangle() { Height = height, Width = width };
		var border = new Border
		{
			Child = rect,
			BorderBrush = Brushes.Black,
			BorderThickness = new(0, 1, 0, 1),
			Margin = new(0, 1, 0, 1),
			HorizontalAlignment = HorizontalAlignment.Left,
			VerticalAlignment = VerticalAlignment.Bottom
		};
		rect.Fill = GetPhaseTimingBrush(type);
		return border;
	}

	private static StackPanel CreateSplitLegendSegment(SignalTimingBarSegmentType mainType, SignalTimingBarSegmentType transitionType, double height = 8, double width = 30)
	{
		// Worked with the default width 30: the main piece is 20 and the transition piece 9. The
		// facing 0.5 borders add 1, for a total of 30, the same as a plain swatch, with a 1-unit
		// divider between the two colours.
		var mainRect = new Rectangle() { Height = height, Width = width * 2 / 3 };
		var transitionRect = new Rectangle() { Height = height, Width = width / 3 - 1 };

		var mainBorder = new Border
		{
			Child = mainRect,
			BorderBrush = Brushes.Black,
			BorderThickness = new(0, 1, 0.5, 1),
			Margin = new(0, 1, 0, 1),
			HorizontalAlignment = HorizontalAlignment.Left,
			VerticalAlignment = VerticalAlignment.Bottom
		};
		var transitionBorder = new Border
		{
			Child = transitionRect,
			BorderBrush = Brushes.Black,
			BorderThickness = new(0.5, 1, 0, 1),
			Margin = new(0, 1, 0, 1),
			HorizontalAlignment = HorizontalAlignment.Left,
			VerticalAlignment = VerticalAlignment.Bottom
		};
		mainRect.Fill = GetPhaseTimingBrush(mainType);
		transitionRect.Fill = GetPhaseTimingBrush(transitionType);

		// The horizontal panel puts the main colour first and the transition colour after it, left
		// to right.
		StackPanel sp = new() { Orientation = Orientation.Horizontal };
		sp.Children.Add(mainBorder);
		sp.Children.Add(transitionBorder);
		return sp;
	}
}
