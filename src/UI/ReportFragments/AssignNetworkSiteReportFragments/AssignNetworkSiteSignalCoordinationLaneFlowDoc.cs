/*
 * Builds the lane table of a signal-coordination report as a WPF flow document, with rows for each
 * leg and one row for each green period of each approach lane, plus the footnotes under the table.
 * CreateDocumentContent clears the table, walks the legs in the user's chosen leg order and fills
 * rows from the lane and green-period output records, collecting footnote keys as it goes. It then
 * decides whether footnotes are shown, using the user report template fragment if one is set and
 * the standard report settings otherwise. The table is rebuilt when the template fragment changes
 * and, while a scheme is assigned, when the leg-order option raises its event. A change of site
 * output option restyles the coordination row and paragraph but does not rebuild the table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Resources;
using AlroVex.SI.Data;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
  /// <summary>
  /// Interaction logic for AssignNetworkSiteSignalCoordinationLaneFlowDoc.xaml
  /// </summary>
  public partial class AssignNetworkSiteSignalCoordinationLaneFlowDoc : BaseNetworkSiteOutputFlowDocument
  {
    /// <summary>
    /// InitializeComponent must run first because it creates the named XAML elements (the table,
    /// row groups, runs and trCoord) that every other method here writes to.
    /// </summary>
    public AssignNetworkSiteSignalCoordinationLaneFlowDoc()
    {
      InitializeComponent();
    }

    protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
    {
      // Removing the handler for the old scheme before adding it for the new one keeps at most one
      // subscription per assignment; without the removal each scheme swap would add another
      // handler and the table would be rebuilt once per stacked handler.
      base.AssignSchemePropertyChanged(args);

      // Unsubscribe events of previous scheme
      // Use order must correspond to subscription order
      if (args.OldValue is not null)
      {
        // Unsubscribe events
        UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
      }

      if (args.NewValue is not null)
      {
        // Subscribe events
        // Use order must correspond to unsubsription order
        UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
      }
    }

    protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
    {
      // A rebuild is needed here because footnote visibility is read from the template fragment
      // when one is set.
      base.UserReportTemplateReportFragmentPropertyChanged(args);

      CreateDocumentContent();
    }

    /// <summary>
    /// Attached to the leg-order option event in AssignSchemePropertyChanged, so a change of leg
    /// order rebuilds the table with legs in the new sequence.
    /// </summary>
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

      // Only the coordination row background and paragraph style follow the output option; the
      // lane rows keep whatever they were given at build time.
      trCoord.Background = GetSiteOutputOptionBrush();
      paraCoord.Style = GetSiteOutputOptionParaStyle();
    }

    protected override void CreateDocumentContent()
    {
      // With no output or no scheme the method leaves the table as it was, so rows from an earlier
      // build stay on screen.
      if (SiteOutput == null || AssignScheme == null)
      {
        return;
      }

      string naText = TryFindResource("reportValueNAText") as string;
      // Collects footnote keys mapped to their resource text; being sorted by key, the footnote
      // table lists them in key order whatever order the lanes raised them.
      SortedDictionary<string, string> footnoteStrings = new SortedDictionary<string, string>();
      // Set when any row shows N/A for queue values, which later picks the N/A wording for the
      // second queue footnote.
      bool laneQueueClearanceNA = false;

      // Clearing first makes each call a full rebuild, so repeated setting changes never append
      // duplicate rows.
      tablerowgroupCoordLanes.Rows.Clear();

      foreach (Output_leg outputLeg in SiteOutput.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
      {
        // A leg without approach lanes gets neither a title row nor lane rows.
        if (outputLeg.SortedOutputApproachLanes.Count() < 1)
        {
          continue;
        }

        TableRow tableRowLegTitle = new TableRow();
        tableRowLegTitle.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;
        TableCell tableCellLegTitle = new TableCell(new Paragraph(new Run(string.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + outputLeg.Orientation.ToString()), outputLeg.Leg.Name))));
        tableCellLegTitle.Padding = new Thickness(0, 3, 0, 3);
        // The title cell spans every column of the table, so it stays full-width if columns are
        // added in XAML.
        tableCellLegTitle.ColumnSpan = tableCoordLanes.Columns.Count;
        tableRowLegTitle.Cells.Add(tableCellLegTitle);
        tablerowgroupCoordLanes.Rows.Add(tableRowLegTitle);

        // The lane count lets the loop tell the last lane of a leg, which gets no divider below it
        // because the next leg's title row separates it.
        int numberOfApproachLanes = outputLeg.SortedOutputApproachLanes.Count();
        int currentApproachLane = 0;

        foreach (Output_lane lane in outputLeg.SortedOutputApproachLanes)
        {
          currentApproachLane++;

          // Laneno is shown plus one, so a lane with Laneno 2 appears with the number 3 in the
          // resource's format string.
          string laneText = string.Format(TryFindResource("reportLaneSummaryLaneAndNum") as string, lane.Laneno + 1);
          int i = 0;

          /* ****************************** */
          /* ONE TABLE ROW FOR EACH GREEN PERIOD
          /* ****************************** */
          while (i < lane.Green_periods)
          {
            TableRow tableRowLaneData = new TableRow();
            string superscriptText = "";

            // Divider cells go only on the last green-period row of a lane that has another lane
            // after it. Example: a leg with two lanes of two periods each gives rows value,
            // divider, value, value. A lane with one period that is not last takes this branch at
            // i = 0, so its single row carries both lane values and the divider.
            if (i + 1 == lane.Green_periods && currentApproachLane != numberOfApproachLanes)
            {
              /* ****************************** */
              /* LAST GREEN PERIOD OF A LANE FOLLOWED BY ANOTHER LANE (divider cells)
              /* ****************************** */
              if (i == 0)
              {
                // The nine lane-level cells appear only on the first period's row; later rows of
                // the same lane fill these nine columns with blanks to keep columns aligned.
                tableRowLaneData.Cells.Add(createDividerCell(laneText, TextAlignment.Left));
                tableRowLaneData.Cells.Add(createDividerCell(lane.Flow_total_capconstr.ToString("F0"), TextAlignment.Right));
                tableRowLaneData.Cells.Add(createDividerCell(lane.Capacity.ToString("F0"), TextAlignment.Right));
                tableRowLaneData.Cells.Add(createDividerCell(lane.Deg_satn.ToString("F3"), TextAlignment.Right));

                // Lanes with no control type specified show a dash instead of the equivalent AT
                // value.
                if (lane.Control_type == (int)enumLaneControl.NotSpecified)
                {
                  tableRowLaneData.Cells.Add(createDividerCell("-", TextAlignment.Right));
                }
                else
                {
                  tableRowLaneData.Cells.Add(createDividerCell(lane.Equivalent_AT.ToString("F0"), TextAlignment.Right));
                }

                tableRowLaneData.Cells.Add(createDividerCell(lane.Perc_arriving_during_green.ToString("F1"), TextAlignment.Right));
                tableRowLaneData.Cells.Add(createDividerCell(lane.Platoon_ratio.ToString("F3"), TextAlignment.Right));
                tableRowLaneData.Cells.Add(createDividerCell(lane.Progression_factor_delay.ToString("F3"), TextAlignment.Center));
                tableRowLaneData.Cells.Add(createDividerCell(lane.Progression_factor_queue.ToString("F3"), TextAlignment.Center));
              }
              else
              {
                // Nine blank cells here match the nine lane-level cells of the first row; changing
                // one count without the other shifts the period columns.
                tableRowLaneData.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                tableRowLaneData.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                tableRowLaneData.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                tableRowLaneData.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                tableRowLaneData.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                tableRowLaneData.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                tableRowLaneData.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                tableRowLaneData.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                tableRowLaneData.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
              }

              // Period numbers are shown one-based, matching the Greenperiod values the records
              // are looked up by.
              tableRowLaneData.Cells.Add(createDividerCell((i + 1).ToString(), TextAlignment.Right));

              // Discharge rate and clearance time are shown only when the site's platoon mode is
              // Yes; otherwise both cells show the N/A text and the N/A footnote flag is set.
              if (SiteOutput.NwSite_SignalPlatoonMode == (int)enumPlatoonDisp.Yes)
              {
                // The lookup expects a green-period record whose Greenperiod equals i + 1 for
                // every period up to Green_periods; FirstOrDefault gives null when none matches
                // and the member access then throws.
                if (lane.Output_lane_greenperiods.Where(g => g.Greenperiod == i + 1).FirstOrDefault().Depflow_gt_adjsatn == 1)
                {
                  /* ****************************** */
                  /* Adjusted satn exceeded footnote
                  /* ****************************** */
                  superscriptText = "5";
                  // The same key can be raised by many rows; addFootnote keeps only its first
                  // entry so the footnote appears once.
                  addFootnote(footnoteStrings, superscriptText);
                }

                tableRowLaneData.Cells.Add(createDividerCell(lane.Output_lane_greenperiods.Where(g => g.Greenperiod == i + 1).FirstOrDefault().Queue_discharge_rate.ToString("F0"), TextAlignment.Right));
                tableRowLaneData.Cells.Add(createDividerCell(lane.Output_lane_greenperiods.Where(g => g.Greenperiod == i + 1).FirstOrDefault().Queclearance_time.ToString("F0"), TextAlignment.Right));
                // The superscript cell is added in both branches so each row keeps the same cell
                // count; it is empty unless the saturation flag set a key.
                tableRowLaneData.Cells.Add(createSuperscriptWithDividerCell(superscriptText, TextAlignment.Left));
              }
              else
              {
                /* ****************************** */
                /* QUEUE CLEARANCE NOT AVAILABLE
                /* ****************************** */
                laneQueueClearanceNA = true;
                tableRowLaneData.Cells.Add(createDividerCell(naText, TextAlignment.Right));
                tableRowLaneData.Cells.Add(createDividerCell(naText, TextAlignment.Right));
                tableRowLaneData.Cells.Add(createSuperscriptWithDividerCell(superscriptText, TextAlignment.Left));
              }

              // Green ratio is per green period, so it fills the last column of every row,
              // including rows whose lane-level cells are blank.
              tableRowLaneData.Cells.Add(createDividerCell(lane.Output_lane_greenperiods.Where(g => g.Greenperiod == i + 1).FirstOrDefault().Green_ratio.ToString("F3"), TextAlignment.Right));
            }
            else
            {
              /* ****************************** */
              /* ALL OTHER GREEN PERIODS (value cells)
              /* ****************************** */
              if (i == 0)
              {
                // Mirrors the divider branch cell for cell with plain value cells; the two
                // branches must keep the same column order and count.
                tableRowLaneData.Cells.Add(createValueCell(laneText, TextAlignment.Left));
                tableRowLaneData.Cells.Add(createValueCell(lane.Flow_total_capconstr.ToString("F0"), TextAlignment.Right));
                tableRowLaneData.Cells.Add(createValueCell(lane.Capacity.ToString("F0"), TextAlignment.Right));
                tableRowLaneData.Cells.Add(createValueCell(lane.Deg_satn.ToString("F3"), TextAlignment.Right));

                if (lane.Control_type == (int)enumLaneControl.NotSpecified)
                {
                  tableRowLaneData.Cells.Add(createValueCell("-", TextAlignment.Right));
                }
                else
                {
                  tableRowLaneData.Cells.Add(createValueCell(lane.Equivalent_AT.ToString("F0"), TextAlignment.Right));
                }

                tableRowLaneData.Cells.Add(createValueCell(lane.Perc_arriving_during_green.ToString("F1"), TextAlignment.Right));
                tableRowLaneData.Cells.Add(createValueCell(lane.Platoon_ratio.ToString("F3"), TextAlignment.Right));
                tableRowLaneData.Cells.Add(createValueCell(lane.Progression_factor_delay.ToString("F3"), TextAlignment.Center));
                tableRowLaneData.Cells.Add(createValueCell(lane.Progression_factor_queue.ToString("F3"), TextAlignment.Center));
              }
              else
              {
                tableRowLaneData.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                tableRowLaneData.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                tableRowLaneData.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                tableRowLaneData.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                tableRowLaneData.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                tableRowLaneData.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                tableRowLaneData.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                tableRowLaneData.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                tableRowLaneData.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
              }

              tableRowLaneData.Cells.Add(createValueCell((i + 1).ToString(), TextAlignment.Right));

              if (SiteOutput.NwSite_SignalPlatoonMode == (int)enumPlatoonDisp.Yes)
              {
                if (lane.Output_lane_greenperiods.Where(g => g.Greenperiod == i + 1).FirstOrDefault().Depflow_gt_adjsatn == 1)
                {
                  /* ****************************** */
                  /* Adjusted satn exceeded footnote
                  /* ****************************** */
                  superscriptText = "5";
                  addFootnote(footnoteStrings, superscriptText);
                }

                tableRowLaneData.Cells.Add(createValueCell(lane.Output_lane_greenperiods.Where(g => g.Greenperiod == i + 1).FirstOrDefault().Queue_discharge_rate.ToString("F0"), TextAlignment.Right));
                tableRowLaneData.Cells.Add(createValueCell(lane.Output_lane_greenperiods.Where(g => g.Greenperiod == i + 1).FirstOrDefault().Queclearance_time.ToString("F0"), TextAlignment.Right));
                // Uses the superscript cell without a divider, matching the value-cell style of
                // this branch.
                tableRowLaneData.Cells.Add(createSuperscriptCell(superscriptText, TextAlignment.Left));
              }
              else
              {
                /* ****************************** */
                /* QUEUE CLEARANCE NOT AVAILABLE
                /* ****************************** */
                laneQueueClearanceNA = true;
                tableRowLaneData.Cells.Add(createValueCell(naText, TextAlignment.Right));
                tableRowLaneData.Cells.Add(createValueCell(naText, TextAlignment.Right));
                tableRowLaneData.Cells.Add(createSuperscriptCell(superscriptText, TextAlignment.Left));
              }

              tableRowLaneData.Cells.Add(createValueCell(lane.Output_lane_greenperiods.Where(g => g.Greenperiod == i + 1).FirstOrDefault().Green_ratio.ToString("F3"), TextAlignment.Right));
            }

            // A lane with zero green periods never enters the loop and so adds no rows, not even
            // its lane-level values.
            tablerowgroupCoordLanes.Rows.Add(tableRowLaneData);
            i++;
          }
        }
      }

      // Runs after every row is added so the padding reaches the leg title rows and all lane rows.
      applyRowLeftRightPadding(tablerowgroupCoordLanes);

      /* ******************** */
      /* Hide footnotes
      /* ******************** */
      bool footnotesVisible;

      if (UserRepTemplateReportFragment != null)
      {
        // A template fragment, when present, overrides the standard report settings for footnote
        // visibility.
        footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible.Value;
      }
      else
      {
        // Finds the fragment entry for this lane-flow option inside the standard
        // signal-coordination assign report settings.
        StandardReportFragmentSetting reportFragmentSetting = UserSettingsManager.StandardReportSettings
          .Where(s => s.ReportID == (int)enumStandardReport.NetworkSiteSignalCoordAssignReport)
          .FirstOrDefault()
          ?.StandardReportFragmentSettings
          .Where(s => s.ReportFragmentID == (int)enumStandardReportFragment.NetworkSiteSignalCoordinationLaneFlowOption)
          .FirstOrDefault();

        footnotesVisible = reportFragmentSetting.FootnotesVisible;
      }

      if (footnotesVisible == false)
      {
        // Hidden footnotes also return before the footnote texts are set, so any collected
        // footnote keys are dropped.
        runPlatoonDispFootnote2.Text = "";
        runNAFootnote2.Text = "";
        tablerowgroupFootNote1.Rows.Clear();
        return;
      }
      /* ******************** */

      if (SiteOutput.NwSite_SignalPlatoonMode == (int)enumPlatoonDisp.Yes && Network.IsPlatoonDispersionApplied)
      {
        runPlatoonDispFootnote2.Text = TryFindResource("reportSignalCoordinationPlatoonDispYesFootnote") as string;
      }
      else
      {
        runPlatoonDispFootnote2.Text = TryFindResource("reportSignalCoordinationPlatoonDispNoFootnote") as string;
      }

      if (laneQueueClearanceNA)
      {
        runNAFootnote2.Text = TryFindResource("reportSignalCoordinationLaneFootnoteQueClearNA") as string;
      }
      else
      {
        runNAFootnote2.Text = TryFindResource("reportSignalCoordinationLaneFootnoteQueClear") as string;
      }

      // Cleared before filling so a rebuild does not add a second copy of the footnote rows.
      tablerowgroupFootNote1.Rows.Clear();
      PopulateFootnotes(tablerowgroupFootNote1, footnoteStrings);
    }

    /// <summary>
    /// Adds a footnote only the first time its key is seen, taking the text from the resource named
    /// by the key, so the footnote table gets one row per distinct key.
    /// </summary>
    private void addFootnote(SortedDictionary<string, string> fnDict, string key)
    {
      if (!fnDict.ContainsKey(key))
      {
        fnDict.Add(key, TryFindResource(string.Format("reportSignalCoordinationFootnote_{0}", key)) as string);
      }
    }
  }
}
