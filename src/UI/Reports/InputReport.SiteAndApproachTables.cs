/*
 * Fills three tables of an input report from the current Site: intersection and model parameters,
 * site properties, and an approach table with one row per leg. Each method finds named Run,
 * TableRow or TableRowGroup elements with FindName and writes localized text fetched with
 * TryFindResource or the shared NA, true and false strings. The approach table is rebuilt on each
 * call by clearing its row group and appending new rows. The intersection table instead removes
 * its freeway orientation row when the site has no freeway.
 */
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Reports
{
    public partial class InputReport : BaseSiteFlowDocument
    {
        /// <summary>
        /// Writes site name, title, ID and category, showing "NA" when the name or title is an
        /// empty string, and sets or drops the freeway orientation row.
        /// </summary>
        private void populateIntersectionAndModelParaTable()
        {
            string stringFreewayOrientation;

            // Opposite orientations share one label made of two resource strings joined by " - ":
            // North and South both give enumLegOrientation_4 then enumLegOrientation_0. Any other
            // value leaves the label empty.
            switch (Site.Freeway_orientation)
            {
                case enumSILegOrientations.North:
                case enumSILegOrientations.South:
                    // The first lookup is cast to string so that + concatenates text. A missing
                    // resource turns into null and adds nothing to the label.
                    stringFreewayOrientation = (TryFindResource("enumLegOrientation_4") as string) + " - " + TryFindResource("enumLegOrientation_0");
                    break;
                case enumSILegOrientations.NorthEast:
                case enumSILegOrientations.SouthWest:
                    stringFreewayOrientation = (TryFindResource("enumLegOrientation_5") as string) + " - " + TryFindResource("enumLegOrientation_1");
                    break;
                case enumSILegOrientations.East:
                case enumSILegOrientations.West:
                    stringFreewayOrientation = (TryFindResource("enumLegOrientation_2") as string) + " - " + TryFindResource("enumLegOrientation_6");
                    break;
                case enumSILegOrientations.SouthEast:
                case enumSILegOrientations.NorthWest:
                    stringFreewayOrientation = (TryFindResource("enumLegOrientation_3") as string) + " - " + TryFindResource("enumLegOrientation_7");
                    break;
                default:
                    stringFreewayOrientation = "";
                    break;
            }

            // Report Intersection and Model Parameter 

            (FindName("runIntersectionModelParaSiteName") as Run).Text = Site.Name == "" ? "NA" : Site.Name;
            (FindName("runIntersectionModelParaSiteTitle") as Run).Text = Site.Title == "" ? "NA" : Site.Title;
            (FindName("runIntersectionID") as Run).Text = Site.Intersectionid;
            (FindName("runSiteCategory") as Run).Text = Site.Category_ForDisplay;

            // Without a freeway the whole orientation row is taken out of the row group, so no
            // blank line is left in the table.
            if (Site.HasFreeway)
            {
                (FindName("runFreewayOrientation") as Run).Text = stringFreewayOrientation;
            }
            else 
            { 
                var modelTable = FindName("rowgroupIntersectionModelPara") as TableRowGroup; ;
                var row = (FindName("TableRow_FreewayOrientation") as TableRow);
                modelTable.Rows.Remove(row);
            }
        }

        /// <summary>
        /// Picks the intersection type text by a key built from the integer site type. Only HCM
        /// roundabouts use the "_HCM" variant, so a site type of integer value n reads
        /// "enumIntersectionType_n" or "enumIntersectionType_n_HCM".
        /// </summary>
        private void populateSitePropertiesTable()
        {
            if (Site.Hcm && Site.Sitetype == enumSIIntersectionTypes.Roundabout)
                (FindName("runIntersectionType") as Run).Text = TryFindResource("enumIntersectionType_" + (int)Site.Sitetype + "_HCM") as string;
            else
                (FindName("runIntersectionType") as Run).Text = TryFindResource("enumIntersectionType_" + (int)Site.Sitetype) as string;

            (FindName("runModelName") as Run).Text = Site.ModelName;
            (FindName("runBaseModelName") as Run).Text =
                Site.Model.Usermodel ? SIResourceManager.GetStringResource($"base_model_name_{Site.Model.Base_model_id}") : TryFindResource("dialogtextNA") as string;

            (FindName("runDriveRule") as Run).Text = (Site.Driveonleft ? TryFindResource("reportInputDriveRuleLeft") : TryFindResource("reportInputDriveRuleRight")) as string;

            (FindName("runHCMVersion") as Run).Text = Site.Hcm ? _valueTrueStr : _valueFalseStr;
            (FindName("runUnits") as Run).Text = TryFindResource("enumTextUnits_" + Site.Units) as string;
            (FindName("runCreatedDate") as Run).Text = Site.Created_date_localtime.ToShortDateString() + "  " + Site.Created_date_localtime.ToLongTimeString();
            (FindName("runCreatedBy") as Run).Text = Site.Created_by;
            (FindName("runCreatedOrganisation") as Run).Text = Site.Created_by_company;
            (FindName("runCreatedVersion") as Run).Text = Site.Created_version;
            (FindName("runModifiedDate") as Run).Text = Site.Modified_date_localtime.ToShortDateString() + "  " + Site.Modified_date_localtime.ToLongTimeString();
            (FindName("runModifiedBy") as Run).Text = Site.Modified_by;
            (FindName("runModifiedOrganisation") as Run).Text = Site.Modified_by_company;
            (FindName("runModifiedVersion") as Run).Text = Site.Modified_version;
        }

        /// <summary>
        /// Writes unit labels into the column headings, then builds one row per leg in
        /// Site.SortedLegs order. Each row gets eleven cells in a fixed column order, so every
        /// branch below adds the same number of cells.
        /// </summary>
        private void populateApproachTable()
        {
            (FindName("runApproachDistanceUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_approach_travel_distance_veh");
            (FindName("runExitDistanceUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_exit_travel_distance_veh");
            (FindName("runExtraBunchingUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_extra_bunching");
            (FindName("runExtraBunchingUnit2") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_extra_bunching");

            var rowgroup = FindName("rowGroupApproach") as TableRowGroup;
            // Clearing first stops rows from an earlier call from piling up.
            rowgroup.Rows.Clear();

            foreach (Leg leg in Site.SortedLegs)
            {
                // Each value starts as NA and stays NA unless a condition below replaces it.
                string valueApproachType = _valueNAStr, valueControl = _valueNAStr, valueAreaType = _valueNAStr;

                TableRow row = new TableRow();
                row.Cells.Add(createValueCell(TryFindResource("enumLegOrientation_" + leg.Orientation) as string, TextAlignment.Left));
                row.Cells.Add(createValueCell(leg.Name, TextAlignment.Left));

                // Two-way is tested first, so a leg that is two-way never gets a one-way label. A
                // leg matching none of the three tests keeps NA.
                if (leg.IsTwoWay)
                    valueApproachType = TryFindResource("reportInputApproachTwoWay") as string;
                else if (leg.IsOneWayApproach)
                    valueApproachType = TryFindResource("reportInputApproachOneWayApproach") as string;
                else if (leg.IsOneWayExit)
                    valueApproachType = TryFindResource("reportInputApproachOneWayExit") as string;

                row.Cells.Add(createValueCell(valueApproachType, TextAlignment.Center));
                row.Cells.Add(createValueCell(leg.NumApproachLanes.ToString()));
                row.Cells.Add(createValueCell(leg.NumExitLanes.ToString()));

                // Approach distance and both bunching cells only apply to legs that carry approach
                // traffic. Other legs get three NA cells so the later columns stay aligned.
                if (leg.IsOneWayApproach || leg.IsTwoWay)
                {
                    row.Cells.Add(createNumericValueCell(leg.Approach_distance, "numericdataitem_approach_travel_distance_veh"));
                    row.Cells.Add(createValueCell(leg.Extra_bunching.ToString()));
                    // The second bunching value is shown only when the user set it.
                    row.Cells.Add(leg.Extra_bunching_nw_user ? createValueCell(leg.Extra_bunching_nw.ToString()) : createValueCell(_valueNAStr));
                }
                else
                {
                    row.Cells.Add(createValueCell(_valueNAStr));
                    row.Cells.Add(createValueCell(_valueNAStr));
                    row.Cells.Add(createValueCell(_valueNAStr));
                }

                // Exit distance is shown only for legs that carry exit traffic and have a
                // user-given distance, formatted to one decimal place, so 120 becomes "120.0".
                row.Cells.Add(leg.IsOneWayExit || leg.IsTwoWay
                              ? createValueCell(leg.Exit_distance_user ? leg.Exit_distance.ToString("F1") : _valueNAStr, TextAlignment.Right)
                              : createValueCell(_valueNAStr));

                // Control text is filled only for sign-controlled sites. Approach_control values
                // outside 1 to 6 fall through the switch and leave NA. Value 2 uses the HCM
                // wording when the site is HCM.
                if (Site.IsSignControlled)
                {
                    switch (leg.Approach_control)
                    {
                        case 1:
                            valueControl = TryFindResource("reportInputMajorRoad") as string;
                            break;
                        case 2:
                            valueControl = (Site.Hcm ? TryFindResource("reportInputGivewayYield_Hcm") : TryFindResource("reportInputGivewayYield")) as string;
                            break;
                        case 3:
                            valueControl = TryFindResource("reportInputStop") as string;
                            break;
                        case 4:
                            valueControl = TryFindResource("reportInputFreeway") as string;
                            break;
                        case 5:
                            valueControl = TryFindResource("reportInputOnRamp") as string;
                            break;
                        case 6:
                            valueControl = TryFindResource("reportInputOffRamp") as string;
                            break;
                    }
                }
                row.Cells.Add(createValueCell(valueControl, TextAlignment.Right));

                // The area type factor is shown only for signalised sites, otherwise NA.
                if (Site.IsSignals)
                    valueAreaType = leg.Area_type_factor.ToString();
                row.Cells.Add(createValueCell(valueAreaType));
                rowgroup.Rows.Add(row);
            }

            // Runs after the loop, so the rows just built are in the group when padding is
            // applied.
            applyRowLeftRightPadding(rowgroup);
        }
        
    }
}
