/*
 * Builds a WPF flow-document report fragment that lists circulating lane flow rates for each
 * roundabout leg of a network site. CreateDocumentContent does the whole rebuild. It sets the
 * capacity-model note text and fills the lane table leg by leg, with a header row, lane rows and a
 * total row for each leg. It then decides whether the table section starts a new page and fills
 * the footnote table. The network, report-template and leg-order change handlers all trigger that
 * rebuild, while a site output option change only restyles one row and one paragraph.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
    public partial class NetworkSiteRouAnalysisCircLaneFlowDoc : Controls.BaseNetworkSiteOutputFlowDocument 
    {
        public NetworkSiteRouAnalysisCircLaneFlowDoc()
        {
            InitializeComponent();            
        }

        /// <summary>
        /// The handler is detached when a network is replaced and attached when a new one is set,
        /// so a swap leaves only one subscription and a leg-order change causes one rebuild instead
        /// of several.
        /// </summary>
        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.NetworkPropertyChanged(args);

            if (args.OldValue != null)
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;

            if (args.NewValue != null)
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
        }

        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // The rebuild reads NetworkSite.Network, so it runs only after a network has been
            // assigned.
            if (Network != null) CreateDocumentContent();
        }
        
        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);

            // Only the styling of the existing row and paragraph changes here, taken from the base
            // class helpers, so no rebuild is needed.
            trRou.Background = GetSiteOutputOptionBrush();
            paraRou.Style = GetSiteOutputOptionParaStyle();            
        }
        
        protected override void CreateDocumentContent()
        {
            Site site = NetworkSite.Site;
            Outputset outputset = NetworkSite.SiteOutputset;
            NetworkOutput networkOutput = NetworkSite.Network.NetworkOutput;

            // The check comes before any table is cleared, so when output is missing the
            // previously built rows stay on screen.
            if (outputset == null || networkOutput == null) return;

            string naText = TryFindResource("reportValueNAText") as string;

            SortedDictionary<string, string> footNotesDictionary = new SortedDictionary<string, string>();
            
            tablerowgroupCirLaneFlowRates.Rows.Clear();

            bool footNotesShown;

            // An attached template fragment decides footnote visibility; without one, the standard
            // report settings are searched by report and fragment ID.
            if (UserRepTemplateReportFragment != null)
            {
                System.Nullable<bool> footNotesVisible = UserRepTemplateReportFragment.FootnotesVisible;
                footNotesShown = footNotesVisible.Value;
            }
            else
            {
                footNotesShown = UserSettingsManager.StandardReportSettings
                    .FirstOrDefault(s => s.ReportID == 117)
                    .StandardReportFragmentSettings
                    .FirstOrDefault(s => s.ReportFragmentID == 11703)
                    .FootnotesVisible;
            }

            if (footNotesShown)
            {
                runCapacityModel.Text = TryFindResource("reportRouAnalysisRouBasicCapacityModel") as string;

                // Each case sets the generic model text first, then replaces it with the HCM
                // wording when the site model is a US model. Model 2 also picks the extended
                // variants when HCM 6 extended is applied.
                switch (site.ModelSetting.Rou_capacity_model)
                {
                    case 0:
                        runRouCapacityModel1.Text = TryFindResource("reportRouAnalysisRouCircLaneFlowRates_capmodel0") as string;
                        if (site.Model.Is_UM_US_Model)
                        {
                            runRouCapacityModel1.Text = TryFindResource("reportRouAnalysisRouCircLaneFlowRates_capmodel0HCM") as string;
                        }
                        break;

                    case 1:
                        runRouCapacityModel1.Text = TryFindResource("reportRouAnalysisRouCircLaneFlowRates_capmodel1") as string;
                        if (site.Model.Is_UM_US_Model)
                        {
                            runRouCapacityModel1.Text = TryFindResource("reportRouAnalysisRouCircLaneFlowRates_capmodel1HCM") as string;
                        }
                        break;

                    case 2:
                        if (site.ModelSetting.Is_hcm6_extended_applied)
                        {
                            runRouCapacityModel1.Text = TryFindResource("reportRouAnalysisRouCircLaneFlowRates_capmodel2x") as string;
                            if (site.Model.Is_UM_US_Model)
                            {
                                runRouCapacityModel1.Text = TryFindResource("reportRouAnalysisRouCircLaneFlowRates_capmodel2xHCM") as string;
                            }
                        }
                        else
                        {
                            runRouCapacityModel1.Text = TryFindResource("reportRouAnalysisRouCircLaneFlowRates_capmodel2") as string;
                            if (site.Model.Is_UM_US_Model)
                            {
                                runRouCapacityModel1.Text = TryFindResource("reportRouAnalysisRouCircLaneFlowRates_capmodel2HCM") as string;
                            }
                        }
                        break;
                }

                // The gap acceptance note applies only to capacity model 0. For other models
                // runGapAccCapacityModel is cleared, so no text from an earlier rebuild stays.
                runGapAccCapacityModel.Text = "";
                if (site.ModelSetting.Rou_capacity_model == 0)
                {
                    // The resource key ends with the setting value, so a value of 1 looks up
                    // "dialogtextAMSComboGapAcceptCapacity_1". The leading line break puts this
                    // note on its own line after the model text.
                    runGapAccCapacityModel.Text = string.Format("\r\n" + TryFindResource("reportGapAcceptanceCapacity")?.ToString(),
                                                                            TryFindResource("dialogtextAMSComboGapAcceptCapacity_" + 
                                                                                    site.ModelSetting.Gap_acceptance_capacity)
                                                                                    as string);
                }
            }
            else
            {
                // With footnotes hidden, all three runs are emptied so no note from an earlier
                // rebuild remains.
                runCapacityModel.Text = "";
                runRouCapacityModel1.Text = "";
                runGapAccCapacityModel.Text = "";
            }

            // Leg order follows the user's interface options for ordering, starting leg and leg
            // pairing, so the table matches the rest of the reports.
            foreach (Output_leg outputLeg in outputset.SortedOutput_Legs_User_Settings
                (UserSettingsManager.Options_Interface.LegOrderInReports,
                UserSettingsManager.Options_Interface.StartingLegInReports,
                UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
            {
                // A leg needs at least one circulating lane and at least one approach lane to
                // appear. Legs without them get no header, lane rows or total row.
                if (outputLeg.Output_circulating_lanes.Count() >= 1 && outputLeg.SortedOutputApproachLanes.Count() >= 1)
                {
                    TableRow approachRow = new TableRow();
                    approachRow.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

                    // The header reads "orientation: leg name", and the orientation text is
                    // localized through a resource key built from the enum value.
                    Paragraph approachParagraph = new Paragraph(new Run(String.Format("{0}: {1}",
                        TryFindResource("enumLegOrientation_" + outputLeg.Orientation), 
                        outputLeg.Leg.Name)));
                    approachParagraph.Padding = new Thickness(0, 2, 0, 2);

                    TableCell approachCell = new TableCell(approachParagraph);
                    // Spanning every column makes the leg header a full-width band above its lane
                    // rows.
                    approachCell.ColumnSpan = tableCirLaneFlowRates.Columns.Count;
                    approachRow.Cells.Add(approachCell);

                    tablerowgroupCirLaneFlowRates.Rows.Add(approachRow);

                    // Sorting by Laneno keeps the lane rows in lane order whatever order the
                    // collection holds.
                    foreach (Output_circulating_lane circLane in outputLeg.Output_circulating_lanes.OrderBy(l => l.Laneno))
                    {
                        TableRow row = new TableRow();

                        // Laneno counts from zero, so lane 0 is shown as lane 1.
                        string laneNumberText = string.Format(TryFindResource("reportLaneSummaryLaneAndNum") as string, circLane.Laneno + 1);

                        row.Cells.Add(createValueCell(laneNumberText, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                        // Vehicle and pcu flows are shown as whole numbers, and the share is shown
                        // to one decimal place.
                        row.Cells.Add(createValueCell(circLane.Roucircf_veh.ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(circLane.Roucircf_pcu.ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(circLane.Roucircf_percent.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                        tablerowgroupCirLaneFlowRates.Rows.Add(row);
                    }

                    TableRow totalRow = new TableRow();

                    // The total row has four cells to match the lane columns, and its percentage
                    // cell is left blank.
                    TableCell cell = createApproachCell(TryFindResource("reportLaneSummaryApproach") as string, TextAlignment.Left);
                    cell.ColumnSpan = 1;
                    
                    totalRow.Cells.Add(cell);

                    totalRow.Cells.Add(createApproachCell(outputLeg.Circulating_flow.ToString("F0")));
                    totalRow.Cells.Add(createApproachCell(outputLeg.Circulating_flow_pcu.ToString("F0")));
                    totalRow.Cells.Add(createApproachCell(""));

                    tablerowgroupCirLaneFlowRates.Rows.Add(totalRow);
                }
            }
            // Padding is applied after every leg's rows are added, so it covers the headers, lane
            // rows and totals.
            applyRowLeftRightPadding(tablerowgroupCirLaneFlowRates);


            // The count starts at the number of legs and adds each leg's existing vehicle
            // movements. For example, four legs with three movements each give 4 + 12 = 16.
            int countMovs = site.Legs.Count;

            foreach (Leg leg in site.Legs)

                countMovs += leg.SortedExistingMovVehODs.Count();

            // Only counts from 10 to 30 inclusive start the table on a new page. A count of 16
            // breaks the page, while 6 or 31 does not.
            if (countMovs < 10 || countMovs > 30)
            {
                sectionCirLaneFlowRatesTable.BreakPageBefore = false;
            }
            else
            {
                sectionCirLaneFlowRatesTable.BreakPageBefore = true;
            }


            // The footnote table is cleared before refilling so rebuilds do not duplicate rows.
            // Rows then follow the dictionary's sorted key order.
            tablerowgroupFootNote1.Rows.Clear();

            foreach (KeyValuePair<string, string> footNote in footNotesDictionary)
            {
                TableRow approachRow = new TableRow();

                // Each row pairs the footnote key, shown as its number, with a left-aligned
                // paragraph holding its text.
                approachRow.Cells.Add(createFootNoteNumCell(footNote.Key));

                Paragraph paraGraph = new Paragraph(new Run(footNote.Value));
                paraGraph.TextAlignment = TextAlignment.Left;
                approachRow.Cells.Add(new TableCell(paraGraph));

                tablerowgroupFootNote1.Rows.Add(approachRow);
            }
        }        
    }
}
