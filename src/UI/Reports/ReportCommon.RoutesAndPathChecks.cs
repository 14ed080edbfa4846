/*
 * Builds pieces of the output reports. One part is the subtitle text for demand and sensitivity
 * results, made from the site's current result target. Another fills a WPF flow-document table
 * with the routes marked for the multi-route summary. The rest are yes/no checks over the
 * assignment output for one origin–destination pair or a whole selection. Each route record counts
 * as "fixed" when it has a route that is a valid assign route, and as "assigned" when it has no
 * route or its route is not valid. So for any non-empty set of records, at least one of the two
 * checks is true.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Resources;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Reports {
    internal static partial class ReportCommon {
        public static string GetDemandSensititySubtitle(Site site) {
            // Empty is returned unchanged for the degree-of-saturation method and for any result
            // option the switch does not list. TryFindResource gives null for an unknown key, and
            // string concatenation treats that null as empty text, so a missing resource only
            // drops words.
            string res = string.Empty;
            if(site.Outputset_Mostrecent.Analysis_method == (int)enumSINARAnalysisMethod.DegreeOfSaturation) {
                return res;
            }
            switch((enumSIAnalysisResultOptions)site.ResultTarget_DemandSensitivity.Option) {
                case enumSIAnalysisResultOptions.railway:
                case enumSIAnalysisResultOptions.busway:
                case enumSIAnalysisResultOptions.exclusiveturns:
                    return "Results for " + Application.Current.TryFindResource("dialogtextDemandAndSensitivityAnalysisFor_" + site.ResultTarget_DemandSensitivity.Option);
                case enumSIAnalysisResultOptions.lane:
                    // Laneno is zero-based and is shown one-based: Laneno 0 gives " 1 on …
                    // Approach".
                    res = " " + (site.ResultTarget_DemandSensitivity.Laneno + 1) + " on " + Application.Current.TryFindResource("enumLegOrientation_" + site.ResultTarget_DemandSensitivity.Lane_origin) + " Approach";
                    return "Results for " + Application.Current.TryFindResource("dialogtextDemandAndSensitivityAnalysisFor_" + site.ResultTarget_DemandSensitivity.Option) + res;
                case enumSIAnalysisResultOptions.movement:
                    // MC_class 0 stands for every class, so no class-name resource is looked up
                    // for it.
                    if(site.ResultTarget_DemandSensitivity.MC_class == 0) {
                        res = " - (all MC's) -  from " + Application.Current.TryFindResource("enumLegOrientation_" + site.ResultTarget_DemandSensitivity.Vehmov_origin) + " to " + Application.Current.TryFindResource("enumLegOrientation_" + site.ResultTarget_DemandSensitivity.Vehmov_dest);
                    } else {
                        res = " - " + Application.Current.TryFindResource("mc_name_" + site.ResultTarget_DemandSensitivity.MC_class) + " - from " + Application.Current.TryFindResource("enumLegOrientation_" + site.ResultTarget_DemandSensitivity.Vehmov_origin) + " to " + Application.Current.TryFindResource("enumLegOrientation_" + site.ResultTarget_DemandSensitivity.Vehmov_dest);
                    }
                    return "Results for " + Application.Current.TryFindResource("dialogtextDemandAndSensitivityAnalysisFor_" + site.ResultTarget_DemandSensitivity.Option) + res;
                case enumSIAnalysisResultOptions.pedestrian:
                    if(site.HasRunningPedDiagonal && site.ResultTarget_DemandSensitivity.Pedmov_option == 2) {
                        // This writes to the site's stored result target, not to a local copy. The
                        // changed Pedmov_type stays after this call and drives the switch below.
                        site.ResultTarget_DemandSensitivity.Pedmov_type = (int)enumSIPedMovTypes.RunningDiagonal;
                    }
                    switch((enumSIPedMovTypes)site.ResultTarget_DemandSensitivity.Pedmov_type) {
                        case enumSIPedMovTypes.RunningCrossing:
                            // Running crossings also append the stage number to the resource key,
                            // giving a key of the form "enumSIPedMovType_<type>_stage_<stage>".
                            res = "Results for Pedestrian " + Application.Current.TryFindResource("enumSIPedMovType_" + site.ResultTarget_DemandSensitivity.Pedmov_type + "_stage_" + site.ResultTarget_DemandSensitivity.Pedmov_stage_no);
                            break;
                        case enumSIPedMovTypes.Crossing:
                        case enumSIPedMovTypes.SlipLane:
                        case enumSIPedMovTypes.Diagonal:
                            res = "Results for Pedestrian " + Application.Current.TryFindResource("enumSIPedMovType_" + site.ResultTarget_DemandSensitivity.Pedmov_type);
                            break;
                        default:
                            // Any other pedestrian type yields an empty subtitle rather than a
                            // partial one.
                            return string.Empty;
                    }
                    // The approach suffix is skipped when Pedmov_option is 2, the same option that
                    // marks running diagonals above.
                    if(site.ResultTarget_DemandSensitivity.Pedmov_option != 2) {
                        res = res + " on " + Application.Current.TryFindResource("enumLegOrientation_" + site.ResultTarget_DemandSensitivity.Pedmov_origin) + " Approach";
                    }
                    return res;
                case enumSIAnalysisResultOptions.leg:
                    // The "as string" cast leaves res null if the resource is missing or is not a
                    // string, and the result then reads "Results for  …".
                    res = Application.Current.TryFindResource("enumLegOrientation_" + site.ResultTarget_DemandSensitivity.Leg_origin) as string;
                    return "Results for " + res + " " + Application.Current.TryFindResource("dialogtextDemandAndSensitivityAnalysisFor_" + site.ResultTarget_DemandSensitivity.Option);
                default:
                    return res;
            }
        }

        /// <summary>
        /// The caller's table is styled, filled and returned as the same instance. Calling this
        /// twice on one table would add the columns and row groups again.
        /// </summary>
        public static Table AddSelectedRoutesTable(Network network, Table table) {
            table.Style = Application.Current.TryFindResource("outputReportStyleTable") as Style;
            table.BorderThickness = new Thickness(1);
            table.Margin = new Thickness(0, 15, 0, 0);
            table.Padding = new Thickness(0);

            //{ Create Columns }
            table.Columns.Add(new TableColumn());
            // Two columns: route ID and route name. Each row below must add its cells in that
            // order.
            table.Columns.Add(new TableColumn());


            //{ Sets the width of the table columns and figures. }
            table.Columns[0].Width = new GridLength(60, GridUnitType.Pixel);
            // These are fixed pixel widths, so long route names wrap inside the 300-pixel column
            // instead of widening the table.
            table.Columns[1].Width = new GridLength(300, GridUnitType.Pixel);

            //{ Add to table group the rows: Header, Body and Footer }
            table.RowGroups.Add(new TableRowGroup());
            table.RowGroups.Add(new TableRowGroup());
            table.RowGroups.Add(new TableRowGroup());
            // The four row groups are, by index, 0 title, 1 header, 2 body and 3 footer. Later
            // code addresses them by position, so this count and order must stay as they are.
            table.RowGroups.Add(new TableRowGroup());

            //{ ----- Adding first row (0) the title ------ }

            TableRow rowTitle = new TableRow();
            table.RowGroups[0].Rows.Add(rowTitle);
            rowTitle.Background = Application.Current.TryFindResource("reportBrushSIMainColorRoute") as System.Windows.Media.Brush;
            TableCell cellTitle = new TableCell();
            rowTitle.Cells.Add(cellTitle);
            // The title cell spans every column. With the two columns above this is 2.
            cellTitle.ColumnSpan = table.Columns.Count();
            Paragraph paratitle = new Paragraph();
            cellTitle.Blocks.Add(paratitle);
            paratitle.Style = Application.Current.TryFindResource("outputReportStyleParagraphTitleRoute") as Style;
            paratitle.Inlines.Add(new Run(Application.Current.TryFindResource("reportNetworkRouteSummarySelectedRoutesTitle") as string));

            //{ ----- Adding second row (1) Header ------ }

            TableRow rowHeader = new TableRow();
            table.RowGroups[1].Rows.Add(rowHeader);
            rowHeader.Background = Application.Current.TryFindResource("outputReportBrushTableHeaderBackground") as System.Windows.Media.Brush;

            // The variable names say controller, but this header cell holds the route ID caption,
            // matching column 0.
            TableCell cellController = new TableCell();
            cellController.Padding = new Thickness(5, 2, 0, 2);
            rowHeader.Cells.Add(cellController);
            Paragraph paraController = new Paragraph();
            cellController.Blocks.Add(paraController);
            paraController.Style = Application.Current.TryFindResource("outputReportStyleParagraphHeader") as Style;
            paraController.FontWeight = FontWeights.Bold;
            paraController.Inlines.Add(new Run(Application.Current.TryFindResource("reportNetworkRouteSummaryRouteID") as string));

            // This header cell holds the route name caption for column 1.
            TableCell cellTypeController = new TableCell();
            cellTypeController.Padding = new Thickness(5, 2, 0, 2);
            rowHeader.Cells.Add(cellTypeController);
            Paragraph paraTypeController = new Paragraph();
            cellTypeController.Blocks.Add(paraTypeController);
            paraTypeController.Style = Application.Current.TryFindResource("outputReportStyleParagraphHeader") as Style;
            paraTypeController.FontWeight = FontWeights.Bold;
            paraTypeController.Inlines.Add(new Run(Application.Current.TryFindResource("reportNetworkRouteSummaryRouteName") as string));


            //{Add to Body each selected and not filtered Route }
            foreach(Route r in network.SortedRoutes.Where(r => r.IsIncludedInMultiRoutesSummary)) {
                TableRow row = new TableRow();
                // createRouteIDCell and createRouteNameCell each return one cell, added here in
                // column order.
                row.Cells.Add(createRouteIDCell(r));
                row.Cells.Add(createRouteNameCell(r));
                table.RowGroups[2].Rows.Add(row);
            }

            //{ ---- Adding the Footer ---- }

            //Nothing is added to footer
            TableRow footer = new TableRow();
            table.RowGroups[3].Rows.Add(footer);
            footer.Background = Application.Current.TryFindResource("outputReportBrushTableFooterBackground") as System.Windows.Media.Brush;
            TableCell footerCell = new TableCell();
            // The empty footer cell spans both columns, so the footer background is drawn across
            // the full table width.
            footerCell.ColumnSpan = table.Columns.Count();
            footer.Cells.Add(footerCell);


            return table;
        }

        /// <summary>
        /// Returns true when exist fixed paths OD selection, otherwise false.
        /// </summary>
        /// <param name="odSelection "></param>
        public static bool CheckExistsFixedPathsInODSelection(AssignScheme scheme, AssignZoneODSelection odSelection) {
            // Routes from every OD in the selection are flattened into one sequence. Null routes
            // are dropped before IsValidAssignRoute is read, and Any stops at the first valid one.
            // An empty selection gives false.
            return scheme.OutputAssignScheme.GetOutputAssignODsFromODSelection(odSelection).SelectMany(o => o.OutputAssignODRoutes.Where(r => r.Route != null)).Any(r =>r.Route.IsValidAssignRoute);
        }

        /// <summary>
        /// Returns true when exist assigned paths OD selection, otherwise false.
        /// </summary>
        /// <param name="odSelection "></param>
        public static bool CheckExistsAssignedPathsInODSelection(AssignScheme scheme,  AssignZoneODSelection odSelection) {
            // A record counts here when its route is missing or invalid. This is the exact
            // complement of the fixed-path test above.
            return scheme.OutputAssignScheme.GetOutputAssignODsFromODSelection(odSelection).SelectMany(o => o.OutputAssignODRoutes.Where(r => r.Route==null || !r.Route.IsValidAssignRoute)).Any();
        }

        /// <summary>
        /// Returns true when exist fixed paths OD pair, otherwise false.
        /// </summary>
        /// <param name="scheme "></param>
        /// <param name="origin "></param>
        /// <param name="destination "></param>
        /// <returns></returns>
        public static bool CheckExistsFixedPaths(AssignScheme scheme, AssignSchemeZone origin, AssignSchemeZone destination) {
            // The pair is matched on both zone numbers. FirstOrDefault yields null when no OD
            // entry has that origin and destination, and the next member access then throws. The
            // Select does not change what Any returns.
            return scheme.OutputAssignScheme.OutputAssignODs.FirstOrDefault(o=>o.Origin_Zone_Number == origin.Number && o.Destination_Zone_Number == destination.Number).OutputAssignODRoutes.Where(r => r.Route != null && r.Route.IsValidAssignRoute).Select(r=>r.Route).Any();
        }

        /// <summary>
        /// Returns true when exist assigned paths OD pair, otherwise false.
        /// </summary>
        /// <param name="scheme "></param>
        /// <param name="origin "></param>
        /// <param name="destination "></param>
        /// <returns></returns>
        public static bool CheckExistsAssignedPaths(AssignScheme scheme, AssignSchemeZone origin, AssignSchemeZone destination) {
            // This uses the same pair lookup as CheckExistsFixedPaths, with the complementary
            // route test. For one pair with routes, at least one of the two methods returns true.
            return scheme.OutputAssignScheme.OutputAssignODs.FirstOrDefault(o=>o.Origin_Zone_Number == origin.Number && o.Destination_Zone_Number == destination.Number).OutputAssignODRoutes.Where(r => r.Route==null || !r.Route.IsValidAssignRoute).Any();
        }

    }
}
