/*
 * Builds a route travel-performance report inside a flow document. It has an All MCs column, one
 * column for each selected movement class found on every path, and an optional persons column.
 * CreateDocumentContent first decides which blocks the document holds, based on how many classes
 * exist on all paths and on the output's version prefix. It then calls PopulateTable, which clears
 * and refills the table cells, sets column widths and rebuilds the footnotes. Changes to the
 * assign scheme, the template fragment or the subscribed user-settings events all lead back to
 * CreateDocumentContent, so the whole layout is rebuilt each time.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.AssignRouteReportFragments;

public partial class AssignRouteTravelPerformanceFlowDoc : BaseRouteOutputFlowDocument
{
	#region other instance variables
	/// <summary>
	/// Styles are looked up from resources in the constructor; TryFindResource returns null when no
	/// resource has the key, and the "as Style" cast also gives null for a resource of another
	/// type.
	/// </summary>
	private Style _styleOutputReportParagraphHeader;

	private Style _styleBlockValue;

	private Style _styleBlockValue2;

	private Style _styleBlockUnit;

	private bool _refSiteNA;

	/// <summary>
	/// Not-applicable text taken from the reportValueNAText resource in the constructor; stays null
	/// if that resource cannot be found.
	/// </summary>
	private string _strNA;

	private string _refSiteSuperscript;

	#endregion

	#region class constructor (initializes variables and event handlers)

	/// <summary>
	/// The resource lookups run after InitializeComponent so that resources declared in this
	/// element's XAML are already loaded and can be found.
	/// </summary>
	public AssignRouteTravelPerformanceFlowDoc()
	{
		_refSiteSuperscript = "4";

		InitializeComponent();

		_styleOutputReportParagraphHeader = TryFindResource("outputReportStyleParagraphHeader") as Style;

		_styleBlockValue = TryFindResource("styleBlockValue") as Style;
		_styleBlockValue2 = TryFindResource("styleBlockValue2") as Style;
		_styleBlockUnit = TryFindResource("styleBlockUnit") as Style;

		_strNA = TryFindResource("reportValueNAText") as string;
	}
	#endregion

	#region properties and event handlers

	/// <summary>
	/// Moves the settings subscriptions from the old scheme to the new one: handlers are removed
	/// while an old value exists and added only for a non-null new value. Setting the scheme to
	/// null therefore detaches the report, and replacing one scheme with another never leaves the
	/// handler attached twice.
	/// </summary>
	protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs e)
	{
		if (e.OldValue != null)
		{
			UserSettingsManager.Options_StandardReportMCs_Changed -= UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
			UserSettingsManager.Options_Pedestrian_Person_Output_Changed -= UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
		}

		// The base class handles the scheme change between the unsubscribe and the subscribe
		// steps, so the events are only attached once the base has processed the new scheme.
		base.AssignSchemePropertyChanged(e);

		if (e.NewValue != null)
		{
			UserSettingsManager.Options_StandardReportMCs_Changed += UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
			UserSettingsManager.Options_Pedestrian_Person_Output_Changed += UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
		}
	}

	/// <summary>
	/// The rebuild runs after the base call because areFootnotesVisible reads
	/// UserRepTemplateReportFragment, which must already reflect the new template fragment.
	/// </summary>
	protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
	{
		base.UserReportTemplateReportFragmentPropertyChanged(args);

		CreateDocumentContent();
	}

	/// <summary>
	/// One handler serves both the standard-report movement class option and the person output
	/// option, since either can change which columns appear.
	/// </summary>
	private void UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed(object sender, EventArgs e)
	{
		CreateDocumentContent();
	}

	private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
	{
		CreateDocumentContent();
	}
	#endregion

	#region the PopulateTable method (this is the business-end of the report, producing the actual table and it's content)

	/// <summary>
	/// Constructs the Flow Doc
	/// </summary>
	protected override void CreateDocumentContent()
	{
		// The document is taken from the placeholder's parent before the guards run. It can be
		// null, which is why every block insert or removal below checks it, while the note texts
		// are still set.
		FlowDocument document = (FlowDocument)placeholder.Parent;

		// If any of the three inputs is missing, the method returns and the document keeps
		// whatever blocks and cells it already had.
		if (Output == null) return;
		if (Route == null) return;
		if (AssignScheme == null) return;

		// Only the first three characters of the generating version are compared; for example
		// "9.0.5" becomes "9.0". A string shorter than three characters is used whole, and "0.0"
		// is kept when no output is present.
		string generatedByVersion = "0.0";
		if (Output != null)
		{
			generatedByVersion = Output.GeneratedByVersion.Length >= 3
				? Output.GeneratedByVersion.Substring(0, 3)
				: Output.GeneratedByVersion;
		}

		#region no movement classes exist on the whole route

		// No class appears on every path. Only the optional note is shown. The table, its
		// footnotes and the all-classes note are removed where present.
		if (Route.MCClasses_ExistInAllPath.Count() == 0)
		{
			// The no-classes note is placed after the all-classes note when that note is present,
			// otherwise at the very top. Its text is loaded only while footnotes are visible.
			if (areFootnotesVisible())
			{
				if (document != null && !document.Blocks.Contains(sectionNoteNoMCs))
				{
					if (document.Blocks.Contains(sectionNoteAllMCs))
					{
						document.Blocks.InsertAfter(sectionNoteAllMCs, sectionNoteNoMCs);
					}
					else
					{
						document.Blocks.InsertBefore(document.Blocks.FirstBlock, sectionNoteNoMCs);
					}
				}

				runNoteNoMCs.Text = TryFindResource("reportRouteTravelPerformanceNoMCsNote") as string;
			}
			else if (document != null && document.Blocks.Contains(sectionNoteNoMCs))
			{
				document.Blocks.Remove(sectionNoteNoMCs);
			}

			// Removes the table, its footnotes and the all-classes note, leaving at most the
			// no-classes note.
			if (document != null)
			{
				if (document.Blocks.Contains(sectionHourlyMovTable))
				{
					document.Blocks.Remove(sectionHourlyMovTable);
				}

				if (document.Blocks.Contains(sectionHourlySpecialFootNote))
				{
					document.Blocks.Remove(sectionHourlySpecialFootNote);
				}

				if (document.Blocks.Contains(sectionNoteAllMCs))
				{
					document.Blocks.Remove(sectionNoteAllMCs);
				}
			}

			return;
		}

		#endregion

		#region only part of the movement classes exist on the whole route

		// Partial case: some included classes are missing from at least one path. For example, 4
		// included classes with 3 on every path lands here.
		if (Route.IncludedMCClasses.Count() != Route.MCClasses_ExistInAllPath.Count())
		{
			// Each insert anchors on the block placed by the step before it, so the order ends as
			// all-classes note, partial note, table, footnotes. Reordering these steps would make
			// InsertAfter refer to a block that is not in the document.
			if (document != null && !document.Blocks.Contains(sectionNoteAllMCs))
			{
				document.Blocks.InsertBefore(document.Blocks.FirstBlock, sectionNoteAllMCs);
			}

			if (document != null && !document.Blocks.Contains(sectionNoteNoMCs))
			{
				document.Blocks.InsertAfter(sectionNoteAllMCs, sectionNoteNoMCs);
			}

			if (document != null && !document.Blocks.Contains(sectionHourlyMovTable))
			{
				document.Blocks.InsertAfter(sectionNoteNoMCs, sectionHourlyMovTable);
			}

			if (document != null && !document.Blocks.Contains(sectionHourlySpecialFootNote))
			{
				document.Blocks.InsertAfter(sectionHourlyMovTable, sectionHourlySpecialFootNote);
			}

			// The no-classes note block is reused here with the partial-classes text. When
			// footnotes are hidden, both notes are removed but the table stays.
			if (areFootnotesVisible())
			{
				runNoteAllMCs.Text = TryFindResource("reportRouteTravelPerformanceAllMCsNote") as string;
				runNoteNoMCs.Text = TryFindResource("reportRouteTravelPerformancePartialMCsNote") as string;
			}
			else if (document != null)
			{
				if (document.Blocks.Contains(sectionNoteNoMCs))
				{
					document.Blocks.Remove(sectionNoteNoMCs);
				}

				if (document.Blocks.Contains(sectionNoteAllMCs))
				{
					document.Blocks.Remove(sectionNoteAllMCs);
				}
			}

			PopulateTable();
			return;
		}

		#endregion

		#region all movement classes exist on the whole route

		// Every included class exists on all paths. For "9.0" output, the table, footnotes and
		// all-classes note are removed only when all three are present, and nothing is populated.
		if (generatedByVersion == "9.0")
		{
			if (document != null
			    && document.Blocks.Contains(sectionHourlyMovTable)
			    && document.Blocks.Contains(sectionHourlySpecialFootNote)
			    && document.Blocks.Contains(sectionNoteAllMCs))
			{
				document.Blocks.Remove(sectionHourlyMovTable);
				document.Blocks.Remove(sectionHourlySpecialFootNote);
				document.Blocks.Remove(sectionNoteAllMCs);
			}

			return;
		}

		// Restores the full layout: the no-classes note is dropped, then the all-classes note,
		// table and footnotes are put back in that order, each inserted after the one before.
		if (document != null)
		{
			if (document.Blocks.Contains(sectionNoteNoMCs))
			{
				document.Blocks.Remove(sectionNoteNoMCs);
			}

			if (!document.Blocks.Contains(sectionNoteAllMCs))
			{
				document.Blocks.InsertBefore(document.Blocks.FirstBlock, sectionNoteAllMCs);
			}

			if (!document.Blocks.Contains(sectionHourlyMovTable))
			{
				document.Blocks.InsertAfter(sectionNoteAllMCs, sectionHourlyMovTable);
			}

			if (!document.Blocks.Contains(sectionHourlySpecialFootNote))
			{
				document.Blocks.InsertAfter(sectionHourlyMovTable, sectionHourlySpecialFootNote);
			}
		}

		// With footnotes hidden, only the all-classes note is removed; the table is still
		// populated.
		if (areFootnotesVisible())
		{
			runNoteAllMCs.Text = TryFindResource("reportRouteTravelPerformanceAllMCsNote") as string;
		}
		else if (document != null && document.Blocks.Contains(sectionNoteAllMCs))
		{
			document.Blocks.Remove(sectionNoteAllMCs);
		}

		PopulateTable();

		#endregion
	}

	/// <summary>
	/// Refills every row of the travel-performance table. Each row keeps its first cell, then
	/// receives a units cell, an All MCs cell, one cell per selected class (unless the output is
	/// "9.0") and an optional persons cell. The number of filled columns decides the widths, and
	/// the superscripts used decide the footnotes.
	/// </summary>
	private void PopulateTable()
	{
		if (Output == null) return;
		if (Route == null) return;
		if (AssignScheme == null) return;

		// Both maps are keyed by superscript and kept sorted. footnoteDictHourly collects "3", "4"
		// and "5" and is the one rendered at the end; _footnoteDict receives "*".
		SortedDictionary<string, string> _footnoteDict = new SortedDictionary<string, string>();
		SortedDictionary<string, string> footnoteDictHourly = new SortedDictionary<string, string>();
		// Per-class stop-rate cells show this not-applicable text.
		string _NAtext = TryFindResource("reportValueNAText") as string;

		foreach (RouteNwSite routeNwSite in Route.RouteNwSites)
		{
			// A "*" key is recorded when any site's cost unit differs from the network's;
			// addFootnote ignores repeats, so many mismatches still give one entry.
			if (routeNwSite.NetworkSite.Site.Costunit != Route.Network.CostUnit)
			{
				addFootnote(_footnoteDict, "*");
			}
		}

		#region get unit strings

		string unitSpeed;
		string unitDistance;
		string unitTime = TryFindResource("unitstring_Sec") as string;

		// Units value 1 selects mph and feet; any other value selects km/h and metres. Time is
		// always in seconds.
		if (Route.Network.Units == 1)
		{
			unitSpeed = TryFindResource("unitstring_Mph") as string;
			unitDistance = TryFindResource("unitstring_Ft") as string;
		}
		else
		{
			unitSpeed = TryFindResource("unitstring_Km_H") as string;
			unitDistance = TryFindResource("unitstring_M") as string;
		}

		#endregion

		#region clean the table

		// Every cell after the first (the row label) is removed so a rebuild does not append to
		// the previous columns. RemoveRange leaves exactly one cell, so the while loop body runs
		// at most once per row.
		if (rowTravelPerformanceMovTableHeader.Cells.Count > 1)
		{
			rowTravelPerformanceMovTableHeader.Cells.RemoveRange(1, rowTravelPerformanceMovTableHeader.Cells.Count - 1);
		}

		foreach (TableRow rowtravelperformance in tablerowgroupHourlyTravelPerformanceMov.Rows)
		{
			while (rowtravelperformance.Cells.Count > 1)
			{
				rowtravelperformance.Cells.RemoveRange(1, rowtravelperformance.Cells.Count - 1);
			}
		}

		#endregion

		// Counts filled columns: it starts at 3, after the label, units and All MCs cells, and
		// grows by one per class column and by one for persons. For example, two classes plus
		// persons gives 6.
		int startingIndexColumn = 3;

		Output_route_movement_based_vehicle outputRouteMovVeh = Output.OutputRouteMovementBasedVehicle;
		Output_route_movement_based_person outputRouteMovPerson = Output.OutputRouteMovementBasedPerson;

		string speedEfficiencySuperscript = "";
		string desiredSpeedSuperscript = "";

		// Movement classes ticked in the standard-report options for report 303. They are
		// intersected with the classes present on every path. Intersect yields distinct classes in
		// the options' order and, being deferred, is evaluated again on each use.
		var movClasses = UserSettingsManager.Options_StandardReportMCs
			.Where(mc => {
				if (mc.ReportID == 303)
				{
					return mc.IsSelected;
				}

				return false;
			})
			.Select(mc => mc.MC_class);
		var routeMovClasses = Route.IncludedRouteMCs_ExistInAllPath;
		var outputMovClasses = Route.MCClasses_ExistInAllPath;
		var routeSelectedMovementClasses = movClasses.Intersect(outputMovClasses);

		// True for a selected route class whose desired speed method is 0, provided the vehicle
		// output holds at least one class record with a non-zero class. It decides whether the
		// desired-speed row reserves a superscript slot.
		Func<Route_mc, bool> isSelectedWithDesiredSpeedMethodZero = m => m.DesiredSpeedMethod == 0
			&& routeSelectedMovementClasses.Contains(m.MC_class)
			&& outputRouteMovVeh.CurrentVersionOutputRouteMovementBasedVehicleMCs.FirstOrDefault(r => r.MC_class != 0) != null;
		// True for an output class record that is flagged for speed efficiency and belongs to a
		// selected class.
		Func<Output_route_movement_based_vehicle_mc, bool> isSelectedWithSpeedEfficiencyFlag = o => o.SpeedEfficiencyFlag == 1
			&& routeSelectedMovementClasses.Contains(o.MC_class);

		#region units column

		rowTravelPerformanceMovTableHeader.Cells.Add(createTableHeaderCell("Vehicles:", 1, TextAlignment.Left, false));
		rowTravelPerformanceSpeedMov.Cells.Add(createUnitCell(unitSpeed));
		rowTravelPerformanceDistanceTotalMov.Cells.Add(createUnitCell(unitDistance));
		rowTravelPerformanceTimeTotalMov.Cells.Add(createUnitCell(unitTime));

		// When a superscript can appear in the desired-speed row, the units cell gets an empty
		// superscript and the label paragraph a top margin of 4; otherwise both are plain.
		if (routeMovClasses.All(m => m.DesiredSpeedMethod == 0) || routeMovClasses.Any(isSelectedWithDesiredSpeedMethodZero))
		{
			paragraphDesiredSpeed.Margin = new Thickness(0, 4, 0, 0);
			rowTravelPerformanceDesiredSpeedMov.Cells.Add(createUnitCellWithEmptySuperscript(unitSpeed));
		}
		else
		{
			paragraphDesiredSpeed.Margin = new Thickness(0, 0, 0, 0);
			rowTravelPerformanceDesiredSpeedMov.Cells.Add(createUnitCell(unitSpeed));
		}

		rowTravelPerformanceRouteDelayAverageMov.Cells.Add(createUnitCell(unitTime));
		rowTravelPerformanceRouteStopRateMov.Cells.Add(createUnitCell(""));
		rowHourlyTravelPerformanceSeparatorMov.Cells.Add(createUnitCell(""));
		rowNetworkLOSMov.Cells.Add(createUnitCell(""));
		rowSpeedEfficiencyMov.Cells.Add(createUnitCell(""));
		rowTravelTimeIndexMov.Cells.Add(createUnitCell(""));
		rowCongestionCoefficientMov.Cells.Add(createUnitCell(""));

		#endregion

		#region all movement classes column

		// Route-wide vehicle results are shown with one decimal, while stop rate, speed
		// efficiency, travel time index and congestion coefficient use two. ToString formats with
		// the current culture.
		rowTravelPerformanceMovTableHeader.Cells.Add(createTableHeaderCell("All MCs\n(Route)", 1, TextAlignment.Center, false));
		rowTravelPerformanceSpeedMov.Cells.Add(createValueCell(outputRouteMovVeh.TravelSpeed.ToString("F1"), enumSITableCellSuperscript.Superscript));
		rowTravelPerformanceDistanceTotalMov.Cells.Add(createValueCell(outputRouteMovVeh.TravelDistanceAverage.ToString("F1"), enumSITableCellSuperscript.Superscript));
		rowTravelPerformanceTimeTotalMov.Cells.Add(createValueCell(outputRouteMovVeh.TravelTimeAverage.ToString("F1"), enumSITableCellSuperscript.Superscript));

		// Three cases: all route classes use method 0, giving superscript "5" plus its footnote;
		// some selected class uses method 0, giving an empty superscript slot; otherwise a plain
		// cell.
		if (routeMovClasses.All(m => m.DesiredSpeedMethod == 0))
		{
			desiredSpeedSuperscript = "5";
			addFootnote(footnoteDictHourly, desiredSpeedSuperscript);
			paragraphDesiredSpeed.Margin = new Thickness(0, 4, 0, 0);
			rowTravelPerformanceDesiredSpeedMov.Cells.Add(createValueCell(outputRouteMovVeh.DesiredSpeed.ToString("F1"), desiredSpeedSuperscript, false));
		}
		else if (routeMovClasses.Any(isSelectedWithDesiredSpeedMethodZero))
		{
			paragraphDesiredSpeed.Margin = new Thickness(0, 4, 0, 0);
			rowTravelPerformanceDesiredSpeedMov.Cells.Add(createValueCell(outputRouteMovVeh.DesiredSpeed.ToString("F1"), "", false));
		}
		else
		{
			paragraphDesiredSpeed.Margin = new Thickness(0, 0, 0, 0);
			rowTravelPerformanceDesiredSpeedMov.Cells.Add(createValueCell(outputRouteMovVeh.DesiredSpeed.ToString("F1"), enumSITableCellSuperscript.Superscript));
		}

		rowTravelPerformanceRouteDelayAverageMov.Cells.Add(createValueCell(outputRouteMovVeh.TravelDelayAverage.ToString("F1"), enumSITableCellSuperscript.Superscript));
		rowTravelPerformanceRouteStopRateMov.Cells.Add(createValueCell(outputRouteMovVeh.RouteStopRate.ToString("F2"), enumSITableCellSuperscript.Superscript));
		rowHourlyTravelPerformanceSeparatorMov.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
		// The level-of-service number is shown as the resource enumLOS_Network_{n}.
		rowNetworkLOSMov.Cells.Add(createValueCell(LOStoStr_Network(outputRouteMovVeh.LevelOfService), enumSITableCellSuperscript.Superscript));

		// If any selected class is flagged for speed efficiency, the All MCs cell gets an empty
		// superscript slot so it lines up with flagged class cells.
		if (outputRouteMovVeh.CurrentVersionOutputRouteMovementBasedVehicleMCs.Any(isSelectedWithSpeedEfficiencyFlag))
		{
			paragraphSpeedEfficiency.Margin = new Thickness(0, 4, 0, 0);
			rowSpeedEfficiencyMov.Cells.Add(createValueCell(outputRouteMovVeh.SpeedEfficiency.ToString("F2"), "", false));
		}
		else
		{
			paragraphSpeedEfficiency.Margin = new Thickness(0, 0, 0, 0);
			rowSpeedEfficiencyMov.Cells.Add(createValueCell(outputRouteMovVeh.SpeedEfficiency.ToString("F2"), enumSITableCellSuperscript.Superscript));
		}

		rowTravelTimeIndexMov.Cells.Add(createValueCell(outputRouteMovVeh.TravelTimeIndex.ToString("F2"), enumSITableCellSuperscript.Superscript));
		rowCongestionCoefficientMov.Cells.Add(createValueCell(outputRouteMovVeh.CongestionCoefficient.ToString("F2"), enumSITableCellSuperscript.Superscript));

		#endregion

		#region population of values per movement class

		// Recomputed here because PopulateTable does not receive the prefix. For "9.0" output, no
		// per-class columns are added.
		string generatedByVersion = Output.GeneratedByVersion.Length >= 3
			? Output.GeneratedByVersion.Substring(0, 3)
			: Output.GeneratedByVersion;
		// This local "-" marks a class with no travel; it is separate from the reportValueNAText
		// used for stop rates.
		string _refSiteNA = "-";

		if (generatedByVersion != "9.0")
		{
			// Adds one column per selected class present on all paths, in the options' order.
			foreach (int mc in routeSelectedMovementClasses)
			{
				Output_route_movement_based_vehicle_mc outputRouteMovVehMC = outputRouteMovVeh.CurrentVersionOutputRouteMovementBasedVehicleMCs.FirstOrDefault(r => r.MC_class == mc);
				// The header text comes from the converter, given a one-item route list and the
				// class number.
				MCClassAndSitesToNameConverter nameConverter = new MCClassAndSitesToNameConverter();
				object[] converterValues = new object[2];
				converterValues[0] = new List<Route> { Route };
				converterValues[1] = mc;

				// A class with zero total travel time gets "-" in every value row and a blank
				// separator, and still counts as a filled column.
				bool hasNoTravel = outputRouteMovVehMC.TravelTimeTotal == 0f;

				rowTravelPerformanceMovTableHeader.Cells.Add(createTableHeaderCell((string)nameConverter.Convert(converterValues, typeof(string), true, CultureInfo.CurrentCulture), 1, TextAlignment.Center, false));

				if (hasNoTravel)
				{
					rowTravelPerformanceSpeedMov.Cells.Add(createValueCell(_refSiteNA, enumSITableCellSuperscript.Superscript));
					rowTravelPerformanceDistanceTotalMov.Cells.Add(createValueCell(_refSiteNA, enumSITableCellSuperscript.Superscript));
					rowTravelPerformanceTimeTotalMov.Cells.Add(createValueCell(_refSiteNA, enumSITableCellSuperscript.Superscript));
					rowTravelPerformanceDesiredSpeedMov.Cells.Add(createValueCell(_refSiteNA, enumSITableCellSuperscript.Superscript));
					rowTravelPerformanceRouteDelayAverageMov.Cells.Add(createValueCell(_refSiteNA, enumSITableCellSuperscript.Superscript));
					rowTravelPerformanceRouteStopRateMov.Cells.Add(createValueCell(_refSiteNA, enumSITableCellSuperscript.Superscript));
					rowHourlyTravelPerformanceSeparatorMov.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
					rowNetworkLOSMov.Cells.Add(createValueCell(_refSiteNA, enumSITableCellSuperscript.Superscript));
					rowSpeedEfficiencyMov.Cells.Add(createValueCell(_refSiteNA, enumSITableCellSuperscript.Superscript));
					rowTravelTimeIndexMov.Cells.Add(createValueCell(_refSiteNA, enumSITableCellSuperscript.Superscript));
					rowCongestionCoefficientMov.Cells.Add(createValueCell(_refSiteNA, enumSITableCellSuperscript.Superscript));

					startingIndexColumn++;
					continue;
				}

				rowTravelPerformanceSpeedMov.Cells.Add(createValueCell(outputRouteMovVehMC.TravelSpeed.ToString("F1"), enumSITableCellSuperscript.Superscript));
				rowTravelPerformanceDistanceTotalMov.Cells.Add(createValueCell(outputRouteMovVehMC.TravelDistanceAverage.ToString("F1"), enumSITableCellSuperscript.Superscript));
				rowTravelPerformanceTimeTotalMov.Cells.Add(createValueCell(outputRouteMovVehMC.TravelTimeAverage.ToString("F1"), enumSITableCellSuperscript.Superscript));

				// With method 0 the desired speed comes from the route class settings and carries
				// superscript "5". When another selected class uses method 0, the output value
				// gets an empty slot. With method 1 the output value is shown plain.
				Route_mc routeMC = routeMovClasses.FirstOrDefault(m => m.MC_class == mc);

				if (routeMC.DesiredSpeedMethod == 0)
				{
					desiredSpeedSuperscript = "5";
					addFootnote(footnoteDictHourly, desiredSpeedSuperscript);
					paragraphDesiredSpeed.Margin = new Thickness(0, 4, 0, 0);
					rowTravelPerformanceDesiredSpeedMov.Cells.Add(createValueCell(routeMC.DesiredSpeed.ToString("F1"), desiredSpeedSuperscript, false));
				}
				else if (routeMovClasses.Any(m => m.DesiredSpeedMethod == 0 && routeSelectedMovementClasses.Contains(m.MC_class)))
				{
					paragraphDesiredSpeed.Margin = new Thickness(0, 4, 0, 0);
					rowTravelPerformanceDesiredSpeedMov.Cells.Add(createValueCell(outputRouteMovVehMC.DesiredSpeed.ToString("F1"), "", false));
				}
				else if (routeMC.DesiredSpeedMethod == 1)
				{
					paragraphDesiredSpeed.Margin = new Thickness(0, 0, 0, 0);
					rowTravelPerformanceDesiredSpeedMov.Cells.Add(createValueCell(outputRouteMovVehMC.DesiredSpeed.ToString("F1"), enumSITableCellSuperscript.Superscript));
				}

				rowTravelPerformanceRouteDelayAverageMov.Cells.Add(createValueCell(outputRouteMovVehMC.TravelDelayAverage.ToString("F1"), enumSITableCellSuperscript.Superscript));
				// Stop rate is not shown per class; the not-applicable text is used instead.
				rowTravelPerformanceRouteStopRateMov.Cells.Add(createValueCell(_NAtext, enumSITableCellSuperscript.Superscript));
				rowHourlyTravelPerformanceSeparatorMov.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
				rowNetworkLOSMov.Cells.Add(createValueCell(LOStoStr_Network(outputRouteMovVehMC.LevelOfService), enumSITableCellSuperscript.Superscript));

				// A flagged class gets superscript "3" when its desired speed method is 0 and "4"
				// when it is 1, and that footnote is recorded. Unflagged classes get an empty slot
				// if any selected class is flagged.
				if (outputRouteMovVehMC.SpeedEfficiencyFlag == 1)
				{
					if (routeMC.DesiredSpeedMethod == 0)
					{
						speedEfficiencySuperscript = "3";
						addFootnote(footnoteDictHourly, speedEfficiencySuperscript);
					}
					else if (routeMC.DesiredSpeedMethod == 1)
					{
						speedEfficiencySuperscript = "4";
						addFootnote(footnoteDictHourly, speedEfficiencySuperscript);
					}

					paragraphSpeedEfficiency.Margin = new Thickness(0, 4, 0, 0);
					rowSpeedEfficiencyMov.Cells.Add(createValueCell(outputRouteMovVehMC.SpeedEfficiency.ToString("F2"), speedEfficiencySuperscript, false));
				}
				else if (outputRouteMovVeh.CurrentVersionOutputRouteMovementBasedVehicleMCs.Any(isSelectedWithSpeedEfficiencyFlag))
				{
					paragraphSpeedEfficiency.Margin = new Thickness(0, 4, 0, 0);
					rowSpeedEfficiencyMov.Cells.Add(createValueCell(outputRouteMovVehMC.SpeedEfficiency.ToString("F2"), "", false));
				}
				else
				{
					paragraphSpeedEfficiency.Margin = new Thickness(0, 0, 0, 0);
					rowSpeedEfficiencyMov.Cells.Add(createValueCell(outputRouteMovVehMC.SpeedEfficiency.ToString("F2"), enumSITableCellSuperscript.Superscript));
				}

				rowTravelTimeIndexMov.Cells.Add(createValueCell(outputRouteMovVehMC.TravelTimeIndex.ToString("F2"), enumSITableCellSuperscript.Superscript));
				rowCongestionCoefficientMov.Cells.Add(createValueCell(outputRouteMovVehMC.CongestionCoefficient.ToString("F2"), enumSITableCellSuperscript.Superscript));

				// Counts this class column for the width pass below.
				startingIndexColumn++;
			}
		}

		#endregion

		#region persons column

		// The persons column appears only when person output is switched on in the interface
		// options. Rows with no person value get blank cells to keep the columns aligned.
		if (UserSettingsManager.Options_Interface.IsPersonOutput)
		{
			rowTravelPerformanceMovTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportNetworkSummaryPersons") as string, 1, TextAlignment.Center, false));
			rowTravelPerformanceSpeedMov.Cells.Add(createValueCell(outputRouteMovPerson.TravelSpeed.ToString("F1"), enumSITableCellSuperscript.Superscript));
			rowTravelPerformanceDistanceTotalMov.Cells.Add(createValueCell(outputRouteMovPerson.TravelDistanceAverage.ToString("F1"), enumSITableCellSuperscript.Superscript));
			rowTravelPerformanceTimeTotalMov.Cells.Add(createValueCell(outputRouteMovPerson.TravelTimeAverage.ToString("F1"), enumSITableCellSuperscript.Superscript));
			rowTravelPerformanceDesiredSpeedMov.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
			rowTravelPerformanceRouteDelayAverageMov.Cells.Add(createValueCell(outputRouteMovPerson.TravelDelayAverage.ToString("F1"), enumSITableCellSuperscript.Superscript));
			rowTravelPerformanceRouteStopRateMov.Cells.Add(createValueCell(outputRouteMovPerson.RouteStopRate.ToString("F2"), enumSITableCellSuperscript.Superscript));
			rowHourlyTravelPerformanceSeparatorMov.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
			rowNetworkLOSMov.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
			rowSpeedEfficiencyMov.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
			rowTravelTimeIndexMov.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
			rowCongestionCoefficientMov.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

			startingIndexColumn++;
		}

		#endregion

		#region table column widths

		// Columns 2 through startingIndexColumn - 1 hold content and size automatically. With
		// startingIndexColumn at 6, columns 2 to 5 become Auto.
		for (int xColItr = 2; xColItr < startingIndexColumn; xColItr++)
		{
			((TableColumnEnhanced)tableTravelPerformanceHourlyMov.Columns.ElementAt(xColItr)).PreferredWidth = new GridLength(0, GridUnitType.Auto);
		}

		// The remaining columns up to 15 get zero width, hiding the unused slots, and column 16
		// gets a fixed width of 5.
		for (int xColHeader = startingIndexColumn; xColHeader <= 15; xColHeader++)
		{
			((TableColumnEnhanced)tableTravelPerformanceHourlyMov.Columns.ElementAt(xColHeader)).PreferredWidth = new GridLength(0);
		}

		((TableColumnEnhanced)tableTravelPerformanceHourlyMov.Columns.ElementAt(16)).PreferredWidth = new GridLength(5);

		#endregion

		#region Populate Footnotes

		// The footnote rows are cleared on every rebuild and refilled only when footnotes are
		// visible, so hidden footnotes leave the group empty.
		bool footnotesVisible = areFootnotesVisible();

		tablerowgroupHourlySpecialFootNote.Rows.Clear();

		if (footnotesVisible)
		{
			PopulateFootnotes(tablerowgroupHourlySpecialFootNote, footnoteDictHourly);
		}

		#endregion
	}

	#endregion

	#region private utility methods

	/// <summary>
	/// The template fragment's setting wins when a fragment is set. Otherwise the standard settings
	/// for report 303, fragment 30301, decide.
	/// </summary>
	private bool areFootnotesVisible()
	{
		if (UserRepTemplateReportFragment != null)
		{
			return UserRepTemplateReportFragment.FootnotesVisible.Value;
		}

		return UserSettingsManager.StandardReportSettings
			.FirstOrDefault(s => s.ReportID == 303)
			.StandardReportFragmentSettings
			.FirstOrDefault(s => s.ReportFragmentID == 30301).FootnotesVisible;
	}

	/// <summary>
	/// Returns null when no resource exists for that level value.
	/// </summary>
	private string LOStoStr_Network(int los)
	{
		return TryFindResource($"enumLOS_Network_{los}") as string;
	}

	/// <summary>
	/// The first entry for a key is kept and later calls with the same key do nothing. The text
	/// comes from reportNetworkSummaryFootnote_{key}, and the sorted map renders "3", "4" and "5"
	/// in that order.
	/// </summary>
	private void addFootnote(SortedDictionary<string, string> fnDict, string key)
	{
		if (fnDict.ContainsKey(key)) return;

		fnDict.Add(key, TryFindResource($"reportNetworkSummaryFootnote_{key}") as string);
	}
	#endregion
}
