/*
 * Builds a WPF flow-document table that reports one output property for each approach leg of a
 * site and for the whole intersection, either for all movement classes (mc 0) or for one class.
 * The table is cleared and rebuilt as three rows: a header spanning the approaches and the
 * intersection, a row of leg orientation labels, and a value row that starts with the title.
 * Values are read by reflection from the leg, leg-class or site-vehicle output types and shown as
 * formatted floats or as level-of-service text. The returned flag reports whether any all-class
 * level of service shown was highlighted.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.Reports;

/// <summary>
/// Class provides some basic methods needed by population generation methods in ReportTables
/// </summary>
internal static partial class ReportCommon
{
  /// <summary>
  /// Populates the approach and intersection parts of the reports 
  /// </summary>
  /// <param name="table">The table to populate</param>
  /// <param name="outputset">The output data from which to obtain values</param>
  /// <param name="property">The property to search for in the output data</param>
  /// <param name="title">The title that goes into the first cell of the output</param>
  /// <param name="format">The format with which to convert the data</param>
  /// <param name="mc">The movement class to report, 0 for all</param>
  /// <param name="ns">The site in question from which the scenario is obtained</param>
  /// <returns>A bool indicating if a highlighted LOS value was found</returns>
  public static bool PopulateApproachIntTable(Table table,
    Outputset outputset, string property, string title, string format, int mc = 0, NetworkSite ns = null)
  {
    var site = outputset.Site;
    // Set only in the all-class path, when a leg or the site has a highlighted level of service;
    // the per-class path never sets it.
    var LOS_P_Found = false;
    var rgp = new TableRowGroup();
    var ro0 = new TableRow();
    var ro1 = new TableRow();
    var ro = new TableRow();
    PropertyInfo pi;
    object value;
    var s = "";
    // The first column's width grows by 8 per title character, with a floor of 45: a 5-character
    // title gives 40, raised to 45, while a 10-character title gives 80.
    var t = title.Length * 8;

    // Clearing first lets the same table be repopulated without columns or rows left over from an
    // earlier call.
    table.Columns.Clear();
    table.RowGroups.Clear();

    if (t < 45)
      t = 45;

    table.Columns.Add(new TableColumn { Width = new GridLength(t) });

    // Blank header cell above the title column.
    ro0.Cells.Add(createSpanHeaderCell("", 2, 1));

    // The last argument is the count of legs that are not one-way exits, which matches the columns
    // the leg loop adds below.
    if (mc == 0)
      ro0.Cells.Add(createSpanHeaderCell("Approaches", 1, outputset.SortedOutput_legs.Count(i => !i.Leg.IsOneWayExit)));
    else
      ro0.Cells.Add(createSpanHeaderCell(string.Format(TryFindStringResource("reportLaneSummaryApproachMC"),
          site.IncludedMovementClassesWithAllMC.FirstOrDefault(i => i.MC_class == mc).Name_ForDisplay), 1,
        outputset.SortedOutput_legs.Count(i => !i.Leg.IsOneWayExit)));

    // A title equal to the short LOS label gets a LOS-styled cell instead of a plain value cell.
    if (title.Equals(TryFindStringResource("movementDisplayLOSShort")))
      ro.Cells.Add(createLOSValueCell(title, "", false));
    else
      ro.Cells.Add(createValueCell(title));

    var propertyName = "";

    // Volumes come from the site's own selected scenario unless both a network site and a network
    // are given, in which case the network scenario's matching site scenario supplies the bin.
    var volumeBin = ns == null || outputset.Network == null
      ? site.SelectedSiteScenario.SelectedVolumeBin
      : outputset.Network.SelectedNetworkScenario.GetSiteScenarioByNetworkSite(ns).SelectedVolumeBin;

    // True when every entry has zero volume, read from the bin if there is one and from the base
    // volume otherwise. All returns true on an empty sequence, so callers check for emptiness
    // first to show "NA" rather than "-".
    bool hasNoVolume(IEnumerable<Output_movement_vehicle_od_mc> odMCs) =>
      volumeBin == null
        ? odMCs.All(m => m.MovVehODMC.Volume == 0d)
        : odMCs.All(m => m.MovVehODMC.GetVolume(volumeBin) == 0d);

    // Legs follow the user's order, starting-leg and pairing options; one-way exits are skipped,
    // as in the header count, so header spans and columns agree.
    foreach (var o in outputset.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports,
               UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports)
               .Where(l => !l.Leg.IsOneWayExit))
    {
      // Odd orientation values get a 70-wide column, others 50. The column is added before the
      // cell, so table.Columns[ro.Cells.Count] is this leg's column: the title cell is index 0 and
      // the first leg is index 1.
      switch ((int)o.Orientation % 2)
      {
        case 1:
          table.Columns.Add(new TableColumn { Width = new GridLength(70) });
          break;
        default:
          table.Columns.Add(new TableColumn { Width = new GridLength(50) });
          break;
      }

      ro1.Cells.Add(createValueCell(TryFindStringResource($"enumOrientationLowerCase_{o.Orientation}")));

      if (mc == 0)
      {
        // SpeedEfficiency is read from SpeedEfficiencyRatioSite; every other name must match an
        // Output_leg property exactly.
        pi = property == "SpeedEfficiency"
          ? typeof(Output_leg).GetProperty("SpeedEfficiencyRatioSite")
          : typeof(Output_leg).GetProperty(property);
        value = pi.GetValue(o);

        if (property.Equals("Level_of_service"))
        {
          // Reset for each leg so an earlier leg's highlight does not carry into this cell.
          s = "";
          if (o.Is_LOS_highlighted)
          {
            s = "11";
            LOS_P_Found = true;
          }

          // On a TWSC site, legs with approach control 1 show "NA (TWSC)" instead of their level
          // of service.
          if (site.Sitecontroltype == enumSISiteControlTypes.TWSC && o.Leg.Approach_control == 1)
            ro.Cells.Add(createLOSValueCell("NA (TWSC)", s, o.Is_LOS_highlighted));
          else
            ro.Cells.Add(createLOSValueCell(((enumSILOS_Site)value).ToString(), s, o.Is_LOS_highlighted));
        }
        else
        {
          // The unboxing cast needs the property to be a float; with format "0.0", 12.34 becomes
          // "12.3".
          ro.Cells.Add(createValueCell(((float)value).ToString(format), table, table.Columns[ro.Cells.Count]));
        }

        // The all-class value is done, so the per-class lookup below is skipped.
        continue;
      }

      // Per-class path: gather the class outputs whose movement OD belongs to this leg.
      var movODs = o.Leg.SortedExistingMovVehODs;

      var outMovODMCs = o.Outputset.Output_movement_vehicle_ods_exists.SelectMany(m => m.ExistingOutputMovVehODMCs)
        .Where(m => movODs.Contains(m.MovVehODMC.Movement_vehicle_od));

      // No outputs for the leg gives "NA", which is kept apart from the zero-volume "-" case.
      if (outMovODMCs == null || outMovODMCs.Count() == 0)
      {
        if (property == "Level_of_service")
          ro.Cells.Add(createLOSValueCell("NA", "", false));
        else
          ro.Cells.Add(createValueCell("NA", table, table.Columns[ro.Cells.Count]));
        continue;
      }

      var currOutMC = o.CurrentVersionOutputLegMCs.FirstOrDefault(l => l.MC_class == mc);

      // Maps output names to the Output_leg_mc names; unmatched names such as Level_of_service are
      // used unchanged. The result depends only on property, so keeping it across iterations gives
      // the same name each time.
      switch (property)
      {
        case "Carbon_dioxide_total":
          propertyName = "CarbonDioxideTotal";
          break;
        case "Operating_cost_total":
          propertyName = "OperatingCostTotal";
          break;
        case "Carbon_monoxide_total":
          propertyName = "CarbonMonoxideTotal";
          break;
        case "Fuel_consumption_total":
          propertyName = "FuelConsumptionTotal";
          break;
        case "Hydrocarbons_total":
          propertyName = "HydrocarbonsTotal";
          break;
        case "Nox_total":
          propertyName = "NoxTotal";
          break;
        case "Stops_total":
          propertyName = "StopsTotal";
          break;
        case "Travel_distance_average":
          propertyName = "TravelDistanceAverage";
          break;
        case "Travel_distance_total":
          propertyName = "TravelDistanceTotal";
          break;
        case "Travel_time_total":
          propertyName = "TravelTimeTotal";
          break;
        case "Travel_time_average":
          propertyName = "TravelTimeAverage";
          break;
        case "SpeedEfficiency":
          propertyName = "SpeedEfficiencyRatioSite";
          break;
      }

      pi = propertyName != ""
        ? typeof(Output_leg_mc).GetProperty(propertyName)
        : typeof(Output_leg_mc).GetProperty(property);
      value = pi.GetValue(currOutMC);

      // Per-class LOS uses enumSILOS and is never highlighted. The TWSC test comes first, so a
      // TWSC approach with zero LOS shows "NA (TWSC)" even when it has no volume.
      if (property.Equals("Level_of_service"))
      {
        if (currOutMC.Level_of_service == 0
            && currOutMC.Output_leg.Leg.Site.Sitecontroltype == enumSISiteControlTypes.TWSC
            && currOutMC.Output_leg.Leg.Approach_control == 1)
        {
          ro.Cells.Add(createLOSValueCell("NA (TWSC)", "", false));
        }
        else if (currOutMC.Level_of_service == 0 && hasNoVolume(outMovODMCs))
        {
          ro.Cells.Add(createLOSValueCell("-", "", false));
        }
        else
        {
          ro.Cells.Add(createLOSValueCell(((enumSILOS)value).ToString(), "", false));
        }
      }
      else if (hasNoVolume(outMovODMCs))
      {
        // A non-LOS value is shown as "-" when the leg carries no volume in this class.
        ro.Cells.Add(createValueCell("-", table, table.Columns[ro.Cells.Count]));
      }
      else
      {
        ro.Cells.Add(createValueCell(((float)value).ToString(format), table, table.Columns[ro.Cells.Count]));
      }
    }

    // The intersection column comes after all leg columns, so its cell's index equals the leg
    // count plus one.
    table.Columns.Add(new TableColumn { Width = new GridLength(70) });

    // TWSC control counts only on sign-controlled or unsignalised site types.
    var siteIsTWSC = site.Sitecontroltype == enumSISiteControlTypes.TWSC
                     && (site.Sitetype == enumSIIntersectionTypes.SignControlled || site.Sitetype == enumSIIntersectionTypes.Unsignalised);

    if (mc == 0)
    {
      ro0.Cells.Add(createSpanIntersectionHeaderCell(TryFindStringResource("reportLaneSummaryIntersection"), 2, 1));
      // The name is used unchanged here, with no SpeedEfficiency mapping.
      pi = typeof(Output_site_vehicle).GetProperty(property);
      value = pi.GetValue(outputset.OutputSiteVehicle);

      if (property.Equals("Level_of_service"))
      {
        // Same highlight handling as for legs, reset before the intersection cell.
        s = "";
        if (outputset.OutputSiteVehicle.Is_LOS_highlighted)
        {
          s = "11";
          LOS_P_Found = true;
        }

        if (siteIsTWSC)
          ro.Cells.Add(createLOSValueCell("NA (TWSC)", s, outputset.OutputSiteVehicle.Is_LOS_highlighted));
        else
          ro.Cells.Add(createLOSValueCell(((enumSILOS_Site)value).ToString(), s, outputset.OutputSiteVehicle.Is_LOS_highlighted));
      }
      else
      {
        ro.Cells.Add(createValueCell(((float)value).ToString(format), table, table.Columns[ro.Cells.Count]));
      }
    }
    else
    {
      ro0.Cells.Add(createSpanIntersectionHeaderCell(string.Format(TryFindStringResource("reportLaneSummaryIntersectionMC"),
        site.IncludedMovementClassesWithAllMC.FirstOrDefault(i => i.MC_class == mc).Name_ForDisplay), 2, 1));

      var currSiteMC = outputset.OutputSiteVehicle.CurrentVersionOutputSiteVehicleMCs.FirstOrDefault(i => i.MC_class == mc);
      pi = typeof(Output_site_vehicle_mc).GetProperty(property);
      value = pi.GetValue(currSiteMC);

      // The intersection covers the movement ODs of every existing leg of the site.
      var siteMovODs = currSiteMC.Output_site_vehicle.Outputset.Site.SortedExistingLegs.SelectMany(l => l.SortedExistingMovVehODs);

      var siteOutMovODMCs = currSiteMC.Output_site_vehicle.Outputset.Output_movement_vehicle_ods_exists
        .SelectMany(m => m.ExistingOutputMovVehODMCs)
        .Where(m => siteMovODs.Contains(m.MovVehODMC.Movement_vehicle_od));

      // Same NA, "-" and value cascade as for legs, except that a TWSC site's LOS shows "NA
      // (TWSC)" whether or not it has volume.
      if (siteOutMovODMCs == null || siteOutMovODMCs.Count() == 0)
      {
        if (property.Equals("Level_of_service"))
          ro.Cells.Add(createLOSValueCell("NA", "", false));
        else
          ro.Cells.Add(createValueCell("NA", table, table.Columns[ro.Cells.Count]));
      }
      else if (hasNoVolume(siteOutMovODMCs))
      {
        if (property.Equals("Level_of_service"))
          ro.Cells.Add(siteIsTWSC ? createLOSValueCell("NA (TWSC)", "", false) : createLOSValueCell("-", "", false));
        else
          ro.Cells.Add(createValueCell("-", table, table.Columns[ro.Cells.Count]));
      }
      else
      {
        if (property.Equals("Level_of_service"))
          ro.Cells.Add(siteIsTWSC
            ? createLOSValueCell("NA (TWSC)", "", false)
            : createLOSValueCell(((enumSILOS_Site)value).ToString(), "", false));
        else
          ro.Cells.Add(createValueCell(((float)value).ToString(format), table, table.Columns[ro.Cells.Count]));
      }
    }

    // Rows are added as header, orientation labels, then values, which is the order they are
    // displayed in.
    rgp.Rows.Add(ro0);
    rgp.Rows.Add(ro1);
    rgp.Rows.Add(ro);

    table.RowGroups.Add(rgp);

    // Only the all-class path can make this true.
    return LOS_P_Found;
  }
}
