/*
 * Builds one level-of-service row in a report's flow-document table: a label cell, then one cell
 * per approach leg in the user's report leg order, with one-way exit legs skipped, then a final
 * cell for the whole site. With mc at zero the cells show the overall leg and site grades and can
 * be highlighted. With any other mc they show that class's grades, or "NA" when the class has no
 * movements, or "-" when all of its volumes are zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Reports
{
    static partial class ReportCommon
    {
        /// <summary>
        /// Returns true only when a highlighted leg or site cell was written, which can happen only
        /// when mc is 0; ns picks a network site's scenario, but only if the outputset also has a
        /// Network.
        /// </summary>
        public static bool PopulateLOSRow(Table tableLOS, Outputset outputset, int mc = 0, NetworkSite ns = null)
        {
            bool isLOSHighlighted = false;

            Site site = outputset.Site;

            TableRowGroup rowGroup = new TableRowGroup();
            TableRow row = new TableRow();

            row.Cells.Add(createLOSValueCell(TryFindStringResource("movementDisplayLOSShort"), "", false));

            // This bin is only ever tested against null, to choose which volume the all-zero
            // checks read.
            var selectedVolumeBin = ns == null || outputset.Network == null ?
                site.SelectedSiteScenario.SelectedVolumeBin :
                outputset.Network.SelectedNetworkScenario.GetSiteScenarioByNetworkSite(ns).SelectedVolumeBin;

            foreach (Output_leg cy in outputset.SortedOutput_Legs_User_Settings
                (UserSettingsManager.Options_Interface.LegOrderInReports,
                    UserSettingsManager.Options_Interface.StartingLegInReports,
                    UserSettingsManager.Options_Interface.PairLegsTogetherInReports)
                .Where(l => !l.Leg.IsOneWayExit))
            {
                // Overall results need no movement lookup, so the loop continues straight to the
                // next leg after adding the cell.
                if (mc == 0)
                {
                    string volumeBin = "";

                    if (cy.Is_LOS_highlighted)
                    {
                        // Highlighted cells pass "11" with the highlight flag to
                        // createLOSValueCell; all other cells pass an empty string.
                        volumeBin = "11";
                        isLOSHighlighted = true;
                    }

                    // A combined-sign site shows a leg with Approach_control 1 as "NA (TWSC)"
                    // instead of a grade.
                    if (site.Sitecontroltype == enumSISiteControlTypes.combined_sign && cy.Leg.Approach_control == 1)
                    {
                        row.Cells.Add(createLOSValueCell("NA (TWSC)", volumeBin, cy.Is_LOS_highlighted));
                    }
                    else
                    {
                        row.Cells.Add(createLOSValueCell(((enumSILOS_Site)(cy.Level_of_service)).ToString(), volumeBin, cy.Is_LOS_highlighted));
                    }

                    continue;
                }

                var legMovODs = cy.Leg.SortedExistingMovVehODs;

                // Flattens every class record of every output movement, keeping those of class mc
                // whose movement belongs to this leg; the query is lazy and runs again on each
                // enumeration.
                IEnumerable<Output_movement_vehicle_od_mc> movODs = cy.Outputset.Output_movement_vehicle_ods_exists.
                    SelectMany(o => o.ExistingOutputMovVehODMCs).
                    Where(m => m.MC_class == mc && legMovODs.Contains(m.MovVehODMC.Movement_vehicle_od));

                if (movODs != null && movODs.Count() > 0)
                {
                    // mc is nonzero here, so the lookup is by class, and the result is
                    // dereferenced without a null check.
                    Output_leg_mc outputLeg =
                            cy.CurrentVersionOutputLegMCs.FirstOrDefault(l => mc == 0 ? l.Is_LOS_highlighted : l.MC_class == mc);

                    if (outputLeg.Level_of_service == 0 &&
                        outputLeg.Output_leg.Leg.Site.Sitecontroltype == enumSISiteControlTypes.combined_sign &&
                        outputLeg.Output_leg.Leg.Approach_control == 1)
                    {
                        row.Cells.Add(createLOSValueCell("NA (TWSC)", "", false));
                    }
                    else
                    {
                        // The dash is used only when the grade is 0 and every volume is 0: input
                        // volumes on MovVehODMC when no bin is selected, otherwise each output
                        // record's own Volume. A grade of 0 with one volume of 5 still prints the
                        // enumSILOS name for 0.
                        bool allZero = outputLeg.Level_of_service == 0 &&
                            (selectedVolumeBin == null ?
                                movODs.All(o => o.MovVehODMC.Volume == 0) :
                                movODs.All(m => m.Volume == 0));

                        if (allZero)
                        {
                            row.Cells.Add(createLOSValueCell("-", "", false));
                        }
                        else
                        {
                            // Class grades for legs are cast to enumSILOS, whereas overall grades
                            // use enumSILOS_Site.
                            row.Cells.Add(createLOSValueCell(((enumSILOS)(outputLeg.Level_of_service)).ToString(), "", false));
                        }
                    }
                }
                else
                {
                    row.Cells.Add(createLOSValueCell("NA", "", false));
                }
            }

            // Both TWSC and AWSC sites under combined-sign control get the same "NA (TWSC)" label.
            bool isSignControlledSite = site.Sitecontroltype == enumSISiteControlTypes.combined_sign &&
                (site.Sitetype == enumSIIntersectionTypes.TWSC || site.Sitetype == enumSIIntersectionTypes.AWSC);

            if (mc == 0)
            {
                string volumeBin = "";

                if (outputset.OutputSiteVehicle.Is_LOS_highlighted)
                {
                    volumeBin = "11";
                    isLOSHighlighted = true;
                }

                if (isSignControlledSite)
                {
                    row.Cells.Add(createLOSValueCell("NA (TWSC)", volumeBin, outputset.OutputSiteVehicle.Is_LOS_highlighted));
                }
                else
                {
                    row.Cells.Add(createLOSValueCell(((enumSILOS_Site)(outputset.OutputSiteVehicle.Level_of_service)).ToString(), volumeBin, outputset.OutputSiteVehicle.Is_LOS_highlighted));
                }
            }
            else
            {
                // The class record is looked up here only to reach the site and its output
                // movements.
                Output_site_vehicle_mc outputSiteVehicle =
                    outputset.OutputSiteVehicle.CurrentVersionOutputSiteVehicleMCs.FirstOrDefault(o => o.MC_class == mc);

                // Collects the existing movements of every existing leg, so the site cell
                // considers the whole intersection.
                var siteMovODs = outputSiteVehicle.Output_site_vehicle.Outputset.Site.SortedExistingLegs.
                    SelectMany(s => s.SortedExistingMovVehODs);

                IEnumerable<Output_movement_vehicle_od_mc> movODs = outputSiteVehicle.Output_site_vehicle.Outputset.Output_movement_vehicle_ods_exists.
                    SelectMany(o => o.ExistingOutputMovVehODMCs).
                    Where(m => m.MC_class == mc && siteMovODs.Contains(m.MovVehODMC.Movement_vehicle_od));

                if (movODs != null && movODs.Count() > 0)
                {
                    // Unlike the leg check, this does not require a grade of 0, so zero volumes
                    // print "-" whatever the grade.
                    bool allZero = selectedVolumeBin == null ?
                        movODs.All(o => o.MovVehODMC.Volume == 0) :
                        movODs.All(m => m.Volume == 0);

                    if (isSignControlledSite)
                    {
                        row.Cells.Add(createLOSValueCell("NA (TWSC)", "", false));
                    }
                    else if (allZero)
                    {
                        row.Cells.Add(createLOSValueCell("-", "", false));
                    }
                    else
                    {
                        // Looks the class record up again, and a missing record gives grade 0.
                        row.Cells.Add(createLOSValueCell(((enumSILOS_Site)(outputset.OutputSiteVehicle.CurrentVersionOutputSiteVehicleMCs.FirstOrDefault(o => o.MC_class == mc)?.Level_of_service ?? 0)).ToString(), "", false));
                    }
                }
                else
                {
                    row.Cells.Add(createLOSValueCell("NA", "", false));
                }
            }

            // Each call wraps its row in a new group and appends it, so rows stack in call order.
            rowGroup.Rows.Add(row);
            tableLOS.RowGroups.Add(rowGroup);

            return isLOSHighlighted;
        }
    }
}
