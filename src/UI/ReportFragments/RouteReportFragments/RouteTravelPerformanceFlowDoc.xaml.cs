/*
 * Builds a route travel-performance report as a WPF flow document. It shows or hides note sections
 * and a movement table depending on how many of the route's included movement classes travel every
 * path, then fills the table with one column per selected class. Rebuilding runs through
 * CreateDocumentContent, which the template-fragment hook and two user-settings events call; it
 * rearranges the document's blocks and, in two of its cases, calls PopulateTable. PopulateTable
 * strips the rows back to their first cell, appends label, unit and value cells column by column,
 * sizes the table columns from the count it kept, and rebuilds the footnote rows from keys
 * collected along the way.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace AlroVex.SI.UI.ReportFragments.RouteReportFragments
{
    public partial class RouteTravelPerformanceFlowDoc : BaseRouteOutputFlowDocument
    {
        #region Private members

        /// <summary>
        /// Styles are looked up once in the constructor. TryFindResource gives null when a key is
        /// missing, and the as casts give null when the resource found is not a Style.
        /// </summary>
        private System.Windows.Style _styleOutputReportParagraphHeader;
        private System.Windows.Style _styleBlockValue;
        private System.Windows.Style _styleBlockValue2;
        private System.Windows.Style _styleBlockUnit;

        private bool _refSiteNA = false;
        /// <summary>
        /// Text for a value that does not apply, read from the reportValueNAText resource in the
        /// constructor.
        /// </summary>
        private string _strNA = null;
        private string _refSiteSuperscript = "4";
        #endregion

        #region Constructor
        public RouteTravelPerformanceFlowDoc()
        {
            // InitializeComponent must run first so that the named sections, rows and runs exist
            // and the resource lookups below can search this element's resources.
            InitializeComponent();

            _styleOutputReportParagraphHeader = this.TryFindResource("outputReportStyleParagraphHeader") as Style;

            _styleBlockValue = this.TryFindResource("styleBlockValue") as Style;
            _styleBlockValue2 = this.TryFindResource("styleBlockValue2") as Style;
            _styleBlockUnit = this.TryFindResource("styleBlockUnit") as Style;

            _strNA = this.TryFindResource("reportValueNAText") as string;
        }

        /// <summary>
        /// Moves the two settings subscriptions from the old route to the new one. Handlers are
        /// removed while the old value is still set and added only when a new route is present, so
        /// replacing the route does not stack a second handler and clearing it detaches them. Both
        /// events lead to the same handler, which rebuilds the whole document.
        /// </summary>
        protected override void RoutePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            if (args.OldValue != null)
            {
                UserSettingsManager.Options_StandardReportMCs_Changed -= UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                UserSettingsManager.Options_Pedestrian_Person_Output_Changed -= UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
            }

            // Base handling runs after the old subscriptions are gone and before the new ones are
            // attached.
            base.RoutePropertyChanged(args);

            if (args.NewValue != null)
            {
                UserSettingsManager.Options_StandardReportMCs_Changed += UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                UserSettingsManager.Options_Pedestrian_Person_Output_Changed += UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
            }
        }

        /// <summary>
        /// Rebuilds when the user template fragment changes, because its FootnotesVisible value
        /// decides which note sections and footnote rows appear; with no route there is nothing to
        /// build.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            if (Route != null)
                CreateDocumentContent();
        }

        /// <summary>
        /// A change to the standard report movement-class choices or to the person-output option
        /// rebuilds the document, since both change which columns PopulateTable adds.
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

        #region Protected member methods

        /// <summary>
        /// Picks one of four layouts and applies it by inserting or removing whole sections, so it
        /// can run repeatedly: every insert and removal is guarded by a Contains check. The cases
        /// are tried in order: no class covers the whole route, only some do, the output's version
        /// prefix is "9.0", and otherwise all do. Only the partial and full cases go on to
        /// PopulateTable.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // Both a route and its output are needed; without either the document is left as it
            // was.
            if (Route == null) return;

            if (Output == null) return;

            // The document is reached through the parent of the placeholder element; if that
            // parent is null, every block change below is skipped by its doc guard.
            var doc = (FlowDocument)placeholder.Parent;

            // Keeps the first three characters of the generator version, e.g. "9.0.4" gives "9.0";
            // a shorter string is used whole. Count() here is the LINQ count of the string's
            // characters.
            string versionName = Output.GeneratedByVersion.Count() >= 3 ? Output.GeneratedByVersion.Substring(0, 3) : Output.GeneratedByVersion;

            #region No MC exists in all paths
            // When no included class travels the whole route, the table and its footnotes are
            // taken out of the document, and only the "no MCs" note stays, if footnotes are
            // visible. Each of the table, footnote and all-MCs sections is removed if it is
            // present.
            if (!Route.MCClasses_ExistInAllPath.Any())
            {
                // Footnote visibility comes from the user report template fragment when one is
                // attached, otherwise from the stored standard report settings entry with report
                // ID 303 and fragment ID 30301. The same lookup is repeated in each later branch
                // and in PopulateTable.
                bool noMCsFootnotesVisible = UserRepTemplateReportFragment != null
                    ? UserRepTemplateReportFragment.FootnotesVisible.Value
                    : UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 303).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 30301).FootnotesVisible;

                if (noMCsFootnotesVisible)
                {
                    // The no-MCs note goes right after the all-MCs note when that section is
                    // present, otherwise at the top of the document.
                    if (doc != null && !doc.Blocks.Contains(sectionNoteNoMCs))
                    {
                        if (doc.Blocks.Contains(sectionNoteAllMCs))
                            doc.Blocks.InsertAfter(sectionNoteAllMCs, sectionNoteNoMCs);
                        else
                            doc.Blocks.InsertBefore(doc.Blocks.FirstBlock, sectionNoteNoMCs);
                    }

                    // The text is set after placement, so a section that was already in the
                    // document also gets this case's wording instead of the partial-case note.
                    runNoteNoMCs.Text = this.TryFindResource("reportRouteTravelPerformanceNoMCsNote") as string;
                }
                else if (doc != null && doc.Blocks.Contains(sectionNoteNoMCs))
                {
                    doc.Blocks.Remove(sectionNoteNoMCs);
                }

                // The table, its footnote section and the all-MCs note are removed whatever the
                // footnote setting, and the method returns without filling the table.
                if (doc != null)
                {
                    if (doc.Blocks.Contains(sectionHourlyMovTable))
                        doc.Blocks.Remove(sectionHourlyMovTable);
                    if (doc.Blocks.Contains(sectionHourlySpecialFootNote))
                        doc.Blocks.Remove(sectionHourlySpecialFootNote);
                    if (doc.Blocks.Contains(sectionNoteAllMCs))
                        doc.Blocks.Remove(sectionNoteAllMCs);
                }

                return;
            }
            #endregion

            #region Only some of the MCs exist in all paths
            // Only some included classes travel every path. The four sections are restored as a
            // chain: the all-MCs note at the top, then the no-MCs note, the table and the footnote
            // section, each placed after the one before. Each InsertAfter needs its anchor block
            // already in the collection, which the step before it ensures.
            if (Route.IncludedMCClasses.Count() != Route.MCClasses_ExistInAllPath.Count())
            {
                if (doc != null && !doc.Blocks.Contains(sectionNoteAllMCs))
                    doc.Blocks.InsertBefore(doc.Blocks.FirstBlock, sectionNoteAllMCs);

                if (doc != null && !doc.Blocks.Contains(sectionNoteNoMCs))
                    doc.Blocks.InsertAfter(sectionNoteAllMCs, sectionNoteNoMCs);

                if (doc != null && !doc.Blocks.Contains(sectionHourlyMovTable))
                    doc.Blocks.InsertAfter(sectionNoteNoMCs, sectionHourlyMovTable);

                if (doc != null && !doc.Blocks.Contains(sectionHourlySpecialFootNote))
                    doc.Blocks.InsertAfter(sectionHourlyMovTable, sectionHourlySpecialFootNote);

                // With footnotes on, the no-MCs section is reused to carry the partial-MCs note,
                // so both notes show; with them off, both note sections go but the table stays.
                bool partialMCsFootnotesVisible = UserRepTemplateReportFragment != null
                    ? UserRepTemplateReportFragment.FootnotesVisible.Value
                    : UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 303).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 30301).FootnotesVisible;

                if (partialMCsFootnotesVisible)
                {
                    runNoteAllMCs.Text = this.TryFindResource("reportRouteTravelPerformanceAllMCsNote") as string;
                    runNoteNoMCs.Text = this.TryFindResource("reportRouteTravelPerformancePartialMCsNote") as string;
                }
                else if (doc != null)
                {
                    if (doc.Blocks.Contains(sectionNoteNoMCs))
                        doc.Blocks.Remove(sectionNoteNoMCs);

                    if (doc.Blocks.Contains(sectionNoteAllMCs))
                        doc.Blocks.Remove(sectionNoteAllMCs);
                }

                // The table is filled only for selected classes among those that travel every
                // path.
                PopulateTable();
                return;
            }
            #endregion

            #region Check whether the report string version changed since fragment creation
            // Reached only when every included class travels every path. For output whose version
            // prefix is "9.0", the table, footnote section and all-MCs note are removed only when
            // all three are present together; the no-MCs note is left as it is and no table is
            // filled.
            if (versionName == "9.0")
            {
                if (doc != null && doc.Blocks.Contains(sectionHourlyMovTable) && doc.Blocks.Contains(sectionHourlySpecialFootNote) && doc.Blocks.Contains(sectionNoteAllMCs))
                {
                    doc.Blocks.Remove(sectionHourlyMovTable);
                    doc.Blocks.Remove(sectionHourlySpecialFootNote);
                    doc.Blocks.Remove(sectionNoteAllMCs);
                }

                return;
            }
            #endregion

            #region All MCs exist in all paths
            // Every included class travels every path. The no-MCs note is dropped, and the all-MCs
            // note, table and footnote section are put back in that order, each after the previous
            // one, so every InsertAfter anchor exists.
            if (doc != null)
            {
                if (doc.Blocks.Contains(sectionNoteNoMCs))
                    doc.Blocks.Remove(sectionNoteNoMCs);

                if (!doc.Blocks.Contains(sectionNoteAllMCs))
                    doc.Blocks.InsertBefore(doc.Blocks.FirstBlock, sectionNoteAllMCs);

                if (!doc.Blocks.Contains(sectionHourlyMovTable))
                    doc.Blocks.InsertAfter(sectionNoteAllMCs, sectionHourlyMovTable);

                if (!doc.Blocks.Contains(sectionHourlySpecialFootNote))
                    doc.Blocks.InsertAfter(sectionHourlyMovTable, sectionHourlySpecialFootNote);
            }

            // With footnotes hidden, the all-MCs note just inserted above is removed again, while
            // the table and its footnote section stay.
            bool footnotesVisible = UserRepTemplateReportFragment != null
                ? UserRepTemplateReportFragment.FootnotesVisible.Value
                : UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 303).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 30301).FootnotesVisible;

            if (footnotesVisible)
                runNoteAllMCs.Text = this.TryFindResource("reportRouteTravelPerformanceAllMCsNote") as string;
            else if (doc != null && doc.Blocks.Contains(sectionNoteAllMCs))
                doc.Blocks.Remove(sectionNoteAllMCs);

            PopulateTable();
            #endregion
        }

        /// <summary>
        /// Fills the movement table column by column. The order is the vehicle label and unit
        /// column, the whole-route column, one column per selected class that travels every path,
        /// and a persons column when person output is on. Class columns are skipped for output with
        /// version prefix "9.0". columnIndex follows the columns added and later decides which
        /// table columns are auto-sized and which collapse. Footnote keys met while filling cells
        /// are gathered and rendered after the table.
        /// </summary>
        private void PopulateTable()
        {
            if (Output == null) return;

            // Footnote text keyed by marker; the sorted dictionary lists markers in key order,
            // e.g. "3", "4", "5", whatever order the cells added them in.
            SortedDictionary<string, string> notes = new SortedDictionary<string, string>();

            SortedDictionary<string, string> footnotes = new SortedDictionary<string, string>();

            string _strNA = this.TryFindResource("reportValueNAText") as string;

            #region Cost unit notes
            // Adds the "*" note once, however many route sites use a cost unit other than the
            // network's, because addFootnote keeps only the first entry per key.
            foreach (var routeNwSite in Route.RouteNwSites)
            {
                if (routeNwSite.NetworkSite.Site.Costunit != Route.Network.CostUnit)
                    addFootnote(notes, "*");
            }
            #endregion

            #region Units
            string unitSpeed, unitDist1, unitTime1;

            unitTime1 = this.TryFindResource("unitstring_Sec") as string;

            // A Units value of 1 selects the mph and feet unit strings, and any other value
            // selects km/h and metres; time uses seconds in both cases.
            if (Route.Network.Units == 1)
            {
                unitSpeed = this.TryFindResource("unitstring_Mph") as string;
                unitDist1 = this.TryFindResource("unitstring_Ft") as string;
            }
            else
            {
                unitSpeed = this.TryFindResource("unitstring_Km_H") as string;
                unitDist1 = this.TryFindResource("unitstring_M") as string;
            }
            #endregion

            #region Clear the table
            // Removes every cell but the first from the header row and from each row of the body
            // group. A rebuild after a settings change therefore starts again from the row labels
            // and does not append a second set of columns.
            if (rowTravelPerformanceMovTableHeader.Cells.Count > 1)
                rowTravelPerformanceMovTableHeader.Cells.RemoveRange(1, rowTravelPerformanceMovTableHeader.Cells.Count - 1);
            foreach (var movRow in tablerowgroupHourlyTravelPerformanceMov.Rows)
            {
                if (movRow.Cells.Count > 1)
                    movRow.Cells.RemoveRange(1, movRow.Cells.Count - 1);
            }
            #endregion

            #region Report table content: Travel performance hourly mov and its footnotes

            #region Vehicle
            // Index of the next table column to fill: column 1 holds the units and column 2 the
            // whole-route values, so the first class column is 3.
            int columnIndex = 3;

            var outputRouteMovVeh = Output.OutputRouteMovementBasedVehicle;

            var outputRouteMovPer = Output.OutputRouteMovementBasedPerson;

            string refSiteSuperscript = "";

            string footnoteKey = "";

            // Classes ticked for report ID 303 in the options, intersected with the classes that
            // travel every path of this route. Only these get their own columns and count toward
            // the superscript choices below.
            var selectedMovementClasses = UserSettingsManager.Options_StandardReportMCs.Where(mc => (mc.ReportID == 303) && mc.IsSelected).Select(mc => mc.MC_class);

            var includedMCs_ExistInAllPath = Route.IncludedRouteMCs_ExistInAllPath;

            var routeSelectedMovementClasses = selectedMovementClasses.Intersect(Route.MCClasses_ExistInAllPath);

            rowTravelPerformanceMovTableHeader.Cells.Add(createTableHeaderCell("Vehicles:", 1, TextAlignment.Left));

            rowTravelPerformanceSpeedMov.Cells.Add(createUnitCell(unitSpeed));
            rowTravelPerformanceDistanceTotalMov.Cells.Add(createUnitCell(unitDist1));
            rowTravelPerformanceTimeTotalMov.Cells.Add(createUnitCell(unitTime1));

            // The desired-speed unit cell gets an empty superscript, and the row label a top
            // margin of 4, under the same test that later gives the whole-route desired-speed cell
            // a superscript. The test holds when every class uses desired speed method 0, or when
            // a selected class uses method 0 and the output holds a class entry with a nonzero
            // class number.
            if (includedMCs_ExistInAllPath.All(m => m.DesiredSpeedMethod == 0)
                || includedMCs_ExistInAllPath.Any(m => m.DesiredSpeedMethod == 0 && routeSelectedMovementClasses.Contains(m.MC_class) && outputRouteMovVeh.CurrentVersionOutputRouteMovementBasedVehicleMCs.FirstOrDefault(r => r.MC_class != 0) != null))
            {
                paragraphDesiredSpeed.Margin = new Thickness(0, 4, 0, 0);
                rowTravelPerformanceDesiredSpeedMov.Cells.Add(createUnitCellWithEmptySuperscript(unitSpeed));
            }
            else
            {
                paragraphDesiredSpeed.Margin = new Thickness(0, 0, 0, 0);
                rowTravelPerformanceDesiredSpeedMov.Cells.Add(createUnitCell(unitSpeed));
            }

            rowTravelPerformanceRouteDelayAverageMov.Cells.Add(createUnitCell(unitTime1));
            // Rows without a unit still get an empty unit cell, so their whole-route values land
            // in column 2 like the others.
            rowTravelPerformanceRouteStopRateMov.Cells.Add(createUnitCell(""));
            rowHourlyTravelPerformanceSeparatorMov.Cells.Add(createUnitCell(""));
            rowNetworkLOSMov.Cells.Add(createUnitCell(""));
            rowSpeedEfficiencyMov.Cells.Add(createUnitCell(""));
            rowTravelTimeIndexMov.Cells.Add(createUnitCell(""));
            rowCongestionCoefficientMov.Cells.Add(createUnitCell(""));

            // All MCs of the route
            rowTravelPerformanceMovTableHeader.Cells.Add(createTableHeaderCell("All MCs\n(Route)", 1, TextAlignment.Right));

            // Whole-route values come from the vehicle output for the route. Speeds, distances,
            // times and delays use one decimal, and rates and indices use two.
            rowTravelPerformanceSpeedMov.Cells.Add(createValueCell(outputRouteMovVeh.TravelSpeed.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowTravelPerformanceDistanceTotalMov.Cells.Add(createValueCell(outputRouteMovVeh.TravelDistanceAverage.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowTravelPerformanceTimeTotalMov.Cells.Add(createValueCell(outputRouteMovVeh.TravelTimeAverage.ToString("F1"), enumSITableCellSuperscript.Superscript));

            // Footnote "5" marks the whole-route desired speed only when every class uses method
            // 0. When just some selected class uses it, the cell gets an empty superscript to line
            // up with marked cells in the row; otherwise it is a plain cell.
            if (includedMCs_ExistInAllPath.All(m => m.DesiredSpeedMethod == 0))
            {
                footnoteKey = "5";
                addFootnote(footnotes, footnoteKey);
                paragraphDesiredSpeed.Margin = new Thickness(0, 4, 0, 0);
                rowTravelPerformanceDesiredSpeedMov.Cells.Add(createValueCell(outputRouteMovVeh.DesiredSpeed.ToString("F1"), footnoteKey, false));
            }
            else if (includedMCs_ExistInAllPath.Any(m => m.DesiredSpeedMethod == 0 && routeSelectedMovementClasses.Contains(m.MC_class) && outputRouteMovVeh.CurrentVersionOutputRouteMovementBasedVehicleMCs.FirstOrDefault(r => r.MC_class != 0) != null))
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
            // The level-of-service number is shown as text from a resource, see LOStoStr_Network.
            rowNetworkLOSMov.Cells.Add(createValueCell(LOStoStr_Network(outputRouteMovVeh.LevelOfService), enumSITableCellSuperscript.Superscript));

            // The whole-route speed-efficiency cell gets an empty superscript when any selected
            // class output has SpeedEfficiencyFlag 1, since those class cells carry footnote
            // marker 3 or 4 below.
            if (outputRouteMovVeh.CurrentVersionOutputRouteMovementBasedVehicleMCs.Any(o => o.SpeedEfficiencyFlag == 1 && routeSelectedMovementClasses.Contains(o.MC_class)))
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

            #region Check whether the report string version changed since fragment creation
            // Same three-character version prefix as in CreateDocumentContent, here read from the
            // network output that the vehicle output belongs to; for "9.0" only the whole-route
            // column and the optional persons column are filled.
            var output_versionName = outputRouteMovVeh.NetworkOutput.GeneratedByVersion.Count() >= 3
                ? outputRouteMovVeh.NetworkOutput.GeneratedByVersion.Substring(0, 3)
                : outputRouteMovVeh.NetworkOutput.GeneratedByVersion;

            // Text for every cell of a class column whose class has zero total travel time on the
            // route.
            string strNoData = "-";

            if (output_versionName != "9.0")
            {
                //Output for MC specific
                foreach (var mc in routeSelectedMovementClasses)
                {
                    // The class number comes from the options list, so its output entry is looked
                    // up by class number.
                    var outputRouteMovVehMC = outputRouteMovVeh.CurrentVersionOutputRouteMovementBasedVehicleMCs.FirstOrDefault(r => r.MC_class == mc);

                    // The header text comes from this converter, given the route wrapped in a list
                    // and the class number, with true as the converter parameter.
                    var mcClassToNameConverter = new MCClassAndSitesToNameConverter();

                    object[] values = new object[] { new List<Route> { Route }, mc };

                    // A class with zero total travel time gets a column of "-" with an empty
                    // separator cell; the column is still counted before the loop moves on.
                    if (outputRouteMovVehMC.TravelTimeTotal == 0)
                    {
                        rowTravelPerformanceMovTableHeader.Cells.Add(createTableHeaderCell(mcClassToNameConverter.Convert(values, typeof(string), true, System.Globalization.CultureInfo.CurrentCulture) as string, 1, TextAlignment.Right));

                        rowTravelPerformanceSpeedMov.Cells.Add(createValueCell(strNoData, enumSITableCellSuperscript.Superscript));
                        rowTravelPerformanceDistanceTotalMov.Cells.Add(createValueCell(strNoData, enumSITableCellSuperscript.Superscript));
                        rowTravelPerformanceTimeTotalMov.Cells.Add(createValueCell(strNoData, enumSITableCellSuperscript.Superscript));
                        rowTravelPerformanceDesiredSpeedMov.Cells.Add(createValueCell(strNoData, enumSITableCellSuperscript.Superscript));
                        rowTravelPerformanceRouteDelayAverageMov.Cells.Add(createValueCell(strNoData, enumSITableCellSuperscript.Superscript));
                        rowTravelPerformanceRouteStopRateMov.Cells.Add(createValueCell(strNoData, enumSITableCellSuperscript.Superscript));
                        rowHourlyTravelPerformanceSeparatorMov.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                        rowNetworkLOSMov.Cells.Add(createValueCell(strNoData, enumSITableCellSuperscript.Superscript));
                        rowSpeedEfficiencyMov.Cells.Add(createValueCell(strNoData, enumSITableCellSuperscript.Superscript));
                        rowTravelTimeIndexMov.Cells.Add(createValueCell(strNoData, enumSITableCellSuperscript.Superscript));
                        rowCongestionCoefficientMov.Cells.Add(createValueCell(strNoData, enumSITableCellSuperscript.Superscript));

                        columnIndex++;
                        continue;
                    }

                    rowTravelPerformanceMovTableHeader.Cells.Add(createTableHeaderCell(mcClassToNameConverter.Convert(values, typeof(string), true, System.Globalization.CultureInfo.CurrentCulture) as string, 1, TextAlignment.Right));

                    // A filled class column uses that class's own output entry for every row
                    // except desired speed when method 0 applies.
                    rowTravelPerformanceSpeedMov.Cells.Add(createValueCell(outputRouteMovVehMC.TravelSpeed.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    rowTravelPerformanceDistanceTotalMov.Cells.Add(createValueCell(outputRouteMovVehMC.TravelDistanceAverage.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    rowTravelPerformanceTimeTotalMov.Cells.Add(createValueCell(outputRouteMovVehMC.TravelTimeAverage.ToString("F1"), enumSITableCellSuperscript.Superscript));

                    // The first branch uses the class's configured DesiredSpeed and footnote "5".
                    // The second uses the simulated output value with an empty superscript when
                    // another selected class triggered the footnote. The third uses the simulated
                    // output value. If the method is neither 0 nor 1 and no other selected class
                    // uses 0, no desired-speed cell is added, and that row ends up shorter than
                    // the others.
                    if (includedMCs_ExistInAllPath.FirstOrDefault(m => m.MC_class == mc).DesiredSpeedMethod == 0)
                    {
                        footnoteKey = "5";
                        addFootnote(footnotes, footnoteKey);
                        paragraphDesiredSpeed.Margin = new Thickness(0, 4, 0, 0);
                        rowTravelPerformanceDesiredSpeedMov.Cells.Add(createValueCell(includedMCs_ExistInAllPath.FirstOrDefault(m => m.MC_class == mc).DesiredSpeed.ToString("F1"), footnoteKey, false));
                    }
                    else if (includedMCs_ExistInAllPath.Any(m => m.DesiredSpeedMethod == 0 && routeSelectedMovementClasses.Contains(m.MC_class)))
                    {
                        paragraphDesiredSpeed.Margin = new Thickness(0, 4, 0, 0);
                        rowTravelPerformanceDesiredSpeedMov.Cells.Add(createValueCell(outputRouteMovVehMC.DesiredSpeed.ToString("F1"), "", false));
                    }
                    else if (includedMCs_ExistInAllPath.FirstOrDefault(m => m.MC_class == mc).DesiredSpeedMethod == 1)
                    {
                        paragraphDesiredSpeed.Margin = new Thickness(0, 0, 0, 0);
                        rowTravelPerformanceDesiredSpeedMov.Cells.Add(createValueCell(outputRouteMovVehMC.DesiredSpeed.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    }

                    rowTravelPerformanceRouteDelayAverageMov.Cells.Add(createValueCell(outputRouteMovVehMC.TravelDelayAverage.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    // Stop rate is not shown per class: every filled class column gets the
                    // not-applicable text in this row.
                    rowTravelPerformanceRouteStopRateMov.Cells.Add(createValueCell(_strNA, enumSITableCellSuperscript.Superscript));
                    rowHourlyTravelPerformanceSeparatorMov.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                    rowNetworkLOSMov.Cells.Add(createValueCell(LOStoStr_Network(outputRouteMovVehMC.LevelOfService), enumSITableCellSuperscript.Superscript));

                    // Footnote "3" marks a flagged speed efficiency for a class using desired
                    // speed method 0, and "4" one using method 1. refSiteSuperscript is declared
                    // outside the loop and keeps the last marker set.
                    if (outputRouteMovVehMC.SpeedEfficiencyFlag == 1 && includedMCs_ExistInAllPath.FirstOrDefault(m => m.MC_class == mc).DesiredSpeedMethod == 0)
                    {
                        refSiteSuperscript = "3";
                        addFootnote(footnotes, refSiteSuperscript);
                    }
                    else if (outputRouteMovVehMC.SpeedEfficiencyFlag == 1 && includedMCs_ExistInAllPath.FirstOrDefault(m => m.MC_class == mc).DesiredSpeedMethod == 1)
                    {
                        refSiteSuperscript = "4";
                        addFootnote(footnotes, refSiteSuperscript);
                    }

                    // A flagged class shows its marker. An unflagged one still gets an empty
                    // superscript when any selected class is flagged, so the row's cells line up;
                    // otherwise it is plain.
                    if (outputRouteMovVehMC.SpeedEfficiencyFlag == 1)
                    {
                        paragraphSpeedEfficiency.Margin = new Thickness(0, 4, 0, 0);
                        rowSpeedEfficiencyMov.Cells.Add(createValueCell(outputRouteMovVehMC.SpeedEfficiency.ToString("F2"), refSiteSuperscript, false));
                    }
                    else if (outputRouteMovVeh.CurrentVersionOutputRouteMovementBasedVehicleMCs.Any(o => o.SpeedEfficiencyFlag == 1 && routeSelectedMovementClasses.Contains(o.MC_class)))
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

                    // Moves columnIndex past this class column.
                    columnIndex++;
                }
            }
            #endregion
            #endregion

            #region Person
            // The persons column appears when person output is turned on in the interface options.
            // It fills speed, distance, time, delay and stop rate from the person output. Every
            // other row gets an empty cell, so each row still gains exactly one cell.
            if (UserSettingsManager.Options_Interface.IsPersonOutput)
            {
                rowTravelPerformanceMovTableHeader.Cells.Add(createTableHeaderCell(
                    $"{this.TryFindResource("reportNetworkSummaryPersons") as string}", 1,
                    TextAlignment.Right));

                rowTravelPerformanceSpeedMov.Cells.Add(createValueCell(outputRouteMovPer.TravelSpeed.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowTravelPerformanceDistanceTotalMov.Cells.Add(createValueCell(outputRouteMovPer.TravelDistanceAverage.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowTravelPerformanceTimeTotalMov.Cells.Add(createValueCell(outputRouteMovPer.TravelTimeAverage.ToString("F1"), enumSITableCellSuperscript.Superscript));

                // No desired speed is shown for persons; the empty cell keeps this row as long as
                // the others.
                rowTravelPerformanceDesiredSpeedMov.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                rowTravelPerformanceRouteDelayAverageMov.Cells.Add(createValueCell(outputRouteMovPer.TravelDelayAverage.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowTravelPerformanceRouteStopRateMov.Cells.Add(createValueCell(outputRouteMovPer.RouteStopRate.ToString("F2"), enumSITableCellSuperscript.Superscript));
                rowHourlyTravelPerformanceSeparatorMov.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                rowNetworkLOSMov.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowSpeedEfficiencyMov.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowTravelTimeIndexMov.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowCongestionCoefficientMov.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                columnIndex++;
            }
            #endregion

            #region Column widths
            // Columns 2 up to the last filled one size to their content, unused columns up to 15
            // collapse to zero width, and column 16 gets a fixed width of 5. For example, two
            // class columns plus persons leave columnIndex at 6: columns 2 to 5 are auto-sized and
            // 6 to 15 collapse. ElementAt needs the table to have at least 17 columns.
            for (int i = 2; i < columnIndex; i++)
                ((TableColumnEnhanced)tableTravelPerformanceHourlyMov.Columns.ElementAt(i)).PreferredWidth = new GridLength(0, GridUnitType.Auto);

            for (int i = columnIndex; i <= 15; i++)
                ((TableColumnEnhanced)tableTravelPerformanceHourlyMov.Columns.ElementAt(i)).PreferredWidth = new GridLength(0);

            ((TableColumnEnhanced)tableTravelPerformanceHourlyMov.Columns.ElementAt(16)).PreferredWidth = new GridLength(5);
            #endregion
            #endregion

            #region Travel performance footnotes
            // Footnote rows are cleared first so a rebuild does not repeat them. They are refilled
            // from the collected keys only when footnotes are visible, so the section can stay in
            // the document while empty.
            tablerowgroupHourlySpecialFootNote.Rows.Clear();

            bool footnotesVisible = UserRepTemplateReportFragment != null
                ? UserRepTemplateReportFragment.FootnotesVisible.Value
                : UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 303).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 30301).FootnotesVisible;

            if (footnotesVisible)
                PopulateFootnotes(tablerowgroupHourlySpecialFootNote, footnotes);
            #endregion
        }
        #endregion

        #region Private member methods
        /// <summary>
        /// For example, level 3 reads the resource enumLOS_Network_3; a missing key yields null
        /// text for the cell.
        /// </summary>
        private string LOStoStr_Network(int los) => this.TryFindResource(string.Format("enumLOS_Network_{0}", los)) as string;
        #endregion

        #region Private member methods
        /// <summary>
        /// The text for a key comes from the resource named reportNetworkSummaryFootnote_ plus the
        /// key, e.g. "5" reads reportNetworkSummaryFootnote_5, and is null when no such resource
        /// exists. A marker hit by many cells is thus listed once, with the text from its first
        /// call.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            //Add footnote, if not already there.
            if (fnDict.ContainsKey(key))
                return;

            fnDict.Add(key, this.TryFindResource($"reportNetworkSummaryFootnote_{key}") as string);
        }
        #endregion
    }
}
