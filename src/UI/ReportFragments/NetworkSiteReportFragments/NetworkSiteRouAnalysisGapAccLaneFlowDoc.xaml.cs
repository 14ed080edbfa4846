/*
 * Builds a flow-document report section that lists gap-acceptance timings for each approach lane,
 * grouped under a header row per leg, together with capacity-model footnote text. The content is
 * rebuilt by CreateDocumentContent whenever the template fragment changes (once a Network is set)
 * and whenever the leg-order option event fires, for which a handler is attached while a network
 * is assigned. CreateDocumentContent first sets or clears the footnote runs, then calls
 * PopulateGapAccLanesTable to fill the lanes table in the user's leg order, then fills the
 * footnote table. A change of site output option only restyles the header row and paragraph and
 * does not rebuild the content.
 */
namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using AlroVex.SI.Data;
    using AlroVex.SI.Resources;
    using AlroVex.SI.UI.Classes;
    using AlroVex.SI.UI.UserSettings;

    /// <summary>
    /// Interaction logic for NetworkSiteRouAnalysisGapAccLaneFlowDoc.xaml
    /// </summary>
    public partial class NetworkSiteRouAnalysisGapAccLaneFlowDoc
    {
        #region Constructors

        public NetworkSiteRouAnalysisGapAccLaneFlowDoc()
        {
            InitializeComponent();
        }

        #endregion

        #region Methods

        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.NetworkPropertyChanged(args);

            // The handler is removed from the old network's subscription before it is added for
            // the new one, so replacing a network leaves one subscription, and clearing it leaves
            // none.
            if (args.OldValue != null)
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;

            if (args.NewValue != null)
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
        }


        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // Building needs NetworkSite and its network, so nothing is built until a Network is
            // assigned.
            if (Network != null)
                CreateDocumentContent();
        }


        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            // Leg order decides the order of table rows, so the whole document is rebuilt rather
            // than patched.
            CreateDocumentContent();
        }


        /// <summary>
        /// This event is called when the user changes the RouAnalysis
        /// report fragment setting FootnotesVisible in the
        /// Standard Report Fragments Settings dialog.
        /// </summary>
        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }


        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);

            // Only the header row background and paragraph style follow the output option; table
            // rows keep their content.
            trRou.Background = GetSiteOutputOptionBrush();
            paraRou.Style = GetSiteOutputOptionParaStyle();
        }


        protected override void CreateDocumentContent()
        {
            // Find the resources ===============================================================

            var site = NetworkSite.Site;
            var outputset = NetworkSite.SiteOutputset;
            var siteOut = NetworkSite.Network.NetworkOutput;

            // With no output set or network output the method returns early, so content from any
            // earlier build stays as it was.
            if (outputset == null || siteOut == null)
                return;

            var naText = TryFindResource("reportValueNAText");

            var footnotes = new SortedDictionary<string, string>();

            // Settings on the template fragment take precedence; the standard report settings,
            // found by report ID 117 and fragment ID 11704, are read only when there is no
            // template fragment.
            if (UserRepTemplateReportFragment != null)
            {
                if (UserRepTemplateReportFragment.FootnotesVisible.Value)
                {
                    runCapacityModel.Text = TryFindResource("reportRouAnalysisRouBasicCapacityModel") as string;
                    runRouCapacityModel2.Text = site.ModelSetting.stringRouCapacityModel;

                    // The gap-acceptance line is added only for capacity model 0. It is cleared
                    // first, so text from an earlier build goes when the model changes.
                    runGapAccCapacityModel.Text = "";
                    // The "\r\n" is joined to the format string itself, so the gap-acceptance line
                    // starts below the model text. The combo resource key is built from the
                    // setting, so a Gap_acceptance_capacity of 1 gives
                    // "dialogtextAMSComboGapAcceptCapacity_1".
                    if (site.ModelSetting.Rou_capacity_model == 0)
                        runGapAccCapacityModel.Text = string.Format("\r\n" +
                            TryFindResource("reportGapAcceptanceCapacity"), TryFindResource("dialogtextAMSComboGapAcceptCapacity_" + site.ModelSetting.Gap_acceptance_capacity) as string
                            );
                }
                else
                {
                    // All three runs are cleared when footnotes are hidden, so no text from an
                    // earlier build is left behind.
                    runCapacityModel.Text = "";
                    runRouCapacityModel2.Text = "";
                    runGapAccCapacityModel.Text = "";
                }
            }

            // Using the obsolete method.

            else if (UserSettingsManager.StandardReportSettings
                                        .FirstOrDefault(s => s.ReportID == 117)
                                        .StandardReportFragmentSettings
                                        .FirstOrDefault(s => s.ReportFragmentID == 11704)
                                        .FootnotesVisible)
            {

                runCapacityModel.Text = TryFindResource("reportRouAnalysisRouBasicCapacityModel") as string;
                runRouCapacityModel2.Text = site.ModelSetting.stringRouCapacityModel;

                runGapAccCapacityModel.Text = "";
                if (site.ModelSetting.Rou_capacity_model == 0)
                    runGapAccCapacityModel.Text = string.Format("\r\n" +
                                TryFindResource("reportGapAcceptanceCapacity"), TryFindResource("dialogtextAMSComboGapAcceptCapacity_" + site.ModelSetting.Gap_acceptance_capacity) as string
                                );
            }
            else
            {
                // Same clearing as the template branch, for when the standard setting hides
                // footnotes.
                runCapacityModel.Text = "";
                runRouCapacityModel2.Text = "";
                runGapAccCapacityModel.Text = "";
            }

            // Populate the Gap Acceptance tables
            PopulateGapAccLanesTable(outputset);

            // Rows are cleared first because this runs on every rebuild; without it footnote rows
            // would pile up.
            tablerowgroupFootNote2.Rows.Clear();
            foreach (var footnote in footnotes)
            {
                var tr = new TableRow();
                // Each dictionary entry becomes one row: the key goes in the number cell and the
                // value in a left-aligned text cell, in the dictionary's sorted key order.
                tr.Cells.Add(createFootNoteNumCell(footnote.Key));
                var p = new Paragraph(new Run(footnote.Value));
                p.TextAlignment = TextAlignment.Left;
                tr.Cells.Add(new TableCell(p));

                tablerowgroupFootNote2.Rows.Add(tr);
            }
        }


        /// <summary>
        /// Rebuilds the lanes row group from the output set: one spanning header row per leg that
        /// has approach lanes, followed by one value row per qualifying lane.
        /// </summary>
        private void PopulateGapAccLanesTable(Outputset Outputset)
        {
            var tablerowgroupGapAccLanes = FindName("tablerowgroupGapAccLanes") as TableRowGroup;

            tablerowgroupGapAccLanes.Rows.Clear();

            // Legs come in the order set by three user options: leg order, starting leg and
            // whether legs are paired.
            foreach (var outputleg in Outputset.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
            {
                // A leg with no approach lanes gets neither a header row nor lane rows.
                if (outputleg.SortedOutputApproachLanes.Count() < 1)
                    continue;

                var approachTR = new TableRow();
                approachTR.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;


                // The header reads as the orientation resource text, then ": ", then the leg name.
                var p = new Paragraph(new Run(string.Format("{0}: {1}",
                    TryFindResource("enumLegOrientation_" + outputleg.Orientation),
                    outputleg.Leg.Name)));
                p.Padding = new Thickness(0, 2, 0, 2);

                var cell = new TableCell(p);
                var table = FindName("tableGapAccLanes") as Table;
                // The header cell spans every column of the table, so it stays one full-width row
                // if columns are added.
                var colspan = table.Columns.Count;
                cell.ColumnSpan = colspan;

                approachTR.Cells.Add(cell);

                tablerowgroupGapAccLanes.Rows.Add(approachTR);

                foreach (var outputlane in outputleg.SortedOutputApproachLanes)
                {

                    // This test depends only on the leg, so either every non-exit lane of the leg
                    // gets a row or none does; the header row has already been added either way.
                    if (outputleg.Leg.SortedExistingMovVehODs.Any(m => m.Origin == outputleg.Orientation && m.IsOpposed == true))
                    {
                        if (!outputlane.Lane.IsExitLane)
                        {

                            var tr = new TableRow();

                            // Lane numbers are shown counting from one, so a Laneno of 0 appears
                            // as "1".
                            tr.Cells.Add(createValueCell((outputlane.Laneno + 1).ToString(), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            // Times use two decimals, the unblocked ratio three and minimum delay
                            // one; the "F" formats follow the current culture's decimal separator.
                            tr.Cells.Add(createValueCell(outputlane.Gap_accept_cycle_time.ToString("F2"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            tr.Cells.Add(createValueCell(outputlane.Gap_accept_blocked_time.ToString("F2"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            tr.Cells.Add(createValueCell(outputlane.Gap_accept_unblocked_time.ToString("F2"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            tr.Cells.Add(createValueCell(outputlane.Unblocked_time_ratio.ToString("F3"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            tr.Cells.Add(createValueCell(outputlane.Minimum_delay.ToString("F1"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                            tablerowgroupGapAccLanes.Rows.Add(tr);

                        }
                    }

                }
            }

            // Padding is applied after all rows exist, so it reaches header rows and lane rows
            // alike.
            applyRowLeftRightPadding(tablerowgroupGapAccLanes);
        }

        #endregion
    }
}
