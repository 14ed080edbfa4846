/*
 * Builds a table of pedestrian effects at roundabout exits, with a header row and a row of values
 * for each qualifying leg, in the leg order the user chose for reports. The values come from the
 * site output: the leg's stage-1 staged-crossing pedestrian movement and the leg's own exit
 * figures. A change to the leg-order option rebuilds the table. If the site has no running
 * pedestrian movements, is not a roundabout, or has no output leg with a stage-2 pedestrian
 * movement, the pedestrian section is removed instead.
 */
namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
  using AlroVex.SI.Data;
  using AlroVex.SI.Resources;
  using AlroVex.SI.UI.Classes;
  using AlroVex.SI.UI.Controls;
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Windows;
  using System.Windows.Documents;

  public partial class NetworkSitePedestrianRoundaboutExitEffectsFlowDoc : BaseNetworkSiteOutputFlowDocument
  {
    public NetworkSitePedestrianRoundaboutExitEffectsFlowDoc()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Detaching the handler before the base call and attaching it after means it is attached only
    /// while a network is set, and replacing one network with another does not attach it twice.
    /// </summary>
    protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
    {
      if (args.OldValue is not null)
      {
        UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
      }

      base.NetworkPropertyChanged(args);

      if (args.NewValue is not null)
      {
        UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
      }
    }

    /// <summary>
    /// A leg-order change rebuilds the whole table, because row order comes from the sorted leg
    /// list.
    /// </summary>
    private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e) => CreateDocumentContent();

    private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e) => CreateDocumentContent();

    protected override void CreateDocumentContent()
    {

      if (SiteOutput is not null && NetworkSite.Site.HasRunningMovementPeds && NetworkSite.Site.IsRoundabout && SiteOutput.Output_legs.Any(ol => ol.Leg.MovementPedStage2.Exists))
      {
        // Content
        tablerowgroupPeds.Rows.Clear();
        // Legs come back sorted by the user's leg order, starting leg and pairing options, so the
        // rows follow those options.
        foreach (var outputleg in SiteOutput.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
        {
          // Requiring at least one exit lane means the per-lane division further down never
          // divides by zero.
          if (outputleg.Leg.MovementPedStage2.Exists && outputleg.Leg.SortedExistingMovementPeds.Any() && outputleg.SortedOutputExitLanes.Count() >= 1)
          {
            #region Row Headers

            var rowLegOrientation = new TableRow
            {
              // This alternating colour depends on the order of the rows in XAML
              Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush
            };

            // The cell spans every column. Its text is the resource found for the orientation,
            // then a colon and the leg name. If no resource is found, TryFindResource returns null
            // and only ": name" is shown.
            rowLegOrientation.Cells.Add(new TableCell(
                new Paragraph(new Run($"{TryFindResource("enumLegOrientation_" + outputleg.Orientation)}: {outputleg.Leg.Name}"))
                { Padding = new Thickness(0.0, 2, 0, 2) })
            { ColumnSpan = tablePedestrianRoundaboutEffects.Columns.Count, });

            tablerowgroupPeds.Rows.Add(rowLegOrientation);

            #endregion Row Headers

            #region Ped info

            // Takes the first stage-1 staged-crossing pedestrian movement that starts on this leg.
            var ped = SiteOutput.Site.SortedMovementPeds.FirstOrDefault(o =>
                   ((o.OriginLeg == outputleg.Leg) && o.IsStagedCrossing) && o.Stage_no == 1);

            // Output movement is matched by the same rule as the model movement above, so both
            // cells in a row describe this leg's stage-1 crossing.
            var ped_out = SiteOutput.CurrentVersionOutputMovementPeds.FirstOrDefault(o =>
                   ((o.Movement_ped.OriginLeg == outputleg.Leg) && o.Movement_ped.IsStagedCrossing) && o.Movement_ped.Stage_no == 1);

            // Cells are added in the order of the table's columns: demand, adjusted demand,
            // opposing factor, then the leg's exit values.
            var rowPedFlowValues = new TableRow();

            // F0 rounds to a whole number, so a flow of 123.6 shows as "124".
            rowPedFlowValues.Cells.Add(createValueCell(ped_out.Demand_flow_total.ToString("F0"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
            rowPedFlowValues.Cells.Add(createValueCell(ped_out.Demand_flow_total_adj.ToString("F0"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
            // F2 keeps two decimals, so 0.857 shows as "0.86".
            rowPedFlowValues.Cells.Add(createValueCell(ped.Opposing_ped_factor.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));

            rowPedFlowValues.Cells.Add(createValueCell(outputleg.Rou_exit_peds_conflict_zone_len.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
            rowPedFlowValues.Cells.Add(createValueCell(outputleg.Rou_exit_peds_crit_gap.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
            rowPedFlowValues.Cells.Add(createValueCell(outputleg.Rou_exit_peds_followup_hdwy.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
            rowPedFlowValues.Cells.Add(createValueCell(outputleg.Rou_exit_peds_lane_capacity.ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));

            rowPedFlowValues.Cells.Add(createValueCell(outputleg.Exiting_flow_capconstr.ToString("F0"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));

            // This is the exit flow averaged over exit lanes. For example, 900 over 2 lanes shows
            // as "450".
            rowPedFlowValues.Cells.Add(createValueCell((outputleg.Exiting_flow_capconstr / outputleg.SortedOutputExitLanes.Count()).ToString("F0"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));

            tablerowgroupPeds.Rows.Add(rowPedFlowValues);

            #endregion Ped info
          }
        }

        // Padding is applied once, after every leg's rows are added, so it covers all rows.
        applyRowLeftRightPadding(tablerowgroupPeds);
      }
      else
      {
        // The whole pedestrian section is taken out of the document rather than shown as an empty
        // table.
        Blocks.Remove(sectionPedestrian);
      }
    }
  }
}
