/*
 * Builds a report fragment whose table lists circulating lane flow rates (vehicles, pcu and
 * percent) for each leg of a site, with a leg label row, one row per circulating lane and an
 * approach total row. CreateDocumentContent does the whole rebuild. It runs when the user report
 * template fragment changes or when the leg order setting event fires, and that event subscription
 * follows the AssignScheme value. Each rebuild reads the footnote visibility setting, fills the
 * capacity model text runs, regenerates the table rows in the user's leg order, decides whether
 * the table section starts a new page and refills the footnote table.
 */
namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
    using Data;
    using System;
    using System.Windows;
    using System.Windows.Documents;
    using System.Windows.Media;
    using Resources;
    using AlroVex.SI.UI.Classes;
    using System.Linq;
    using System.Collections.Generic;
    using AlroVex.SI.UI.UserSettings;
    using AlroVex.SI.UI.Controls;

    public partial class AssignNetworkSiteRouAnalysisCircLaneFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        #region INITIALISATION
        public AssignNetworkSiteRouAnalysisCircLaneFlowDoc()
        {
            InitializeComponent();
        }
        #endregion


        #region DATA-RELATED
        /// <summary>
        /// Moves the leg order subscription with the scheme. When both old and new values are
        /// non-null, the handler is removed and then added again, so it stays attached once rather
        /// than piling up across scheme changes.
        /// </summary>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.AssignSchemePropertyChanged(args);

            //  Handle changes to the leg order:

            if (args.OldValue != null)
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;

            // Only a non-null scheme gets a subscription, so clearing the scheme leaves the
            // fragment deaf to leg order changes.
            if (args.NewValue != null)
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
        }

        /// <summary>
        /// The base runs first so the new template fragment is in place before the rebuild reads
        /// UserRepTemplateReportFragment for footnote visibility.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            CreateDocumentContent();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            //  When the user changes a setting. 

            CreateDocumentContent();
        }

        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            //  Create a new document when the user changes the leg order setting.

            CreateDocumentContent();
        }

        /// <summary>
        /// Restyles only the existing row and paragraph from the base helpers, without rebuilding
        /// the table.
        /// </summary>
        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);
            trRou.Background = GetSiteOutputOptionBrush();
            paraRou.Style = GetSiteOutputOptionParaStyle();
        }

        /// <summary>
        /// Rebuilds everything from scratch and can run many times, so each table row group is
        /// cleared before rows are added again. An early return leaves whatever the previous build
        /// produced.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // Lower bound of the movement-count window that triggers a page break before the table
            // section. The upper bound is 30, further down.
            int pageBreakThreshold = 10;

            // Nothing is built until a scheme, its network output and the site output all exist.
            if (AssignScheme == null)
                return;

            Site site = NetworkSite.Site;
            var siteOutput = SiteOutput;

            var scheme = AssignScheme.NetworkOutput;

            if (siteOutput == null || scheme == null)
                return;

#pragma warning disable IDE0059 // Unnecessary assignment of a value
            string unavailable = TryFindResource("reportValueNAText") as string;
#pragma warning restore IDE0059 // Unnecessary assignment of a value

            // A SortedDictionary, so footnotes are written in the ordinal order of their keys
            // rather than the order they were added.
            SortedDictionary<string, string> footnotes = new();

            //  Output flow rates

            tablerowgroupCirLaneFlowRates.Rows.Clear();

            //  Footnotes and other text

            bool showFootnotes;

            // A user template fragment's own footnote setting wins. Without one, the flag comes
            // from the standard report settings for report 117, fragment 11703.
            if (UserRepTemplateReportFragment != null)
                showFootnotes = UserRepTemplateReportFragment.FootnotesVisible.Value;
            else
                showFootnotes = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 117).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 11703).FootnotesVisible;

            if (showFootnotes)
            {
                //  Basic capacity model

                runCapacityModel.Text = TryFindResource("reportRouAnalysisRouBasicCapacityModel") as string;

                //  ROU model

                switch (site.ModelSetting.Rou_capacity_model)
                {
                    // Each capacity model value chooses a resource key, and the HCM-suffixed key
                    // is used when Is_UM_US_Model is true. A value other than 0, 1 or 2 leaves
                    // runRouCapacityModel1 with its previous text.
                    case 0:
                        if (site.Model.Is_UM_US_Model)
                            runRouCapacityModel1.Text = TryFindResource("reportRouAnalysisRouCircLaneFlowRates_capmodel0HCM") as string;
                        else
                            runRouCapacityModel1.Text = TryFindResource("reportRouAnalysisRouCircLaneFlowRates_capmodel0") as string;

                        break;

                    case 1:
                        if (site.Model.Is_UM_US_Model)
                            runRouCapacityModel1.Text = TryFindResource("reportRouAnalysisRouCircLaneFlowRates_capmodel1HCM") as string;
                        else
                            runRouCapacityModel1.Text = TryFindResource("reportRouAnalysisRouCircLaneFlowRates_capmodel1") as string;

                        break;

                    case 2:
                        // Model 2 has four variants: the key gains an "x" when
                        // Is_hcm6_extended_applied is true and "HCM" for US models, e.g.
                        // capmodel2xHCM.
                        if (site.ModelSetting.Is_hcm6_extended_applied)
                        {
                            if (site.Model.Is_UM_US_Model)
                                runRouCapacityModel1.Text = TryFindResource("reportRouAnalysisRouCircLaneFlowRates_capmodel2xHCM") as string;
                            else
                                runRouCapacityModel1.Text = TryFindResource("reportRouAnalysisRouCircLaneFlowRates_capmodel2x") as string;
                        }
                        else
                        {
                            if (site.Model.Is_UM_US_Model)
                                runRouCapacityModel1.Text = TryFindResource("reportRouAnalysisRouCircLaneFlowRates_capmodel2HCM") as string;
                            else
                                runRouCapacityModel1.Text = TryFindResource("reportRouAnalysisRouCircLaneFlowRates_capmodel2") as string;
                        }

                        break;
                }

                //  Gap acceptance

                runGapAccCapacityModel.Text = "";
                // Gap acceptance text appears only for model 0. The format resource is prefixed
                // with a line break, and its placeholder is filled from the key suffixed with
                // Gap_acceptance_capacity, e.g. a value of 1 looks up
                // dialogtextAMSComboGapAcceptCapacity_1.
                if (site.ModelSetting.Rou_capacity_model == 0)
                {
                    runGapAccCapacityModel.Text = string.Format($"\r\n{TryFindResource("reportGapAcceptanceCapacity")}", 
                        TryFindResource($"dialogtextAMSComboGapAcceptCapacity_{site.ModelSetting.Gap_acceptance_capacity}") as string);
                }
            }
            else
            {
                // Hidden footnotes blank all three runs so text from an earlier build does not
                // linger.
                runCapacityModel.Text = "";
                runRouCapacityModel1.Text = "";
                runGapAccCapacityModel.Text = "";
            }

            // Legs come out in the user's report order, starting leg and pairing choice, so leg
            // order setting changes reshuffle the table on the next rebuild.
            foreach (Output_leg sideResults in siteOutput.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
            {
                // A leg needs at least one circulating lane and one approach lane to get any rows
                // at all.
                if (sideResults.Output_circulating_lanes.Count() < 1 || sideResults.SortedOutputApproachLanes.Count() < 1)
                    continue;

                //Getting Leg label

                TableRow trLegLabel = new();
                trLegLabel.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                Paragraph paraLegLabel = new(new Run($"{TryFindResource($"enumLegOrientation_{sideResults.Orientation}")}: {sideResults.Leg.Name}"));
                paraLegLabel.Padding = new Thickness(0, 2, 0, 2);
                TableCell tclegLabel = new(paraLegLabel);
                // The label spans every column of the table, so it stays full width if columns are
                // added.
                tclegLabel.ColumnSpan = tableCirLaneFlowRates.Columns.Count;
                trLegLabel.Cells.Add(tclegLabel);
                tablerowgroupCirLaneFlowRates.Rows.Add(trLegLabel);

                //Then get each row for the circulating lanes.

                foreach (var laneCirc in sideResults.Output_circulating_lanes.OrderBy(l => l.Laneno))
                {
                    TableRow trLaneFlow = new();
                    // Laneno is zero-based, so lane 0 is shown with the number 1 inserted into the
                    // lane label format.
                    string laneno = string.Format(TryFindResource("reportLaneSummaryLaneAndNum") as string, laneCirc.Laneno + 1);
                    trLaneFlow.Cells.Add(createValueCell(laneno, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    trLaneFlow.Cells.Add(createValueCell(laneCirc.Roucircf_veh.ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    trLaneFlow.Cells.Add(createValueCell(laneCirc.Roucircf_pcu.ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    // Flows are rounded to whole numbers and the share to one decimal, e.g. 12.345
                    // shows as 12.3.
                    trLaneFlow.Cells.Add(createValueCell(laneCirc.Roucircf_percent.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    tablerowgroupCirLaneFlowRates.Rows.Add(trLaneFlow);
                }

                //  add in the 'Sum' row

                TableRow trLegSum = new();

                var td2 = createApproachCell(TryFindResource("reportLaneSummaryApproach") as string, TextAlignment.Left);
                td2.ColumnSpan = 1;
                trLegSum.Cells.Add(td2);

                TableCell td31 = createApproachCell(sideResults.Circulating_flow.ToString("F0"));
                trLegSum.Cells.Add(td31);

                TableCell td32 = createApproachCell(sideResults.Circulating_flow_pcu.ToString("F0"));
                trLegSum.Cells.Add(td32);

                // The empty cell keeps the total row at four cells, matching the lane rows; the
                // approach has no percent.
                TableCell td4 = createApproachCell("");
                trLegSum.Cells.Add(td4);

                tablerowgroupCirLaneFlowRates.Rows.Add(trLegSum);
            }

            // Runs after all legs so the padding reaches every row just built.
            applyRowLeftRightPadding(tablerowgroupCirLaneFlowRates);
            // The count is legs plus each leg's existing vehicle OD movements. For example, 4 legs
            // with 3 movements each give 4 + 12 = 16.
            int movNum = site.Legs.Count;

            foreach (Leg leg in site.Legs)
            {
                movNum += leg.SortedExistingMovVehODs.Count();
            }

            // Only a mid-sized count forces a new page. With 16 the section breaks, while 4 (too
            // small) or 35 (over 30) keep it on the current page.
            sectionCirLaneFlowRatesTable.BreakPageBefore = movNum >= pageBreakThreshold && movNum <= 30;

            // Cleared on every rebuild so footnote rows from earlier builds do not repeat.
            tablerowgroupFootNote1.Rows.Clear();

            //  Show footnotes

            foreach (KeyValuePair<string, string> footnote in footnotes)
            {
                //  Each table row holds a number and its text

                TableRow tr = new();

                //  The number

                tr.Cells.Add(createFootNoteNumCell(footnote.Key));

                //  The text of the footnote

                Paragraph para = new(new Run(footnote.Value));
                // Each footnote row pairs a number cell built from the key with its text.
                para.TextAlignment = TextAlignment.Left;
                tr.Cells.Add(new TableCell(para));

                //  Put the table row into the table as required

                tablerowgroupFootNote1.Rows.Add(tr);
            }
        }
        #endregion
    }
}
