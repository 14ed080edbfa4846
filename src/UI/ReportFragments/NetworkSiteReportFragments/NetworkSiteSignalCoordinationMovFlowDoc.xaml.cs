/*
 * Builds the coordinated-movement table of a site report as a WPF flow document. It writes one
 * heading row per approach leg, then one row per green period for each existing vehicle movement
 * and movement class from that leg. Footnote markers picked while the rows are built are gathered
 * in a sorted dictionary and, if footnotes are visible, rendered below the table along with the
 * platoon-dispersion and N/A notes. A leg heading gets footnote 6 when a recursive walk upstream
 * through connected legs finds midblock inflow. The content is rebuilt when the report-template
 * fragment changes while a network is set, and when the leg-order setting changes.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Resources;
using System.Windows.Media;


namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
    /// <summary>
    /// Interaction logic for NetworkSiteSignalCoordinationMovFlowDoc.xaml
    /// </summary>
    public partial class NetworkSiteSignalCoordinationMovFlowDoc : Controls.BaseNetworkSiteOutputFlowDocument
    {
        /// <summary>
        /// Number format for timing values, read from user settings only in the constructor, so a
        /// later change to that setting is not picked up by this instance.
        /// </summary>
        private string _formatTimingResults;

        public NetworkSiteSignalCoordinationMovFlowDoc() : base()
        {
            _formatTimingResults = AlroVex.SI.UI.Classes.UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;
            InitializeComponent();
        }

        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.NetworkPropertyChanged(args);

            // The event lives on UserSettingsManager rather than on the network, so the handler is
            // detached for the old network before being attached for the new one; this keeps it
            // from being attached twice when the network is replaced.
            if (args.OldValue != null)
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
            if (args.NewValue != null)
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
        }

        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // CreateDocumentContent reads Network and NetworkSite, so a rebuild is only attempted
            // once a network is set.
            if (Network != null) CreateDocumentContent();
        }

        private void UserSettingsManager_Show_Road_Names_Changed(object sender, System.EventArgs e)
        {
            CreateDocumentContent();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, System.EventArgs e)
        {
            CreateDocumentContent();
        }

        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);

            // Restyles the coordination row and paragraph to match the current site output option.
            trCoord.Background = GetSiteOutputOptionBrush();
            paraCoord.Style = GetSiteOutputOptionParaStyle();
        }



        protected override void CreateDocumentContent()
        {
            string naText = TryFindResource("reportValueNAText") as string;
            // A SortedDictionary keeps footnotes in key order, e.g. keys "2", "6" and "1" are
            // rendered as 1, 2, 6, whatever order they were found in.
            var footnotesDict = new SortedDictionary<string, string>();
            // Set when any leg shows N/A for stop-line values, so the N/A footnote is printed only
            // when needed.
            bool naTextUsed = false;


            var site = NetworkSite.Site;
            var outputset = NetworkSite.SiteOutputset;

            // Without an output set there is nothing to report; the table rows are not cleared on
            // this path.
            if (outputset == null) return;


            // Unit label of the stop-line distance column: feet for US units, metres otherwise.
            if (site.Units == (int)enumUnits.US)
                runStoplDistUnit.Text = TryFindResource("unitstring_Ft") as string;
            else
                runStoplDistUnit.Text = TryFindResource("unitstring_M") as string;



            tablerowgroupCoordMov.Rows.Clear();

            // Legs follow the user's leg order, starting leg and pairing choices for reports.
            foreach (var outputleg in outputset.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
            {
                //  Only legs with approach lanes are listed
                if (outputleg.SortedOutputApproachLanes.Count() < 1) continue;

                var trLegName = new TableRow()
                {
                    Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush
                };

                string legName = null;
                // Heading text is the localized orientation followed by the leg name, e.g.
                // "<orientation>: <leg name>".
                legName = $"{TryFindResource($"enumLegOrientation_{outputleg.Orientation.ToString()}")}: {outputleg.Leg.Name}";

                trLegName.Cells.Add(CreateLegNameCell(legName, outputleg, footnotesDict));

                tablerowgroupCoordMov.Rows.Add(trLegName);

                // Counts the movements from this leg with the same filter as the loop below, so
                // the loop can tell when it reaches the last movement.
                var countVehMoveExists = outputset.SortedOutput_movement_vehicle_ods_exists.Where(i => i.Origin == outputleg.Orientation).Count();
                int indexVehMove = 0;

                //  Repeat for each turning movement
                foreach (Output_movement_vehicle_od ovm in outputset.SortedOutput_movement_vehicle_ods_exists.Where(i => i.Origin == outputleg.Orientation))
                {
                    indexVehMove++;

                    // Counts only classes with Calc_exists, matching the loop below; the ordering
                    // does not change the count.
                    var countMovClasses = ovm.CurrentVersionOutputMovementVehicleODMCs.Where(m => m.Calc_exists).OrderBy(m => m.MC_class).Count();
                    int indexMovClass = 0;

                    //  Repeat for each movement class of this turning movement
                    foreach (var ovmmc in ovm.CurrentVersionOutputMovementVehicleODMCs.Where(m => m.Calc_exists).OrderBy(m => m.MC_class))
                    {
                        indexMovClass++;

                        //  Display all green periods    
                        for (int i = 0; i < ovmmc.Green_periods; i++)
                        {
                            //  Create a new row for each green period
                            var trMov = new TableRow();

                            // Decides whether the leg has connected legs, which controls whether
                            // stop-line distance and time are shown or replaced by N/A.
                            var legHasConnectedLegs = NetworkSite.NetworkLegs.FirstOrDefault(l => l.Leg.Orientation == outputleg.Leg.Orientation).ConnectedLegs.Any();

                            //  Footnote for a user-specified stop-line travel time
                            string stoplineFnText = "";
                            // Footnote key "2" shares its dictionary entry and text with the
                            // arrival-type key "2" below, so it is listed only once.
                            if (legHasConnectedLegs && ovmmc.MovVehODMC.Stopline_travel_time_user)
                            {
                                stoplineFnText = "2";
                                addFootnote(footnotesDict, stoplineFnText);
                            }

                            string arrivalTypeFnText = "";
                            // Order of checks matters: signal coordination 5 or 7 gives "1", 6
                            // gives "3", and only otherwise does coordination type 1 give "2" or
                            // type 2 give "4".
                            if (ovmmc.Signal_coordination == 5 || ovmmc.Signal_coordination == 7) arrivalTypeFnText = "1";
                            else if (ovmmc.Signal_coordination == 6) arrivalTypeFnText = "3";
                            else if (ovmmc.MovVehODMC.Coordination_type == 1) arrivalTypeFnText = "2";
                            else if (ovmmc.MovVehODMC.Coordination_type == 2) arrivalTypeFnText = "4";
                            if (arrivalTypeFnText != "") addFootnote(footnotesDict, arrivalTypeFnText);

                            string percGreenFnText = "";
                            // Keys "1" and "3" are already added by the arrival-type check under
                            // the same conditions, so only the "2" case has to add its footnote
                            // here.
                            if (ovmmc.Signal_coordination == 5 || ovmmc.Signal_coordination == 7) percGreenFnText = "1";
                            else if (ovmmc.Signal_coordination == 6) percGreenFnText = "3";
                            else if (ovmmc.MovVehODMC.Coordination_type == 2)
                            {
                                percGreenFnText = "2";
                                addFootnote(footnotesDict, percGreenFnText);
                            }

                            // Key "3" is already in the dictionary, added by the arrival-type
                            // check when signal coordination is 6.
                            string platoonRatioFnText = ovmmc.Signal_coordination == 6 ? "3" : "";

                            //  The last green period of a movement class gets a divider, except for the last row of the leg
                            bool isLastRowOfLeg = (indexVehMove == countVehMoveExists) && (indexMovClass == countMovClasses);
                            // Example: a class with 2 green periods draws its row for i = 0
                            // plainly and its row for i = 1 with a divider, unless that class is
                            // the last class of the last movement of the leg.
                            bool useDivider = (i + 1 == ovmmc.Green_periods) && !isLastRowOfLeg;

                            // These local functions capture useDivider, so every cell of a row
                            // uses the same divider choice.
                            TableCell createCell(string text, TextAlignment alignment) =>
                                useDivider ? createDividerCell(text, alignment, false) : createValueCell(text, alignment, false);

                            TableCell createFootnoteCell(string text) =>
                                useDivider ? createSuperscriptWithDividerCell(text, TextAlignment.Left) : createSuperscriptCell(text, TextAlignment.Left);

                            TableCell createBlankCell() =>
                                useDivider ? createDividerCell("", enumSITableCellSuperscript.Superscript) : createValueCell("", enumSITableCellSuperscript.Superscript);

                            // Only the first green period row carries movement-level values; later
                            // rows use blank and empty footnote cells so that both branches add 14
                            // cells, with footnote cells at positions 7, 10, 12 and 14.
                            if (i == 0)
                            {
                                trMov.Cells.Add(createCell((ovm.MovVehOD.Display_od_id).ToString(), TextAlignment.Left));
                                trMov.Cells.Add(createCell(ovm.MovVehOD.ODMovName, TextAlignment.Center));
                                trMov.Cells.Add(createCell(ovmmc.MovVehODMC.Movement_class.Display_id_ForDisplay, TextAlignment.Center));

                                // Non-actuated control shows the EQ label under the equisaturation
                                // method and the NA label otherwise; actuated control shows VA.
                                trMov.Cells.Add(createCell(ovmmc.Non_actuated
                                                 ? site.Signal_analysis_method == enumSISignalAnalysisMethods.Equisaturation
                                                    ? TryFindResource("reportSignalCoordinationControl_EQ") as string
                                                    : TryFindResource("reportSignalCoordinationControl_NA") as string
                                                 : TryFindResource("reportSignalCoordinationControl_VA") as string, TextAlignment.Center));

                                if (legHasConnectedLegs)
                                {
                                    // Distance is shown to one decimal; time uses the user's
                                    // timing format.
                                    trMov.Cells.Add(createCell(ovmmc.Travel_distance_stopline_total.ToString("F1"), TextAlignment.Right));
                                    trMov.Cells.Add(createCell(ovmmc.Travel_time_stopline_total.ToString(_formatTimingResults), TextAlignment.Right));
                                }
                                else
                                {
                                    // Both stop-line columns become N/A for a leg without
                                    // connected legs.
                                    naTextUsed = true;
                                    trMov.Cells.Add(createCell(naText, TextAlignment.Right));
                                    trMov.Cells.Add(createCell(naText, TextAlignment.Right));
                                }

                                trMov.Cells.Add(createFootnoteCell(stoplineFnText));
                                trMov.Cells.Add(createCell(TryFindResource($"reportSignalCoordinationCoord_{ovmmc.Signal_coordination}") as string, TextAlignment.Center));

                                // Signal coordination 4 shows a dash instead of an equivalent
                                // arrival type.
                                if (ovmmc.Signal_coordination == 4) trMov.Cells.Add(createCell("-", TextAlignment.Right));
                                else trMov.Cells.Add(createCell(ovmmc.Equivalent_AT.ToString("F0"), TextAlignment.Right));

                                trMov.Cells.Add(createFootnoteCell(arrivalTypeFnText));
                                trMov.Cells.Add(createCell(ovmmc.Perc_arriving_during_green.ToString("F1"), TextAlignment.Right));
                                trMov.Cells.Add(createFootnoteCell(percGreenFnText));
                                trMov.Cells.Add(createCell(ovmmc.Platoon_ratio.ToString("F3"), TextAlignment.Right));
                                trMov.Cells.Add(createFootnoteCell(platoonRatioFnText));
                            }
                            else
                            {
                                trMov.Cells.Add(createBlankCell());
                                trMov.Cells.Add(createBlankCell());
                                trMov.Cells.Add(createBlankCell());
                                trMov.Cells.Add(createBlankCell());
                                trMov.Cells.Add(createBlankCell());
                                trMov.Cells.Add(createBlankCell());
                                trMov.Cells.Add(createFootnoteCell(""));
                                trMov.Cells.Add(createBlankCell());
                                trMov.Cells.Add(createBlankCell());
                                trMov.Cells.Add(createFootnoteCell(""));
                                trMov.Cells.Add(createBlankCell());
                                trMov.Cells.Add(createFootnoteCell(""));
                                trMov.Cells.Add(createBlankCell());
                                trMov.Cells.Add(createFootnoteCell(""));
                            }

                            // Green periods are numbered from 1, matching the Greenperiod values
                            // in the results.
                            trMov.Cells.Add(createCell((i + 1).ToString(), TextAlignment.Right));

                            // If no result exists for this period, the row ends after the period
                            // number.
                            var outputMovVehODMCGP = ovmmc.Output_movement_vehicle_od_mc_gps.FirstOrDefault(g => g.Greenperiod == (i + 1));

                            if (outputMovVehODMCGP != null)
                            {
                                trMov.Cells.Add(createCell(outputMovVehODMCGP.Eff_green.ToString(_formatTimingResults), TextAlignment.Right));

                                // The green time ratio belongs to the movement class, so only the
                                // first period row shows it.
                                if (i == 0) trMov.Cells.Add(createCell(ovmmc.Green_time_ratio.ToString("F3"), TextAlignment.Right));
                                else trMov.Cells.Add(createCell("", TextAlignment.Right));
                            }

                            tablerowgroupCoordMov.Rows.Add(trMov);
                        }
                    }
                }
            }

            // Padding is applied once, after all rows exist.
            applyRowLeftRightPadding(tablerowgroupCoordMov);


            bool footnotesVisible;
            // A user report template takes precedence; otherwise the flag comes from the standard
            // report settings for report 115, fragment 11501.
            if (UserRepTemplateReportFragment != null)
                footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible.Value;
            else
                footnotesVisible = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 115)
                                                      .StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 11501)
                                                      .FootnotesVisible;

            // With footnotes hidden, all footnote text is cleared and the collected footnote
            // dictionary is not used.
            if (!footnotesVisible)
            {
                runPlatoonDispFootnote.Text = "";
                runNAFootnote.Text = "";
                tablerowgroupFootNote.Rows.Clear();
                return;
            }


            // The "Yes" text is used only when the output set uses platoon dispersion and the
            // network also reports it as applied; every other case uses the "No" text.
            if (outputset.NwSite_SignalPlatoonMode == (int)enumPlatoonDisp.Yes)
            {
                if (Network.IsPlatoonDispersionApplied)
                    runPlatoonDispFootnote.Text = TryFindResource("reportSignalCoordinationPlatoonDispYesFootnote") as string;
                else
                    runPlatoonDispFootnote.Text = TryFindResource("reportSignalCoordinationPlatoonDispNoFootnote") as string;
            }
            else
            {
                runPlatoonDispFootnote.Text = TryFindResource("reportSignalCoordinationPlatoonDispNoFootnote") as string;
            }

            if (naTextUsed)
                runNAFootnote.Text = TryFindResource("reportSignalCoordinationNAFootnote") as string;


            tablerowgroupFootNote.Rows.Clear();
            // Rows are cleared first so that a rebuild does not append to the previous footnotes.
            PopulateFootnotes(tablerowgroupFootNote, footnotesDict);
        }

        /// <summary>
        /// Entry point for the recursive search: a site that is not effectively coordinated is
        /// never flagged, and otherwise the search starts with an empty visited list.
        /// </summary>
        private bool IsLegAffectedByMidblockInflow(Output_leg outputLeg)
        {
            if (this.NetworkSite.IsEffectiveCoordinated == false)
            {
                return false;
            }
            else
            {
                var searchedLegs = new List<NetworkLeg>();

                return IsLegAffectedByMidblockInflow(outputLeg, searchedLegs);
            }
        }

        /// <summary>
        /// Walks depth-first from a leg to the upstream site feeding it, and returns true as soon
        /// as a leg in the chain has Net_inflow_capconstr above 100.
        /// </summary>
        private bool IsLegAffectedByMidblockInflow(Output_leg outputLeg, List<NetworkLeg> searchedLegs)
        {
            //  Returns true if the leg is immediately downstream from midblock inflow (ie cluster-gap)
            //  We need to call this function recursively since we need to trace back along a chain from a possible gap to upstream legs

            if (outputLeg.Net_inflow_capconstr > 100) return true;

            // Maps the output leg to its NetworkLeg through the site and leg it belongs to.
            var checkedLeg = Network.NetworkSites.FirstOrDefault(nws => nws.Site == outputLeg.Leg.Site)
                                                 .NetworkLegs.FirstOrDefault(nwl => nwl.Leg == outputLeg.Leg);

            // The visited list stops the recursion when connected sites form a loop.
            if (searchedLegs.Contains(checkedLeg)) return false;

            searchedLegs.Add(checkedLeg);

            //  Exit leg of the upstream site that feeds this leg
            NetworkLeg upstrExitLeg = checkedLeg.ApproachConnectedLeg;

            // A leg with no upstream connection ends this branch of the chain.
            if (upstrExitLeg == null) return false;

            //  For each other connected approach leg of the upstream site ...
            foreach (NetworkLeg upstrApproachLeg in upstrExitLeg.NetworkSite.NetworkLegs.Where(l => l != upstrExitLeg && l.ApproachConnectedLeg != null))
            {
                // Output leg of the upstream approach, passed to the recursive call.
                var upstrOutputLeg = upstrApproachLeg.NetworkSite.SiteOutputset.Output_legs.FirstOrDefault(l => l.Leg == upstrApproachLeg.Leg);

                // Orientations are cast to int so they can be compared with the movement's origin
                // and destination.
                var indexOriginLeg = (int)upstrApproachLeg.Orientation;
                var indexDestLeg = (int)upstrExitLeg.Orientation;

                //  Locate the movement from the upstream approach leg to the upstream exit leg
                var vehmov = upstrApproachLeg.NetworkSite.Site.Movement_vehicle_ods.FirstOrDefault(m => (int)m.Origin == indexOriginLeg && (int)m.Destination == indexDestLeg);

                // Only movements that are possible and existing can carry inflow downstream.
                if (vehmov == null || !vehmov.IsPossibleAndExisting) continue;

                // Opposed movements are followed only when they have continuous control.
                if (vehmov.IsOpposed && !vehmov.HasContinuousControl) continue;

                if (IsLegAffectedByMidblockInflow(upstrOutputLeg, searchedLegs)) return true;
            }

            return false;
        }

        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            // Adds a key only once, taking its text from the resource named after the footnote
            // number.
            if (!fnDict.ContainsKey(key)) fnDict.Add(key, TryFindResource($"reportSignalCoordinationFootnote_{key}") as string);
        }

        private TableCell CreateLegNameCell(string legName, Output_leg outputLeg, SortedDictionary<string, string> fnDict)
        {
            var para = new Paragraph();
            para.Inlines.Add(new Run(legName));

            // A leg flagged by the upstream search gets footnote 6 as a superscript after its
            // name.
            if (IsLegAffectedByMidblockInflow(outputLeg))
            {
                string fnText = "6";

                addFootnote(fnDict, fnText);

                var runFootnote = new Run(fnText);
                runFootnote.Style = TryFindResource("outputReportStyleRunSuperscriptNetwork") as Style;

                para.Inlines.Add(runFootnote);

            }
            // Spanning all table columns makes the leg name a full-width heading row.
            return new TableCell(para)
            {
                Padding = new Thickness(0, 3, 0, 3),
                ColumnSpan = tableCoordMovements.Columns.Count
            };
        }

    }
}
