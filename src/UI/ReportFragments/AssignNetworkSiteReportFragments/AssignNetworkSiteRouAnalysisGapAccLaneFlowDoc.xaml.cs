/*
 * Builds a flow-document report section that lists gap-acceptance results per approach lane for a
 * network site, plus capacity-model footnote text. Rebuilds go through CreateDocumentContent,
 * which runs when the user report template fragment changes and when Options_LegOrder_Changed
 * fires while an assign scheme is set. CreateDocumentContent fills the footnote runs, then calls
 * PopulateGapAccLanesTable, then refills the footnote table. Each rebuild clears the row groups it
 * fills before adding rows, so repeated rebuilds replace the content instead of appending to it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Linq;


using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.Resources;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.Drawing;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
    /// <summary>
    /// Interaction logic for AssignNetworkSiteRouAnalysisGapAccLaneFlowDoc.xaml
    /// </summary>
    public partial class AssignNetworkSiteRouAnalysisGapAccLaneFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        public AssignNetworkSiteRouAnalysisGapAccLaneFlowDoc()
        {
            InitializeComponent();
        }
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.AssignSchemePropertyChanged(args);

            // Unhooking for the old scheme before hooking for the new one keeps one subscription
            // per instance when the scheme is swapped. It also removes the subscription once the
            // scheme becomes null.
            if (args.OldValue != null)
            {
                UserSettingsManager.Options_LegOrder_Changed -= new EventHandler(UserSettingsManager_Show_Road_Names_Changed);
            }
            if (args.NewValue != null)
            {
                // Leg order changes reach the table through this handler, because
                // PopulateGapAccLanesTable sorts legs by the leg-order user settings.
                UserSettingsManager.Options_LegOrder_Changed += new EventHandler(UserSettingsManager_Show_Road_Names_Changed);
            }
        }
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            CreateDocumentContent();
        }

        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }
        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }
        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);

            // The row and paragraph styling comes from the base class helpers for the current site
            // output option, so only the look changes here and no content is rebuilt.
            trRou.Background = GetSiteOutputOptionBrush();
            paraRou.Style = GetSiteOutputOptionParaStyle();
        }
        protected override void CreateDocumentContent()
        {
            // Nothing is built until a scheme, a site output set and a network output all exist;
            // otherwise the previous content stays as it was.
            if (AssignScheme == null) return;
            //--------------------------------------------------------------------------------
            Site site = NetworkSite.Site;
            Outputset Outputset = SiteOutput;
            NetworkOutput networkOutput = AssignScheme.NetworkOutput;
            //--------------------------------------------------------------------------------

            if (Outputset == null)
            {
                return;
            }

            if (networkOutput == null)
            {
                return;
            }

            string strNA = TryFindResource("reportValueNAText") as string;

            //empty foonote dictionary to avoid any repeation of foonote numbers and texts
            SortedDictionary<string, string> footnotesDict = new SortedDictionary<string, string>();

            // Footnote in capacity model ---------------------------------------------------
            if (UserRepTemplateReportFragment != null)
            {
                // A template fragment decides footnote visibility itself; FootnotesVisible is
                // nullable and is read with .Value, so a null value throws here.
                if (UserRepTemplateReportFragment.FootnotesVisible.Value)
                {
                    runCapacityModel.Text = TryFindResource("reportRouAnalysisRouBasicCapacityModel") as string;
                    runRouCapacityModel2.Text = site.ModelSetting.stringRouCapacityModel;
                    runGapAccCapacityModel.Text = "";
                    // The gap-acceptance line is added only for capacity model 0. Its resource key
                    // is built from Gap_acceptance_capacity, and the leading CRLF puts it on its
                    // own line under the model name.
                    if (site.ModelSetting.Rou_capacity_model == 0)
                    {
                        runGapAccCapacityModel.Text = string.Format("\r\n" + TryFindResource("reportGapAcceptanceCapacity")?.ToString(), TryFindResource("dialogtextAMSComboGapAcceptCapacity_" + site.ModelSetting.Gap_acceptance_capacity) as string);
                    }
                }
                else
                {
                    //just hide the footnotes on this template
                    runCapacityModel.Text = "";
                    // Setting the runs to empty strings hides the footnote block while keeping its
                    // layout elements in the document.
                    runRouCapacityModel2.Text = "";
                    //just hide the footnotes on this template                  
                    runGapAccCapacityModel.Text = "";
                }
            }
            else
            {
                // -----------------------------------------------------------------          

                StandardReportFragmentSetting rs_setting = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 117).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 11704);
                // Without a template, visibility comes from the standard report settings entry
                // with report ID 117 and fragment ID 11704. Both lookups use FirstOrDefault and
                // are dereferenced directly, so that entry must exist.
                if (rs_setting.FootnotesVisible) //Switch the visibility of footnote block here
                {
                    // Footnote in capacity model ---------------------------------------------------
                    runCapacityModel.Text = TryFindResource("reportRouAnalysisRouBasicCapacityModel") as string;
                    runRouCapacityModel2.Text = site.ModelSetting.stringRouCapacityModel;
                    runGapAccCapacityModel.Text = "";
                    if (site.ModelSetting.Rou_capacity_model == 0)
                    {
                        runGapAccCapacityModel.Text = string.Format("\r\n" + TryFindResource("reportGapAcceptanceCapacity")?.ToString(), TryFindResource("dialogtextAMSComboGapAcceptCapacity_" + site.ModelSetting.Gap_acceptance_capacity) as string);
                    }
                }
                else
                {
                    //just hide the footnotes on this template
                    runCapacityModel.Text = "";
                    runRouCapacityModel2.Text = "";
                    //just hide the footnotes on this template                  
                    runGapAccCapacityModel.Text = "";
                }
            }
            // -----------------------------------------------------------------     

            PopulateGapAccLanesTable(Outputset);

            // Add footnotes to flow doc as a table

            // To avoid duplication of footnotes
            tablerowgroupFootNote2.Rows.Clear();

            // SortedDictionary returns footnotes in string order of their keys, so a key "10"
            // comes before "2".
            foreach (var fnote in footnotesDict)
            {
                TableRow tr = new TableRow();
                tr.Cells.Add(createFootNoteNumCell(fnote.Key));
                Paragraph p = new Paragraph(new Run(fnote.Value));
                p.TextAlignment = TextAlignment.Left;
                tr.Cells.Add(new TableCell(p));
                tablerowgroupFootNote2.Rows.Add(tr);
            }
        }
        private void PopulateGapAccLanesTable(Outputset Outputset)
        {
            // The row group and the table are looked up by their XAML names at run time; a renamed
            // element makes these casts return null.
            TableRowGroup trgrp = FindName("tablerowgroupGapAccLanes") as TableRowGroup;
            trgrp.Rows.Clear();

            // Legs follow the user's report options for leg order, starting leg and pairing, so
            // the table order matches other reports.
            foreach (Output_leg outputleg in Outputset.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
            {
                // Legs without approach lanes get no header row. A leg whose lanes are all skipped
                // below still gets its header row.
                if (outputleg.SortedOutputApproachLanes.Count() < 1)
                    continue;

                TableRow tr1 = new TableRow();
                tr1.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

                Paragraph para = new Paragraph(new Run(string.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + outputleg.Orientation), outputleg.Leg.Name)));
                para.Padding = new Thickness(0, 2, 0, 2);
                TableCell tc1 = new TableCell(para);

                // The header cell spans every column of the table, so it stays full width if
                // columns are added in the XAML.
                int tableColumnCnt = (FindName("tableGapAccLanes") as Table).Columns.Count;
                tc1.ColumnSpan = tableColumnCnt;
                tr1.Cells.Add(tc1);
                trgrp.Rows.Add(tr1);

                // Each lane adds at most one data row: the movement loop breaks after its first
                // match.
                foreach (Output_lane ol in outputleg.SortedOutputApproachLanes)
                {
                    //--------------------------
                    if (ol.Lane.Type == 3)
                        continue;
                    //--------------------------

                    //check if anything is assigned to this lane on all legs connected to this node
                    foreach (Movement_vehicle_od m in outputleg.Leg.SortedExistingMovVehODs)
                    {
                        //if there is something approaching and that is opposed
                        if ((m.Origin == outputleg.Orientation) && m.IsOpposed)
                        {
                            TableRow tr = new TableRow();

                            // Laneno is zero-based and is shown one-based, so Laneno 0 appears as
                            // "1".
                            tr.Cells.Add(createValueCell(string.Format("{0}", ol.Laneno + 1), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            tr.Cells.Add(createValueCell(string.Format("{0:F2}", ol.Gap_accept_cycle_time), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            tr.Cells.Add(createValueCell(string.Format("{0:F2}", ol.Gap_accept_blocked_time), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            tr.Cells.Add(createValueCell(string.Format("{0:F2}", ol.Gap_accept_unblocked_time), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            // The ratio uses three decimals while the times use two, so 0.4567
                            // shows as "0.457".
                            tr.Cells.Add(createValueCell(string.Format("{0:F3}", ol.Unblocked_time_ratio), TextAlignment.Right, enumSITableCellSuperscript.Superscript)); 
                            tr.Cells.Add(createValueCell(string.Format("{0:F1}", ol.Minimum_delay), TextAlignment.Right, enumSITableCellSuperscript.Superscript)); 

                            trgrp.Rows.Add(tr);

                            break;
                        }
                    }
                }
            }

            // Padding is applied once after all rows exist, so it covers both the leg header rows
            // and the lane rows.
            applyRowLeftRightPadding(trgrp);
        }
    }
}
