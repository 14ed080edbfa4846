/*
 * Builds a pedestrian timing table in a WPF flow document from the network's calculated output. It
 * adds one block per network site: a site-name row, then a heading row per leg that has signalised
 * pedestrian movements, then one row per green period of each movement, and finally an optional
 * diagonal-crossing block. CreateDocumentContent rebuilds all of this each time it runs. It is
 * triggered when the report-template fragment changes, and also by the leg-order settings event
 * while a Network is assigned. As rows are built, every superscript used is recorded through
 * addFootnote into a sorted dictionary. The footnote table is filled from that dictionary at the
 * end, only when footnotes are visible.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;

using Serilog;

using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteCCGReportFragments
{
    /// <summary>
    /// Interaction logic for NetworkSiteCCGPedTimingInformationFlowDoc.xaml
    /// </summary>
    public partial class NetworkSiteCCGPedTimingInformationFlowDoc : BaseNetworkCCGOutputFlowDocument
    {
        /// <summary>
        /// Number format for the timing columns, read from user settings. Crossing distance,
        /// crossing speed and arrival probability ignore it and always use "F1".
        /// </summary>
        private string _formatTimingResults;

        public NetworkSiteCCGPedTimingInformationFlowDoc()
        {
            // Read once, before InitializeComponent, so later changes to the setting do not affect
            // an instance that already exists.
            _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;
            // Do NOT add any Constructor code after InitializeComponent() call!!
            InitializeComponent();
        }

        protected override void NetworkPropertyChanged(System.Windows.DependencyPropertyChangedEventArgs args)
        {
            // Unsubscribes for the old network before the base handler runs and subscribes for the
            // new one after it. Each assigned network therefore holds one subscription and no
            // handlers pile up when the Network is swapped.
            if (args.OldValue != null)
            {
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
            }
            base.NetworkPropertyChanged(args);
            if (args.NewValue != null)
            {
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
            }
        }

        /// <summary>
        /// Rebuilds only when a Network is assigned, because CreateDocumentContent reads
        /// NetworkCCG.Network straight away.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(System.Windows.DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            if (Network != null)
            {
                CreateDocumentContent();
            }
        }

        /// <summary>
        /// Attached to the leg-order change event in NetworkPropertyChanged. It rebuilds the table
        /// so the leg rows follow the new order.
        /// </summary>
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        protected override void CreateDocumentContent()
        {
            // With no network output, the method returns before touching any rows, so the content
            // from the previous build stays in place.
            if (NetworkCCG.Network.NetworkOutput == null)
            {
                return;
            }

            // Footnotes
            // ---------
            SortedDictionary<string, string> reportPedestrianAnalysisFootnote = new SortedDictionary<string, string>();

            // Sets the crossing-speed unit label from the network units. US gives the
            // feet-per-second resource; any other unit value gives metres per second.
            if (NetworkCCG.Network.Units == (int)enumUnits.US)
            {
                runCrossingSpeed.Text = TryFindResource("unitstring_Ft_S") as string;
            }
            else
            {
                runCrossingSpeed.Text = TryFindResource("unitstring_M_S") as string;
            }

            // Sites that match this condition are skipped in the loop below, so if every site
            // matches, both table blocks are removed and nothing else runs. All() is also true for
            // an empty site list, so no sites removes the blocks too.
            if (NetworkCCG.SortedNetworkSites.All(s => s.Site.IsSignals && s.Site.HasRunningMovementPeds && s.Site.HasZebraMovementPedsOnly))
            {
                Blocks.Remove(PedestrianTimingInformation);
                Blocks.Remove(PedestrianTimingInformationFootnote);
                return;
            }

            // Maps the movement type to a crossing-type resource key: 1 full, 2 slip, 3 staged
            // (Stage_no 0 or 1 picks stage 1 or 2), 4 diagonal. Any other type or stage gives
            // null, and the caller then adds no crossing-type cell at all.
            string crossingTypeResource(Output_movement_ped ped)
            {
                switch ((int)ped.Type)
                {
                    case 1:
                        return "reportPedestrianAnalysisCrossingTypeFull";

                    case 2:
                        return "reportPedestrianAnalysisCrossingTypeSlip";

                    case 3:
                        if (ped.Stage_no == 0)
                        {
                            return "reportPedestrianAnalysisCrossingTypeStage1";
                        }
                        if (ped.Stage_no == 1)
                        {
                            return "reportPedestrianAnalysisCrossingTypeStage2";
                        }
                        return null;

                    case 4:
                        return "reportPedestrianAnalysisCrossingTypeDiagonal";
                }
                return null;
            }

            // These three helpers pick the divider variant of each cell type when the row closes a
            // movement group, and the plain variant otherwise.
            TableCell valueCell(string text, TextAlignment alignment, bool divider)
            {
                return divider
                    ? createDividerCell(text, alignment, enumSITableCellSuperscript.Superscript)
                    : createValueCell(text, alignment, enumSITableCellSuperscript.Superscript);
            }

            TableCell superscriptCell(string superscript, bool divider)
            {
                return divider
                    ? createDividerSuperscriptCell(superscript, TextAlignment.Left)
                    : createSuperscriptCell(superscript, TextAlignment.Left);
            }

            TableCell rightSuperscriptCell(string superscript, string text, bool divider)
            {
                return divider
                    ? createDividerRightSuperscriptCell(superscript, text, TextAlignment.Center)
                    : createRightSuperscriptCell(superscript, text, TextAlignment.Center);
            }

            // Appends the timing columns in a fixed order: distance, speed, minimum walk,
            // clearance 1, clearance 2, total clearance, minimum and maximum pedestrian time,
            // arrival probability, then walk extension, total walk, negative end gain and
            // effective green. The minimum, maximum and probability columns are each a value cell
            // plus a separate superscript cell. Each superscript shown is registered through
            // addFootnote, so only footnotes actually used appear.
            void addTimingCells(TableRow tableRow, Output_movement_ped ped, Output_movement_ped_gp omp_gp, bool divider)
            {
                string superscript;

                // A user-specified crossing distance carries superscript 1 beside its value.
                // Otherwise the distance is a plain centred value.
                if (ped.Crossing_dist_user_spec)
                {
                    superscript = "1";
                    addFootnote(reportPedestrianAnalysisFootnote, superscript);
                    tableRow.Cells.Add(rightSuperscriptCell(superscript, ped.Crossing_dist.ToString("F1"), divider));
                }
                else
                {
                    tableRow.Cells.Add(valueCell(ped.Crossing_dist.ToString("F1"), TextAlignment.Center, divider));
                }

                tableRow.Cells.Add(valueCell(ped.Movement_ped.Crossing_speed.ToString("F1"), TextAlignment.Center, divider));
                tableRow.Cells.Add(valueCell(omp_gp.Min_walk_time.ToString(_formatTimingResults), TextAlignment.Center, divider));

                // Clearance 1 always carries a footnote: option 1 gives 2, option 2 gives 4, and
                // any other option gives 3.
                switch (omp_gp.Clearance1_time_option)
                {
                    case 1:
                        superscript = "2";
                        break;

                    case 2:
                        superscript = "4";
                        break;

                    default:
                        superscript = "3";
                        break;
                }
                addFootnote(reportPedestrianAnalysisFootnote, superscript);
                tableRow.Cells.Add(rightSuperscriptCell(superscript, omp_gp.Clearance1_time.ToString(_formatTimingResults), divider));

                // Only clearance 2 options 1 and 2 are footnoted, as 5 and 6. Any other option
                // prints the value with no superscript.
                if (omp_gp.Clearance2_time_option == 1)
                {
                    superscript = "5";
                    addFootnote(reportPedestrianAnalysisFootnote, superscript);
                    tableRow.Cells.Add(rightSuperscriptCell(superscript, omp_gp.Clearance2_time.ToString(_formatTimingResults), divider));
                }
                else if (omp_gp.Clearance2_time_option == 2)
                {
                    superscript = "6";
                    addFootnote(reportPedestrianAnalysisFootnote, superscript);
                    tableRow.Cells.Add(rightSuperscriptCell(superscript, omp_gp.Clearance2_time.ToString(_formatTimingResults), divider));
                }
                else
                {
                    tableRow.Cells.Add(valueCell(omp_gp.Clearance2_time.ToString(_formatTimingResults), TextAlignment.Center, divider));
                }

                tableRow.Cells.Add(valueCell(omp_gp.Clearance_time_total.ToString(_formatTimingResults), TextAlignment.Center, divider));

                // The value and its superscript sit in separate cells, so an empty superscript
                // cell is still added when the time is not user-specified. This keeps every row at
                // the same column count.
                if (omp_gp.Ped_minimum_time_user_spec)
                {
                    superscript = "7";
                    addFootnote(reportPedestrianAnalysisFootnote, superscript);
                    tableRow.Cells.Add(valueCell(omp_gp.Ped_minimum_time.ToString(_formatTimingResults), TextAlignment.Right, divider));
                    tableRow.Cells.Add(superscriptCell(superscript, divider));
                }
                else
                {
                    tableRow.Cells.Add(valueCell(omp_gp.Ped_minimum_time.ToString(_formatTimingResults), TextAlignment.Right, divider));
                    tableRow.Cells.Add(superscriptCell("", divider));
                }

                // Option 0 shows "-" with an empty superscript cell, and options 1 and 2 show the
                // value with footnote 8 or 9. An option outside 0 to 2 adds neither cell.
                switch (omp_gp.Ped_maximum_time_option)
                {
                    case 0:
                        tableRow.Cells.Add(valueCell("-", TextAlignment.Right, divider));
                        tableRow.Cells.Add(superscriptCell("", divider));
                        break;

                    case 1:
                        superscript = "8";
                        addFootnote(reportPedestrianAnalysisFootnote, superscript);
                        tableRow.Cells.Add(valueCell(omp_gp.Ped_maximum_time.ToString(_formatTimingResults), TextAlignment.Right, divider));
                        tableRow.Cells.Add(superscriptCell(superscript, divider));
                        break;

                    case 2:
                        superscript = "9";
                        addFootnote(reportPedestrianAnalysisFootnote, superscript);
                        tableRow.Cells.Add(valueCell(omp_gp.Ped_maximum_time.ToString(_formatTimingResults), TextAlignment.Right, divider));
                        tableRow.Cells.Add(superscriptCell(superscript, divider));
                        break;
                }

                // Same pattern as the maximum time: option 0 shows "-", and options 1, 2 and 3
                // show the probability to one decimal with footnote 10, 11 or 12. Other options
                // add no cells.
                switch (omp_gp.Prob_ped_arrival_option)
                {
                    case 0:
                        tableRow.Cells.Add(valueCell("-", TextAlignment.Right, divider));
                        tableRow.Cells.Add(superscriptCell("", divider));
                        break;

                    case 1:
                        superscript = "10";
                        addFootnote(reportPedestrianAnalysisFootnote, superscript);
                        tableRow.Cells.Add(valueCell(omp_gp.Prob_ped_arrival.ToString("F1"), TextAlignment.Right, divider));
                        tableRow.Cells.Add(superscriptCell(superscript, divider));
                        break;

                    case 2:
                        superscript = "11";
                        addFootnote(reportPedestrianAnalysisFootnote, superscript);
                        tableRow.Cells.Add(valueCell(omp_gp.Prob_ped_arrival.ToString("F1"), TextAlignment.Right, divider));
                        tableRow.Cells.Add(superscriptCell(superscript, divider));
                        break;

                    case 3:
                        superscript = "12";
                        addFootnote(reportPedestrianAnalysisFootnote, superscript);
                        tableRow.Cells.Add(valueCell(omp_gp.Prob_ped_arrival.ToString("F1"), TextAlignment.Right, divider));
                        tableRow.Cells.Add(superscriptCell(superscript, divider));
                        break;
                }

                tableRow.Cells.Add(valueCell(omp_gp.Walk_extension_time.ToString(_formatTimingResults), TextAlignment.Right, divider));

                tableRow.Cells.Add(valueCell(omp_gp.Total_walk_time.ToString(_formatTimingResults), TextAlignment.Right, divider));

                tableRow.Cells.Add(valueCell(omp_gp.Ped_negative_end_gain.ToString(_formatTimingResults), TextAlignment.Right, divider));

                tableRow.Cells.Add(valueCell(omp_gp.Eff_green.ToString(_formatTimingResults), TextAlignment.Right, divider));
            }

            // Output
            // ------
            tablerowgroupPedestrianTimingInformationOutput.Rows.Clear();
            // Rows were cleared just above, so every rebuild starts from an empty row group. Sites
            // are visited in SortedNetworkSites order.
            foreach (NetworkSite networkSite in NetworkCCG.SortedNetworkSites)
            {
                // This is the same condition as the All() check above, so the sites skipped here
                // are exactly the ones that check tests.
                if (networkSite.Site.IsSignals && networkSite.Site.HasRunningMovementPeds && networkSite.Site.HasZebraMovementPedsOnly)
                {
                    continue;
                }

                // Site
                TableRow trSiteName = new TableRow();
                // The site-name cell spans every table column, so it reads as a full-width
                // heading.
                TableCell tcSiteName = createSiteNameCell(networkSite.Site);
                tcSiteName.ColumnSpan = tablePedestrianTimingInformation.Columns.Count;
                tcSiteName.Padding = new System.Windows.Thickness(0, 3, 0, 3);
                trSiteName.Cells.Add(tcSiteName);
                tablerowgroupPedestrianTimingInformationOutput.Rows.Add(trSiteName);

                Outputset outputset = networkSite.SiteOutputset;

                // Legs come in the order set by the report leg-order, starting-leg and pairing
                // options. Only legs with a signalised pedestrian movement get a heading and rows.
                foreach (Leg leg in networkSite.Site.SortedLegs_Sort_By_User_Settings(
                    UserSettingsManager.Options_Interface.LegOrderInReports,
                    UserSettingsManager.Options_Interface.StartingLegInReports,
                    UserSettingsManager.Options_Interface.PairLegsTogetherInReports).Where(leg => leg.HasSignalisedPedMov))
                {
                    // Terminal leg heading
                    TableRow trHeading = new TableRow();
                    trHeading.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;
                    // The heading text is the localised orientation resource followed by the leg
                    // name. If the resource is missing, TryFindResource returns null and the
                    // interpolation leaves that part empty.
                    TableCell tcHeading = new TableCell(new Paragraph(new Run($"{TryFindResource($"enumLegOrientation_{leg.Orientation}")}: {leg.Name}")));
                    tcHeading.Padding = new System.Windows.Thickness(0, 3, 0, 3);
                    tcHeading.ColumnSpan = tablePedestrianTimingInformation.Columns.Count;
                    trHeading.Cells.Add(tcHeading);
                    tablerowgroupPedestrianTimingInformationOutput.Rows.Add(trHeading);

                    // numRows counts the movements already written, starting at 1, and NumRows is
                    // the total number of matching movements on this leg. Example: three movements
                    // with two green periods each get a divider after period 2 of the first and
                    // second movements, but not the third (numRows 3 equals NumRows 3).
                    int numRows = 1;
                    int NumRows = outputset.SortedOutputMovementPeds.Where(o => leg.SortedPossibleAndExistingMovementPeds_ForSignalised.Contains(o.Movement_ped)).Count();

                    #region Output regular ped signals
                    foreach (Output_movement_ped o in outputset.SortedOutputMovementPeds.Where(o => leg.SortedPossibleAndExistingMovementPeds_ForSignalised.Contains(o.Movement_ped)))
                    {
                        for (int greenPeriod = 1; greenPeriod <= o.Green_periods; greenPeriod++)
                        {
                            TableRow tableRow = new TableRow();
                            // Finds the output record whose Greenperiod equals the current loop
                            // index.
                            Output_movement_ped_gp omp_gp = o.Output_movement_ped_gps.FirstOrDefault(gp => gp.Greenperiod == greenPeriod);

                            // The last row of each movement except the last one is drawn with a divider
                            bool divider = greenPeriod == o.Green_periods && numRows != NumRows;

                            // Regular ped signals
                            if (greenPeriod == 1)
                            {
                                // Only the first green period shows the movement id and crossing
                                // type. Later periods add two empty cells so their remaining
                                // columns line up.
                                tableRow.Cells.Add(valueCell(o.Movement_ped.Display_id, TextAlignment.Left, divider));

                                string crossingType = crossingTypeResource(o);
                                if (crossingType != null)
                                {
                                    tableRow.Cells.Add(valueCell(TryFindResource(crossingType) as string, TextAlignment.Left, divider));
                                }
                            }
                            else
                            {
                                tableRow.Cells.Add(valueCell("", TextAlignment.Left, divider));
                                tableRow.Cells.Add(valueCell("", TextAlignment.Left, divider));
                            }

                            tableRow.Cells.Add(valueCell(greenPeriod.ToString(), TextAlignment.Left, divider));

                            addTimingCells(tableRow, o, omp_gp, divider);

                            tablerowgroupPedestrianTimingInformationOutput.Rows.Add(tableRow);
                        }
                        numRows = numRows + 1;
                    }
                    #endregion
                }

                #region Output diagonal ped signals

                // The diagonal crossing is a separate block after all leg blocks of the site. It
                // is shown only when the outputset has one. Unlike regular rows, it repeats the id
                // and crossing type on every green period and never uses dividers.
                Output_movement_ped omp = outputset.OutputMovementPed_DiagonalCrossing;

                if (omp != null)
                {
                    TableRow trDiagonal = new TableRow();
                    trDiagonal.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;
                    var tcDiagonalHeading = new TableCell(new Paragraph(new Run(TryFindResource("reportTimingAnalysisPedMovementsDiagonal") as string)));
                    tcDiagonalHeading.Padding = new System.Windows.Thickness(0, 3, 0, 3);
                    tcDiagonalHeading.ColumnSpan = tablePedestrianTimingInformation.Columns.Count;
                    trDiagonal.Cells.Add(tcDiagonalHeading);
                    tablerowgroupPedestrianTimingInformationOutput.Rows.Add(trDiagonal);

                    for (int i = 1; i <= omp.Green_periods; i++)
                    {
                        TableRow tableRow2 = new TableRow();
                        Output_movement_ped_gp omp_gp = omp.Output_movement_ped_gps.FirstOrDefault(gp => gp.Greenperiod == i);

                        // Diagonal ped signals
                        tableRow2.Cells.Add(createValueCell(omp.Movement_ped.Display_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                        string crossingType = crossingTypeResource(omp);
                        if (crossingType != null)
                        {
                            tableRow2.Cells.Add(createValueCell(TryFindResource(crossingType) as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        }

                        tableRow2.Cells.Add(createValueCell(i.ToString(), TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                        addTimingCells(tableRow2, omp, omp_gp, false);

                        tablerowgroupPedestrianTimingInformationOutput.Rows.Add(tableRow2);
                    }
                }
                #endregion
            }

            #region Padding (Shading)
            // Applies left and right padding to all output rows once every site has been added.
            applyRowLeftRightPadding(tablerowgroupPedestrianTimingInformationOutput);
            #endregion

            // Footnote visibility comes from the template fragment when one is set, and otherwise
            // from the standard report settings with IDs 131 and 13101. When visible, the fixed
            // text is set and the footnotes collected during the build are listed. When not, both
            // the fixed text and the footnote rows are cleared.
            if (UserRepTemplateReportFragment != null)
            {
                switch (UserRepTemplateReportFragment.FootnotesVisible)
                {
                    case false:
                        runFootnoteFixed.Text = "";
                        tablerowgroupFootnote.Rows.Clear();
                        break;

                    default:
                        runFootnoteFixed.Text = TryFindResource("reportPedestrianAnalysisFootnote_neg") as string;
                        tablerowgroupFootnote.Rows.Clear();
                        PopulateFootnotes(tablerowgroupFootnote, reportPedestrianAnalysisFootnote);
                        break;
                }
            }
            else
            {
                switch (UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 131).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 13101).FootnotesVisible)
                {
                    case false:
                        runFootnoteFixed.Text = "";
                        tablerowgroupFootnote.Rows.Clear();
                        break;

                    default:
                        runFootnoteFixed.Text = TryFindResource("reportPedestrianAnalysisFootnote_neg") as string;
                        tablerowgroupFootnote.Rows.Clear();
                        PopulateFootnotes(tablerowgroupFootnote, reportPedestrianAnalysisFootnote);
                        break;
                }
            }
        }

        /// <summary>
        /// Adds each footnote key only on its first use, with the text looked up as
        /// "reportPedestrianAnalysisFootnote_" plus the key. The keys are strings, so the
        /// dictionary orders them by string comparison: "10" comes before "2", not after "9".
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            if (!fnDict.ContainsKey(key))
            {
                fnDict.Add(key, TryFindResource($"reportPedestrianAnalysisFootnote_{key}") as string);
            }
        }
    }
}
