/*
 * Builds a pedestrian timing table for the sites of a network: a heading row per site, a heading
 * row per leg with signalised pedestrian movements, one row per green period of each crossing, and
 * a diagonal-crossing block when the site's outputset has one. CreateDocumentContent rebuilds the
 * whole table from AssignScheme and NetworkCCG whenever the scheme, the report-template fragment
 * or the leg-order setting changes. Each row comes from createPedTimingRow, which records every
 * footnote key it uses in a shared sorted dictionary. Once all rows exist, that dictionary feeds
 * PopulateFootnotes unless footnotes are switched off. When every site is signalised with running
 * and zebra-only pedestrian movements, the table and its footnote block are removed instead.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Collections.Generic;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteCCGReportFragments
{
    /// <summary>Interaction logic for AssignNetworkSiteCCGPedTimingInformationFlowDoc.xaml</summary>
    public partial class AssignNetworkSiteCCGPedTimingInformationFlowDoc : BaseNetworkCCGOutputFlowDocument
    {
        /// <summary>
        /// Number format for timing values, read once in the constructor; later changes to that
        /// option do not reach an existing instance.
        /// </summary>
        readonly string _formatTimingResults;

        public AssignNetworkSiteCCGPedTimingInformationFlowDoc()
            : base()
        {

            _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;
            InitializeComponent();

        }

        /// <summary>
        /// Moves the leg-order subscription along with the scheme. Replacing one scheme with
        /// another detaches and then reattaches the handler, so there is never more than one
        /// subscription, and with no scheme the document ignores leg-order changes.
        /// </summary>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            if (args.OldValue != null)
            {
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
            }

            base.AssignSchemePropertyChanged(args);

            if (args.NewValue != null)
            {
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
            }
        }

        /// <summary>
        /// The rebuild runs after the base handler because CreateDocumentContent reads
        /// UserRepTemplateReportFragment to decide whether footnotes are shown.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            CreateDocumentContent();
        }

        /// <summary>
        /// Attached to Options_LegOrder_Changed in AssignSchemePropertyChanged; the rebuild
        /// re-sorts each site's legs by the current interface settings.
        /// </summary>
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// Returns without change when there is no scheme or no network output. Otherwise it clears
        /// and refills the output row group, so repeated calls do not duplicate rows. Footnote keys
        /// gathered while building rows are rendered at the end.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            if (AssignScheme == null) return;

            if (AssignScheme.NetworkOutput == null) return;

            // Footnote keys collected across all rows. Keys are compared as strings, so "1", "10",
            // "2" come out in that order.
            SortedDictionary<string, string> fnDict = new();

            // Crossing speed unit label: feet per second for US units, metres per second
            // otherwise.
            if (NetworkCCG.Network.Units == (int)enumUnits.US) runCrossingSpeed.Text = TryFindResource("unitstring_Ft_S") as string;

            else runCrossingSpeed.Text = TryFindResource("unitstring_M_S") as string;

            // All returns true for an empty site list, so a network with no sites also loses both
            // blocks.
            if (NetworkCCG.SortedNetworkSites.All(s => s.Site.IsSignals &&
                                                        s.Site.HasRunningMovementPeds &&
                                                        s.Site.HasZebraMovementPedsOnly))
            {
                Blocks.Remove(PedestrianTimingInformation);
                Blocks.Remove(PedestrianTimingInformationFootnote);
                return;
            }

            // Starts from an empty row group so a rebuild replaces the previous rows.
            tablerowgroupPedestrianTimingInformationOutput.Rows.Clear();

            foreach (NetworkSite ns in NetworkCCG.SortedNetworkSites)
            {
                // Same test as above, applied per site, so a mixed network skips only the matching
                // sites.
                if (ns.Site.IsSignals && ns.Site.HasRunningMovementPeds && ns.Site.HasZebraMovementPedsOnly) continue;

                TableRow trLegLabel = new();
                var siteNameCell = createSiteNameCell(ns.Site);
                // The site heading spans every column of the table.
                siteNameCell.ColumnSpan = tablePedestrianTimingInformation.Columns.Count;
                siteNameCell.Padding = new Thickness(0, 3, 0, 3);

                trLegLabel.Cells.Add(siteNameCell);
                tablerowgroupPedestrianTimingInformationOutput.Rows.Add(trLegLabel);

                // One outputset per site, used both for the leg crossings and for the diagonal
                // crossing below.
                Outputset currentOutputset = AssignScheme.GetNetworkSiteOutputset(ns);

                // Legs come in the user's report order, and only legs with a signalised pedestrian
                // movement get a heading and rows.
                foreach (Leg currentLeg in ns.Site.SortedLegs_Sort_By_User_Settings(
                             UserSettingsManager.Options_Interface.LegOrderInReports,
                             UserSettingsManager.Options_Interface.StartingLegInReports,
                             UserSettingsManager.Options_Interface.PairLegsTogetherInReports).Where(
                             leg => leg.HasSignalisedPedMov))
                {

                    TableRow trLegName = new TableRow();
                    trLegName.Background =
                        TryFindResource("outputReportBrushTableRowAlternBackground")
                            as System.Windows.Media.Brush;

                    // The heading reads "orientation: name", with the orientation text taken from
                    // a resource named after the enum value.
                    TableCell trLegNameCell = new TableCell(new Paragraph(new Run(
                        string.Format("{0}: {1}",
                            TryFindResource("enumLegOrientation_" + currentLeg.Orientation.ToString()),
                            currentLeg.Name))));

                    trLegNameCell.Padding = new Thickness(0, 3, 0, 3);
                    trLegNameCell.ColumnSpan = tablePedestrianTimingInformation.Columns.Count;

                    trLegName.Cells.Add(trLegNameCell);

                    tablerowgroupPedestrianTimingInformationOutput.Rows.Add(trLegName);

                    // pedNumber counts this leg's crossings from 1 and katnampass holds their
                    // total, so pedNumber == katnampass marks the last crossing. With 3 crossings
                    // of 2 green periods each, dividers follow the second row of crossings 1 and 2
                    // but not 3.
                    int pedNumber = 1;

                    int katnampass = (currentOutputset.SortedOutputMovementPeds.Where(o =>
                        currentLeg.SortedPossibleAndExistingMovementPeds_ForSignalised
                            .Contains(o.Movement_ped))).Count();

                    // This filter must match the one used for katnampass; if they differ, divider
                    // placement shifts.
                    foreach (Output_movement_ped d in currentOutputset.SortedOutputMovementPeds.Where(o =>
                                 currentLeg.SortedPossibleAndExistingMovementPeds_ForSignalised.Contains(
                                     o.Movement_ped)))
                    {
                        int housingGp = 1;

                        // Green periods are numbered from 1 to Green_periods. A crossing with 0
                        // periods adds no rows but still advances pedNumber.
                        while (housingGp <= d.Green_periods)
                        {
                            // Finds this green period's result record by its number, not by its
                            // position in the list.
                            var outputMovementPedGps = d.Output_movement_ped_gps.FirstOrDefault(o => o.Greenperiod == housingGp);

                            // The last green period row of every crossing but the leg's last one closes with a divider
                            bool divider = housingGp == d.Green_periods && pedNumber != katnampass;

                            // Only the first period row shows the movement id and crossing type;
                            // later rows leave those columns blank.
                            TableRow tr_Housing = createPedTimingRow(fnDict, d, outputMovementPedGps, housingGp, housingGp == 1, divider);

                            tablerowgroupPedestrianTimingInformationOutput.Rows.Add(tr_Housing);

                            housingGp++;
                        }

                        pedNumber++;
                    }
                }

                // The diagonal crossing is listed once per site, after all legs, under its own
                // heading.
                Output_movement_ped outputMovementPedDiagonal = currentOutputset.OutputMovementPed_DiagonalCrossing;

                if (outputMovementPedDiagonal != null)
                {

                    TableRow tr_Diagonal_Heading = new();
                    tr_Diagonal_Heading.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;
                                       
                    TableCell td_Diagonal_Heading = new(new Paragraph(new Run(TryFindResource("reportTimingAnalysisPedMovementsDiagonal") as string)));

                    td_Diagonal_Heading.ColumnSpan = (tablePedestrianTimingInformation.Columns).Count;
                    td_Diagonal_Heading.Padding = new Thickness(0, 3, 0, 3);

                    tr_Diagonal_Heading.Cells.Add(td_Diagonal_Heading);

                    tablerowgroupPedestrianTimingInformationOutput.Rows.Add(tr_Diagonal_Heading);

                    int maxGreenpeasiod = 1;

                    while (maxGreenpeasiod <= outputMovementPedDiagonal.Green_periods)
                    {
                        var outputMovementPedGp = outputMovementPedDiagonal.Output_movement_ped_gps.FirstOrDefault(o => o.Greenperiod == maxGreenpeasiod);

                        // Every diagonal period row shows the movement and has no divider.
                        TableRow tr_diagonal_period = createPedTimingRow(fnDict, outputMovementPedDiagonal, outputMovementPedGp, maxGreenpeasiod, true, false);

                        tablerowgroupPedestrianTimingInformationOutput.Rows.Add(tr_diagonal_period);

                        maxGreenpeasiod++;
                    }
                }
            }

            // Applied once all rows, including heading rows, are in place.
            applyRowLeftRightPadding(tablerowgroupPedestrianTimingInformationOutput);

            bool footnotesVisible;

            // A template fragment's setting takes precedence; otherwise the value comes from the
            // standard report settings, looked up by fixed report and fragment IDs.
            if (UserRepTemplateReportFragment != null)
            {
                footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible.Value;
            }
            else
            {
                footnotesVisible = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 131).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 13101).FootnotesVisible;
            }

            // With footnotes hidden, the fixed text and footnote rows are emptied and the
            // collected keys are discarded.
            if (!footnotesVisible)
            {
                runFootnoteFixed.Text = "";
                tablerowgroupFootnote.Rows.Clear();
                return;
            }

            runFootnoteFixed.Text = TryFindResource("reportPedestrianAnalysisFootnote_neg") as string;
            // Cleared before repopulating so a rebuild does not repeat footnotes.
            tablerowgroupFootnote.Rows.Clear();
            PopulateFootnotes(tablerowgroupFootnote, fnDict);
        }

        /// <summary>
        /// Adds cells in the table's column order. The local helpers choose divider or plain cell
        /// variants from divider. A footnoted value takes two cells, the value and then its
        /// superscript; addDash and the plain minimum-time branch keep the same two-cell shape so
        /// the columns line up.
        /// </summary>
        private TableRow createPedTimingRow(SortedDictionary<string, string> fnDict, Output_movement_ped ped, Output_movement_ped_gp pedGp, int greenPeriod, bool showMovement, bool divider)
        {
            TableRow tr = new();

            TableCell valueCell(string text, TextAlignment alignment) => divider
                ? createDividerCell(text, alignment, enumSITableCellSuperscript.Superscript)
                : createValueCell(text, alignment, enumSITableCellSuperscript.Superscript);

            TableCell superscriptCell(string footnote) => divider
                ? createDividerSuperscriptCell(footnote, TextAlignment.Left)
                : createSuperscriptCell(footnote, TextAlignment.Left);

            TableCell rightSuperscriptCell(string footnote, string text) => divider
                ? createDividerRightSuperscriptCell(footnote, text, TextAlignment.Center)
                : createRightSuperscriptCell(footnote, text, TextAlignment.Center);

            // Registers the footnote key before adding the value and superscript cells, so every
            // superscript shown has a footnote entry.
            void addFootnotedValue(string footnote, string text)
            {
                addFootnote(fnDict, footnote);
                tr.Cells.Add(valueCell(text, TextAlignment.Right));
                tr.Cells.Add(superscriptCell(footnote));
            }

            void addDash()
            {
                tr.Cells.Add(valueCell("-", TextAlignment.Right));
                tr.Cells.Add(superscriptCell(""));
            }

            // Movement and crossing type
            if (showMovement)
            {
                tr.Cells.Add(valueCell(ped.Movement_ped.Display_id, TextAlignment.Left));

                string crossingType = null;

                // Type 3 picks its key from Stage_no: 0 gives the Stage1 key and 1 gives the
                // Stage2 key.
                if ((int)ped.Type == 1) crossingType = "reportPedestrianAnalysisCrossingTypeFull";
                else if ((int)ped.Type == 2) crossingType = "reportPedestrianAnalysisCrossingTypeSlip";
                else if ((int)ped.Type == 3)
                {
                    if (ped.Stage_no == 0) crossingType = "reportPedestrianAnalysisCrossingTypeStage1";
                    else if (ped.Stage_no == 1) crossingType = "reportPedestrianAnalysisCrossingTypeStage2";
                }
                else if ((int)ped.Type == 4) crossingType = "reportPedestrianAnalysisCrossingTypeDiagonal";

                if (crossingType != null) tr.Cells.Add(valueCell(TryFindResource(crossingType) as string, TextAlignment.Left));
            }
            else
            {
                // Two blank cells fill the movement and crossing-type columns on continuation
                // rows.
                tr.Cells.Add(valueCell("", TextAlignment.Left));
                tr.Cells.Add(valueCell("", TextAlignment.Left));
            }

            tr.Cells.Add(valueCell(greenPeriod.ToString(), TextAlignment.Left));

            // Crossing distance
            if (ped.Crossing_dist_user_spec)
            {
                addFootnote(fnDict, "1");
                tr.Cells.Add(rightSuperscriptCell("1", ped.Crossing_dist.ToString("F1")));
            }
            else tr.Cells.Add(valueCell(ped.Crossing_dist.ToString("F1"), TextAlignment.Center));

            tr.Cells.Add(valueCell(ped.Movement_ped.Crossing_speed.ToString("F1"), TextAlignment.Center));
            tr.Cells.Add(valueCell(pedGp.Min_walk_time.ToString(_formatTimingResults), TextAlignment.Center));

            // Clearance times
            string footnote_c1 = pedGp.Clearance1_time_option == 1 ? "2" : pedGp.Clearance1_time_option == 2 ? "4" : "3";
            addFootnote(fnDict, footnote_c1);
            tr.Cells.Add(rightSuperscriptCell(footnote_c1, pedGp.Clearance1_time.ToString(_formatTimingResults)));

            // Clearance 2 is footnoted only for options 1 ("5") and 2 ("6"). Either branch adds a
            // single cell.
            if (pedGp.Clearance2_time_option == 1 || pedGp.Clearance2_time_option == 2)
            {
                string footnote_c2Ex = pedGp.Clearance2_time_option == 1 ? "5" : "6";
                addFootnote(fnDict, footnote_c2Ex);
                tr.Cells.Add(rightSuperscriptCell(footnote_c2Ex, pedGp.Clearance2_time.ToString(_formatTimingResults)));
            }
            else tr.Cells.Add(valueCell(pedGp.Clearance2_time.ToString(_formatTimingResults), TextAlignment.Center));

            tr.Cells.Add(valueCell(pedGp.Clearance_time_total.ToString(_formatTimingResults), TextAlignment.Center));

            // Min and max pedestrian time
            if (pedGp.Ped_minimum_time_user_spec)
            {
                addFootnotedValue("7", pedGp.Ped_minimum_time.ToString(_formatTimingResults));
            }
            else
            {
                tr.Cells.Add(valueCell(pedGp.Ped_minimum_time.ToString(_formatTimingResults), TextAlignment.Right));
                tr.Cells.Add(superscriptCell(""));
            }

            // Maximum time option 0 shows a dash; options 1 and 2 show the value with footnotes 8
            // and 9.
            if (pedGp.Ped_maximum_time_option == 0) addDash();
            else if (pedGp.Ped_maximum_time_option == 1) addFootnotedValue("8", pedGp.Ped_maximum_time.ToString(_formatTimingResults));
            else if (pedGp.Ped_maximum_time_option == 2) addFootnotedValue("9", pedGp.Ped_maximum_time.ToString(_formatTimingResults));

            // Probability of pedestrian arrival
            if (pedGp.Prob_ped_arrival_option == 0) addDash();
            else if (pedGp.Prob_ped_arrival_option == 1) addFootnotedValue("10", pedGp.Prob_ped_arrival.ToString("F1"));
            else if (pedGp.Prob_ped_arrival_option == 2) addFootnotedValue("11", pedGp.Prob_ped_arrival.ToString("F1"));
            else if (pedGp.Prob_ped_arrival_option == 3) addFootnotedValue("12", pedGp.Prob_ped_arrival.ToString("F1"));

            // The last four columns are plain right-aligned values without footnotes.
            tr.Cells.Add(valueCell(pedGp.Walk_extension_time.ToString(_formatTimingResults), TextAlignment.Right));
            tr.Cells.Add(valueCell(pedGp.Total_walk_time.ToString(_formatTimingResults), TextAlignment.Right));
            tr.Cells.Add(valueCell(pedGp.Ped_negative_end_gain.ToString(_formatTimingResults), TextAlignment.Right));
            tr.Cells.Add(valueCell(pedGp.Eff_green.ToString(_formatTimingResults), TextAlignment.Right));

            return tr;
        }

        /// <summary>
        /// Adds each key only once, with text from the resource "reportPedestrianAnalysisFootnote_"
        /// plus the key. However many rows use a footnote, it is listed once; a missing resource
        /// stores null.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            if (!fnDict.ContainsKey(key)) { fnDict.Add(key, TryFindResource("reportPedestrianAnalysisFootnote_" + key) as string); }
        }

    }
}
