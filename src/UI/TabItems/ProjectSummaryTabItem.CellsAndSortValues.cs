/*
 * Builds the flow-document table cells for the project summary report and computes the values that
 * its rows are sorted by. The cell factories give header, sortable-header, sort-arrow, value,
 * total, category and unit cells their own styles, borders and padding. Sortable header and arrow
 * cells carry a CellSortInfo tag and share SortTableMouseDown plus the highlight handlers, so a
 * click on either cell reaches the same sorting code. The arrow cell reads the shared
 * sortingSettings dictionary to decide whether to show an arrow. The two sort-key getters map an
 * integer field code to a site or route output value and may reset isAscending in that same
 * dictionary.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.TabItems {

    /// <summary>
    /// Interaction logic for ProjectSummaryTabItem.xaml
    /// </summary>
    public partial class ProjectSummaryTabItem : ProjectBasedTabItem {

        #region：Private functions

        #region ：Create output table header text and value cells

        /// <summary>
        /// Method used to create header cell with text
        /// </summary>
        /// <param name="text">text to use</param>
        /// <returns>Table cell</returns>

        private TableCell createTableHeaderCell(string text) {
            // TryFindResource returns null when the key is missing, and "as Style" then leaves the
            // paragraph with default styling instead of throwing. Only the alignment differs from
            // the overload below, which takes the alignment as a parameter.
            return new TableCell(new Paragraph(new Run(text)) {
                Style = TryFindResource("outputReportStyleParagraphHeader") as Style,
                TextAlignment = TextAlignment.Center,
                FontWeight = FontWeights.Bold
            }) {
                // The 2-unit top and bottom padding gives header rows some vertical space, while
                // the zero side padding lets centred text use the full column width.
                ColumnSpan = 1,
                Padding = new Thickness(0, 2, 0, 2)
            };
        }

        /// <summary>
        /// Method used to create header cell with text and alignment
        /// </summary>
        /// <param name="text">text to use</param>
        /// <param name="align">alignment of the cell</param>
        /// <returns>Table cell</returns>

        private TableCell createTableHeaderCell(string text, TextAlignment align) {
            return new TableCell(new Paragraph(new Run(text)) {
                Style = TryFindResource("outputReportStyleParagraphHeader") as Style,
                TextAlignment = align,
                FontWeight = FontWeights.Bold
            }) {
                ColumnSpan = 1,
                Padding = new Thickness(0, 2, 0, 2)
            };
        }

        /// <summary>
        /// Method used to create header cell with text, alignment, and sorting parameters
        /// </summary>
        /// <param name="text">text to use</param>
        /// <returns>Table cell</returns>

        private TableCell createTableHeaderCell(string text, TextAlignment align, string sortType, int sortField) {
            // Border, margin and padding are zeroed on the paragraph so the cell's own 2-unit
            // border and the style alone set how the clickable header looks.
            var headerContent = new Paragraph(new Run(text)) {
                Style = TryFindResource("outputReportStyleParagraphHeader") as Style,
                TextAlignment = align,
                FontWeight = FontWeights.Bold,
                BorderBrush = null,
                BorderThickness = new Thickness(0),
                Margin = new Thickness(0),
                Padding = new Thickness(0)
            };

            // Unlike the plain header overloads, this cell is built step by step because it also
            // needs a tag and event handlers.
            var headerSortCell = new TableCell();

            headerSortCell.Blocks.Add(headerContent);
            headerSortCell.ColumnSpan = 1;
            headerSortCell.Padding = new Thickness(0, 0, 0, 0);
            headerSortCell.BorderBrush = null;
            // The tag pairs the sort type name, which is a key into sortingSettings, with the
            // field code. The click and highlight handlers can read it to learn which column was
            // hit.
            headerSortCell.Tag = new CellSortInfo() { sortingField = sortField, sortingName = sortType };
            // The preview (tunnelling) event fires on the cell before any child element handles
            // the press, so a click anywhere on the header text starts a sort.
            headerSortCell.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(SortTableMouseDown);
            // This border has no bottom edge, and the arrow cell's border has no top edge. When
            // the arrow cell sits directly under this one, the two outlines join into one box.
            headerSortCell.BorderThickness = new Thickness(2, 2, 2, 0);
            headerSortCell.MouseEnter += new MouseEventHandler(TableCell_HighlightHeaderCells);
            headerSortCell.MouseLeave += new MouseEventHandler(TableCell_UnHighlightHeaderCells);
            // The style is set last, but locally set values such as padding and border still take
            // precedence over any setters in the style.
            headerSortCell.Style = TryFindResource("outputReportStyleSortedHeader") as Style;

            return headerSortCell;
        }

        /// <summary>
        /// Method used to create cell with sorting arrow
        /// </summary>
        /// <param name="isAscending">the direction of arrow pointing</param>
        /// <param name="align">the alignment of the arrow image</param>
        /// <returns>Table cell</returns>

        private TableCell createSortingArrowCell(bool isAscending, HorizontalAlignment align, string sortType, int sortField) {
            // Both branches build the same 16x16 image with the requested alignment and differ
            // only in the packed resource used for the arrow direction.
            Image imageSortArrow;
            if (isAscending) {
                imageSortArrow = new Image() {
                    Width = 16,
                    Height = 16,
                    HorizontalAlignment = align,
                    Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/images/SortArrowUp.png"))
                };
            } else {
                imageSortArrow = new Image() {
                    Width = 16,
                    Height = 16,
                    HorizontalAlignment = align,
                    Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/images/SortArrowDown.png"))
                };
            }

            // The container is created even when no arrow will be shown, so every sortable column
            // gets a cell of the same shape that still responds to clicks.
            BlockUIContainer sortArrowCellText = new BlockUIContainer() {
                BorderBrush = null,
                BorderThickness = new Thickness(0),
                Margin = new Thickness(0),
                Padding = new Thickness(0),
            };
            // The arrow is attached only to the column that is currently sorted. For example, if
            // sortingSettings["Route"].sortingField is 7, only the arrow cell built with sortField
            // 7 shows an image, and the others stay empty. The lookup needs sortType to be an
            // existing key.
            if (sortingSettings[sortType].sortingField == sortField) {
                sortArrowCellText.Child = imageSortArrow;
            }

            // The tag holds the same CellSortInfo values as the header cell above it, so the
            // handler treats a click on the arrow exactly like a click on the header text.
            TableCell headerSortCell = new TableCell(sortArrowCellText) {
                Style = TryFindResource("outputReportStyleSortedHeader") as Style,
                Tag = new CellSortInfo() { sortingField = sortField, sortingName = sortType },
                Padding = new Thickness(2, 0, 2, 2),
                BorderThickness = new Thickness(2, 0, 2, 2)
            };

            headerSortCell.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(SortTableMouseDown);
            headerSortCell.MouseEnter += new MouseEventHandler(TableCell_HighlightHeaderCells);
            headerSortCell.MouseLeave += new MouseEventHandler(TableCell_UnHighlightHeaderCells);

            return headerSortCell;
        }

        /// <summary>
        /// Method used to create total value cell with text
        /// </summary>
        /// <param name="text">text to use</param>
        /// <returns>Table cell</returns>

        private TableCell createTotalValueCell(string text) {
            // This reuses the regular value cell, then gives it a 1-unit grey top rule that sets
            // the totals row apart from the rows above.
            TableCell cell = createValueCell(text, TextAlignment.Center);

            cell.BorderThickness = new Thickness(0, 1, 0, 0);
            cell.BorderBrush = new SolidColorBrush(Color.FromRgb(160, 160, 160));
            cell.Padding = new Thickness(0, 3, 0, 3);

            // This replaces the cell's style only. The paragraph inside keeps the
            // "styleBlockValue" style that createValueCell gave it.
            cell.Style = TryFindResource("outputReportStyleTableCellApproach") as Style;

            return cell;
        }

        /// <summary>
        /// Method used to create total value cell with text and alignment
        /// </summary>
        /// <param name="text">text to use</param>
        /// <param name="align">alignment of the cell</param>
        /// <returns>Table cell</returns>

        private TableCell createTotalValueCell(string text, TextAlignment align) {
            // The same as the single-argument total cell, except that the caller picks the text
            // alignment instead of getting Center.
            TableCell cell = createValueCell(text, align);
            cell.BorderThickness = new Thickness(0, 1, 0, 0);
            cell.BorderBrush = new SolidColorBrush(Color.FromRgb(160, 160, 160));
            cell.Padding = new Thickness(0, 3, 0, 3);

            cell.Style = TryFindResource("outputReportStyleTableCellApproach") as Style;

            return cell;
        }

        /// <summary>
        /// Method used to create regular value cell with text
        /// </summary>
        /// <param name="text">text to use</param>
        /// <returns>Table cell</returns>

        private TableCell createValueCell(string text) {
            // Centred alignment is the default for plain value cells.
            return createValueCell(text, TextAlignment.Center);
        }

        /// <summary>
        /// Method used to create regular value cell with text and alignment
        /// </summary>
        /// <param name="text">text to use</param>
        /// <param name="align">alignment of the cell</param>
        /// <returns>Table cell</returns>

        private TableCell createValueCell(string text, TextAlignment align) {
            return new TableCell(new Paragraph(new Run(text)) {
                TextAlignment = align,
                Style = TryFindResource("styleBlockValue") as Style
            }) {
                // The 3-unit top and bottom padding matches the total cells, so rows of values and
                // totals keep the same height.
                Padding = new Thickness(0, 3, 0, 3)
            };
        }

        /// <summary>
        /// Method used to create value cell with measurement category value
        /// </summary>
        /// <param name="text">text to use</param>
        /// <returns>Table cell</returns>

        private TableCell createCategoryValueCell(string text, TextAlignment align) {
            // The category text is indented by a 5-unit left margin on the paragraph. The cell
            // itself gets no padding, unlike createValueCell.
            return new TableCell(new Paragraph(new Run(text)) {
                TextAlignment = align,
                Style = TryFindResource("styleBlockValue") as Style,
                Margin = new Thickness(5, 0, 0, 0)
            });
        }

        /// <summary>
        /// Method used to create regular value cell with text in red color
        /// </summary>
        /// <param name="text">text to use</param>
        /// <returns>Table cell</returns>

        private TableCell createValueCell_inRed(string text) {
            // No alignment is set here, so alignment comes from the "styleBlockValue" style or the
            // default. The colour comes from a brush resource, and a missing key gives a null
            // foreground.
            return new TableCell(new Paragraph(new Run(text)) {
                Style = TryFindResource("styleBlockValue") as Style,
                Foreground = TryFindResource("outputReportBrushSuperscriptFootNoteForeground") as System.Windows.Media.Brush
            });
        }

        /// <summary>
        /// Method used to create unit cell with text
        /// </summary>
        /// <param name="text">text to use</param>
        /// <returns>Table cell</returns>

        private TableCell createUnitCell(string text) {
            // Unit cells set only a style, so spacing and alignment come entirely from
            // "styleBlockUnit".
            return new TableCell(new Paragraph(new Run(text)) {
                Style = TryFindResource("styleBlockUnit") as Style
            });
        }
        #endregion

        #region ：helper functions for geting Value by creating DataBindingParaTables

        /// <summary>
        /// Method for getting corresponding sorting value of sortingSite
        /// </summary>
        private object getSortFieldByNetworkSite(NetworkSite sortingSite, int variableRunValue, bool useAnnualValues = false) {
            // A site without an output set returns null for every field code, including name and
            // position. Whatever orders the sites must therefore accept null keys.
            if (!sortingSite.Site.HasOutputset) {
                return null;
            }
            Output_site_vehicle site_output = sortingSite.SiteOutputset.OutputSiteVehicle;
            // The multiplier is 1 for per-hour values. Annual values use the selected volume bin's
            // hours when local volumes are not selected, and the model setting's hours when they
            // are. For example, a flow total of 1200 with 2000 hours per year sorts as 2,400,000.
            int period_per_hour = !useAnnualValues ? 1 : (!sortingSite.Site.AreLocalVolumesSelected ? sortingSite.Site.SelectedSiteScenario.SelectedVolumeBin.HoursPerYear : sortingSite.Site.ModelSetting.Hours_per_year);

            // Positive codes refer to variable-run columns. If the user has hidden that column,
            // sorting falls back to site position and the matching settings entry is forced to
            // ascending. The lookup expects an option with this id to exist.
            if (variableRunValue > 0 && !UserSettingsManager.Options_VariableRuns.FirstOrDefault(v => v.VariableRun_id == variableRunValue).Visible) {
                if (useAnnualValues) {
                    sortingSettings["NetworkSiteAnnual"].isAscending = true;
                } else {
                    sortingSettings["NetworkSite"].isAscending = true;
                }
                return sortingSite.Site.Position;
            }

            // Negative codes and 0 are identity columns (hours per year, network id, name,
            // intersection id, position), and positive codes are output measures. The returned
            // object's type depends on the case: numbers for most, and strings for the name and
            // level of service.
            switch (variableRunValue) {
                case -4:
                    return sortingSite.Network.HoursPerYear;
                case -3:
                    return sortingSite.Network.NetworkID;
                case -2:
                    return sortingSite.Site.Name;
                case -1:
                    return sortingSite.Site.Intersectionid;
                case 0:
                    return sortingSite.Site.Position;
                case 1:
                    return site_output.Delay_control_average_worstmov;
                case 2:
                    return site_output.Delay_control_average;
                case 3:
                    // When the network's queue option is 2, the mean back-of-queue value is used.
                    // Any other option uses the percentile value. Case 18 makes the same choice
                    // for queue distance.
                    return sortingSite.Network.Percentile_queue_option == 2 ? site_output.Queue_maxback_mean : site_output.Queue_maxback_percentile;
                case 4:
                    return site_output.Stop_rate;
                case 5:
                    return site_output.Performance_index;
                case 6:
                    return site_output.Travel_speed;
                case 7:
                    return site_output.Deg_satn;
                case 8:
                    return site_output.Practical_spare_capacity;
                case 9:
                    return site_output.Capacity_effective;
                case 10:
                    // Only totals are scaled by period_per_hour. Averages, rates and ratios such
                    // as delay, degree of saturation or speed are never turned into annual values.
                    return site_output.Flow_total * period_per_hour;
                case 11:
                    return site_output.Operating_cost_total * period_per_hour;
                case 12:
                    return site_output.Fuel_consumption_total * period_per_hour;
                case 13:
                    return site_output.Carbon_dioxide_total * period_per_hour;
                case 14:
                    return site_output.Carbon_monoxide_total * period_per_hour;
                case 15:
                    return site_output.Hydrocarbons_total * period_per_hour;
                case 16:
                    return site_output.Nox_total * period_per_hour;
                case 17:
                    // Cycle time applies only to signalised sites and metered roundabouts. Other
                    // sites sort as 0 rather than reading the output sequence.
                    if (!sortingSite.Site.IsSignals && !sortingSite.Site.IsRoundaboutMetered) {
                        return 0;
                    }
                    return sortingSite.SiteOutputset.CurrentOutputSequence.Cycle_time;
                case 18:
                    return sortingSite.Network.Percentile_queue_option == 2 ? site_output.Queue_dist_maxback_mean : site_output.Queue_dist_maxback_percentile;
                case 19:
                    return site_output.Flow_total_capconstr * period_per_hour;
                case 20:
                    return site_output.SpeedEfficiency;
                case 21:
                    // Level of service is compared as its converted string, not as the raw value.
                    return LOStoStr(site_output.Level_of_service);
                case 22:
                    return site_output.Delay_control_total * period_per_hour;
                case 23:
                    return site_output.Stops_total * period_per_hour;
                case 24:
                    return site_output.Travel_distance_total * period_per_hour;
                case 25:
                    return site_output.Travel_time_total * period_per_hour;
                default:
                    // Any unknown code falls back to the site's position, so the row order stays
                    // stable.
                    return sortingSite.Site.Position;
            }
        }
        /// <summary>
        /// Method for getting corresponding sorting value of sortingRoute
        /// </summary>
        private object getSortFieldByRoute(SI.Data.Route sortingRoute, int variableRunValue, bool useAnnualValues = false) {
            // As with sites, a route without output returns null for every code before any other
            // check runs.
            if (!sortingRoute.HasRouteOutput) {
                return null;
            }
            // The multiplier here is a float taken from the route's network. Non-annual values use
            // 1f.
            Output_network_vehicle networkOutput = sortingRoute.RouteOutput != null ? sortingRoute.RouteOutput.OutputNetworkVehicle : null;
            float period_per_hour = useAnnualValues ? sortingRoute.Network.HoursPerYear : 1f;

            // If the variable-run column is hidden, the route is sorted by position, and the
            // "RouteAnnual" or "Route" entry is forced to ascending.
            if (variableRunValue > 0 && !UserSettingsManager.Options_VariableRuns.FirstOrDefault(v => v.VariableRun_id == variableRunValue).Visible) {
                if (useAnnualValues) {
                    sortingSettings["RouteAnnual"].isAscending = true;
                } else {
                    sortingSettings["Route"].isAscending = true;
                }
                return sortingRoute.Position;
            }

            // Codes 0, 3, 17 and 18 have no case here and reach the default, which returns the
            // route's position.
            switch (variableRunValue) {
                case -4:
                    // For routes, code -4 returns the multiplier itself. That is the network's
                    // hours per year in annual mode and 1 otherwise, so in per-hour mode every
                    // route gets the same key.
                    return period_per_hour;
                case -3:
                    return sortingRoute.Network.NetworkID;
                case -2:
                    return sortingRoute.Name;
                case -1:
                    return sortingRoute.RouteID;
                case 1:
                    return networkOutput.DelayControlAverageWorstMovement;
                case 2:
                    return networkOutput.DelayControlAverage;
                case 4:
                    return networkOutput.StopRate;
                case 5:
                    return networkOutput.PerformanceIndex;
                case 6:
                    return networkOutput.TravelSpeed;
                case 7:
                    return networkOutput.DegreeSaturation;
                case 8:
                    return networkOutput.Practical_spare_capacity;
                case 9:
                    return networkOutput.Capacity_effective;
                case 10:
                    // Demand flow is scaled to the chosen period just like the other totals. Case
                    // 19 uses arrival flow where the site version uses capacity-constrained flow.
                    return networkOutput.DemandFlowTotal * period_per_hour;
                case 11:
                    return networkOutput.OperatingCostTotal * period_per_hour;
                case 12:
                    return networkOutput.FuelConsumptionTotal * period_per_hour;
                case 13:
                    return networkOutput.CarbonDioxideTotal * period_per_hour;
                case 14:
                    return networkOutput.CarbonMonoxideTotal * period_per_hour;
                case 15:
                    return networkOutput.HydrocarbonsTotal * period_per_hour;
                case 16:
                    return networkOutput.NoxTotal * period_per_hour;
                case 19:
                    return networkOutput.ArrivalFlowTotal * period_per_hour;
                case 20:
                    return networkOutput.SpeedEfficiency;
                case 21:
                    // As for sites, level of service is sorted by its converted string form.
                    return LOStoStr(networkOutput.LevelOfService);
                case 22:
                    return networkOutput.DelayControlTotal * period_per_hour;
                case 23:
                    return networkOutput.StopsTotal * period_per_hour;
                case 24:
                    return networkOutput.TravelDistanceTotal * period_per_hour;
                case 25:
                    return networkOutput.TravelTimeTotal * period_per_hour;
                default:
                    // Unknown codes fall back to route position, which matches the site getter's
                    // default.
                    return sortingRoute.Position;
            }
        }
        #endregion
        #endregion
    }

}
